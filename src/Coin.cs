/*
 * Collectible coin. When a collider tagged "BodyCar" enters its trigger while the level is
 * playing, it raises the shared pickup pitch and runs the base pickup. It then adds its value
 * times X2Multiplier to the level's coins and spawns a floating value text.
 */
using UnityEngine;

public class Coin : PickableItem 
{
    public int value;
    private PitchCoinController pitchController;

    public GameObject coinValueText;

    protected override void Start()
    {
        this.pitchController = FindObjectOfType<PitchCoinController>();
        base.Start();
    }
    
    public override void OnTriggerEnter(Collider other)
    {
        if(other.tag == "BodyCar" && SingletonManager.Instance.levelController.currentLevelState == LevelController.LevelState.playing)
        {   
            this.soundPitch = pitchController.IncreasePitch();
                        
            base.OnTriggerEnter(other);
            SingletonManager.Instance.levelController.Coins += this.value * SingletonManager.Instance.X2Multiplier;

            GameObject guiText = (GameObject)Instantiate(this.coinValueText, transform.position, Quaternion.identity);

            // The text shows the unmultiplied value: a value of 5 with X2Multiplier 2 adds 10
            // coins but displays 5.
            guiText.GetComponent<CoinValueText>().CoinValue = this.value;
        }
    }
}
