/*
 * Holds a single shared instance that is created, with its progress read back from PlayerPrefs, on
 * the first access to Instance. Components assign themselves to its fields in Awake, and other
 * code reaches them through those fields. SaveData writes each progress field under a key of the
 * same name, and LoadData reads it back. Bools are stored as 1 or 0.
 */
using UnityEngine;

/// <summary>
/// Holds the controllers that register themselves, the player's choices and the saved progress.
/// Made on first use, when it reads the progress back from PlayerPrefs.
/// </summary>
public class SingletonManager
{
    private static SingletonManager instance;
    public static SingletonManager Instance
    {
        get
        {
            // The first access creates the instance and loads the progress, even when that access
            // comes from a component's Awake.
            if (instance == null)
            {
                instance = new SingletonManager();
                instance.LoadData();
            }
            return instance;
        }
    }

    /// <summary>
    /// Each field holds the last component that registered, so a scene load replaces it with the
    /// new scene's component.
    /// </summary>
    public LevelController levelController;
    public CarController carController;
    public GUIController guiController;
    public ScoreController scoreController;
    public CheckPointController checkPointController;
    public CarsPurchasesManager carPurchasesManager;
    public CoinPurchasesManager coinsPurchasesManager;
    public AudioManager audioManager;
    public MainMenu mainMenu;
    public UpgradeManager upgradeManager;

    public int indexSelectedCar;
    public int indexSelectedLevel;
    /// <summary>
    /// AppEventHandler clears this on every store result.
    /// </summary>
    public bool PlayerBuying;
    public bool GameCenterAuth;

    // Saved progress
    public int BestScore;
    public int GamesPlayed;
    public bool PlayerHasPlayed;
    /// <summary>
    /// Kept as an int flag, not a bool.
    /// </summary>
    public int IsFirstTimePlaying;
    public int CoinsEarned;
    public bool Coins01Achieve;
    public bool Coins02Achieve;
    public bool Points01Achieve;
    public bool Points02Achieve;
    public bool Points03Achieve;
    public int X2Multiplier;
    /// <summary>
    /// Each car's purchase is kept as an int flag, where 1 means bought.
    /// </summary>
    public int Car01Purchased;
    public int Car02Purchased;
    public int Car03Purchased;

    public void SaveData()
    {
        PlayerPrefs.SetInt("BestScore", this.BestScore);
        PlayerPrefs.SetInt("GamesPlayed", this.GamesPlayed);
        PlayerPrefs.SetInt("PlayerHasPlayed", this.PlayerHasPlayed ? 1 : 0);
        PlayerPrefs.SetInt("IsFirstTimePlaying", this.IsFirstTimePlaying);
        PlayerPrefs.SetInt("CoinsEarned", this.CoinsEarned);
        PlayerPrefs.SetInt("Coins01Achieve", this.Coins01Achieve ? 1 : 0);
        PlayerPrefs.SetInt("Coins02Achieve", this.Coins02Achieve ? 1 : 0);
        PlayerPrefs.SetInt("Points01Achieve", this.Points01Achieve ? 1 : 0);
        PlayerPrefs.SetInt("Points02Achieve", this.Points02Achieve ? 1 : 0);
        PlayerPrefs.SetInt("Points03Achieve", this.Points03Achieve ? 1 : 0);
        PlayerPrefs.SetInt("X2Multiplier", this.X2Multiplier);
        PlayerPrefs.SetInt("Car01Purchased", this.Car01Purchased);
        PlayerPrefs.SetInt("Car02Purchased", this.Car02Purchased);
        PlayerPrefs.SetInt("Car03Purchased", this.Car03Purchased);
    }

    void LoadData()
    {
        this.BestScore = PlayerPrefs.GetInt("BestScore");
        this.GamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        // A missing key reads as 0, so it loads as false.
        this.PlayerHasPlayed = PlayerPrefs.GetInt("PlayerHasPlayed") == 1;
        // Stays 1 until a run ends.
        this.IsFirstTimePlaying = PlayerPrefs.GetInt("IsFirstTimePlaying", 1);
        this.CoinsEarned = PlayerPrefs.GetInt("CoinsEarned");
        this.Coins01Achieve = PlayerPrefs.GetInt("Coins01Achieve") == 1;
        this.Coins02Achieve = PlayerPrefs.GetInt("Coins02Achieve") == 1;
        this.Points01Achieve = PlayerPrefs.GetInt("Points01Achieve") == 1;
        this.Points02Achieve = PlayerPrefs.GetInt("Points02Achieve") == 1;
        this.Points03Achieve = PlayerPrefs.GetInt("Points03Achieve") == 1;
        // Stays 1 until the double coins are bought.
        this.X2Multiplier = PlayerPrefs.GetInt("X2Multiplier", 1);
        this.Car01Purchased = PlayerPrefs.GetInt("Car01Purchased");
        this.Car02Purchased = PlayerPrefs.GetInt("Car02Purchased");
        this.Car03Purchased = PlayerPrefs.GetInt("Car03Purchased");
    }
}
