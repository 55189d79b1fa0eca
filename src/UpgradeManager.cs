using UnityEngine;

/// <summary>
/// The upgrades panel: the double coins button and its price.
/// </summary>
public class UpgradeManager : MonoBehaviour
{
    public UIButton x2_Button;
    public UILabel x2_Price;

    void Awake()
    {
        SingletonManager.Instance.upgradeManager = this;
    }
}
