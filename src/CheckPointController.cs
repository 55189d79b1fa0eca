using UnityEngine;

/// <summary>
/// Keeps a lost run's coins and score so that the run can continue once. It survives the reload
/// of the level, which then starts from the checkpoint.
/// </summary>
public class CheckPointController : MonoBehaviour
{
    int coins;
    int score;
    bool continued;
    public bool IsADSeen;

    void Awake()
    {
        SingletonManager.Instance.checkPointController = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Once per run; on a phone only while the "check-point" ad is there to pay for it.
    /// </summary>
    public bool CanContinue()
    {
        return !this.continued && (!AppEventHandler.isiOSorAndroid || AlleTro.Bridge.isAvailableHZIncentivizedAd("check-point"));
    }

    public void UpdateCheckPoint(int coins, int score)
    {
        this.coins = coins;
        this.score = score;
    }

    /// <summary>
    /// The continue menu's button. On a phone the "check-point" ad is shown first, and
    /// AppEventHandler reloads the level when it is watched to the end.
    /// </summary>
    public void ContinueGame()
    {
        if (AppEventHandler.isiOSorAndroid)
        {
            AlleTro.Bridge.showHZIncentivizedAd("check-point");
        }
        else
        {
            SingletonManager.Instance.levelController.ResetLevel();
        }
    }

    public void StartFromCheckPoint()
    {
        SingletonManager.Instance.levelController.Coins = this.coins;
        SingletonManager.Instance.scoreController.Score = this.score;
        SingletonManager.Instance.scoreController.Reset();
        this.continued = true;
    }

    public void DestroyController()
    {
        Destroy(this.gameObject);
    }
}
