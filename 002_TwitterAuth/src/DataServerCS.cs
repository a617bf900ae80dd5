/*
 * Signs the player in with a stored or new device id, then loads the catalogue and the save and
 * hands them to Core, retrying each step until it succeeds. Every server request goes through
 * Call, which posts JSON and adds the signed-in userId, so requests made before login carry no id.
 * The state calls change the save tables reached through U in place and mark each changed part for
 * DataServerCSHelper, which Update flushes every saveInterval seconds. Messages and news from the
 * server wait in static fields until the game scene can take them. Static fields hold the session,
 * so a new DataServer object keeps the same session.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The game's client of its server, on the DataServer object of pre_loader. It signs the player in by
/// the device id, hands the catalogue and the save to Core, keeps the save up to date through the state
/// calls (DataServerCSHelper sends the changed parts; each save's answer brings the player's messages and
/// friends) and makes the server requests through MyWWW.
/// </summary>
public class DataServerCS : MonoBehaviour {
	/// <summary>
	/// The newest DataServer object; with none, Call reports no connection and answers null without
	/// sending anything.
	/// </summary>
	public static DataServerCS Instance;
	/// <summary>
	/// The save that SetUser stores last; U falls back to it while Core has no hidden save.
	/// </summary>
	public static Hashtable _userInfo;
	/// <summary>
	/// Found in Start; Load moves its progress as each step succeeds.
	/// </summary>
	public static GameObject progressBarObj;
	public static int totalScoreVal;
	/// <summary>
	/// Static copies of the inspector switches, so other code can read them without the object.
	/// </summary>
	public static bool useDeflatio, useElriNix, useShareReward, useConnectReward, useFriendReward, useRateReward, useFriendCode, hideBonusCode;

	// Settings of the DataServer object; the switches are copied to the static flags in Awake.
	public string serverUrl = "http://127.0.0.1:8765";
	/// <summary>
	/// Seconds between periodic flushes, seconds Call waits for an answer, and seconds between
	/// retries of a failed load step.
	/// </summary>
	public float saveInterval = 5f, timeout = 20f, retryDelay = 3f;
	/// <summary>
	/// authorizationTime is in seconds, compared by AuthorizedRecently; the reward getters give 0
	/// while no object exists.
	/// </summary>
	public int facebookReward = 10, twitterReward = 10, vkontakteReward = 10, authorizationTime = 86400;
	public bool deflatio, elriNix, shareReward = true, connectReward = true, friendReward = true, rateReward = true, friendCode = true, bonusCodeHidden, facebookActions;

	/// <summary>
	/// Set by login or by a restore; Call adds it to every body that has no userid of its own, and
	/// setFullUserInfo compares against it.
	/// </summary>
	static string userId;
	/// <summary>
	/// Set by a successful getBugedUserInfo and used once by the next FullInfo, which clears it.
	/// </summary>
	static Hashtable restoreSave;
	/// <summary>
	/// Filled by SetUser and Received, then handed to Core by Update and set back to null.
	/// </summary>
	static ArrayList pendingMessages, pendingNews;
	/// <summary>
	/// A boost's index here is its place in user.boostBuyed; pairs sit at 2k and 2k+1, so i ^ 1
	/// gives the other of a pair.
	/// </summary>
	static readonly string[] boostNames = { "Spade", "Shovel", "Oil Can", "Big Can", "Brown Coal", "Hard-Coal" };
	// Order of the list setStationState gets from Station.saveStationState; null entries are not kept.
	static readonly string[] stationKeys = { null, "title", "parentid", "iscity", "shop_level", "depot_level", "academy_level", "townhall_level",
		"convers_start", "resources_opened", "convers_resource", "last_store", null, "friendid", "airship_level", "airship_time", "airship_friend",
		"scrooge", "lastConversResource", "airship_resource", "airship_friend_resource", "resourse", "immortalTreasurer", "trader",
		"traderLastWorkingTime", "resForTrader", "immortalTrader" };
	/// <summary>
	/// Time.time of the next periodic flush; it starts at 0, so the first Update flushes at once.
	/// </summary>
	float nextSave;

	void Awake() {
		// A DataServer from a newly loaded pre_loader replaces the one kept from before.
		if (Instance != null && Instance != this) Destroy(Instance.gameObject);
		Instance = this;
		// Keeps the object, and the coroutines it runs, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		// Copied once per Awake; later changes to the inspector fields do not reach the static
		// flags.
		useDeflatio = deflatio; useElriNix = elriNix; useShareReward = shareReward; useConnectReward = connectReward;
		useFriendReward = friendReward; useRateReward = rateReward; useFriendCode = friendCode; hideBonusCode = bonusCodeHidden;
	}

	void Start() {
		progressBarObj = GameObject.Find("filler");
		// Started in Start so the "filler" object has already been looked up.
		StartCoroutine(Load());
	}

	void Update() {
		if (SceneLoader.isInited && !Core.userInfoReset) {
			// The airship guests' thanks among them wait for their time in AirshipDialogsInvoker.
			if (pendingMessages != null) { ArrayList m = pendingMessages; pendingMessages = null; Core.AddMessages(m); AirshipDialogsInvoker.GetTime(); AirshipDialogsInvoker.startMonitor = true; }
			// The sales start through the train scene's TaskController; after a restart the flag above still holds during pre_loader.
			if (pendingNews != null && GameObject.Find("TaskController") != null) { ArrayList n = pendingNews; pendingNews = null; SetLootTextures(n); Core.AddNews(n); }
		}
		// Update runs whether or not the save has loaded.
		if (Time.time >= nextSave) {
			// The next time is set before the flush, so the interval counts from this frame.
			nextSave = Time.time + saveInterval;
			DataServerCSHelper.Flush(true);
		}
	}

	// Sign in, catalogue, save; each step is repeated until the server answers.
	IEnumerator Load() {
		// i only moves on after a success, so a failing step is retried every retryDelay seconds
		// with no limit.
		string[] steps = { "login", "shop", "user" };
		for (int i = 0; i < steps.Length; ) {
			Hashtable r = null;
			// Only login carries the device id; the later bodies start empty and Call fills in
			// userid.
			yield return StartCoroutine(Call(steps[i], i == 0 ? H("device", DeviceId()) : new Hashtable(), x => r = x));
			if (!Ok(r)) {
				yield return new WaitForSeconds(retryDelay);
				continue;
			}
			if (i == 0) {
				userId = (string)r["userid"];
				// Only a boolean true in "created" marks the player as new; a string "true" does
				// not.
				if (true.Equals(r["created"]) && Core.Instance != null) Core.Instance.SetUserStatus("new");
			} else if (i == 1) {
				SetShop((Hashtable)r["shop"]);
			} else {
				SetUser(r);
			}
			i++;
			ProgressBarCS bar = progressBarObj != null ? progressBarObj.GetComponent<ProgressBarCS>() : null;
			// Each finished step adds 0.05, so the bar is at 0.15 after all three.
			if (bar != null) bar.totalProgress = i * 0.05f;
		}
		// Runs only once all three steps have succeeded.
		Core.useDeflatio();
	}

	/// <summary>
	/// Tries the stored UID, then the device's id, then a new GUID, and stores the result so later
	/// sign-ins reuse it.
	/// </summary>
	static string DeviceId() {
		string id = PlayerPrefs.GetString("UID", string.Empty);
		if (id.Length == 0) id = JavaConnector.GetDeviceID();
		// The "N" format gives 32 hex digits without hyphens.
		if (string.IsNullOrEmpty(id)) id = Guid.NewGuid().ToString("N");
		PlayerPrefs.SetString("UID", id);
		return id;
	}

	// The code reads the trade table with int keys (resource type - 1).
	static void SetShop(Hashtable shop) {
		// A list becomes keys 0..n-1 and a table's string keys become ints, so {"1": x} gives
		// trade[1] = x; any other value leaves the table empty.
		Hashtable trade = new Hashtable();
		if (shop["trade"] is ArrayList) {
			ArrayList l = (ArrayList)shop["trade"];
			for (int i = 0; i < l.Count; i++) trade[i] = l[i];
		} else if (shop["trade"] is Hashtable) {
			foreach (DictionaryEntry e in (Hashtable)shop["trade"]) trade[Convert.ToInt32(e.Key)] = e.Value;
		}
		shop["trade"] = trade;
		Core.setShopInfo(shop);
		// Runs after Core already has the new shop.
		Train.InitTrainsCount();
	}

	static void SetUser(Hashtable r) {
		// Table adds an empty "user" table when the save has none.
		Hashtable save = (Hashtable)r["user"], user = Table(save, "user");
		// Server seconds minus local seconds, rounded and stored as a string: server time 1000 and
		// local 998500 ms give 1000 - 998.5 = 1.5, which rounds to 2. Without a server time the
		// old value, or "0", stays.
		user["timeDifferenceForServer"] = r["time"] != null ? S(Math.Round(D(r["time"]) - Core.getTime() / 1000)) : S(user["timeDifferenceForServer"] ?? "0");
		// Makes sure the save has a resavedMessages list.
		List(save, "resavedMessages");
		_userInfo = save;
		// _userInfo and Core get the same table, so edits made through U reach both.
		Core.setUserInfo(save);
		// The answer's lists win over the save's; a value that is not a list leaves the field
		// null.
		pendingMessages = (r["messages"] ?? save["messages"]) as ArrayList;
		pendingNews = (r["news"] ?? save["news"]) as ArrayList;
		ApplyFriends(r);
	}

	// A save's answer: what the server holds for the player while it plays, handed on as at load.
	internal static void Received(Hashtable r) {
		// A new list replaces any pending one that has not yet been handed to Core.
		if (r["messages"] is ArrayList) pendingMessages = (ArrayList)r["messages"];
		ApplyFriends(r);
	}

	/// <summary>
	/// Each part is applied only when the answer holds a list for it; missing parts leave the
	/// current state alone.
	/// </summary>
	static void ApplyFriends(Hashtable r) {
		if (r["friends"] is ArrayList) User["friends"] = r["friends"];
		if (r["invited"] is ArrayList) Core.setInvitedFriends((ArrayList)r["invited"]);
		if (r["invites"] is ArrayList) Core.setInvitesFriends((ArrayList)r["invites"]);
	}

	// A running sale's news names the pictures of its loot ("loot1".."loot3"), which its task page, the HUD and its characters draw;
	// set before Core.AddNews starts the sales, whose pages may draw at once.
	static void SetLootTextures(ArrayList news) {
		foreach (Hashtable item in news) {
			// D turns a missing time into 0, so an item with no finish is skipped once server time
			// is past 0; when several items match, the later ones overwrite the earlier names.
			if (Core.getServerTime() < D(item["start"]) || Core.getServerTime() > D(item["finish"])) continue;
			if (item["loot1"] != null) PromoActions.LootTextureName1 = (string)item["loot1"];
			if (item["loot2"] != null) PromoActions.LootTextureName2 = (string)item["loot2"];
			if (item["loot3"] != null) PromoActions.LootTextureName3 = (string)item["loot3"];
		}
	}

	#region requests
	// Posts the body as JSON to serverUrl/action and hands the decoded reply to done; null means no answer.
	internal static IEnumerator Call(string action, Hashtable body, Action<Hashtable> done) {
		if (Instance == null) {
			Core.isInternetConnection = false;
			if (done != null) done(null);
			yield break;
		}
		// A body's own userid is kept.
		if (userId != null && !body.Contains("userid")) body["userid"] = userId;
		MyWWW www = new MyWWW(Instance.serverUrl + "/" + action, JSON.JsonEncode(body), new Hashtable());
		// Polls each frame; a request still running at the deadline counts as no answer.
		float end = Time.time + Instance.timeout;
		while (!www.isDone && Time.time < end) yield return null;
		// A transport error, or JSON that is not an object, also gives null.
		Hashtable r = www.isDone && string.IsNullOrEmpty(www.error) ? JSON.JsonDecode(www.text) as Hashtable : null;
		// The flag reflects only the most recent call.
		Core.isInternetConnection = r != null;
		if (r == null) ESDebug.LogError("DataServerCS: no answer to " + action);
		if (done != null) done(r);
	}

	internal static bool Ok(Hashtable r) {
		// Requires a boolean true under "ok"; a missing key or any other value fails.
		return r != null && true.Equals(r["ok"]);
	}

	/// <summary>
	/// An empty coroutine, so a method that skips its request still returns something the caller
	/// can start.
	/// </summary>
	static IEnumerator Nothing() {
		yield break;
	}

	static void NoInternet() {
		DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
	}

	// A friend's save is shown as a visit; the player's own id (or the account accepted for restoring) becomes the player's save.
	public void getFullInfoRaw(string id) {
		StartCoroutine(FullInfo(id));
	}

	IEnumerator FullInfo(string id) {
		// While a restore is pending, the passed id is ignored and the restored account's id is
		// used, and the answer is treated as the player's own.
		bool restore = restoreSave != null, own = restore || id == userId;
		if (restore) id = (string)((Hashtable)restoreSave["user"])["userid"];
		// Cleared before the request, so a failed restore is not tried again by the next call.
		restoreSave = null;
		Hashtable r = null;
		yield return StartCoroutine(Call("fullinfo", H("friendid", id, "restore", restore), x => r = x));
		if (!Ok(r)) yield break;
		if (own) {
			// userId changes first, so later calls go out as the restored account.
			userId = id;
			SetUser(r);
			if (Core.Instance != null) Core.Instance.OnAccountRestored();
		} else {
			Core.VisitFriend((Hashtable)r["user"]);
		}
	}

	public static IEnumerator getBugedUserInfo(string code) {
		// Nothing runs until the caller starts the returned enumerator; the overlay is removed on
		// any result, and a non-ok answer shows no dialog.
		return Call("bugged", H("code", code), r => {
			GameObject overlay = GameObject.Find("podgruzca(Clone)");
			if (overlay != null) Destroy(overlay);
			if (Ok(r)) {
				restoreSave = (Hashtable)r["user"];
				DialogController.ShowRestoreAccountDialog();
			} else if (r == null) {
				NoInternet();
			}
		});
	}

	public static IEnumerator notifyPayment(string item, float price, string currency, bool elrinix) {
		// No callback: the answer is only used to set the connection flag.
		return Call("payment", H("item", item, "price", price, "currency", currency, "elrinix", elrinix), null);
	}

	public static IEnumerator setBonusCode(string code) {
		return Call("bonus", H("code", code), r => {
			if (r == null) {
				NoInternet();
			} else if (!Ok(r)) {
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("alreadyUsedCodeMsg"), "deta4ca03", Initializer.Localize("alreadyUsedCodeTitle"));
			} else {
				int money = I(r["money"]), exp = I(r["exp"]);
				double gold = D(r["gold"]);
				Core.addMoney(money, 2100);
				Core.addGold(gold, 2100);
				if (exp > 0) Core.addExp(exp, 2100);
				Functions.NotifyUsedBonusCode(code);
				DialogController.ShowGetBonusCodeDialog(money, gold, exp);
			}
		});
	}

	// list: friend id, status ("invite", "cancel", "accept", "reject"), ...
	public static IEnumerator setFriendStatus(ArrayList list) {
		// The list is copied when the request is built, so later changes by the caller do not
		// reach the body.
		return Call("friend", H("friends", new ArrayList(list)), r => { if (Ok(r)) ApplyFriends(r); });
	}

	public static IEnumerator setFullUserInfo(string json) {
		return setFullUserInfo(json, true);
	}

	public static IEnumerator setFullUserInfo(string json, bool unused) {
		Hashtable info = JSON.JsonDecode(json) as Hashtable, u = info != null ? info["user"] as Hashtable : null;
		// While visiting, the callers pass the friend's tables; only the player's own go out.
		if (u == null || (string)u["userid"] != userId) return Nothing();
		return Call("setfull", H("info", info), null);
	}

	// cached: take the list kept from the last request when there is one.
	public static IEnumerator getRandomUsers() {
		return getRandomUsers(false);
	}

	public static IEnumerator getRandomUsers(bool cached) {
		Hashtable old = cached ? JSON.JsonDecode(PlayerPrefs.GetString("oldFriendList")) as Hashtable : null;
		// A cached call with a non-empty stored list sends no request at all.
		if (old != null && old["posibleInvitedFriends"] is ArrayList && ((ArrayList)old["posibleInvitedFriends"]).Count > 0) {
			Core.setPossibleInvitedFriends((ArrayList)old["posibleInvitedFriends"]);
			return Nothing();
		}
		return Call("random", new Hashtable(), r => {
			if (!Ok(r) || !(r["users"] is ArrayList)) return;
			Core.setPossibleInvitedFriends((ArrayList)r["users"]);
			// Stored so that a later cached call can reuse it.
			PlayerPrefs.SetString("oldFriendList", JSON.JsonEncode(H("posibleInvitedFriends", r["users"])));
		});
	}

	public static IEnumerator getAllTop() {
		// The score is written into the save and marked before the request goes out.
		User["score"] = totalScoreVal.ToString();
		DataServerCSHelper.Mark("user");
		return Call("top", H("score", totalScoreVal), r => {
			if (!Ok(r)) return;
			// L turns a missing part into an empty list.
			Core.setTopPlayers(L(r["top"]));
			Core.setTopWeeklyPlayers(L(r["weekly"]));
			Core.setTopFriendPlayers(L(r["friends"]));
			Core.setTopRichPlayers(L(r["rich"]));
		});
	}

	public static IEnumerator sendMessageToFriend(string uid, string msgid, string args) {
		return Call("message", H("to", uid, "msgid", msgid, "args", args), null);
	}

	public static IEnumerator wakeFriend(string uid) {
		return Call("wake", H("to", uid), null);
	}

	public static IEnumerator importFriends(string json) {
		return Call("import", H("kind", "friends", "data", JSON.JsonDecode(json)), r => { if (Ok(r)) ApplyFriends(r); });
	}

	public static IEnumerator importFollowers(string json) {
		return Call("import", H("kind", "followers", "data", JSON.JsonDecode(json)), r => { if (Ok(r)) ApplyFriends(r); });
	}

	public static IEnumerator logFacebook(string log, int code) {
		return Call("import", H("kind", "facebooklog", "data", H("log", log, "code", code)), null);
	}

	// The beg is for the wish added last (UIBuyCollectionItemDialog adds it before posting the request).
	public static IEnumerator begFriends(Hashtable ids) {
		ArrayList w = List(U, "wishes");
		// With no wishes the request carries a null itemid.
		return Call("beg", H("kind", "friends", "ids", ids, "itemid", w.Count > 0 ? ((Hashtable)w[w.Count - 1])["type"] : null), null);
	}

	public static IEnumerator begRespond(string id) {
		return Call("beg", H("kind", "respond", "id", id), null);
	}

	// A request's answers go to its wish's numresponded (the collection dialog shows it of 5); at 5 the wish gives its item.
	public static IEnumerator begStatus() {
		// For example, an answer of itemid 7 with numresponded 5 sets an earlier wish of type 7 to
		// 5, removes it and grants its item; below 5 only the count changes.
		return Call("beg", H("kind", "status"), r => {
			if (!Ok(r)) return;
			foreach (Hashtable q in L(r["requests"])) {
				// Requests with an empty itemid are skipped.
				if (S(q["itemid"]).Length == 0) continue;
				int w = I(q["itemid"]), n = I(q["numresponded"]);
				// getListOfWish returns a copy, so deleteWish inside the loop does not disturb it.
				foreach (Hashtable wish in getListOfWish()) {
					// Only the first wish of that type whose count is lower is changed, so a
					// repeated answer is applied once.
					if (I(wish["type"]) != w || I(wish["numresponded"]) >= n) continue;
					wish["numresponded"] = n;
					Mark("wishes");
					if (n < 5) break;
					deleteWish(w);
					// Collection numbers in the save start at 1, hence the + 1.
					if (WishInfo.isItemForCharge(w)) addItemForChargeCollection(WishInfo.getChargeForWish(w));
					else addCollectionItem(WishInfo.getCollectionIdForWish(w) + 1, WishInfo.getItemIdForWish(w));
					break;
				}
			}
		});
	}
	#endregion

	#region helpers
	// The player's own save (also while visiting a friend); an empty table before it has loaded.
	internal static Hashtable U {
		get {
			// Core's hidden save comes first; the empty table returned when neither exists is not
			// stored anywhere.
			Hashtable u = Core.hidenUserInfo != null ? Core.hidenUserInfo : _userInfo;
			return u != null ? u : new Hashtable();
		}
	}
	internal static bool Ready { get { return userId != null && _userInfo != null; } }
	/// <summary>
	/// Adds an empty user table to the save when it has none.
	/// </summary>
	static Hashtable User { get { return Table(U, "user"); } }

	static Hashtable H(params object[] kv) {
		Hashtable h = new Hashtable();
		// Pairs of key and value; an odd last argument is dropped, so H("a", 1, "b") gives {a: 1}.
		for (int i = 0; i + 1 < kv.Length; i += 2) h[kv[i]] = kv[i + 1];
		return h;
	}
	static Hashtable Table(Hashtable h, string k) {
		// A missing value, or one of another type, is replaced by a new empty table.
		Hashtable t = h[k] as Hashtable;
		if (t == null) h[k] = t = new Hashtable();
		return t;
	}
	static ArrayList List(Hashtable h, string k) {
		// A missing value, or one of another type, is replaced by a new empty list.
		ArrayList l = h[k] as ArrayList;
		if (l == null) h[k] = l = new ArrayList();
		return l;
	}
	static ArrayList L(object o) { return o as ArrayList ?? new ArrayList(); }
	static string S(object o) { return Convert.ToString(o); }
	static double D(object o) { return o == null ? 0 : Convert.ToDouble(o); }
	/// <summary>
	/// Strings are parsed as doubles and truncated, so "3.7" gives 3 and unparsable text gives 0;
	/// other values go through Convert.ToInt32, which rounds.
	/// </summary>
	static int I(object o) { double d; return o == null ? 0 : o is string ? (double.TryParse((string)o, out d) ? (int)d : 0) : Convert.ToInt32(o); }
	/// <summary>
	/// Seconds, from Core's millisecond clock.
	/// </summary>
	static long Now() { return (long)(Core.getTime() / 1000); }
	static void Mark(string part) { DataServerCSHelper.Mark(part); }
	/// <summary>
	/// Values are stored as strings and the user part is marked.
	/// </summary>
	static void PutUser(string k, object v) { User[k] = S(v); Mark("user"); }
	#endregion

	#region flags and settings
	public static string GetPlatformCode() {
		if (Application.platform != RuntimePlatform.IPhonePlayer) return "a";
		// "a" off iPhone; on iPhone "i" when the longer screen side is at least 1024, otherwise
		// "p".
		return Mathf.Max(Screen.width, Screen.height) >= 1024 ? "i" : "p";
	}
	public static int GetFacebookReward() { return Instance != null ? Instance.facebookReward : 0; }
	public static int GetTwitterReward() { return Instance != null ? Instance.twitterReward : 0; }
	public static int GetVkontakteReward() { return Instance != null ? Instance.vkontakteReward : 0; }
	public static bool ShouldUseActionsOnFacebook() { return Instance != null && Instance.facebookActions; }
	public static Hashtable deserializeJSON(string text) { return JSON.JsonDecode(text) as Hashtable; }

	/// <summary>
	/// Clears the session but keeps Instance.
	/// </summary>
	public static void Reset() {
		userId = null;
		_userInfo = null;
		restoreSave = null;
		pendingMessages = pendingNews = null;
		DataServerCSHelper.Clear();
	}

	// Restarting the game gives up this player: the next sign-in is under a new device id, so the server makes a new player.
	public static void selfKill() {
		PlayerPrefs.SetString("UID", Guid.NewGuid().ToString("N"));
		// Save writes the new id to disk at once.
		PlayerPrefs.Save();
	}
	#endregion

	#region state calls
	public static int GetSheriffStarsCount() { return I(User["sheriffStars"]); }
	public static void SetSheriffStarsCount(int n) { PutUser("sheriffStars", n); }
	public static bool CanBuyStarterKit() { return I(User["starterKit"]) == 0; }
	public static void BuyStarterKit() { PutUser("starterKit", 1); }
	public static int GetAuthorizationStartTime() { return I(User["authStartTime"]); }
	public static void SetAuthorizationStartTime() { PutUser("authStartTime", Now()); }
	public static void SetAuthorizationStartTimeZero() { PutUser("authStartTime", 0); }
	public static bool AuthorizedRecently() {
		int t = GetAuthorizationStartTime();
		// 0 means never; a start of 1000 seen at 50000 gives 49000, inside the default 86400.
		return t != 0 && Now() - t < (Instance != null ? Instance.authorizationTime : 86400);
	}
	public static void setCurrentUserOpenId(string id) { PutUser("openid", id); }
	public static void setCurrentUserTwitterId(string id) { PutUser("twitterid", id); }
	public static void DoSaveState() { DataServerCSHelper.Flush(); }
	public static void DoCommitUserInfo() { DataServerCSHelper.DoSaveUserCoroutine(); }

	// [station1, station2, levels]; the key is "station1_station2".
	public static void setRail(ArrayList a) {
		// The key keeps the order it is given, so "1_2" and "2_1" are different rails; levels is
		// copied.
		Table(U, "rails")[a[0] + "_" + a[1]] = H("station1", S(a[0]), "station2", S(a[1]), "levels", new ArrayList((ArrayList)a[2]));
		Mark("rails");
	}

	// [id, isCity]: a newly connected station, as Station.connect sets it up.
	public static void addStation(ArrayList a) {
		Hashtable st = Table(Table(U, "stations"), S(a[0]));
		// Pairs of key and default value for a new station.
		string[] d = { "title", "null", "shop_level", "1", "depot_level", "1", "academy_level", "1", "townhall_level", "1", "convers_resource", "0",
			"last_store", "0", "friendid", "", "airship_level", "0", "airship_time", "0", "airship_friend", "", "scrooge", "0",
			"lastConversResource", "0", "airship_resource", "0", "airship_friend_resource", "" };
		for (int i = 0; i < d.Length; i += 2) st[d[i]] = d[i + 1];
		st["parentid"] = S(a[0]);
		st["iscity"] = S(a[1]);
		// Milliseconds, unlike the second-based times kept elsewhere.
		st["convers_start"] = S(Core.getTime());
		st["resources_opened"] = new ArrayList { 1, 2 };
		st["resourse"] = new Hashtable();
		Mark("stations");
	}

	public static void setStationState(ArrayList a) {
		Hashtable st = Table(Table(U, "stations"), S(a[0]));
		// a[i] goes under stationKeys[i]; a[0] is the station id, entries with a null key are
		// skipped, and elements beyond the key list are ignored.
		for (int i = 1; i < a.Count && i < stationKeys.Length; i++) {
			if (stationKeys[i] == null) continue;
			// Lists and tables are shallow-copied; anything else is stored as a string.
			st[stationKeys[i]] = a[i] is ArrayList ? new ArrayList((ArrayList)a[i]) : a[i] is Hashtable ? new Hashtable((Hashtable)a[i]) : (object)S(a[i]);
		}
		Mark("stations");
	}

	// Trains: {station1, station2, type, conditionTime, lastrepair, conv_time}; stations "0" means not on a railway.
	static Hashtable FindTrain(object s1, object s2, object type) {
		// A train matches in either direction, so (1, 2) finds one on (2, 1); the first match
		// wins.
		int a = I(s1), b = I(s2), t = I(type);
		foreach (Hashtable tr in List(U, "trains")) {
			int x = I(tr["station1"]), y = I(tr["station2"]);
			if (I(tr["type"]) == t && ((x == a && y == b) || (x == b && y == a))) return tr;
		}
		return null;
	}
	static Hashtable AddTrain(object type, object condition) {
		// A new train starts off any railway, with its last repair set to now in seconds.
		Hashtable tr = H("station1", "0", "station2", "0", "type", S(type), "conditionTime", S(condition), "lastrepair", S(Now()));
		List(U, "trains").Add(tr);
		return tr;
	}
	public static void buyTrain(ArrayList a) { AddTrain(a[0], a[1]); Mark("trains"); }

	// [to station1, to station2, from station1, from station2, type]
	public static void setTrain(ArrayList a) {
		Hashtable tr = FindTrain(a[2], a[3], a[4]);
		// When no train matches, a new one with the type's broken time is created before it is
		// moved.
		if (tr == null) tr = AddTrain(a[4], Train.getBrokenTime(I(a[4])));
		tr["station1"] = S(a[0]);
		tr["station2"] = S(a[1]);
		// A moved train loses its conv_time.
		tr.Remove("conv_time");
		Mark("trains");
	}

	public static void deleteTrain(ArrayList a) { List(U, "trains").Remove(FindTrain(a[0], a[1], a[2])); Mark("trains"); }

	// [station1, station2, type, conditionTime(, conv_time)]
	public static void repairTrain(ArrayList a) {
		Hashtable tr = FindTrain(a[0], a[1], a[2]);
		// No match: nothing changes and nothing is marked.
		if (tr == null) return;
		tr["conditionTime"] = S(a[3]);
		tr["lastrepair"] = S(Now());
		if (a.Count > 4) tr["conv_time"] = S(a[4]);
		Mark("trains");
	}
	public static void saveTrainState(ArrayList a) { repairTrain(a); }

	// Decorations: one {fancyid, placeid} per item; placeid -1 is in store.
	public static void buyDecor(uint id) { List(U, "fancy").Add(H("fancyid", S(id), "placeid", "-1")); Mark("fancy"); }

	public static void setDecor(int id, int from, int to) {
		// Moves the first item of that id at from; with none there, a new item is added at to.
		foreach (Hashtable f in List(U, "fancy")) {
			if (I(f["fancyid"]) == id && I(f["placeid"]) == from) {
				f["placeid"] = S(to);
				Mark("fancy");
				return;
			}
		}
		List(U, "fancy").Add(H("fancyid", S(id), "placeid", S(to)));
		Mark("fancy");
	}

	public static void unlock(uint id) {
		string unlocks = S(User["unlocks"]);
		// Comma-separated ids; "3,5" plus 7 gives "3,5,7", while 5 again changes nothing.
		if (Array.IndexOf(unlocks.Split(','), id.ToString()) == -1) PutUser("unlocks", unlocks.Length == 0 ? id.ToString() : unlocks + "," + id);
	}

	// Territories below extnum are open.
	public static void buyMapExt(ArrayList ids) {
		int ext = I(User["extnum"]);
		// Keeps the highest value, so lower ids never reduce extnum.
		foreach (object id in ids) ext = Math.Max(ext, I(id));
		PutUser("extnum", ext);
	}

	// Bridges: id -> {startBuildTime, idBuilder, expGet}, plus exp<n>/status<n> of the three builders.
	static Hashtable Bridge(int id) {
		Hashtable b = Table(Table(U, "bridges"), id.ToString());
		// A new bridge gets its default values; the part is marked on every access, reads
		// included.
		if (b.Count == 0) { b["startBuildTime"] = "0"; b["idBuilder"] = ""; b["expGet"] = "0"; }
		Mark("bridges");
		return b;
	}
	public static void buildBridge(int id, bool expGet) { Bridge(id)["expGet"] = expGet ? "1" : "0"; }
	public static void buildBridge(int id, double startTime, string builder) { Hashtable b = Bridge(id); b["startBuildTime"] = S(startTime); b["idBuilder"] = builder; }
	public static void buildBridge(int n, int id, int exp, string status) { Hashtable b = Bridge(id); b["exp" + n] = S(exp); b["status" + n] = status; }

	// Boosts: user.boostBuyed[BoostType] = {startTime, dailyStartTime, usedToday, count}, times in seconds.
	static Hashtable Boost(int type) {
		ArrayList l = List(User, "boostBuyed");
		while (l.Count <= type) l.Add(H("startTime", "0", "dailyStartTime", "0", "usedToday", "0", "count", "0"));
		Mark("user");
		return (Hashtable)l[type];
	}
	public static void buyBoost(BoostType type) { Hashtable b = Boost((int)type); b["count"] = S(I(b["count"]) + 1); }

	// [name] starts a boost (its pair stops); ["no_boost", name] ends one.
	public static void useBoost(ArrayList a) {
		// Only a list of at least two entries can end a boost.
		bool end = a.Count > 1 && (string)a[0] == "no_boost";
		int i = Array.IndexOf(boostNames, a[end ? 1 : 0]);
		// An unknown name changes nothing.
		if (i < 0) return;
		Hashtable b = Boost(i);
		if (end) {
			b["startTime"] = "0";
			return;
		}
		// The count never drops below 0.
		b["count"] = S(Math.Max(0, I(b["count"]) - 1));
		b["startTime"] = S(Now());
		// Stops the paired boost: starting index 1 stops index 0, and 4 stops 5.
		Boost(i ^ 1)["startTime"] = "0";
		// Only even indices count daily use, and dailyStartTime is set only when it is still 0.
		if (i % 2 == 0) {
			b["usedToday"] = S(I(b["usedToday"]) + 1);
			if (I(b["dailyStartTime"]) == 0) b["dailyStartTime"] = S(Now());
		}
	}
	public static void setBoostByCollection(ArrayList a) { PutUser("boostUsedByCollection", a[0]); }
	public static void resetBoostUsedByCollection() { PutUser("boostUsedByCollection", 0); }

	// One flag each for Spade, Oil Can, Brown Coal.
	public static void resetBoostsDailyStartTimes(ArrayList flags) {
		for (int k = 0; k < flags.Count && k < 3; k++) {
			if (!(bool)flags[k]) continue;
			// Flags 0, 1, 2 reset boosts 0, 2, 4.
			Hashtable b = Boost(k * 2);
			b["dailyStartTime"] = "0";
			b["usedToday"] = "0";
		}
	}

	// Collections: collection["1".."19"] = counts of items 0..4 and of the made item 5; collection["0"] = charge item counts by number.
	static ArrayList Col(int n) {
		Hashtable c = Table(U, "collection");
		ArrayList l = c[n.ToString()] as ArrayList;
		if (l == null) c[n.ToString()] = l = new ArrayList();
		while (l.Count < 6) l.Add("0");
		Mark("collection");
		return l;
	}
	/// <summary>
	/// Counts are clamped at 0 and stored as strings, so "0" minus 1 stays "0".
	/// </summary>
	static void Step(IList l, int i, int d) { l[i] = S(Math.Max(0, I(l[i]) + d)); }
	public static void addCollectionItem(int n, int item) { Step(Col(n), item, 1); }
	public static void deleteCollectionItem(int n, int item) { Step(Col(n), item, -1); }
	public static bool isCollectionItemExist(int n, int item) { return I(Col(n)[item]) > 0; }
	public static void createNewItem(int n) {
		ArrayList l = Col(n);
		// Lowers each of items 0..4 by one, clamped at 0, and adds one made item.
		for (int i = 0; i < 5; i++) Step(l, i, -1);
		Step(l, 5, 1);
	}
	public static void useCollection(int n) {
		Step(Col(n), 5, -1);
		// Milliseconds, stored under n itself; isCollectionUsed reads n + 1.
		Table(U, "collectionUsedTime")[n.ToString()] = S(Core.getTime());
		Mark("collectionUsedTime");
	}
	// n counts from 0; the use time is kept under n + 1.
	public static bool isCollectionUsed(int n) {
		object t = Table(U, "collectionUsedTime")[(n + 1).ToString()];
		// The constant is in minutes: 30 allows 1,800,000 ms after use.
		return t != null && Core.getTime() - D(t) < Core.getConstant("COLLECTION_USE_TIME") * 60000f;
	}
	static Hashtable Charges() { Mark("collection"); return Table(Table(U, "collection"), "0"); }
	/// <summary>
	/// Reading creates the table but does not mark it.
	/// </summary>
	public static int getCountItemForChargeCollection(int n) { return I(Table(Table(U, "collection"), "0")[n.ToString()]); }
	public static void addItemForChargeCollection(int n) { Hashtable c = Charges(); c[n.ToString()] = S(I(c[n.ToString()]) + 1); }
	public static void deleteItemForChargeCollection(int n) { Hashtable c = Charges(); c[n.ToString()] = S(Math.Max(0, I(c[n.ToString()]) - 1)); }

	// Wishes: {type} (a wish id); the friend's list is the visited save's.
	public static void addWish(Hashtable w) { List(U, "wishes").Add(new Hashtable(w)); Mark("wishes"); }
	static void RemoveWish(ArrayList l, int type) {
		// Removes only the first wish of that type.
		for (int i = 0; i < l.Count; i++) if (I(((Hashtable)l[i])["type"]) == type) { l.RemoveAt(i); return; }
	}
	public static void deleteWish(int type) { RemoveWish(List(U, "wishes"), type); Mark("wishes"); }
	/// <summary>
	/// The friend's list comes from Core.userInfo and is not marked for saving.
	/// </summary>
	public static void deleteFriendWish(int type) { RemoveWish(List(Core.userInfo, "wishes"), type); }
	public static ArrayList getListOfWish() { return new ArrayList(List(U, "wishes")); }
	public static ArrayList getFriendListOfWish() { return new ArrayList(List(Core.userInfo, "wishes")); }
	public static void removeWishRepeat() {
		ArrayList l = List(U, "wishes"), seen = new ArrayList();
		// Scanning from the end keeps the last wish of each type: types [4, 2, 4] become [2, 4].
		for (int i = l.Count - 1; i >= 0; i--) {
			int t = I(((Hashtable)l[i])["type"]);
			if (seen.Contains(t)) l.RemoveAt(i); else seen.Add(t);
		}
		Mark("wishes");
	}

	// Obstacles: {railway, type, money, name, startTime, trollState}, one per railway.
	static Hashtable Obstacle(Hashtable o) {
		Mark("obstacles");
		// Obstacles match by railway string; with no match a new table outside the list is
		// returned, so the Change calls then store nothing and Remove removes nothing.
		foreach (Hashtable x in List(U, "obstacles")) if ((string)x["railway"] == (string)o["railway"]) return x;
		return new Hashtable();
	}
	public static void SetObstacle(Hashtable o) {
		RemoveObstacle(o);
		Hashtable x = new Hashtable(o);
		// The type is stored as an int; the other fields are copied as given.
		x["type"] = I(o["type"]);
		List(U, "obstacles").Add(x);
	}
	public static void RemoveObstacle(Hashtable o) { List(U, "obstacles").Remove(Obstacle(o)); }
	public static ArrayList GetObstacles() { return new ArrayList(List(U, "obstacles")); }
	public static void ChangeBanditName(Hashtable o, string name) { Obstacle(o)["name"] = name; }
	public static void ChangeBanditMoney(Hashtable o, int money) { Obstacle(o)["money"] = money; }
	public static void ChangeTrollStartTime(Hashtable o, int startTime, int state) { Hashtable x = Obstacle(o); x["startTime"] = startTime; x["trollState"] = state; }

	// Airship help still to be shown: {par, created, from}.
	public static void SetAirshipTime(Hashtable t) { List(U, "airshipTimes").Add(t); Mark("airshipTimes"); }
	public static void RemoveAirshipTime(Hashtable t) {
		ArrayList l = List(U, "airshipTimes");
		for (int i = 0; i < l.Count; i++) {
			Hashtable x = (Hashtable)l[i];
			// Matches on from and created, compared as strings, and removes only the first match.
			if (S(x["from"]) == S(t["from"]) && S(x["created"]) == S(t["created"])) { l.RemoveAt(i); break; }
		}
		Mark("airshipTimes");
	}
	public static ArrayList GetAirshipTimes() { return new ArrayList(List(U, "airshipTimes")); }

	// Bags taken from friends: user.friendsWhoWeAlreadyGetBag[friend] = {lastBagTime, countDeals}.
	static Hashtable Bag(string friendId) {
		Hashtable all = Table(User, "friendsWhoWeAlreadyGetBag"), b = all[friendId] as Hashtable;
		// A first lookup creates the record with lastBagTime now and no deals, without marking it.
		if (b == null) all[friendId] = b = H("lastBagTime", S(Now()), "countDeals", "0");
		return b;
	}
	public static int canGetBag(string friendId) { return I(Bag(friendId)["countDeals"]); }
	public static void getBag(string friendId) { Hashtable b = Bag(friendId); b["countDeals"] = S(I(b["countDeals"]) + 1); Mark("user"); }
	public static void refreshFriendPlayerState(string friendId, int count) {
		Hashtable b = Bag(friendId);
		// Once 86400 seconds have passed since lastBagTime, the count starts again from now.
		if (Now() - I(b["lastBagTime"]) >= 86400) { b["lastBagTime"] = S(Now()); b["countDeals"] = "0"; Mark("user"); }
	}
	public static void refreshFriendPlayerSleepState(string friendId, bool sleeping) {
		// Changes Core's friend list, not the save, and marks nothing.
		foreach (Hashtable f in Core.GetFriends()) if (S(f["id"]) == friendId) f["sleeping"] = sleeping ? "1" : "0";
	}
	#endregion

	#region messages to the DataServer object
	/// <summary>
	/// Instance overloads taking one object, so a message sent by name to the DataServer object
	/// with one argument reaches the static code; an argument of the wrong type makes the cast
	/// throw.
	/// </summary>
	void setTrain(object a) { setTrain((ArrayList)a); }
	void buyTrain(object a) { buyTrain((ArrayList)a); }
	void buyMapExt(object a) { buyMapExt((ArrayList)a); }
	void buyDecor(object id) { buyDecor(Convert.ToUInt32(id)); }
	void unlock(object id) { unlock(Convert.ToUInt32(id)); }
	void useBoost(object a) { useBoost((ArrayList)a); }
	/// <summary>
	/// The boost is named by the first list entry and turned into its index in boostNames.
	/// </summary>
	void buyBoost(object a) { buyBoost((BoostType)Array.IndexOf(boostNames, ((ArrayList)a)[0])); }
	void selfKill(object unused) { selfKill(); }
	void Reset(object unused) { Reset(); }
	#endregion
}
