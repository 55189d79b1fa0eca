using UnityEngine;

/// <summary>
/// Lives across scene loads so the score carries over to a continued run. Reset rebinds it to the
/// new car and level.
/// </summary>
public class ScoreController : MonoBehaviour 
{
    int score;
    public int Score
    {
        get { return score; }
        set { score = value; }
    }

    bool canAddPoints;
    [Range(3, 50)]
    public int gainPointsCoefficient;

    float lastCarPosition;
    int startCarPosition;
    
    [Range(50, 200)]
    public int airTimePoints;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Start()
    {
        this.Reset();
    }
    
	// Update is called once per frame
	void Update () 
    {
        //we update the score only if the level is playing
        if (SingletonManager.Instance.levelController.currentLevelState == LevelController.LevelState.playing)
        {
            //debemos comprobar si el carro no ha ido hacia atrás
            UpdateScore();
        }
	}

    /// <summary>
    /// AirTime is truncated to whole seconds before scaling: 1.9 s with airTimePoints 100 gives
    /// +100, and under one second gives +0.
    /// </summary>
    void OnLanding()
    {
        //calculate the score earned throug landing
        int value = (int)SingletonManager.Instance.carController.AirTime * airTimePoints;
        SingletonManager.Instance.guiController.airTimePointsLabel.text = "+" + value.ToString();

        //increase score
        SingletonManager.Instance.scoreController.Score += value;

        //show the canvas label
        SingletonManager.Instance.guiController.ShowLandingLabels();
    }

    /// <summary>
    /// Only forward movement counts. One point is added each time the whole-unit distance from the
    /// start lands on a multiple of gainPointsCoefficient. canAddPoints stops the same multiple
    /// scoring on consecutive frames. With 10, distances 10, 20 and 30 each add one, and a multiple
    /// jumped over within one frame adds nothing.
    /// </summary>
    void UpdateScore()
    {
        float carPosition = SingletonManager.Instance.carController.transform.position.x;
        if (carPosition > lastCarPosition)
        {
            lastCarPosition = carPosition;
            int distance = (int)lastCarPosition - this.startCarPosition;
            if ((distance % this.gainPointsCoefficient) == 0)
            {                                
                if (canAddPoints)
                {
                    SingletonManager.Instance.scoreController.Score++;
                }
                canAddPoints = false;
            }
            else
            {
                canAddPoints = true;
            }
        }
        
    }

    /*
     * comprueba si  la puntuation de la partida es la mayor
     * y la guarda.
     */
    public void SaveScore()
    {
        if (SingletonManager.Instance.BestScore < this.score)
        {
            SingletonManager.Instance.BestScore = this.score;
        }
    }

    public void Reset()
    {
        this.canAddPoints = true;
        SingletonManager.Instance.scoreController = this;
        SingletonManager.Instance.carController.onLanding += OnLanding;
        // Distance is measured from the level's start transform, while lastCarPosition starts from
        // wherever the car is now.
        this.startCarPosition = (int)SingletonManager.Instance.levelController.startTransform.position.x;
        this.lastCarPosition = SingletonManager.Instance.carController.transform.position.x;
    }

    public void DestroyController()
    {
        Destroy(this.gameObject);
    }
}
