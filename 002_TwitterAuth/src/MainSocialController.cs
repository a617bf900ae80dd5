/*
 * Connects platform callbacks and game-side requests to in-app purchases, Facebook, Twitter and
 * VKontakte, with one persistent instance and mostly static state. Purchase callbacks turn a
 * product id into a currency kind and a zero-based payment index, credit the player through Core,
 * Bank and DataServerCS, and report the payment in a coroutine. Social calls go through facade
 * objects that Awake creates, and in the editor they are skipped or simulated. Rewards for posts
 * are queued per network and paid out when that network's "post made" callback arrives. Facebook
 * friends are kept in PlayerPrefs under fbFriendsCount, fbName_i and fbId_i, so the names and ids
 * callbacks must list friends in the same order.
 */
using UnityEngine;
using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;

public class MainSocialController : MonoBehaviour
{
	/// <summary>
	/// 24 hours in milliseconds (86,400,000). It is compared with differences of Core.getTime()
	/// values, so both must use the same unit.
	/// </summary>
	private const double timeForScreenshots = 24 * 60 * 60 * 1000; // 24 hour
	
	public static MainSocialController instance;

	/// <summary>
	/// Receipt fields filled by OnReceiveSignedDataFromMarket and OnReceiveTransactionFromAppStore.
	/// A field keeps its previous value when a response lacks that key, and nonce is set only from
	/// an App Store "receipt".
	/// </summary>
	public static string nonce;
	public static string purchaseTime;
	public static string orderId;
	public static string developerPayload;
	public static string packageName;
	public static string token;
	public static string signedResponse;
	
	/// <summary>
	/// Created only by the first instance in Awake. The static wrappers dereference these, so
	/// calling them before Awake runs throws a NullReferenceException.
	/// </summary>
	private static InAppPurchaseFacade inAppPurchase;
	private static FacebookFacade facebook;
	private static TwitterFacade twitter;
	private static GeneralFacade utilities;
	private static VkontakteFacade vkontakte;
	
	/// <summary>
	/// Set by OnFacebookUserLoggedIn when the Facebook user has a name or a gender.
	/// </summary>
	public static bool canUpdateProfileDialog = false;
	public static string currentUserFBName = string.Empty;
	public static string currentUserFBGender = string.Empty;
	private static bool fbSessionValid = false;
	
	/// <summary>
	/// When the player's user name is not yet valid, OnFriendsDownloaded stores the encoded id list
	/// here and raises both flags so the import can run later.
	/// </summary>
	public static string jsonFriends = string.Empty;
	public static bool saveProfileInfoAnyway = false;
	public static bool needImportFriendsLater = false;
	
	/// <summary>
	/// Same deferral for Twitter followers, set by OnFollowersDownloaded.
	/// </summary>
	public static string jsonFollowers = string.Empty;
	public static bool needImportFollowersLater = false;
	/// <summary>
	/// Holds the tweet text that LoginTwitter stores before it shows the login dialog.
	/// </summary>
	public static string queueMessage = string.Empty;
	
	/// <summary>
	/// Chooses between the TwitterAndroid calls and SendMessage to a "Twitter" game object in
	/// LoginTwitter, ShareTwitter, IsTwitterLoggedIn and LogoutTwitter.
	/// </summary>
	private static bool useExternalLib = true;
	
	/// <summary>
	/// Core.getTime() value at which OnShowOfferDialog last showed an offer; 0 lets the first offer
	/// through.
	/// </summary>
	private static double lastTimeOfferShowed = 0;
	
	/// <summary>
	/// One pending reward for a post on a single network. VK entries have isVK true and isFB false,
	/// Facebook entries have isFB true, and Twitter entries have both false.
	/// </summary>
	private class PostReward
	{
		public PostReward(int money, int gold, int exp, bool _isFB, bool _isVK)
		{
			moneyReward = money;
			goldReward = gold;
			expReward = exp;
			isFB = _isFB;
			isVK = _isVK;
		}
		
		/// <summary>
		/// The source code passed to Core depends on the network: 2108 for VK whatever isFB holds,
		/// otherwise 2101 for Facebook and 2102 for Twitter. Only amounts above zero are credited.
		/// </summary>
		public void OnGiveReward()
		{
			int rewardType;
			if (!isVK)
			{
				rewardType = isFB ? 2101 : 2102;
			}
			else
			{
				rewardType = 2108;
			}
			
			if (moneyReward > 0)
			{
				Core.addMoney(moneyReward, rewardType);
			}
			if (goldReward > 0)
			{
				Core.addGold(goldReward, rewardType);
			}
			if (expReward > 0)
			{
				Core.addExp(expReward, rewardType);
			}
		}
		
		public int moneyReward;
		public int goldReward;
		public int expReward;
		public bool isVK;
		/// <summary>
		/// The default of true is always overwritten by the constructor.
		/// </summary>
		public bool isFB = true;
	}
	
	/// <summary>
	/// Static FIFO of unpaid post rewards, shared by all callers and kept until a matching post
	/// callback consumes an entry.
	/// </summary>
	private class PostRewardQueue
	{
		public static List<PostReward> rewards = new List<PostReward>();
		
		public static void AddReward(PostReward objReward)
		{
			rewards.Add(objReward);
		}
		
		/// <summary>
		/// Takes the first entry in insertion order that matches. A VK call takes the first entry
		/// with isVK, and a non-VK call takes the first entry whose isFB equals the argument.
		/// Because VK entries carry isFB false, a Twitter call (false, false) on a queue [VK, TW]
		/// picks the VK entry and pays it with code 2108.
		/// </summary>
		public static void OnProcessReward(bool isFB, bool isVK)
		{
			PostReward processedPostReward = null;
			for (int i = 0; i < rewards.Count && processedPostReward == null; ++i)
			{
				if (rewards[i].isVK && isVK)
				{
					processedPostReward = rewards[i];
				}
				else if (rewards[i].isFB == isFB && !isVK)
				{
					processedPostReward = rewards[i];
				}
			}
			
			// Each call pays and removes at most one entry. With no match the queue is left as it
			// was.
			if (processedPostReward != null)
			{
				processedPostReward.OnGiveReward();
				rewards.Remove(processedPostReward);
			}
		}	
	}
	
	/// <summary>
	/// Keeps a single instance across scene loads. A later copy destroys its own game object, so
	/// the facades and instance stay those of the first one.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
			
