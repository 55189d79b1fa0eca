/*
 * Sells coin packs, a coin doubler and free coins. Each Buy method on device sets PlayerBuying and
 * sends a store request. Off device, it calls the matching Purchase method directly. Purchase
 * methods add to SingletonManager, save, play a sound and tell GUISceneController to refresh via
 * SendMessage("SetCoins"). SetPrices fills the shop labels from the store when it is ready, from
 * the serialized prices off device, and otherwise with "BUY" while asking the store to load.
 */
using UnityEngine;

[System.Serializable]
public class ItemPurchase {
	public float price;
	public int numItems;
	public UILabel priceLabel;
	public UILabel numItemsLabel;
}

public class CoinPurchasesManager : MonoBehaviour {

	public ItemPurchase[] coins;
	public ItemPurchase X2;
	public int freeCoins;
	public AudioClip purchaseSound;
	public GameObject GUISceneController;

	void Start(){
		SingletonManager.Instance.coinsPurchasesManager = this;

		SetPrices();
	}

	public void SetPrices() {

		if(AppEventHandler.isiOSorAndroid){

			if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {

				// Indexed in parallel with coins: coins[i] shows the price of items[i], and
				// PurchaseFirst/Second/ThirdPackCoins read coins[0], [1] and [2]. The inspector
				// order must match these ids, and coins must have at most three entries.
				string[] items = {"com.crafting.cars.racing.game.stackofcoins", "com.crafting.cars.racing.game.pileofcoins", "com.crafting.cars.racing.game.vaultofcoins"};

				for(int i=0; i < coins.Length; i++) {

					coins[i].priceLabel.text = AlleTro.Bridge.getProductLocalizedPrice(items[i]);
					coins[i].numItemsLabel.text = coins[i].numItems.ToString();
				}

			} else {

				for(int i=0; i < coins.Length; i++) {
					
					coins[i].priceLabel.text = "BUY";
					coins[i].numItemsLabel.text = coins[i].numItems.ToString();
				}

				// Labels stay "BUY" until SetPrices runs again. Nothing in this class calls it
				// again after the store loads.
				AlleTro.Bridge.loadStore();

			}
		} else {
			for(int i=0; i < coins.Length; i++) {
				
				// Off device the serialized float price is shown with a euro sign, for example a
				// price of 0.99 shows "0.99€".
				coins[i].priceLabel.text = coins[i].price.ToString() + "€";
				coins[i].numItemsLabel.text = coins[i].numItems.ToString();
			}
		}
	}

	public void BuyX2Coins()
	{
		if(AppEventHandler.isiOSorAndroid) {
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.doublecoins");

		} else {
			PurchaseX2Coins();
		}
	}

	public void PurchaseX2Coins()
	{
		// Only raises the multiplier from 1 to 2, so buying again leaves 2 at 2. The save and
		// sound still run each time.
		if(SingletonManager.Instance.X2Multiplier == 1) {
			SingletonManager.Instance.X2Multiplier ++;
		}

		SingletonManager.Instance.SaveData();		
		PlayPurchaseSound();

		// upgradeManager is checked because it may be absent. The doubler button is only greyed
		// out and marked "DONE!" when it exists.
		if(SingletonManager.Instance.upgradeManager) {
			SingletonManager.Instance.upgradeManager.x2_Button.enabled = false;
			SingletonManager.Instance.upgradeManager.x2_Button.defaultColor = Color.grey;
			SingletonManager.Instance.upgradeManager.x2_Price.text = "DONE!";
		}
	}

	public void RefundX2Coins()
	{
		// Resets to 1 whatever the current value is.
		SingletonManager.Instance.X2Multiplier = 1;
		SingletonManager.Instance.SaveData();
	}

	public void PurchaseFreeCoins() {
		
		if(AppEventHandler.isiOSorAndroid){
			
			// On device only the ad is shown, with tag "free-coins"; no coins are granted in this
			// method.
			AlleTro.Bridge.showHZIncentivizedAd("free-coins");
			
		} else {
			GrantFreeCoins();
		}
	}
	
	public void GrantFreeCoins()
	{
		// Adds the inspector-set freeCoins amount, for example 50 added to 200 saved coins gives
		// 250.
		SingletonManager.Instance.CoinsEarned += freeCoins;
		SingletonManager.Instance.SaveData();
		PlayPurchaseSound();

		// SendMessage calls SetCoins on the components of that GameObject; Unity reports an error
		// by default if none of them has it.
		GUISceneController.SendMessage("SetCoins");

	}

	public void BuyFirstPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid) {
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.stackofcoins");

		} else {
			PurchaseFirstPackCoins();
		}
	}

	public void PurchaseFirstPackCoins()
	{
		SingletonManager.Instance.CoinsEarned += coins[0].numItems;
		SingletonManager.Instance.SaveData();
		PlayPurchaseSound();

		GUISceneController.SendMessage("SetCoins");
	}

	public void BuySecondPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid) {
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.pileofcoins");
			
		} else {
			PurchaseSecondPackCoins();
		}
	}

	public void PurchaseSecondPackCoins()
	{
		SingletonManager.Instance.CoinsEarned += coins[1].numItems;
		SingletonManager.Instance.SaveData();
		PlayPurchaseSound();

		GUISceneController.SendMessage("SetCoins");
	}

	public void BuyThirdPackCoins()
	{
		if(AppEventHandler.isiOSorAndroid) {
			SingletonManager.Instance.PlayerBuying = true;
			AlleTro.Bridge.buyProduct("com.crafting.cars.racing.game.vaultofcoins");
			
		} else {
			PurchaseThirdPackCoins();
		}
	}

	public void PurchaseThirdPackCoins()
	{
		SingletonManager.Instance.CoinsEarned += coins[2].numItems;
		SingletonManager.Instance.SaveData();
		PlayPurchaseSound();

		GUISceneController.SendMessage("SetCoins");
	}

	private void PlayPurchaseSound()
	{
		SingletonManager.Instance.audioManager.Play(purchaseSound, Vector3.zero, false);
	}

}
