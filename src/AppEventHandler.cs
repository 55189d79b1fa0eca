using UnityEngine;

/// <summary>
/// Joins the game to the platform through AlleTro.Bridge: store results, Google Play sign-in and
/// rewarded ads. It sits in the first scene only and survives scene loads.
/// </summary>
public class AppEventHandler : MonoBehaviour
{
    public static bool isiOSorAndroid
    {
        get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    public static int GamesBetweenAds = 3;
    // Time since the last interstitial.
    public static float totalTime;
    public static string LeaderboardId = "leaderboard_best_score";
    // In LevelController's order: 500 coins, 750 coins, 750 points, 1000 points, 1250 points.
    public static string[] Achievements = { "achievement_coins_500", "achievement_coins_750", "achievement_points_750", "achievement_points_1000", "achievement_points_1250" };

    public static string gameName
    {
        get { return Application.productName; }
    }

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Each listener is added before the call that answers it.
    /// </summary>
    void Start()
    {
        AlleTro.Bridge.OnTransactionComplete += this.OnTransactionComplete;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.ProductPurchased);

        AlleTro.Bridge.OnGameCenterAuth += this.OnGameCenterAuth;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.GameCenterPlayerAuthenticated);
        AlleTro.Bridge.initGameCenterManager();

        AlleTro.Bridge.IncentivizedAdDisplayListenerDelegate += this.OnIncentivizedAd;
        AlleTro.Bridge.setDisplayListenerHeyzapAds(AlleTro.Bridge.IncentivizedAdDisplayListenerHeyzap);
    }

    void Update()
    {
        totalTime += Time.deltaTime;
    }

    /// <summary>
    /// A successful purchase grants its product by id. PlayerBuying ends either way.
    /// </summary>
    void OnTransactionComplete(string transactionId, string productId, string error, bool success)
    {
        SingletonManager.Instance.PlayerBuying = false;
        if (!success)
        {
            return;
        }

        switch (productId)
        {
            case "com.crafting.cars.racing.game.secondcar":
                SingletonManager.Instance.carPurchasesManager.PurchaseCar(1);
                break;
            case "com.crafting.cars.racing.game.thirdcar":
                SingletonManager.Instance.carPurchasesManager.PurchaseCar(2);
                break;
            case "com.crafting.cars.racing.game.fourthcar":
                SingletonManager.Instance.carPurchasesManager.PurchaseCar(3);
                break;
            case "com.crafting.cars.racing.game.unlockall":
                SingletonManager.Instance.carPurchasesManager.PurchaseCar(-1);
                break;
            case "com.crafting.cars.racing.game.doublecoins":
                SingletonManager.Instance.coinsPurchasesManager.PurchaseX2Coins();
                break;
            case "com.crafting.cars.racing.game.stackofcoins":
                SingletonManager.Instance.coinsPurchasesManager.PurchaseFirstPackCoins();
                break;
            case "com.crafting.cars.racing.game.pileofcoins":
                SingletonManager.Instance.coinsPurchasesManager.PurchaseSecondPackCoins();
                break;
            case "com.crafting.cars.racing.game.vaultofcoins":
                SingletonManager.Instance.coinsPurchasesManager.PurchaseThirdPackCoins();
                break;
        }
    }

    void OnGameCenterAuth(bool authenticated)
    {
        SingletonManager.Instance.GameCenterAuth = authenticated;
    }

    /// <summary>
    /// A rewarded ad watched to the end: "free-coins" grants the free coins, "check-point"
    /// continues the lost run.
    /// </summary>
    void OnIncentivizedAd(string state, string tag)
    {
        if (state != "incentivized_result_complete")
        {
            return;
        }

        if (tag == "free-coins")
        {
            SingletonManager.Instance.coinsPurchasesManager.GrantFreeCoins();
        }
        else if (tag == "check-point")
        {
            SingletonManager.Instance.checkPointController.IsADSeen = true;
            SingletonManager.Instance.levelController.ResetLevel();
        }
    }
}