			inAppPurchase = new InAppPurchaseFacade();
			facebook = new FacebookFacade();
			twitter = new TwitterFacade();
			utilities = new GeneralFacade();
			vkontakte = new VkontakteFacade();
		}
		else 
		{ 
			Destroy(gameObject);
		}
	}
	
	void Start()
	{
		// Sets the friend count to -1 ("unknown") on every start, so the first
		// UpdateFacebookFriendsInfo in a session fetches the list again.
		PlayerPrefs.SetInt("fbFriendsCount", -1);
		CheckFacebookSession();
	}
	
	/// InAppPayment
	public static void ChangeCoins(string itemId)
	{
		inAppPurchase.changeCoins(itemId);
	}
	public void OnAddMoneyFromInAppPurchase(string itemId) // callback called from java
	{
		OnAddMoneyFromInAppPurchase_OrElriNix(itemId, false, false);
	}	
	/// <summary>
	/// Shows the bonus dialog with the localized price and caches that price in PlayerPrefs.
	/// </summary>
	public void PriceAndroid(string price)
	{
		DialogController.ShowGetBonusCodeDialog(1, 0, price, false);
		PlayerPrefs.SetString("PriceLocalized", price);
		PlayerPrefs.Save();
	}
	
	public void ItemPriceAndroid(string itemPrice)
	{
		PlayerPrefs.SetString("ItemPriceLocalized", itemPrice);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The four public overloads all funnel into OnAddMoneyFromInAppPurchase_OrElriNix. The ElriNix
	/// ones pass true, which switches the reported price to the ElriNix price with currency "J".
	/// </summary>
	public void OnAddMoneyFromInAppPurchase(string itemId, bool isTripleDiscount)
	{
		OnAddMoneyFromInAppPurchase_OrElriNix(itemId, false, isTripleDiscount);
	}
	
	public void OnAddMoneyFromElriNix(string itemId, bool isTripleDiscount)
	{
		OnAddMoneyFromInAppPurchase_OrElriNix(itemId, true, isTripleDiscount);
	}
	
	public void OnAddMoneyFromElriNix(string itemId)
	{
		OnAddMoneyFromInAppPurchase_OrElriNix(itemId, true, false);
	}
	
	/// <summary>
	/// Normalizes itemId step by step: strip the known package prefixes and "sale.", remove every
	/// "def", classify by prefix, remove "springsale", remap two silver ids, then take the index
	/// from the last character. For example, "sale.golddef3" becomes "gold3", which is gold with
	/// index 2.
	/// </summary>
	public void OnAddMoneyFromInAppPurchase_OrElriNix(string itemId, bool isElriNix, bool isTripleDiscount)
	{
		ESDebug.Log("OnAddMoneyFromInAppPurchase(" + itemId + ")");
		
		// Each prefix is checked once and in this order, so "sale." is stripped only when it
		// follows any package prefix and is not before it.
		if (itemId.StartsWith("com.talritec.myrailway."))
		{                       
			itemId = itemId.Substring("com.talritec.myrailway.".Length);
		}
		
		if (itemId.StartsWith("com.talritec.myrailwayhd."))
		{                       
			itemId = itemId.Substring("com.talritec.myrailwayhd.".Length);
		}

		if (itemId.StartsWith("ru.syveren.railroad."))
		{                       
			itemId = itemId.Substring("ru.syveren.railroad.".Length);
		}
		
		if (itemId.StartsWith("sale."))
		{
			itemId = itemId.Substring("sale.".Length);
		}
		
		ESDebug.Log("shortened " + itemId);

		bool isGold,
								isStarterKit;
		bool isSheriffStars = false;
		int typeSheriffStars = 0;

		// Replace removes "def" anywhere in the id, not just at the end.
		itemId = itemId.Replace("def", string.Empty);
		// Ids that match none of the four kinds return here and credit nothing.
		if (itemId.StartsWith("gold"))
		{
			isGold = true;
			isStarterKit = false;
		}
		else if (itemId.StartsWith("silver"))
		{
			isGold = false;
			isStarterKit = false;
		}
		else if (itemId.StartsWith("sheriffstars"))
		{
			isGold = false;
			isStarterKit = false;
			isSheriffStars = true;
			// After "sheriffstars" is removed, an id starting with "1" is pack type 1. Anything
			// else, even an empty remainder, is type 2.
			itemId = itemId.Substring("sheriffstars".Length);
			if (itemId.StartsWith("1"))
			{
				typeSheriffStars = 1;
			}
			else
			{
				typeSheriffStars = 2;
			}
		}
		else if (itemId.StartsWith("starterkit"))
		{
			isGold = false;
			isStarterKit = true;				
		}
		else
		{
			return;
		}

		// Maps "silver05" to "silver04" and "silver5" to "silver05". Their last digits give
		// indexes 3 and 4, so "silver5" ends up as index 4.
		itemId = itemId.Replace("springsale", string.Empty);
		if (itemId.StartsWith("silver"))
		{
			if (itemId == "silver05")
			{
				itemId = "silver04";
			}
			else if (itemId == "silver5")
			{
				itemId = "silver05";
			}
		}
		// GetPaymentIndex returns 0 for an id whose last character is not a digit, so lowercase
		// "starterkit" ids get 0 and pass the -1 check.
		int index = GetPaymentIndex(itemId);

		ESDebug.Log("Payment Index " + index);
		if (index != -1)
		{
			int value = 0;
			if (isSheriffStars)
			{
				ESDebug.Log(" typeSheriffStars = " + typeSheriffStars);
				// SendMessage is called here without DontRequireReceiver, and the result of Find
				// is not null-checked. This path therefore depends on a "TaskController" object
				// with a receiver for OnSheriffStarsBoughtSignal.
				GameObject.Find("TaskController").SendMessage("OnSheriffStarsBoughtSignal");
				if (typeSheriffStars == 1)
				{
					DataServerCS.SetSheriffStarsCount(DataServerCS.GetSheriffStarsCount() + (int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_1"));
					DialogController.ShowGetBonusCodeDialog((int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_1"));
				}
				else if (typeSheriffStars == 2)
				{
					DataServerCS.SetSheriffStarsCount(DataServerCS.GetSheriffStarsCount() + (int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_2"));
					DialogController.ShowGetBonusCodeDialog((int)Core.getConstant("SHERIFF_STARS_COUNT_PAYMENT_2"));
				}
			}
			else if (isStarterKit)
			{
				DataServerCS.BuyStarterKit();
				DialogController.ShowCongraulationsSpecialOfferDialog();
				if (!isElriNix)
				{
					// Standard purchases report the price in "$" with false, and ElriNix purchases
					// report the ElriNix price in "J" with true. The coroutine runs on
					// DataServerCS.Instance, not on this object.
					DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetStarterKitPrice(), "$", false));
				}
				else
				{
					DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetElriNixStarterKitPrice(), "J", true));
				}
			}
			else
			{
				// Only the reported id gets the "sale" suffix, and it is added after the index has
				// been computed. The credited amount does not change.
				if (isTripleDiscount)
				{
					itemId += "sale";
				}
				if (isGold)
				{
					value = Bank.GetPaymentGold(index);
					// The source code is 50 + index for gold and 0 + index for silver, so "gold3"
					// credits Bank.GetPaymentGold(2) with code 52.
					Core.addGold(value, 50 + index);
					DialogController.ShowGetBonusCodeDialog(0, value, Initializer.Localize("congrCoinsGoldPurchase"), true);
				}
				else
				{
					value = Bank.GetPaymentMoney(index);
					Core.addMoney(value, 0 + index);
					DialogController.ShowGetBonusCodeDialog(value, 0, Initializer.Localize("congrCoinsSilverPurchase"), true);
				}
				if (!isElriNix)
				{
					DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetPaymentPrice(index), "$", false));
				}
				else
				{
					DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetElriNixPaymentPrice(index), "J", true));
				}
			}
		}
	}
	
	//cheat method...
	public void OnInAppCheat(string itemId)
	{
		ESDebug.Log("OnInAppCheat(" + itemId + ")");
		
		if (itemId.StartsWith("com.talritec.myrailway."))
		{                       
			itemId = itemId.Substring("com.talritec.myrailway.".Length);
		}
		
		if (itemId.StartsWith("com.talritec.myrailwayhd."))
		{                       
			itemId = itemId.Substring("com.talritec.myrailwayhd.".Length);
		}
		
		if (itemId.StartsWith("sale."))
		{
			itemId = itemId.Substring("sale.".Length);
		}
		
		ESDebug.Log("shortened " + itemId);        
	
		itemId = itemId.Replace("springsale", string.Empty);
		if (itemId.StartsWith("silver"))
		{
			if (itemId == "silver05")
			{
				itemId = "silver04";
			}
			else if (itemId == "silver5")
			{
				itemId = "silver05";
			}
		}
		int index = GetPaymentIndex(itemId);

		ESDebug.Log("Payment Index " + index);
		if (index != -1)
		{
			// 404 can come only from GetPaymentIndex for an id starting with "starterKit", so that
			// case reports the starter kit price.
			if (index == 404)
			{
				DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetStarterKitPrice(), "$", false));
			}
			else
			{
				DataServerCS.Instance.StartCoroutine(DataServerCS.notifyPayment(itemId, Bank.GetPaymentPrice(index), "$", false));
			}
		}
		
		DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("youAreCheaterInApp"), "deta4ca02vamp", Initializer.Localize("youAreCheaterTitle"));
	}
	
	/// <summary>
	/// Returns 404 for ids starting with "starterKit". Otherwise it parses only the last character
	/// and subtracts one, so "gold3" gives 2. int.TryParse sets index to 0 when parsing fails, so a
	/// null, empty or non-digit ending gives 0, and only a last digit of "0" gives -1.
	/// </summary>
	private static int GetPaymentIndex(string itemId)
	{
		int index = -1;
		string itemNum = string.Empty;
		if  (!string.IsNullOrEmpty(itemId) && itemId.StartsWith("starterKit"))
		{
			return 404;
		}
		if (!string.IsNullOrEmpty(itemId))
		{
			itemNum = itemId.Substring(itemId.Length - 1);
		}
		if (int.TryParse(itemNum, out index))
		{
			index--;
		}		
		return index;
	}
	
	/// <summary>
	/// Stores the raw response first. Only keys present with non-null values overwrite the static
	/// fields. The explicit cast throws if the JSON top level is not an object.
	/// </summary>
	public void OnReceiveSignedDataFromMarket(string signedData)
	{
		if (string.IsNullOrEmpty(signedData))
			return;

		signedResponse = signedData;
		ESDebug.Log("signedData = " + signedData);
		
		System.Object responseObject = JSON.JsonDecode(signedData);
		if (responseObject == null)
			return;
		
		Hashtable deserialized = (Hashtable)responseObject;
		
		ESDebug.Log("nonce = " + deserialized["nonce"]);
		
		if (deserialized["purchaseTime"] != null)		
			purchaseTime = deserialized["purchaseTime"].ToString();
		if (deserialized["orderId"] != null)		
			orderId = deserialized["orderId"].ToString();
		if (deserialized["developerPayload"] != null)		
			developerPayload = deserialized["developerPayload"].ToString();
		if (deserialized["packageName"] != null)		
			packageName = deserialized["packageName"].ToString();
		if (deserialized["token"] != null)		
			token = deserialized["token"].ToString();
	}
	
	/// <summary>
	/// Unlike the market handler, this one does not null-check the decoded value. The receipt goes
	/// into nonce.
	/// </summary>
	public void OnReceiveTransactionFromAppStore(string transaction)
	{
		if (string.IsNullOrEmpty(transaction))
			return;
		
		ESDebug.Log("transaction = " + transaction);
		
		System.Object responseObject = JSON.JsonDecode(transaction);
		
		Hashtable deserialized = (Hashtable)responseObject;
		
		if (deserialized["purchaseTime"] != null)		
			purchaseTime = deserialized["purchaseTime"].ToString();
		if (deserialized["orderId"] != null)		
			orderId = deserialized["orderId"].ToString();
		if (deserialized["receipt"] != null)		
			nonce = deserialized["receipt"].ToString();
		
		
		ESDebug.Log("purchaseTime = " + deserialized["purchaseTime"]);
		ESDebug.Log("orderId = " + deserialized["orderId"]);
		ESDebug.Log("receipt = " + deserialized["receipt"]);
	}
	
	/// Offers
	public void DisplayOffer(string offer)
	{
		// The as-cast turns non-object JSON into null, so such offers are ignored.
		Hashtable items = JSON.JsonDecode (offer) as Hashtable;
		if (items != null)
			StartCoroutine(DisplayOfferCoroutine(items));
	}
	
	/// <summary>
	/// Polls every 0.1 s until no dialog is open and then shows the offer. SuppressUnload is called
	/// once beforehand, only if dialogs are open at the start.
	/// </summary>
	private IEnumerator DisplayOfferCoroutine(Hashtable items)
	{
		if (DialogController.GetDialogCount() > 0)
		{
			DialogController.SuppressUnload();
		}
		while (DialogController.GetDialogCount() > 0)
			yield return new WaitForSeconds(0.1f);
		
		DialogController.ShowOfferDialog(OfferDialogType.OfferInstallGame, items);
	}
	
	/// <summary>
	/// A name of exactly "gold" credits gold, and any other name credits silver, both with code
	/// 2501. A count that does not parse as Int32 credits nothing and shows no dialog.
	/// </summary>
	public void OnAddMoneyForOffer(string offer)
	{
		Hashtable items = JSON.JsonDecode (offer) as Hashtable;
		if (items != null)
		{
			int c;
			bool isGold;
			if (items["name"].ToString () == "gold")
			{
				isGold = true;
			}
			else
			{
				isGold = false;
			}
			if (Int32.TryParse(items["count"].ToString(), out c))
			{
				if (isGold)
				{
					Core.addGold (c, 2501, false);
					DialogController.ShowGetBonusCodeDialog(0, c, Initializer.Localize("congrCoins"), false);
				}
				else
				{
					Core.addMoney (c, 2501, false);
					DialogController.ShowGetBonusCodeDialog(c, 0, Initializer.Localize("congrCoins"), false);
				}
			}
		}
	}
	
	public void OnOfferBtnClicked(string url)
	{
		Application.OpenURL(url);
	}
	
	/// Facebook
	private void SaveUserID(string id)
	{
		PlayerPrefs.SetString("UserID", id);
	}
	
	/// <summary>
	/// Writes "DefaultDeviceID" only when no UserID key exists yet, so it never overwrites a saved
	/// id.
	/// </summary>
	private void SetUserID()
	{
		if (!PlayerPrefs.HasKey("UserID"))
		{
			SaveUserID("DefaultDeviceID");
		}
	}
	
	/// <summary>
	/// The three logging callbacks differ only in the status passed to logFacebook: -1 for a
	/// request, 1 for a response and 0 for an error.
	/// </summary>
	public void OnLogFacebookRequest(string log)
	{
		ESDebug.Log("OnLogFacebookRequest " + log);
		DataServerCS.Instance.StartCoroutine(DataServerCS.logFacebook(log, -1));
	}
	
	public void OnLogFacebookResponse(string log)
	{
		ESDebug.Log("OnLogFacebookResponse " + log);
		DataServerCS.Instance.StartCoroutine(DataServerCS.logFacebook(log, 1));
	}
	
	public void OnLogFacebookError(string log)
	{
		ESDebug.Log("OnLogFacebookError " + log);
		DataServerCS.Instance.StartCoroutine(DataServerCS.logFacebook(log, 0));
	}
	
	/// <summary>
	/// Gold is granted on every login while useConnectReward is on. The type-34 task check fires
	/// only if AuthorizedRecently() is false, and that must be tested before
	/// SetAuthorizationStartTime resets the window.
	/// </summary>
	public void OnFacebookLoggedIn(string input)
	{
		fbSessionValid = true;
		GameObject taskController = GameObject.Find("TaskController");
		taskController.SendMessage("OnFacebookLoggedInSignal", SendMessageOptions.DontRequireReceiver);
		if (DataServerCS.useConnectReward)
		{
			int fbReward = DataServerCS.GetFacebookReward();
			Core.addGold(fbReward, 2700);
			if (!DataServerCS.AuthorizedRecently())
			{
				taskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
			}
			DataServerCS.SetAuthorizationStartTime();
			ESDebug.Log("Give gold for FB logging : " + fbReward);
		}
	}
	
	public void OnFacebookLoggedOut(string input)
	{
		fbSessionValid = false;
	}

	/// <summary>
	/// Returns silently without an internet connection. In the editor it fakes a successful login.
	/// The facade takes its arguments in the order message, caption, link, description, picture,
	/// name, which differs from this method's parameter order.
	/// </summary>
	public static void LoginFacebookWithMessage(string _message, string _name, string _link, string _description, string _picture, string _caption)
	{
		Core.internetConnection();
		if (!Core.isInternetConnection)
			return;
		
		if (Application.isEditor)
		{
			instance.OnFacebookLoggedIn("true");
		}
		else
		{		
			// begin facebook login
			facebook.LoginWithMessage(_message, _caption, _link, _description, _picture, _name);
		}
	}
	
	public static void LogoutFacebook()
	{
		// end facebook session
		if (!Application.isEditor)
		{	
			facebook.Logout();
		}
	}
	
	public static void FetchFacebookFriendsList()
	{
		ESDebug.Log("Fetch facebook friends");
		if (!Application.isEditor)
		{
			facebook.FetchFriendsList();
		}
	}
	
	public static void CheckFacebookSession()
	{
		fbSessionValid = IsFacebookSessionValid();
	}
	
	/// <summary>
	/// Always false in the editor, so Facebook-only paths such as UpdateFacebookFriendsInfo never
	/// run there.
	/// </summary>
	public static bool IsFacebookSessionValid()
	{
		if (!Application.isEditor)
		{
			bool isFBValid = facebook.IsSessionValid();
			return isFBValid;
		}
		return false;
	}
	
	/// <summary>
	/// Fetches only while the count is -1. A stored 0 means an empty list is already known and does
	/// not fetch again.
	/// </summary>
	private static void UpdateFacebookFriendsInfo()
	{
		int storedFriendsCount = PlayerPrefs.GetInt("fbFriendsCount", -1);
		if (storedFriendsCount == -1)
		{
			ESDebug.Log("Fetching friend's list for names");
			FetchFacebookFriendsList();
		}
	}
	
	/// <summary>
	/// The stored open id is the Facebook id prefixed with "o". The profile fields are updated when
	/// either the name or the gender is non-empty.
	/// </summary>
	public void OnFacebookUserLoggedIn(string id)
	{
		DataServerCS.setCurrentUserOpenId("o" + id);
		AndroidJavaObject user = facebook.GetCurrentUser();
		if (user != null)
		{
			string name = user.Get<string>("name").ToString();
			string gender = user.Get<string>("gender").ToString();
			if (!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(gender))
			{
				canUpdateProfileDialog = true;
				currentUserFBName = name;
				currentUserFBGender = gender;
			}
		}
	}
	
	/// <summary>
	/// Pairs fbId_i with fbName_i by index and skips pairs where either part is empty.
	/// Dictionary.Add throws if the same id appears twice, and a count of 0 or -1 returns an empty
	/// dictionary.
	/// </summary>
	public static Dictionary<string, string> GetFacebookFriendsFromPrefs()
	{
		Dictionary<string, string> friends = new Dictionary<string, string>();
		int count = PlayerPrefs.GetInt("fbFriendsCount", -1);
		if (count > 0) 
		{
			for (int i = 0; i < count; ++i)
			{
				string name = PlayerPrefs.GetString("fbName_" + i, string.Empty);
				string id = PlayerPrefs.GetString("fbId_" + i, string.Empty);
				if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(id))
					continue;
				friends.Add(id, name);
			}
		}
		return friends;
	}
	
	// x1;x2;x3; ... 
	public void OnFriendsNamesDownloaded(string input)
	{
		ESDebug.Log("OnFriendsNamesDownloaded : " + input);
		
		ArrayList names = new ArrayList();
		string[] namesStrings = input.Split(new char[1] {';'});
		ESDebug.Log("OnFriendsNamesDownloaded Length : " + namesStrings.Length);
		for (int i = 0; i < namesStrings.Length; ++i)
		{
			names.Add(namesStrings[i]);
		}
		
		// Input without any ';' stores a count of 0, even when it holds one name. A trailing ';'
		// counts an empty last element: "a;b;" stores a count of 3 with fbName_2 empty, and
		// GetFacebookFriendsFromPrefs later skips that entry.
		int newCount = input.Contains(";") ? names.Count : 0;
		PlayerPrefs.SetInt("fbFriendsCount", newCount);
		for (int i = 0; i < newCount; ++i)
		{
			ESDebug.Log("FB friend name = " + (string)names[i]);
			PlayerPrefs.SetString("fbName_" + i, (string)names[i]);
		}
	}
	
	// x1;x2;x3; ... 
	public void OnFriendsDownloaded(string input)
	{
		ESDebug.Log("OnFriendsDownloaded : " + input);
		
		ArrayList ids = new ArrayList();
		string[] idsStrings = input.Split(new char[1] {';'});
		for (int i = 0; i < idsStrings.Length; ++i)
		{
			ids.Add(idsStrings[i]);
			PlayerPrefs.SetString("fbId_" + i, (string)ids[i]);
		}
		
		Hashtable deserialized = (Hashtable) Core.userInfo[(object) "user"];
		var friendsName = deserialized[(object) "name"].ToString();
		
		if (Core.isValidUserName(friendsName))
		{
			StartCoroutine(DataServerCS.importFriends(JSON.JsonEncode(ids)));
		}
		else
		{
			needImportFriendsLater = true;
			jsonFriends = JSON.JsonEncode(ids);
			saveProfileInfoAnyway = true;
		}
	}
	
	/// <summary>
	/// Follows the same rule as the friends import: import now if the user name is valid, otherwise
	/// keep the JSON and set needImportFollowersLater.
	/// </summary>
	public void OnFollowersDownloaded(ArrayList followers)
	{
		ESDebug.Log("MainSocialController : OnFollowersDownloaded");
		
		Hashtable deserialized = (Hashtable) Core.userInfo[(object) "user"];
		var followerName = deserialized[(object) "name"].ToString();
		if (Core.isValidUserName(followerName))
		{
			StartCoroutine(DataServerCS.importFollowers(JSON.JsonEncode(followers)));
		}
		else
		{
			jsonFollowers = JSON.JsonEncode(followers);
			needImportFollowersLater = true;
		}
	}
	
	public static bool IsFacebookLoggedIn()
	{
		return fbSessionValid;
	}
	
	public static void PostActionFacebook(string text, string paramObj, string paramAction)
	{
		if (!Application.isEditor)
		{
			facebook.PostAction(text, paramObj, paramAction);
		}
	}
	/// <summary>
	/// In the editor it shows the social clicks dialog with an empty list instead of calling the
	/// facade.
	/// </summary>
	public static void GetAllFacebookNotifications()
	{
		if (Application.isEditor)
		{
			DialogController.ShowSocialClicksDialog(new ArrayList());
		}
		if (!Application.isEditor)
		{
			facebook.GetAllFacebookNotifications();
		}
	}
	public static void DeleteFacebookNotification(string notifID)
	{
		Debug.Log("mainSocialController DeleteFacebookNotification");
		if (!Application.isEditor)
		{
			facebook.DeleteFacebookNotification(notifID);
		}
	}
	public static void PostNotificationFacebook(string text, string paramObj, string paramAction)
	{
		if (!Application.isEditor)
		{
			facebook.PostNotification(text, paramObj, paramAction);
		}
	}

	public static void PostMessageFacebook(string _message, string _name, string _link, string _description, string _picture, string _caption, int _postType)
	{
		if (!Application.isEditor)
		{
			facebook.PostCustomMessage(_message, _caption, _link, _description, _picture, _name, _postType);
		}
	}
	
	/// <summary>
	/// The invite signal is sent before the editor check, so it fires in the editor too.
	/// </summary>
	public static void PostMessageToFriendFacebook(string _friendId,
		string _message, string _name, string _link,
		string _description, string _picture, string _caption)
	{
		GameObject.Find("TaskController").SendMessage("OnFriendInvitedSignal");
		if (!Application.isEditor)
		{
			facebook.PostCustomMessageToFriend(_friendId, _message, _caption, _link, _description, _picture, _name);
		}
	}
	
	public static void PostCustomMessageInBackgroundToFriend(string _friendId,
		string _message, string _name, string _link,
		string _description, string _picture, string _caption)
	{
		if (!Application.isEditor)
		{
			facebook.PostCustomMessageInBackgroundToFriend(_friendId, _message, _caption, _link, _description, _picture, _name);
		}
	}

	public static void PostMessageToRandomFriendFacebook(string _message, string _name, string _link,
		string _description, string _picture, string _caption)
	{
		if (!Application.isEditor)
		{
			facebook.PostCustomMessageToRandomFriend(_message, _caption, _link, _description, _picture, _name);
		}
	}
	
	/// <summary>
	/// In the editor it simulates success through OnScreenshotPosted, which also runs the daily
	/// screenshot bonus check. The Twitter variant below has no editor simulation.
	/// </summary>
	public static void PostScreenshotOnWall(string _message, string _name, string _link, string _description,
		int [] colorInt, int width, int height)
	{
		if (!Application.isEditor)
		{	
			facebook.PostScreenshot(_message, _name, _link, _description, colorInt, width, height);
		}
		else
		{
			instance.OnScreenshotPosted("true");
		}
	}
	
	public static void PostScreenshotOnWallVkontakte(string _message, string _name, string _link, string _description,
		int [] colorInt, int width, int height)
	{
		if (!Application.isEditor)
		{	
			vkontakte.PostScreenshot(_message, _name, _link, _description, colorInt, width, height);
		}
		else
		{
			instance.OnScreenshotPosted("true");
		}
	}
	
	public static void PostScreenshotOnTwitterWall(string _message,
		int [] colorInt, int width, int height)
	{
		if (!Application.isEditor)
		{	
			twitter.PostScreenshot(_message, colorInt, width, height);
		}
	}
	
	public static void SaveScreenshot(string _path, int [] colorInt, int width, int height)
	{
		if (!Application.isEditor)
		{	
			facebook.SaveScreenshot(_path, colorInt, width, height);
		}
	}
	
	public static void VerifyCredentials()
	{
		if (!Application.isEditor)
		{	
			twitter.VerifyCredentials();
		}
	}
	
	/// <summary>
	/// Sends the invite signal even for an empty list in the editor. It waits 0.5 s per friend
	/// while building one bracketed id list, then makes a single background post: two friends with
	/// ids a and b produce "[a,b]", and an empty list still posts with "[]".
	/// </summary>
	public IEnumerator PostFacebookInvitesToFriends(ArrayList friendsIds)
	{
		ESDebug.Log("PostFacebookInvitesToFriends");
		
		if (friendsIds.Count > 0 || Application.isEditor)
		{
			GameObject.Find("TaskController").SendMessage("OnFriendInvitedSignal");
		}
		
		string friendsId = "[";
		for (int i = 0; i < friendsIds.Count; ++i)
		{
			yield return new WaitForSeconds(0.5f);
			
			string name = (string) (friendsIds[i] as Hashtable)[(object) "name"];
			string id = (string) (friendsIds[i] as Hashtable)[(object) "id"];
			
			friendsId += id;
			if (i != friendsIds.Count - 1)
			{
				friendsId += ",";
			}
		}
		friendsId += "]";
		string message = string.Format(DialogBase._Social("fbLetsPlay"), DialogBase._Social("Friend"), GetBonusCodeForSharing());
		PostCustomMessageInBackgroundToFriend(friendsId, message, DialogBase._Social("gameName"), DialogBase._Social("fbLink"), string.Empty, DialogBase._Social("fbIconLink"), DialogBase._Social("fbLetsPlayCaption"));
	}
	
	public IEnumerator PostTwitterInvitesToFriends(ArrayList friendsIds)
	{
		ESDebug.Log("PostTwitterInvitesToFriends");
		
		if (friendsIds.Count > 0 || Application.isEditor)
		{
			GameObject.Find("TaskController").SendMessage("OnFriendInvitedSignal");
		}
		
		// Pauses 0.5 s before indexes 0, 5, 10 and so on, so 12 friends cause 3 pauses. Each
		// friend gets its own invitation, addressed by the "id" field.
		for (int i = 0; i < friendsIds.Count; ++i)
		{
			if ((i % 5) == 0)
			{
				yield return new WaitForSeconds(0.5f);
			}
			
			string twReceiver = (string) (friendsIds[i] as Hashtable)[(object) "id"];
			string twMessage = string.Format(DialogBase._Social("twLetsPlay"), twReceiver, GetBonusCodeForSharing());
			TwitterAndroid.postInvitation(twMessage, twReceiver);
		}
	}
	
	/// <summary>
	/// Notifies the task controller first, then grants the daily screenshot bonus if it is due.
	/// </summary>
	public void OnScreenshotPosted(string input)
	{
		GameObject taskController = GameObject.Find("TaskController");
		taskController.SendMessage("OnScreenshotMade", SendMessageOptions.DontRequireReceiver);
		
		OnPostScreenshotMade();			
	}
	
	/// <summary>
	/// The three OnAdd*Rewards methods only queue a reward. Nothing is paid until OnPostMade,
	/// OnTWPostMade or a VK callback consumes it.
	/// </summary>
	public static void OnAddFBRewards(int money, int gold, int exp)
	{
		PostRewardQueue.AddReward(new PostReward(money, gold, exp, true, false));
	}
	
	public static void OnAddTWRewards(int money, int gold, int exp)
	{
		PostRewardQueue.AddReward(new PostReward(money, gold, exp, false, false));
	}
	
	public static void OnAddVKRewards(int money, int gold, int exp)
	{
		PostRewardQueue.AddReward(new PostReward(money, gold, exp, false, true));
	}
	
	public static void OnTWPostMade()
	{
		PostRewardQueue.OnProcessReward(false, false);
	}
	
	public void OnVKPostMade(string input)
	{
		PostRewardQueue.OnProcessReward(false, true);
	}
	
	/// <summary>
	/// Pays a queued VK reward whether the upload succeeded or not. Only the exact string "true"
	/// counts as success for the notification text.
	/// </summary>
	public void OnVKPostScreenshotMade(string input)
	{
		PostRewardQueue.OnProcessReward(false, true);
		Hashtable data = new Hashtable();
		if (string.Compare(input, "true") == 0)
		{
			data["text"] = Initializer.Localize("vkUploadSuccess");
			data["isSuccessfully"] = true;
		}
		else
		{
			data["text"] = Initializer.Localize("vkUploadFailed");
			data["isSuccessfully"] = false;
		}
		GameObject taskButtonHandler = GameObject.Find("TaskBtnHandler");
		taskButtonHandler.SendMessage ("showNotification", data, SendMessageOptions.DontRequireReceiver);
	}
	
	public void OnPostMade(string input)
	{
		PostRewardQueue.OnProcessReward(true, false);
	}
	
	/// <summary>
	/// Static entry point that pays a queued Facebook reward through the instance, so Awake must
	/// have run.
	/// </summary>
	public static void OnCallPostMade()
	{
		instance.OnPostMade(string.Empty);
	}
	
	public static void InitializeTwitter()
	{
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
	}
	
	/// <summary>
	/// Mirrors OnFacebookLoggedIn for Twitter, with source code 2701 and GetTwitterReward.
	/// </summary>
	public static void OnTwitterLoggedIn()
	{
		GameObject taskController = GameObject.Find("TaskController");
		taskController.SendMessage("OnTwitterLoggedIn", SendMessageOptions.DontRequireReceiver);
		if (DataServerCS.useConnectReward)
		{
			int twReward = DataServerCS.GetTwitterReward();
			Core.addGold(twReward, 2701);
			if (!DataServerCS.AuthorizedRecently())
			{
				taskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
			}
			DataServerCS.SetAuthorizationStartTime();
			ESDebug.Log("Give gold for TW logging : " + twReward);
		}
	}
	
	/// <summary>
	/// In the editor it fakes the login callback but does not return, so the branch below still
	/// runs. When not logged in, the message is stored and the login dialog opens. Otherwise it
	/// shares at once with post type 6.
	/// </summary>
	public static void LoginTwitter(string message)
	{
		if (Application.isEditor)
		{
			OnTwitterLoggedIn();
		}
		if (useExternalLib)
		{
			if (!IsTwitterLoggedIn())
			{
				queueMessage = message;
				TwitterAndroid.showLoginDialog();
			}
			else
			{
				ShareTwitter(message, 6);
			}
		}
		else
		{
			GameObject.Find("Twitter").SendMessage("PostTweet", message, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static string GetUserName()
	{
		return TwitterAndroid.getUsername();
	}
	
	/// <summary>
	/// Keeps only the first 140 characters, so a 150-character tweet loses its last 10.
	/// FollowFriends runs before each post while the "autoTWFollowed" pref is still 0.
	/// </summary>
	public static void ShareTwitter(string tweet, int _postType)
	{
		if (tweet.Length > 140)
		{
			tweet = tweet.Substring(0, 140);
		}
		if (useExternalLib)
		{
			if (PlayerPrefs.GetInt("autoTWFollowed", 0) == 0)
			{
				TwitterAndroid.FollowFriends();
			}
			TwitterAndroid.postUpdate(tweet, _postType);
		}
		else
		{
			GameObject.Find("Twitter").SendMessage("PostTweet", tweet, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static void TwitterPostInvitation(string twMessage, string twReceiver)
	{
		GameObject.Find("TaskController").SendMessage("OnFriendInvitedSignal");
		TwitterAndroid.postInvitation(twMessage, twReceiver);
	}
	
	public static bool IsTwitterLoggedIn()
	{
		if (useExternalLib)
		{
			bool isTWValid = TwitterAndroid.isLoggedIn();
			return isTWValid;
		}
		else
		{
			return TwitterController.IsConnected();
		}
	}
	
	/// <summary>
	/// Asks for credentials only while no "twitterID" is stored.
	/// </summary>
	private static void UpdateTwitterScreenName()
	{
		string storedName = PlayerPrefs.GetString("twitterID", string.Empty);
		if (string.IsNullOrEmpty(storedName))
		{
			TwitterAndroid.VerifyCredentials();
		}
	}
	
	/// <summary>
	/// Waits 1.5 s and then posts the background. UpdateTwitterBackground posts it at once.
	/// </summary>
	public IEnumerator UpdateTwitterBackgroundCoroutine()
	{
		yield return new WaitForSeconds(1.5f);
		twitter.PostNewBackground();
	}
	
	public static void UpdateTwitterBackground()
	{
		twitter.PostNewBackground();
	}
	
	public static void LogoutTwitter()
	{
		if (useExternalLib)
		{
			TwitterAndroid.logout();
		}
		else
		{
			GameObject.Find("Twitter").SendMessage("Logout", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public static void InvokeTwitterLoginDialog(string loginUrl)
	{
		twitter.InvokeLoginDialog(loginUrl);
	}
	
	public static void ShowTwitterNotification(string UserName, bool Success)
	{
		twitter.ShowTwitterToastNotification(UserName, Success);
	}
	
	public static void ShowToast(string textMessage)
	{
		twitter.ShowToast(textMessage);
	}
	
	public static string GetParsedString()
	{
		return twitter.GetString();
	}
	
	public static int GetStatus()
	{
		return twitter.GetStatus();
	}
	
	public static void SetStatus(int newStatus)
	{
		twitter.SetStatus(newStatus);
	}
	
	public static void RedirectToAndroidMarket()
	{
		utilities.RedirectToAndroidMarket();
	}
	
	// Returns readable bonus code if available
	public static string GetBonusCodeForSharing()
	{	
		string bCode = (string) ((Hashtable) Core.userInfo[(object) "user"])[(object)"userid"];
		if (Core.isValidBonusCode(bCode))
		{
			bCode = Functions.ToReadableBonusCode(bCode.Substring(1));
			return bCode;
		}
		else
		{
			return string.Empty;
		}
	}
	
	/// <summary>
	/// deletedFriendsList holds ids that have already been rewarded. A new id earns 1 gold and 1500
	/// money, or money 0 when useFriendReward is off, and is then added to the list. A repeated id
	/// earns nothing and is not added again. The dialog is shown even when both amounts are 0.
	/// </summary>
	public void OnFriendAdded(Hashtable _userInfo)
	{
		int addGold = 1;
		int addMoney = 1500;
		
		if (!DataServerCS.useFriendReward) addMoney = 0;
		// The list is changed in place inside the object returned by Core.getUserInfo(). When "id"
		// is missing or empty, the "openid" key supplies the id.
		ArrayList deletedFriendsList = (ArrayList) Core.getUserInfo()[(object)"deletedFriends"];
		string openID = (string)_userInfo[(object)"id"];
		if (string.IsNullOrEmpty(openID))
		{
			openID = (string)_userInfo[(object)"openid"];
		}
		bool doAddNewID = true;
		for (int i = 0; i < deletedFriendsList.Count; i++)
		{
			if (string.Compare((string)deletedFriendsList[i], openID) == 0)
			{
				addGold = 0;
				addMoney = 0;
				doAddNewID = false;
			}
		}
		if (doAddNewID)
		{
			deletedFriendsList.Add(openID);
		}
		if (addGold != 0)
		{
			Core.addGold(addGold, 1101);
		}
		if (addMoney != 0)
		{
			Core.addMoney(addMoney, 1101);
		}
		DialogController.ShowFriendAddedDialog(_userInfo, addGold, addMoney);
		GameObject menuPanel = GameObject.Find("MenuPanel");
		menuPanel.SendMessage("ResetFriends", SendMessageOptions.DontRequireReceiver);
	}

	public static bool IsProfileFilled()
	{
		Hashtable userInfo = (Hashtable) Core.userInfo[(object) "user"];
		var userName = userInfo[(object) "name"].ToString();
		var avatarId = userInfo[(object) "avatar"].ToString();
		// Either a valid name or an avatar other than "0" makes the profile count as filled.
		bool isProfileFilled = Core.isValidUserName(userName) || avatarId != ("0");
		return isProfileFilled;
	}
	
	/// <summary>
	/// The bonus is paid only when 24 hours have passed since the last screenshot and
	/// useShareReward is on. The stored time is overwritten on every post, so each post restarts
	/// the 24-hour window even when no bonus was given.
	/// </summary>
	public static void OnPostScreenshotMade()
	{
		Hashtable deserialized = (Hashtable) Core.userInfo[(object) "user"];
		
		string lastScreenshotPost = (string) deserialized[(object)"last_daily_screenshot"];
		double screenshotPostTime = System.Convert.ToDouble(lastScreenshotPost);
		
		double current_time = Core.getTime();
		if ((current_time - screenshotPostTime >= timeForScreenshots)
			&& DataServerCS.useShareReward)
		{
			int bonus_for_screenshot = GetBonusForScreenshotPosting();
			Core.addMoney(bonus_for_screenshot, 2702);
			ESDebug.Log("amount for screenshot = " + bonus_for_screenshot);
		}
		
		deserialized[(object)"last_daily_screenshot"] = current_time.ToString();
	}
	
	/// <summary>
	/// Uses the truncated square root: at level 10, (int)sqrt(10) is 3, so a coefficient of 300
	/// gives 10 * 3 * 300 = 9000 before Functions.Round(…, 100).
	/// </summary>
	public static int GetBonusForTimeQuest(int chestCoef)
	{
		return Functions.Round(Core.getLevel() * (int)System.Math.Sqrt(Core.getLevel()) * chestCoef, 100);
	}
	
	public static int GetBonusForScreenshotPosting()
	{
		return Functions.Round(Core.getLevel() * (int)System.Math.Sqrt(Core.getLevel()) * 300, 100);
	}
	
	/// <summary>
	/// Uses the natural log: at level 10, 10 * ln(12) * 1500 is about 37273.6, which truncates to
	/// 37273 before Functions.Round(…, 100).
	/// </summary>
	public static int GetBonusForTwitterBackground()
	{
		return Functions.Round((int)(Core.getLevel() * System.Math.Log(2 + Core.getLevel()) * 1500), 100);
	}
	
	/// <summary>
	/// Checks the same condition as OnPostScreenshotMade but changes nothing. Both must stay in
	/// sync.
	/// </summary>
	public static bool DoDisplayDailyBonusInfo()
	{
		Hashtable deserialized = (Hashtable) Core.userInfo[(object) "user"];
		
		string lastScreenshotPost = (string) deserialized[(object)"last_daily_screenshot"];
		double screenshotPostTime = System.Convert.ToDouble(lastScreenshotPost);
		
		double current_time = Core.getTime();
		if ((current_time - screenshotPostTime >= timeForScreenshots)
			&& DataServerCS.useShareReward)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// For Twitter it refreshes the screen name if it is not stored and requests followers. For
	/// Facebook it requests the friend list only when the stored count is unknown.
	/// </summary>
	public static void UpdateSocialFriends()
	{
		ESDebug.Log("MainSocialController.UpdateSocialFriends()");
		
		if (TwitterAndroid.isLoggedIn())
		{
			UpdateTwitterScreenName();
			TwitterAndroid.getFollowers();
		}
		
		bool isFBValid = IsFacebookSessionValid();
		ESDebug.Log("Facebook isFBValid = " + isFBValid);
		
		if (isFBValid)
		{
			UpdateFacebookFriendsInfo();
		}
	}
	
	public void OnShowOfferDialog(string input)
	{
		if (Core.userInfoReset)
		{
			return;
		}
		double currentTime = Core.getTime();
		// Allows one offer per 7 minutes (420,000 in Core.getTime units). The timestamp is taken
		// before parsing, so an offer that fails to parse still uses up the window.
		if (currentTime - lastTimeOfferShowed >= 7 * 60 * 1000)
		{
			lastTimeOfferShowed = currentTime;
			Hashtable offer = DataServerCS.deserializeJSON(input);
			if (offer != null)
			{
				DialogController.ShowOfferDialog(OfferDialogType.OfferInstallGame, offer);
			}
			else
			{
				ESDebug.LogWarning("Received Offers : null hashtable");
			}
		}
	}
	
	/// Vkontakte
	
	public static void OnLoginVkontakteWithMessage(string _message, string _name, string _link, string _description, string _picture, string _caption)
	{
		// begin vkontakte login
		vkontakte.LoginWithMessage(_message, _caption, _link, _description, _picture, _name);
	}
	
	public static void PostCustomMessageVkontakte(string _message, string _name, string _link, string _description, string _picture, string _caption, int _postType)
	{
		vkontakte.PostCustomMessage(_message, _caption, _link, _description, _picture, _name, _postType);
	}
	
	public static bool IsLoggedInToVkontakte()
	{
		return IsVkTokenAvailable();
	}
	
	/// <summary>
	/// Counts as logged in whenever a non-empty "access_token_vk" is stored. The token is not
	/// checked with the server.
	/// </summary>
	public static bool IsVkTokenAvailable()
	{
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("access_token_vk", string.Empty)))
		{
			return true;
		}
		return false;
	}
	
	public static void UploadPhoto()
	{
		Debug.Log("asdasdasdasdasdasd");
		vkontakte.GetPhotoUploadUrl();
	}
	
	/// <summary>
	/// VKontakte is used only when the locale is exactly "ru".
	/// </summary>
	public static bool ShouldUseVkontakte()
	{
		if (Initializer.locale == "ru")
		{
			return true;
		}
		return false;
	}
	
	public void OnVkontakteLoggedIn(string input)
	{
		// The "addedGoldForVK" flag is set before any reward, so the signal and the gold are given
		// at most once per PlayerPrefs store, whatever happens afterwards.
		if (PlayerPrefs.GetInt("addedGoldForVK", 0) == 0)
		{
			PlayerPrefs.SetInt("addedGoldForVK", 1);
			GameObject taskController = GameObject.Find("TaskController");
			taskController.SendMessage("OnVkontakteLoggedInSignal", SendMessageOptions.DontRequireReceiver);
			if (DataServerCS.useConnectReward)
			{
				int vkReward = DataServerCS.GetVkontakteReward();
				Core.addGold(vkReward, 2704);
				if (!DataServerCS.AuthorizedRecently())
				{
					DataServerCS.SetAuthorizationStartTime();
					taskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
				}
				DataServerCS.SetAuthorizationStartTime();
				ESDebug.Log("Give gold for VK logging : " + vkReward);
			}
		}
	}
	
	public void SendPhotoToVk(string url)
	{
		// Runs on DataServerCS.Instance, so the upload coroutine belongs to that object's
		// lifetime.
		DataServerCS.Instance.StartCoroutine(RequestVK(url));
	}
	
	/// <summary>
	/// Uploads the fixed 48-pixel icon as PNG in the "photo" field. It polls every 0.1 s until the
	/// request finishes, fails or passes 10 s, then logs which of those happened.
	/// </summary>
	private IEnumerator RequestVK (string url)
	{
		WWWForm form = new WWWForm();
		Texture2D texture = (Texture2D) Core.loadTexture("GUI/icons/icon_48");
		byte[] bytes = texture.EncodeToPNG();
		form.AddBinaryData("photo",bytes);
		
		WWW www = new WWW(url, form);
		
		System.TimeSpan connectionTimeOut = System.TimeSpan.FromSeconds(10f);
		System.DateTime timeout = System.DateTime.Now + connectionTimeOut;
		while (!www.isDone && (System.DateTime.Now < timeout) && (www.error == null))
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (www.error != null)
		{
			ESDebug.Log("Request error: " + www.error);
		}
		else if (System.DateTime.Now >= timeout)
		{
			ESDebug.Log("Request Timed out");
		}
		else if (www.isDone && (www.error == null))
		{
			if (www.text != null && www.text != string.Empty)
			{
				ESDebug.Log("response: " + www.text);
			}
			else
			{
				ESDebug.Log("NULL response");
			}
		}
		Debug.Log("response = " + www.text);
		yield return null;
	}

	public void OnBegFriends(string input)
	{
		ESDebug.Log("OnBegFriends : " + input);
		// The explicit cast requires the input to decode to a JSON object.
		Hashtable ids = (Hashtable)JSON.JsonDecode(input);
		DataServerCS.Instance.StartCoroutine(DataServerCS.begFriends(ids));
	}
	
	public void OnGetAllFacebookNotifications(string input)
	{
		ESDebug.Log("OnGetAllFacebookNotifications : " + input);
		// The dialog opens only for a non-empty array. The cast requires the input to decode to a
		// JSON array.
		ArrayList fbActions = (ArrayList)JSON.JsonDecode(input);
		
		if (fbActions.Count > 0)
		{
			DialogController.ShowSocialClicksDialog(fbActions);
		}
	}
}
