/*
 * Drives one level run. Awake registers it in SingletonManager, spawns the selected car, and
 * either creates checkpoint and score controllers or resumes from the existing checkpoint. Start
 * enters the countdown, and SwitchState moves through countDown, starting, playing and loseGame. A
 * loss arrives through the car's onLoseByFuel event, hooked three seconds after Start. On a loss
 * the run either stores a checkpoint and offers the continue menu, or goes to EndLoseLevel, which
 * saves totals, best score and achievements, destroys the controllers and shows the score menu,
 * possibly with an ad.
 */
using UnityEngine;

public class LevelController : MonoBehaviour 
{
	private const int starsToUnlockAchievement = 6;
    public enum LevelState
    {
        starting,
        playing,
        loseGame,
        countDown
    }

    public delegate void OnFinishGame();
    /// <summary>
    /// Raised at the start of the loseGame transition, before the car is set to broken.
    /// </summary>
    public event OnFinishGame onLoseGame;
	
	public LevelController.LevelState currentLevelState;

	public Transform[] cars;
    /// <summary>
    /// Holds the spawned car instance, which is only used here to rename it.
    /// </summary>
    private UnityEngine.Object currentCar;
	public Transform startTransform;

	private int coins;
    public int Coins
    {
        get { return coins; }
        set { coins = value; }
    }

    public int levelNumber;
    public int timeToShowScoreIfLose;
    public AudioClip goSound;
    public ParticleSystem countDownPSystem;
    public CheckPointController checkPointController;
    public ScoreController scoreController;

    /// <summary>
    /// Registers itself in SingletonManager first, so other components reading levelController in
    /// their Start find it. With no checkpoint controller registered this is a fresh run, and the
    /// checkpoint controller, car and score controller are all instantiated. Otherwise only the car
    /// is created and the level resumes from the stored checkpoint.
    /// </summary>
    void Awake()
    {
        SingletonManager.Instance.levelController = this;

        /* 
         * En el caso de que no exista el checkPointController, se instancia el controller y el objeto carro
         * En caso contrario se inica el nivel con el checkpoint de contexto
        */
        if (SingletonManager.Instance.checkPointController == null)
        {
            UnityEngine.Object.Instantiate(checkPointController);
            // The car spawns at startTransform's position but keeps the prefab's own rotation, and
            // indexSelectedCar must be a valid index into cars.
            this.currentCar = Instantiate(cars[SingletonManager.Instance.indexSelectedCar].gameObject, this.startTransform.position, this.cars[SingletonManager.Instance.indexSelectedCar].rotation);
            UnityEngine.Object.Instantiate(this.scoreController);
        }
        else
        {            
            this.currentCar = Instantiate(cars[SingletonManager.Instance.indexSelectedCar].gameObject, this.startTransform.position, this.cars[SingletonManager.Instance.indexSelectedCar].rotation);
            SingletonManager.Instance.checkPointController.StartFromCheckPoint();
        }        
        // Renames the instance, which Unity would otherwise name with a (Clone) suffix.
        this.currentCar.name = "car";
    }

	void Start()
    {
        this.SwitchState(LevelController.LevelState.countDown);
        // Invoke finds the method by its name string, so renaming RegisterToOnLoseByFuelGame
        // breaks this without a compile error; the car controller is read from SingletonManager
        // only when the hook runs.
        this.Invoke("RegisterToOnLoseByFuelGame", 3f);

        //update the played games
        SingletonManager.Instance.GamesPlayed++;
        // PlayerHasPlayed is set and saved immediately only on the first play ever.
        if(!SingletonManager.Instance.PlayerHasPlayed)
		{
			SingletonManager.Instance.PlayerHasPlayed = true;
			SingletonManager.Instance.SaveData();
		}


		AlleTro.Bridge.fetchHZIncentivizedAd("check-point");
        
	}
	
	void Update()
    {
# region Check State
        // Only loseGame acts per frame: braking is reapplied to the car on every frame while the
        // level stays lost.
        switch (this.currentLevelState)
        {
            case LevelController.LevelState.countDown:
                break;
            
            /*
             * Empieza el nivel
             */
            case LevelController.LevelState.starting:
                break;

            case LevelController.LevelState.playing:
                break;

            // Game Over -> menú de Score
            case LevelController.LevelState.loseGame:
                SingletonManager.Instance.carController.SwitchCarState(CarController.currentCarState.braking);
                break;
        }
#endregion

    }

