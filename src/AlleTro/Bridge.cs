/*
 * Exposes Android platform plugins (Google Play sign-in and leaderboards, in-app billing, local
 * notifications, popups) and the Heyzap and Playhaven ad libraries through static methods and
 * string constants. A caller first puts a handler on one of the public static Action fields, then
 * passes the matching constant to addEventListener. Bridge then registers its own handler under
 * the plugin's lowercase event name, and that handler unpacks the plugin's event data into the
 * Action's arguments. The billing-setup and product-retrieval handlers unregister themselves after
 * their first event. Dialog and Message wrap native popups and forward the user's answer to an
 * Action field.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;

namespace AlleTro
{
	public class Bridge : MonoBehaviour
	{
		/// <summary>
		/// Ids for addEventListener and removeEventListener. ApplicationDidBecomeActive,
		/// DeviceTokenRecieved and RemoteNotificationReceived have no case in either switch, so
		/// passing them registers nothing.
		/// </summary>
		public const string ApplicationDidBecomeActive				= "APPLICATION_DID_BECOME_ACTIVE";
		public const string PlayerDisconnected						= "PLAYER_DISCONNECTED";
		public const string GameCenterPlayerAuthenticated			= "GAME_CENTER_PLAYER_AUTHENTICATED";
		public const string GameCenterLeaderboardScoreLoaded		= "GAME_CENTER_LEADERBOARD_SCORE_LOADED";
		public const string DeviceTokenRecieved						= "DEVICE_TOKEN_RECEIVED";
		public const string RemoteNotificationReceived				= "REMOTE_NOTIFICATION_RECEIVED";

		public const string Purchased 								= "Purchased";
		public const string Deferred 								= "Deferred";
		public const string Failed 									= "Failed";
		public const string Restored 								= "Restored";
		public const string SKErrorUnknown							= "SKErrorUnknown";
		public const string SKErrorClientInvalid					= "SKErrorClientInvalid";
		public const string SKErrorPaymentInvalid					= "SKErrorPaymentInvalid";
		public const string SKErrorStoreProductNotAvailable			= "SKErrorStoreProductNotAvailable";
		public const string SKErrorPaymentNotAllowed				= "SKErrorPaymentNotAllowed";
		public const string SKErrorPaymentCancelled					= "SKErrorPaymentCancelled";

		public const string BillingSetupFinished					= "ON_BILLING_SETUP_FINISHED";
		public const string RetrieveProductFinished					= "ON_RETRIEVE_PRODUC_FINISHED";
		public const string ProductConsumed							= "ON_PRODUCT_CONSUMED";
		public const string ProductPurchased						= "ON_PRODUCT_PURCHASED";
		/// <summary>
		/// Error-code strings that the purchase and consume handlers pass on in place of
		/// BillingResponseCodes values, so callers can compare plain strings without referencing
		/// the plugin's enum.
		/// </summary>
		public const string BillingResponseResultUserCanceled		= "BILLING_RESPONSE_RESULT_USER_CANCELED";
		public const string BillingHelperUserCancelled				= "BILLINGHELPERR_USER_CANCELLED";
		public const string BillingResponseResultBillingUnavailable	= "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
		public const string BillingResponseResultItemAlreadyOwned	= "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
		public const string BillingResponseResultItemUnavailable	= "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
		public const string BillingResponseResultDeveloperError		= "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
		public const string BillingResponseResultError				= "BILLING_RESPONSE_RESULT_ERROR";
		public const string BillingResponseResultItemNotOwned		= "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";

		/// <summary>
		/// Accepted values for startHeyzapAds; each is mapped to the library's own flag constant of
		/// the same meaning.
		/// </summary>
		public const string FlagDisableAutomaticFetching            = "FLAG_DISABLE_AUTOMATIC_FETCHING";
		public const string FlagNoOptions                           = "FLAG_NO_OPTIONS";

		/// <summary>
		/// Accepted tags for setDisplayListenerHeyzapAds, one per ad format.
		/// </summary>
		public const string InterstitialAdDisplayListenerHeyzap     = "InterstitialAdDisplayListener";
		public const string VideoAdDisplayListenerHeyzap            = "VideoAdDisplayListener";
		public const string IncentivizedAdDisplayListenerHeyzap     = "IncentivizedAdDisplayListener";

		/// <summary>
		/// Result callbacks invoked by the handlers further down. Each starts as an empty delegate,
		/// so invoking it with no subscriber does nothing. Because these are plain fields,
		/// assigning with = replaces every earlier subscriber, while += adds one.
		/// </summary>
		public static System.Action<bool> OnStoreKitInitComplete = delegate(bool a) {/* */};
		/// <summary>
		/// As invoked by OnTransactionCompleteDelegate, the arguments are an empty string, the
		/// product SKU, a mapped error-code string and the success flag.
		/// </summary>
		public static System.Action<string, string, string, bool> OnTransactionComplete = delegate(string a, string b, string c, bool d) {/* */};
		public static System.Action<bool> OnRestoreComplete = delegate(bool a) {/* */};
		public static System.Action<bool> OnGameCenterAuth = delegate(bool a) {/* */};
		public static System.Action<bool, int> OnScoreLoaded = delegate(bool a, int b) {/* */};
		public static System.Action OnApplicationDidBecomeActive = delegate() {/* */};
		public static System.Action OnPlayerDisconnected = delegate() {/* */};
		public static System.Action<bool> OnBillingConnected = delegate(bool a) {/* */};
		public static System.Action<bool> OnRetrieveProductFinished = delegate(bool a) {/* */};
		public static System.Action<bool, string, string> OnProductConsumed = delegate(bool a, string b, string c) {/* */};
		public static System.Action<byte[], string> OnTokenReceived = delegate(byte[] a, string b) {/* */};


		public static void SubscribeInAppPurchases()
		{
		}

		/// <summary>
		/// SubscribeDelegatesPlayhaven adds the delegate these events hold at that moment, a fixed
		/// invocation list. Handlers must therefore be added here before subscribing; any added
		/// later are not reached through PlayhavenManager.
		/// </summary>
		public static event System.Action<int> badgeCountRequestSucceededEventPlayhaven = delegate(int a) {/* */};
		public static event System.Action<string> badgeCountRequestFailedEventPlayhaven = delegate(string a) {/* */}; 
		public static event System.Action<string, string> contentDismissedEventPlayhaven = delegate(string a, string b) {/* */};
		public static event System.Action<string, string> contentRequestFailedEventPlayhaven = delegate(string a, string b) {/* */};

		public static void SubscribeDelegatesPlayhaven()
		{
			PlayhavenManager.badgeCountRequestSucceededEvent += badgeCountRequestSucceededEventPlayhaven;
			PlayhavenManager.badgeCountRequestFailedEvent += badgeCountRequestFailedEventPlayhaven;
			PlayhavenManager.contentRequestFailedEvent += contentRequestFailedEventPlayhaven;
			PlayhavenManager.contentDismissedEvent += contentDismissedEventPlayhaven;
		}

		/// <summary>
		/// Removal matches the invocation list the events hold now. It only undoes the subscription
		/// if these events still hold the same handlers as when SubscribeDelegatesPlayhaven ran.
		/// </summary>
		public static void UnsubscribeDelegatesPlayhaven()
		{
			PlayhavenManager.badgeCountRequestSucceededEvent -= badgeCountRequestSucceededEventPlayhaven;
			PlayhavenManager.badgeCountRequestFailedEvent -= badgeCountRequestFailedEventPlayhaven;
			PlayhavenManager.contentRequestFailedEvent -= contentRequestFailedEventPlayhaven;
			PlayhavenManager.contentDismissedEvent -= contentDismissedEventPlayhaven;
		}

		/// <summary>
		/// Raised by the three listener methods at the end of the class. Those methods, not these
		/// events, are handed to the ad library, so handlers added here at any time are reached.
		/// </summary>
		public static event System.Action<string, string> InterstitialAdDisplayListenerDelegate = delegate(string a, string b) {/* */};
		public static event System.Action<string, string> VideoAdDisplayListenerDelegate = delegate(string a, string b) {/* */};
		public static event System.Action<string, string> IncentivizedAdDisplayListenerDelegate = delegate(string a, string b) {/* */};

		//--------------------------------------
		// INITIALIZE
		//--------------------------------------

		public static void addEventListener(string id)
		{

			// Each id is mapped to the plugin singleton that owns the event and to that plugin's
			// event name. An id with no case falls through and nothing is registered.
			switch(id)
			{

			case GameCenterPlayerAuthenticated:
				SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnGameCenterAuthDelegate);
				break;

			
			case GameCenterLeaderboardScoreLoaded:
				SA_Singleton<GooglePlayManager>.instance.addEventListener("score_request_received", OnScoreLoadedDelegate);
				break;


			case PlayerDisconnected:
				SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnectedDelegate);
				break;
			
			case BillingSetupFinished:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
			
			case RetrieveProductFinished:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
			
			case ProductConsumed:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
			
			case ProductPurchased:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.addEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;

			}
		}

		public static void removeEventListener(string eventID)
		{
			// Mirrors addEventListener. The singleton, event name and handler must match those
			// used when adding, or nothing is removed.
			switch(eventID)
			{
				
			case GameCenterPlayerAuthenticated:
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnGameCenterAuthDelegate);
				break;
				
				
			case GameCenterLeaderboardScoreLoaded:
				SA_Singleton<GooglePlayManager>.instance.removeEventListener("score_request_received", OnScoreLoadedDelegate);
				break;
				
				
			case PlayerDisconnected:
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnectedDelegate);
				break;
				
			case BillingSetupFinished:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_billing_setup_finished", OnBillingConnectedDelegate);
				break;
				
			case RetrieveProductFinished:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_retrieve_produc_finished", OnRetriveProductsFinishedDelegate);
				break;
				
			case ProductConsumed:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_product_consumed", OnProductConsumedDelegate);
				break;
				
			case ProductPurchased:
				SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener("on_product_purchased", OnTransactionCompleteDelegate);
				break;

			}
		}

		public static void initGameCenterManager()
		{			
			// The result arrives only through the "player_connected" event. OnGameCenterAuth fires
			// only if GameCenterPlayerAuthenticated was passed to addEventListener before this
			// call.
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}


		//--------------------------------------
		// IN APP PURCHASNES
		//--------------------------------------


		public static bool IsStoreLoaded
		{
			get {
				// CoinPurchasesManager.SetPrices shows real prices only when both this and
				// IsConnected are true.
				return SA_Singleton<AndroidInAppPurchaseManager>.instance.IsInventoryLoaded;	
			}
		}

		public static bool IsPlayerConnected
		{
			get {
				// Reads the plugin's static connection state instead of going through the
				// singleton instance.
				return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			}
		}
		
		public static bool IsConnected
		{
			get {
				return SA_Singleton<AndroidInAppPurchaseManager>.instance.IsConnectd;
			}
		}


		public static void loadStore()
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.loadStore();
		}	

		public static void addProduct(string packId)
		{

			SA_Singleton<AndroidInAppPurchaseManager>.instance.addProduct(packId);
		}

		public static void buyProduct(string productId)
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase(productId);
		}

		public static void restorePurchases()
		{
		}
		

		public static string getProductLocalizedPrice(string productId)
		{
			// Gives "BUY" when the inventory has no details for the id, for example before product
			// details are retrieved. Otherwise it gives the store's price string.
			GoogleProductTemplate product = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetProductDetails(productId);
			if (product != null) {

				return product.price;

			} else {
				return "BUY";	
			}
		}

		public static void RetrieveProducDetails()
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();	
		}

		public static bool IsProductPurchased(string packId)
		{
			return SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(packId);
		}

		public static void Consume(string packId)
		{
			SA_Singleton<AndroidInAppPurchaseManager>.instance.consume(packId);
		}


		//--------------------------------------
		// LOCAL NOTIFICATIONS
		//--------------------------------------

		public static void RequestNotificationPermissions()
		{
			
		}

		public static void CancelAllLocalNotifications()
		{
			SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();
		}

		public static void ApplicationIconBadgeNumber(int badges)
		{

		}

		public static void ScheduleNotification(int time, string message, bool sound, int badges)
		{
			// Only message and time are passed to the plugin, and the title is
			// AppEventHandler.gameName. The sound and badges arguments are not forwarded.
			SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(AppEventHandler.gameName, message, time);

		}

		public static void RegisterForRemoteNotifications()
		{
			
		}


		//--------------------------------------
		// GAME CENTER
		//--------------------------------------

		public static void showMessage(string title, string message)
		{
			AndroidMessage.Create(title, message);
		}


		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			// The result comes back on "score_request_received" to OnScoreLoadedDelegate. That
			// handler reads the score with the same ALL_TIME and GLOBAL filters, so both places
			// must change together.
			SA_Singleton<GooglePlayManager>.instance.LoadPlayerCenteredScores(leaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}
		
		public static void reportScore(long score, string leaderboardId)
		{
		
			// The plugin takes the leaderboard id first, the reverse of this method's parameter
			// order.
			SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(leaderboardId, score);
		}
		
		public static void showLeaderboards()
		{
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardsUI();
		}


		public static void showLeaderboard(string leaderboardId)
		{
			SA_Singleton<GooglePlayManager>.instance.ShowLeaderBoardById(leaderboardId);
		}




		//--------------------------------------
		// SOCIAL SHARING
		//--------------------------------------


		public static void openUrl(string url)
		{

		}


		public static void sendMail(string subject, string email)
		{

			AndroidSocialGate.SendMail(string.Empty, string.Empty, subject, email);
		}
		
		public static void viewStoreProduct(string id)
		{
			// The id is opened as a URL, so callers must pass a full store address rather than a
			// bare product id.
			Application.OpenURL(id);
		}

		public static void EnableImmersiveMode()
		{
			SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		}

		public static void UnlockAchievement(string id)
		{
			SA_Singleton<GooglePlayManager>.instance.UnlockAchievement(id);
		}

		public static void startHeyzapAds(string ID,string flag)
		{			

			// Any flag other than the two constants skips HeyzapAds.start, so the ad library is
			// not started.
			switch(flag)
			{

			case Bridge.FlagDisableAutomaticFetching:
				HeyzapAds.start(ID, HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
				break;

			case Bridge.FlagNoOptions:
				HeyzapAds.start(ID, HeyzapAds.FLAG_NO_OPTIONS);
				break;
			}
		}
		
		public static void setDisplayListenerHeyzapAds(string tag)
		{
			// Registers this class's forwarding methods, which raise the matching event at the
			// bottom of the class. An unrecognised tag registers nothing.
			switch(tag)
			{
				
			case Bridge.InterstitialAdDisplayListenerHeyzap:
				HZInterstitialAd.setDisplayListener(InterstitialAdDisplayListener);
				break;
				
			case Bridge.VideoAdDisplayListenerHeyzap:
				HZVideoAd.setDisplayListener(VideoAdDisplayListener);
				break;
				
			case Bridge.IncentivizedAdDisplayListenerHeyzap:
				HZIncentivizedAd.setDisplayListener(IncentivizedAdDisplayListener);
				break;
				
			}
		}
		
		public static void showMediationTestSuiteHeyzapAds()
		{
			HeyzapAds.showMediationTestSuite();
		}

		public static void showHZInterstitialAd(string tag)
		{
			HZInterstitialAd.show(tag);
		}

		public static void showHZIncentivizedAd(string tag)
		{
            HZIncentivizedAd.show(tag);
		}

		public static void showHZVideoAd(string tag)
		{
			HZVideoAd.show(tag);
		}

		public static void fetchHZInterstitialAd(string adID)
		{
			HZInterstitialAd.fetch(adID);
		}

		public static void fetchHZIncentivizedAd(string tag)
		{
            HZIncentivizedAd.fetch(tag);
		}

		public static void fetchHZVideoAd(string tag)
		{
			HZVideoAd.fetch(tag);
		}

		public static bool isAvailableHZIncentivizedAd(string tag)
		{
            return HZIncentivizedAd.isAvailable(tag);
		}
		
		public static void initPlayhaven(string token, string secret)
		{
			Playhaven.init(token, secret);			
		}
		
		public static void requestAppOpenPlayhaven()
		{
			Playhaven.requestAppOpen();
		}
		
		public static void getContentBadgeNumberPlayhaven(string badge)
		{
			Playhaven.getContentBadgeNumber(badge);
		}
		
		public static void sendContentRequestPlayhaven(string placement, bool showsOverlayImmediately)
		{
			Playhaven.sendContentRequest(placement, showsOverlayImmediately);
		}

		//--------------------------------------
		// GAME CENTER HANDLERS
		//--------------------------------------
		public static void OnGameCenterAuthDelegate ()
		{
			OnGameCenterAuth(true);
		}
		
		//--------------------------------------
		// GOOGLE PLAY HANDLERS
		//--------------------------------------
		
		public static void OnScoreLoadedDelegate(UnionAssets.FLE.CEvent e)
		{
			// The leaderboard is looked up by the id carried in the result, and the current
			// player's all-time global entry is read from it. If either is missing, OnScoreLoaded
			// is not invoked at all, so callers get no callback in that case. The long score is
			// narrowed to int with an unchecked cast.
			GooglePlayResult result = e.data as GooglePlayResult;
			GPLeaderBoard leaderboard = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(result.leaderboardId);
			if (leaderboard != null)
			{
				GPScore currentPlayer = leaderboard.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
				if (currentPlayer != null)
				{
					OnScoreLoaded(result.isSuccess, (int)currentPlayer.score);
				}
			}
		}


		public static void OnPlayerDisconnectedDelegate ()
		{
			OnPlayerDisconnected();
		}


		//--------------------------------------
		// BILLING
		//--------------------------------------
		public static void OnBillingConnectedDelegate (UnionAssets.FLE.CEvent e)
		{
			
			BillingResult result = e.data as BillingResult;
			// The handler removes itself before invoking the callback. A callback that re-adds the
			// listener therefore keeps it. Without re-adding, later setup events are not
			// delivered.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_billing_setup_finished",  OnBillingConnectedDelegate);
			OnBillingConnected(result.isSuccess);
		}
		
		
		public static void OnRetriveProductsFinishedDelegate (UnionAssets.FLE.CEvent e)
		{
			BillingResult result = e.data as BillingResult;
			// Like the billing-setup handler, this runs once per
			// addEventListener(RetrieveProductFinished) call, because it unregisters itself before
			// notifying.
			SA_Singleton<AndroidInAppPurchaseManager>.instance.removeEventListener ("on_retrieve_produc_finished",  OnRetriveProductsFinishedDelegate);
			OnRetrieveProductFinished(result.isSuccess);
		}
		
		public static void OnTransactionCompleteDelegate (UnionAssets.FLE.CEvent e)
		{
			// Translates the plugin response code into a string constant. Any code not listed
			// yields string.Empty, so callers should decide success from the bool and read the
			// code only for its reason.
			BillingResult result = e.data as BillingResult;
			string error_code;
			switch(result.response) {
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED:	error_code 	= BillingResponseResultUserCanceled;			break;
				case BillingResponseCodes.USER_CANCELLED:							error_code 	= BillingHelperUserCancelled;					break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE:	error_code 	= BillingResponseResultBillingUnavailable;		break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:	error_code 	= BillingResponseResultItemAlreadyOwned;		break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE:		error_code 	= BillingResponseResultItemUnavailable;			break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR:		error_code 	= BillingResponseResultDeveloperError;			break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR:				error_code 	= BillingResponseResultError;					break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED:		error_code 	= BillingResponseResultItemNotOwned;			break;	
				default:																error_code 	= string.Empty;													break;
			}

			// The first argument is always string.Empty here. The SKU is read from result.purchase
			// whether or not the purchase succeeded.
			OnTransactionComplete(string.Empty, result.purchase.SKU, error_code, result.isSuccess);
		}

		public static void OnProductConsumedDelegate (UnionAssets.FLE.CEvent e)
		{
			BillingResult result = e.data as BillingResult;
			string error_code;
			// Same mapping as OnTransactionCompleteDelegate; a new code added to one switch must
			// also be added to the other.
			switch(result.response) {
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED:	error_code 	= BillingResponseResultUserCanceled;			break;
				case BillingResponseCodes.USER_CANCELLED:							error_code 	= BillingHelperUserCancelled;					break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE:	error_code 	= BillingResponseResultBillingUnavailable;		break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:	error_code 	= BillingResponseResultItemAlreadyOwned;		break;
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE:		error_code 	= BillingResponseResultItemUnavailable;			break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR:		error_code 	= BillingResponseResultDeveloperError;			break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR:				error_code 	= BillingResponseResultError;					break;	
				case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED:		error_code 	= BillingResponseResultItemNotOwned;			break;	
				default:																error_code 	= string.Empty;													break;
			}
			OnProductConsumed(result.isSuccess, result.purchase.SKU, error_code);
		}

		public static void InterstitialAdDisplayListener(string state, string tag)
		{
			InterstitialAdDisplayListenerDelegate(state, tag);
		}
		
		public static void VideoAdDisplayListener(string state, string tag)
		{
			VideoAdDisplayListenerDelegate(state, tag);
		}

		public static void IncentivizedAdDisplayListener(string state, string tag)
		{
			IncentivizedAdDisplayListenerDelegate(state, tag);
		}
	}

	/// <summary>
	/// Wraps AndroidDialog. Create wires the native dialog to OnDialogComplete and returns at once,
	/// so the caller sets OnComplete on the returned object before the user answers.
	/// </summary>
	public class Dialog
	{
		public static Dialog Create(string title, string message, string yes, string no)
		{
			Dialog dialog = new Dialog();
			AndroidDialog ad = AndroidDialog.Create(title, message, yes, no);
			ad.OnComplete += dialog.OnDialogComplete;
			return dialog;
		}

		public System.Action<bool> OnComplete = delegate(bool a){/* */};
		
		//--------------------------------------
		// PRIVATE METHODS
		//--------------------------------------
		
		public void OnDialogComplete(AndroidDialogResult result)
		{
			// Only AndroidDialogResult.YES maps to true; every other result reports false.
			if(result == AndroidDialogResult.YES)
				OnComplete (true);
			else
				OnComplete (false);
		}
		
	}

	public class Message
	{
		public static Message Create(string title, string content)
		{
			Message message = new Message();
			AndroidMessage am = AndroidMessage.Create(title, content, "Ok");
			// The lambda reads message.OnComplete when the popup closes, not when Create runs, so
			// a handler assigned after Create is still called.
			am.OnComplete += delegate() { message.OnComplete(); };
			
			return message;
		}

		public System.Action OnComplete = delegate(){/* */};
	}
}
