using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests : GameTest
{
    static AndroidInAppPurchaseManager Store
    {
        get { return SA_Singleton<AndroidInAppPurchaseManager>.instance; }
    }

    static void Menu(RuntimePlatform platform = RuntimePlatform.Android)
    {
        Application.platform = platform;
        Application.LoadLevel(Scenes.Menu);
        Frames(1);
    }

    static string Saved()
    {
        // The three car flags, then multiplier and coins: 010 x1 c0 means only Car02Purchased is
        // set, with no doubling and no coins.
        return "" + PlayerPrefs.GetInt("Car01Purchased") + PlayerPrefs.GetInt("Car02Purchased") + PlayerPrefs.GetInt("Car03Purchased") + " x" + PlayerPrefs.GetInt("X2Multiplier") + " c" + PlayerPrefs.GetInt("CoinsEarned");
    }

    [Fact]
    public void TheCarShopSellsThroughTheStoreOnAPhoneAndAtOnceElsewhere()
    {
        bool buyingWhenAnswered = false;
        // Records PlayerBuying at the moment the store answers, to show the flag is up while a
        // purchase waits and down after it.
        AlleTro.Bridge.OnTransactionComplete += (transaction, product, error, success) => buyingWhenAnswered = Game.PlayerBuying;
        Menu();
        CarsPurchasesManager cars = Game.carPurchasesManager;
        // Before its product is in the inventory a car shows BUY, while index 0 gets Buy; once the
        // fourth car's SKU is added, index 3 shows its store price.
        Assert.Equal("BUY", cars.GetPrice(1));
        Assert.Equal("Buy", cars.GetPrice(0));
        Store.inventory.products.Add(new GoogleProductTemplate { SKU = "com.crafting.cars.racing.game.fourthcar", price = "1,99 €" });
        Assert.Equal("1,99 €", cars.GetPrice(3));

        // On a phone the purchase is left to the store, which answers without granting the car, so
        // nothing is saved.
        Assert.False(cars.TryToPurchase(1));
        Assert.True(buyingWhenAnswered);
        Assert.False(Game.PlayerBuying);
        Assert.Equal(0, Game.Car01Purchased);

        Application.platform = RuntimePlatform.WindowsEditor;
        // In the editor the car is granted at once, the unlock-all button is greyed out and the
        // purchase sound plays.
        Assert.True(cars.TryToPurchase(2));
        Assert.Equal("010 x1 c0", Saved());
        Assert.False(Game.mainMenu.unlockAllButton.enabled);
        Assert.Equal(Color.grey, Game.mainMenu.unlockAllButton.defaultColor);
        Assert.Equal("purchase", Object.FindObjectOfType<AudioSource>().clip.name);
        // -1 stands for every car, in purchase and refund alike.
        cars.PurchaseCar(-1);
        Assert.Equal("111 x1 c0", Saved());
        cars.RefundCar(2);
        Assert.Equal("101 x1 c0", Saved());
        cars.RefundCar(-1);
        Assert.Equal("000 x1 c0", Saved());
    }

    [Fact]
    public void SetPricesShowsTheStoresPricesOrBuyUntilItLoadsOrTheLocalPrices()
    {
        bool? storeConnected = null;
        AlleTro.Bridge.OnBillingConnected += connected => storeConnected = connected;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.BillingSetupFinished);
        Menu();
        CoinPurchasesManager shop = Game.coinsPurchasesManager;
        // With no inventory loaded every pack shows BUY, and the billing listener has already told
        // the test that the store is not connected.
        Assert.Equal(new[] { "BUY", "BUY", "BUY" }, shop.coins.Select(c => c.priceLabel.text));
        Assert.Equal(new[] { "500", "1500", "5000" }, shop.coins.Select(c => c.numItemsLabel.text));
        Assert.False(storeConnected);

        Store.IsInventoryLoaded = Store.IsConnectd = true;
        Store.inventory.products.Add(new GoogleProductTemplate { SKU = "com.crafting.cars.racing.game.pileofcoins", price = "1,99 €" });
        // Only the pack whose SKU the loaded inventory holds gets a store price; the others stay
        // BUY.
        shop.SetPrices();
        Assert.Equal(new[] { "BUY", "1,99 €", "BUY" }, shop.coins.Select(c => c.priceLabel.text));

        Application.platform = RuntimePlatform.WindowsEditor;
        shop.SetPrices();
        // The editor's local prices are floats joined to the euro sign, so the expected text uses
        // the same conversion and follows the current culture's decimal mark.
        Assert.Equal(new[] { 0.99f + "€", 1.99f + "€", 4.99f + "€" }, shop.coins.Select(c => c.priceLabel.text));
    }

    [Fact]
    public void TheCoinShopGrantsPacksDoubleCoinsOnceAndFreeCoins()
    {
        Menu(RuntimePlatform.WindowsEditor);
        CoinPurchasesManager shop = Game.coinsPurchasesManager;
        shop.BuyFirstPackCoins();
        shop.BuySecondPackCoins();
        shop.BuyThirdPackCoins();
        // 500 + 1500 + 5000 = 7000 coins, saved and shown at once.
        Assert.Equal("000 x1 c7000", Saved());
        Assert.Equal("7000", Game.mainMenu.coinsLabel.text);

        shop.BuyX2Coins();
        // Buying the doubling twice still saves x2, and its button is greyed out and marked done.
        shop.BuyX2Coins();
        Assert.Equal("000 x2 c7000", Saved());
        Assert.False(Game.upgradeManager.x2_Button.enabled);
        Assert.Equal(Color.grey, Game.upgradeManager.x2_Button.defaultColor);
        Assert.Equal("DONE!", Game.upgradeManager.x2_Price.text);
        shop.RefundX2Coins();
        Assert.Equal("000 x1 c7000", Saved());

        // In the editor free coins add 100 at once; on a phone they need an available free-coins
        // incentivized ad, so the first call there grants nothing.
        shop.PurchaseFreeCoins();
        Assert.Equal("7100", Game.mainMenu.coinsLabel.text);
        Application.platform = RuntimePlatform.Android;
        shop.PurchaseFreeCoins();
        Assert.Equal("000 x1 c7100", Saved());
        AlleTro.Bridge.fetchHZIncentivizedAd("free-coins");
        shop.PurchaseFreeCoins();
        Assert.Equal("000 x1 c7200", Saved());
        Assert.Equal("7200", Game.mainMenu.coinsLabel.text);
    }

    [Theory]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "")]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED, AlleTro.Bridge.BillingResponseResultUserCanceled)]
    [InlineData(BillingResponseCodes.USER_CANCELLED, AlleTro.Bridge.BillingHelperUserCancelled)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, AlleTro.Bridge.BillingResponseResultBillingUnavailable)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, AlleTro.Bridge.BillingResponseResultItemAlreadyOwned)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE, AlleTro.Bridge.BillingResponseResultItemUnavailable)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR, AlleTro.Bridge.BillingResponseResultDeveloperError)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR, AlleTro.Bridge.BillingResponseResultError)]
    [InlineData(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, AlleTro.Bridge.BillingResponseResultItemNotOwned)]
    public void StoreResultsReachTheirDelegatesWithBridgesErrorCode(int response, string error)
    {
        string purchased = null, consumed = null;
        AlleTro.Bridge.OnTransactionComplete += (transaction, product, code, success) => purchased = product + " " + code + " " + success;
        AlleTro.Bridge.OnProductConsumed += (success, product, code) => consumed = product + " " + code + " " + success;
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.ProductPurchased);
        AlleTro.Bridge.addEventListener(AlleTro.Bridge.ProductConsumed);
        Store.dispatch("on_product_purchased", new BillingResult(response, "sku"));
        Store.dispatch("on_product_consumed", new BillingResult(response, "sku"));
        // Only response 0 counts as success; the error passed on is the bridge's own string for
        // the code, empty for OK.
        Assert.Equal("sku " + error + " " + (response == 0), purchased);
        Assert.Equal(purchased, consumed);

        AlleTro.Bridge.Consume("sku");
        Assert.Equal("sku " + AlleTro.Bridge.BillingResponseResultItemNotOwned + " False", consumed);
    }

    [Theory]
    [InlineData("secondcar", "100 x1 c0")]
    [InlineData("thirdcar", "010 x1 c0")]
    [InlineData("fourthcar", "001 x1 c0")]
    [InlineData("unlockall", "111 x1 c0")]
    [InlineData("doublecoins", "000 x2 c0")]
    [InlineData("stackofcoins", "000 x1 c500")]
    [InlineData("pileofcoins", "000 x1 c1500")]
    [InlineData("vaultofcoins", "000 x1 c5000")]
    public void APaidPurchaseGrantsItsProductById(string product, string granted)
    {
        Menu();
        // The product id alone decides the grant: secondcar sets the first car flag, giving 100,
        // and pileofcoins adds 1500 coins.
        Store.dispatch("on_product_purchased", new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "com.crafting.cars.racing.game." + product));
        Assert.Equal(granted, Saved());
    }
}