    public void SwitchState(LevelController.LevelState newState)
    {
        switch (newState)
        {
            /*
             * Estado para realizar la cuentra atrás
             * y finalmente cambiar el estado a starting
             */
            case LevelController.LevelState.countDown:
                this.currentLevelState = LevelController.LevelState.countDown;
                // With a fader, the particle countdown and go sound wait for the fader's
                // finishFadeIn event. InitLevel is scheduled after the particle system's duration,
                // with the timer starting now rather than when the fade ends. Without a fader the
                // level goes straight to starting.
                ScreenFadeInOut fader = FindObjectOfType<ScreenFadeInOut>();
                if (fader)
                {
                    fader.finishFadeIn += PlayCountDown;
                    Invoke("InitLevel", this.countDownPSystem.duration);
                }
                else
                {
                    Debug.LogWarning("No se encuentra el fader!!");
                    this.SwitchState(LevelController.LevelState.starting);
                }
                break;

            /*
             * Empieza el nivel
             */
            case LevelController.LevelState.starting:
                this.currentLevelState = LevelController.LevelState.starting;
                break;

            case LevelController.LevelState.playing:
                this.currentLevelState = LevelController.LevelState.playing;
                break;

            // Game Over -> menú de Score
            case LevelController.LevelState.loseGame:
                // Listeners are notified and the car is broken before the state itself is recorded
                // as loseGame.
                this.onLoseGame();
                SingletonManager.Instance.carController.SwitchCarState(CarController.currentCarState.broken);
                this.currentLevelState = LevelController.LevelState.loseGame;
                // When a continue is allowed, the current coins and score are stored in the
                // checkpoint and the continue menu appears after timeToShowScoreIfLose seconds;
                // otherwise the run ends at once.
                if (SingletonManager.Instance.checkPointController.CanContinue())
                {
                    SingletonManager.Instance.checkPointController.UpdateCheckPoint(this.Coins, SingletonManager.Instance.scoreController.Score);
                    Invoke("ShowContinueGameMenu", this.timeToShowScoreIfLose);
                }
                else
                {
                    EndLoseLevel();
                }
                break;
        }
    }

    void LoseByfuel()
    {
        this.SwitchState(LevelController.LevelState.loseGame);
    }

    private void ShowContinueGameMenu()
    {
        SingletonManager.Instance.guiController.EnableContinueGameMenu();
    }
    
    
    void ShowScoreMenu()
    {        
        SingletonManager.Instance.guiController.EnableScoreMenu_Button();
        
		// An interstitial is shown only on iOS or Android, once GamesPlayed has reached
		// GamesBetweenAds, and only while IsADSeen is false. With GamesBetweenAds at 3, the third
		// counted game shows it and then resets GamesPlayed and totalTime to zero.
		if (AppEventHandler.isiOSorAndroid && SingletonManager.Instance.GamesPlayed >= AppEventHandler.GamesBetweenAds && !SingletonManager.Instance.checkPointController.IsADSeen)
		{
            AlleTro.Bridge.showHZInterstitialAd("score-menu");
			AppEventHandler.totalTime = 0.0f;
			SingletonManager.Instance.GamesPlayed = 0;
		}
    }

    /*
     * Guarda los datos de la partida:
     *  - guarda los datos del SingletonManager
     *  - verifica los logros conseguidos en la partida
     */
    private void SaveData()
    {
        // The first finished run clears the first-time flag.
        if(SingletonManager.Instance.IsFirstTimePlaying == 1)
        {
            SingletonManager.Instance.IsFirstTimePlaying = 0;
        }

        /*
			* If there is more points in this try and game cneter
			* is available, report the new score to the leader board
			*/
		if(SingletonManager.Instance.BestScore < SingletonManager.Instance.scoreController.Score && SingletonManager.Instance.GameCenterAuth)
		{
            // Reached only when this run beats BestScore and GameCenterAuth is set. The test must
            // come before SaveScore below, which raises BestScore to this score and would make the
            // comparison false.
            Debug.Log("Report Score");
            AlleTro.Bridge.reportScore(SingletonManager.Instance.scoreController.Score, AppEventHandler.LeaderboardId);
		}
		
		/*
		 * We update variables for the coins counter and score
		 */
		SingletonManager.Instance.CoinsEarned += this.Coins;
		// Raises BestScore if this run's score is higher, so the leaderboard decision above has to
		// be made first.
		SingletonManager.Instance.scoreController.SaveScore();
	
		/* 
		 * 
		 * Achievements validation
		 * 
		 */
		
		if(!SingletonManager.Instance.Coins01Achieve && this.Coins > 500)
		{
            //If GC is not authenticated, we cannot report to GC, only save locally
			if(SingletonManager.Instance.GameCenterAuth)
			{
                
				// Achievement indices 0 to 4 pair with coins above 500 and 750 and score above
				// 750, 1000 and 1250. The tests are strict, so exactly 500 coins unlocks nothing.
				AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[0]);
			}
			// The flag is set whether or not the report went out, so an unlock earned while
			// unauthenticated is not reported again by this method.
			SingletonManager.Instance.Coins01Achieve = true;
		}
		
