/*
 * Handles car unlocks for indices -1 (all cars) and 1 to 3, each tied to a store product id. On
 * device, TryToPurchase only sends the store request and returns false, so any unlock happens
 * later through PurchaseCar. Elsewhere it unlocks at once. PurchaseCar and RefundCar set or clear
 * the per-car flags on SingletonManager and save. Start registers this instance with
 * SingletonManager so other code can reach it.
 */
using UnityEngine;

[System.Serializable]
public class CarPurchase {
	public int price;
}

public class CarsPurchasesManager : MonoBehaviour {

	public CarPurchase[] carPrices;
	public AudioClip purchaseSound;

	void Start(){
		SingletonManager.Instance.carPurchasesManager = this;
	}

	// PUBLIC METHODS

	public string GetPrice(int indexCar) {
			// Indices 1 to 3 ask the store for a localized price; any other index, including -1,
			// shows "Buy".
			switch(indexCar) {
			case 1:
				return AlleTro.Bridge.getProductLocalizedPrice("com.crafting.cars.racing.game.secondcar");
			case 2:
				return AlleTro.Bridge.getProductLocalizedPrice("com.crafting.cars.racing.game.thirdcar");
			case 3:
				return AlleTro.Bridge.getProductLocalizedPrice("com.crafting.cars.racing.game.fourthcar");
			default:
				return "Buy";
			}
	}

	public bool TryToPurchase(int indexCar)
	{
		bool success = false;

		// On device the outcome arrives asynchronously, so false here means the request was sent,
		// not that it failed. An index with no case still sets PlayerBuying but requests nothing.
		if(AppEventHandler.isiOSorAndroid) {
			SingletonManager.Instance.PlayerBuying = true;

			switch(indexCar) {
				case -1:
					AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.unlockall");
					break;
				case 1:
					AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.secondcar");
					break;
				case 2:
					AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.thirdcar");
					break;
				case 3:
					AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.fourthcar");
					break;
			}
		} else {
			PurchaseCar(indexCar);
			success = true;
		}

		return success;
	}

	public void PurchaseCar(int indexCar) {

		Debug.Log ("Purchase car: " + indexCar);

		// -1 unlocks all three flags at once. An unlisted index changes no flag, yet the sound,
		// save and button update below still run.
		switch(indexCar)
		{
		case -1:
			SingletonManager.Instance.Car01Purchased = 1;
			SingletonManager.Instance.Car02Purchased = 1;
			SingletonManager.Instance.Car03Purchased = 1;
			break;
		case 1:
			SingletonManager.Instance.Car01Purchased = 1;
			break;
		case 2:
			SingletonManager.Instance.Car02Purchased = 1;	
			break;
		case 3:
			SingletonManager.Instance.Car03Purchased = 1;	
			break;
		}

		PlayPurchaseSound();

		SingletonManager.Instance.SaveData();

		// Runs for every index, not only -1, so the unlock-all button is disabled after any car
		// purchase.
		SingletonManager.Instance.mainMenu.DisableUnlockAllButton();

	}

	public void RefundCar(int indexCar) {

		Debug.Log ("Refund car: " + indexCar);
		
		switch(indexCar)
		{
		case -1:
			SingletonManager.Instance.Car01Purchased = 0;
			SingletonManager.Instance.Car02Purchased = 0;
			SingletonManager.Instance.Car03Purchased = 0;
			break;
		case 1:
			SingletonManager.Instance.Car01Purchased = 0;
			break;
		case 2:
			SingletonManager.Instance.Car02Purchased = 0;	
			break;
		case 3:
			SingletonManager.Instance.Car03Purchased = 0;	
			break;
		}

		SingletonManager.Instance.SaveData();

	}
	
	// PRIVATE METHODS

	private void PlayPurchaseSound()
	{
		SingletonManager.Instance.audioManager.Play(purchaseSound, Vector3.zero, false);
	}
}
