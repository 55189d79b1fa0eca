using UnityEngine;

/// <summary>
/// The main menu's unlock-all button and coins counter.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public UIButton unlockAllButton;
    public UILabel coinsLabel;

    void Awake()
    {
        SingletonManager.Instance.mainMenu = this;
    }

    public void DisableUnlockAllButton()
    {
        this.unlockAllButton.enabled = false;
        this.unlockAllButton.defaultColor = Color.grey;
    }

    /// <summary>
    /// Received through SendMessage from CoinPurchasesManager after each grant.
    /// </summary>
    public void SetCoins()
    {
        this.coinsLabel.text = SingletonManager.Instance.CoinsEarned.ToString();
    }
}
