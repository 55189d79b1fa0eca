// Stand-in for the Android native plug-in's Google Play billing: no billing here, so it answers
// unpaid. Setup and product details fail with BILLING_UNAVAILABLE, a purchase comes back
// BILLING_UNAVAILABLE and a consume ITEM_NOT_OWNED. Only a test's own call (a result it dispatches
// itself) makes it answer paid.
using System.Collections.Generic;

public static class BillingResponseCodes
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
    public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
    public const int BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5;
    public const int BILLING_RESPONSE_RESULT_ERROR = 6;
    public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
    public const int USER_CANCELLED = -1005;
}

public class GooglePurchaseTemplate
{
    public string SKU;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string price;
}

public class BillingResult
{
    public int response;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string SKU)
    {
        this.response = response;
        this.purchase = new GooglePurchaseTemplate { SKU = SKU };
    }

    public bool isSuccess { get { return response == BillingResponseCodes.BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
    public List<string> purchases = new List<string>();

    public GoogleProductTemplate GetProductDetails(string SKU) { return products.Find(p => p.SKU == SKU); }

    public bool IsProductPurchased(string SKU) { return purchases.Contains(SKU); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public AndroidInventory inventory = new AndroidInventory();
    public bool IsInventoryLoaded;
    public bool IsConnectd;
    List<string> productIds = new List<string>();

    /// <summary>
    /// The ids are only kept: retrieveProducDetails never fills inventory.products with them,
    /// unlike the plug-in, which loads their details from Google Play.
    /// </summary>
    public void addProduct(string SKU) { productIds.Add(SKU); }

    public void loadStore()
    {
        dispatch("on_billing_setup_finished", new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, null));
    }

    public void retrieveProducDetails()
    {
        dispatch("on_retrieve_produc_finished", new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, null));
    }

    public void purchase(string SKU)
    {
        dispatch("on_product_purchased", new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, SKU));
    }

    public void consume(string SKU)
    {
        bool owned = inventory.purchases.Remove(SKU);
        dispatch("on_product_consumed", new BillingResult(owned ? BillingResponseCodes.BILLING_RESPONSE_RESULT_OK : BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, SKU));
    }
}