		if(!SingletonManager.Instance.Coins02Achieve && this.Coins > 750)
		{
            //If GC is not authenticated, we cannot report to GC, only save locally
			if(SingletonManager.Instance.GameCenterAuth)
			{
                AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[1]);
			}
			SingletonManager.Instance.Coins02Achieve = true;
		}
		
		if(!SingletonManager.Instance.Points01Achieve && SingletonManager.Instance.scoreController.Score > 750)
		{
            //If GC is not authenticated, we cannot report to GC, only save locally
			if(SingletonManager.Instance.GameCenterAuth)
			{
                AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[2]);
			}
			SingletonManager.Instance.Points01Achieve = true;
		}
		
		if(!SingletonManager.Instance.Points02Achieve && SingletonManager.Instance.scoreController.Score > 1000)
		{
            //If GC is not authenticated, we cannot report to GC, only save locally
			if(SingletonManager.Instance.GameCenterAuth)
			{
                AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[3]);
			}
			SingletonManager.Instance.Points02Achieve = true;
		}
		
		if(!SingletonManager.Instance.Points03Achieve && SingletonManager.Instance.scoreController.Score > 1250)
		{
            //If GC is not authenticated, we cannot report to GC, only save locally
			if(SingletonManager.Instance.GameCenterAuth)
			{
                AlleTro.Bridge.UnlockAchievement(AppEventHandler.Achievements[4]);
			}
			SingletonManager.Instance.Points03Achieve = true;
		}
		
		// Saves SingletonManager's data after all the updates above.
		SingletonManager.Instance.SaveData();
	}

    void PlayCountDown()
    {
        this.countDownPSystem.Play(true);
        SingletonManager.Instance.audioManager.Play(this.goSound, transform.position, false);
    }

    void InitLevel()
    {
        this.SwitchState(LevelController.LevelState.starting);
    }
	
	public void ResetLevel()
    {
        // Fades out toward the selected level index; a ScreenFadeInOut must exist in the scene.
        FindObjectOfType<ScreenFadeInOut>().FadeOut(SingletonManager.Instance.indexSelectedLevel);
    }

    /// <summary>
    /// Data is saved and the controllers are destroyed before the score menu. With
    /// fromContinueLevel true the menu opens at once; otherwise it opens after
    /// timeToShowScoreIfLose seconds, the same delay used for the continue menu.
    /// </summary>
    public void EndLoseLevel(bool fromContinueLevel = false)
    {
        SaveData();
        DestroyCheckPointController();
        if (fromContinueLevel)
        {
            ShowScoreMenu();
        }
        else
        {
            Invoke("ShowScoreMenu", this.timeToShowScoreIfLose);
        }
    }

    public void DestroyCheckPointController()
    {
        // Each controller is checked first because either may already be gone; Unity's bool test
        // on objects treats destroyed ones as false.
        if (SingletonManager.Instance.checkPointController)
        {
            SingletonManager.Instance.checkPointController.DestroyController();
        }

        if (SingletonManager.Instance.scoreController)
        {
            SingletonManager.Instance.scoreController.DestroyController();
        }
    }

    void RegisterToOnLoseByFuelGame()
    {
        // Subscribed once per level; LoseByfuel then moves the level to loseGame.
        SingletonManager.Instance.carController.onLoseByFuel += this.LoseByfuel;
    }
}
