/*
 * Shows and hides the level's GUI parts and fills the score menu with the current score and coins.
 * It registers itself in Awake and, in Start, hides the HUD when the level controller raises
 * onLoseGame.
 */
using UnityEngine;

/// <summary>
/// The level's GUI: the in-game HUD with the landing label, the continue menu and the score menu.
/// </summary>
public class GUIController : MonoBehaviour
{
    public GameObject hud;
    public UILabel airTimePointsLabel;
    public float landingLabelTime;
    public GameObject continueGameMenu;
    public GameObject scoreMenu;
    public UILabel scoreLabel;
    public UILabel coinsLabel;

    void Awake()
    {
        SingletonManager.Instance.guiController = this;
    }

    void Start()
    {
        // This is done in Start, when SingletonManager.Instance.levelController must already be
        // set.
        SingletonManager.Instance.levelController.onLoseGame += this.HideHUD;
    }

    void HideHUD()
    {
        this.hud.SetActive(false);
    }

    public void ShowLandingLabels()
    {
        this.airTimePointsLabel.gameObject.SetActive(true);
        // Invoke calls the method by name after landingLabelTime seconds.
        this.Invoke("HideLandingLabels", this.landingLabelTime);
    }

    void HideLandingLabels()
    {
        this.airTimePointsLabel.gameObject.SetActive(false);
    }

    public void EnableContinueGameMenu()
    {
        this.continueGameMenu.SetActive(true);
    }

    public void EnableScoreMenu_Button()
    {
        this.continueGameMenu.SetActive(false);
        // The labels take the score and coins as they stand when the button is pressed.
        this.scoreLabel.text = SingletonManager.Instance.scoreController.Score.ToString();
        this.coinsLabel.text = SingletonManager.Instance.levelController.Coins.ToString();
        this.scoreMenu.SetActive(true);
    }
}
