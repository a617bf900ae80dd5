/*
 * Holds the game's shared client state in static fields and exposes it through static helpers: the
 * player's data, a friend's data while visiting, shop constants and the level table, news,
 * messages, friend lists and leaderboards. Awake restores the stored news and time offset, sets
 * platform flags and takes over screen orientation; Update keeps landscape and fires scheduled
 * callbacks. The money, gold, loot and experience helpers read and write string fields in
 * hidenUserInfo["user"], push new values to PanelObjects and save through DataServerCSHelper.
 * setShopInfo must run before any level lookup, because it is the only code that fills the level
 * table.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class Core : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awoken Core component.
	/// </summary>
	public static Core Instance;

	/// <summary>
	/// getTime value captured in Awake; getRunningTime measures from it.
	/// </summary>
	private static double startupTime;
	/// <summary>
	/// Millisecond offset added to every getTime result. It is kept in PlayerPrefs under "addTime"
	/// so it survives restarts; addTime accumulates into it and resetAddTime zeroes it and deletes
	/// the key.
	/// </summary>
	private static double _addTime;

	/// <summary>
	/// Instance-id sets from the previous DumpNewObjects call. They start empty, so the first dump
	/// only records a baseline.
	/// </summary>
	private Hashtable existingMeshes = new Hashtable();
	private Hashtable existingTextures = new Hashtable();
		
	/// <summary>
	/// Multiplier (1 or 10, set by useDeflatio) applied to gold before the stored check value in
	/// addGold is encoded or compared.
	/// </summary>
	public static double deflatio = 1f;
	/// <summary>
	/// Stays true unless Awake sees a desktop, editor or web player.
	/// </summary>
	public static bool isMobile = true;
	public static bool isLowPerformance = false;
	public static bool isAndroidPlatform { get { return Application.platform == RuntimePlatform.Android; } }
	// Set for the free Android build, which words the level-up dialog differently.
	public static bool isFreeVersion = false;
	/// <summary>
	/// Raised by one in addGold each time the stored gold check value disagrees with the gold in
	/// the user table.
	/// </summary>
	public static int amCheater=0;
	
	public static Hashtable shopInfo = null;
	/// <summary>
	/// LevelUpInfo entries in list order: setShopInfo appends levels 1..N, so index k holds the
	/// entry built for level k+1. Only Reset clears it; setShopInfo only appends.
	/// </summary>
	private static ArrayList levels = new ArrayList();
	/// <summary>
	/// The table the UI shows, which is a friend's data during a visit. hidenUserInfo keeps the
	/// player's own data: setUserInfo points both at one table, VisitFriend replaces only userInfo
	/// and backToItself copies hidenUserInfo back.
	/// </summary>
	public static Hashtable userInfo = null;
	public static Hashtable hidenUserInfo = null;
	public static ArrayList invitedFriends = new ArrayList();
	public static ArrayList invitesFriends = new ArrayList();
	public static ArrayList posibleInvitedFriends = new ArrayList();
	public static ArrayList possibleFacebookFriends = new ArrayList();
	public static ArrayList possibleTwitterFriends = new ArrayList();
	public static ArrayList topPlayers = new ArrayList();
	public static ArrayList topWeeklyPlayers = new ArrayList();
	public static ArrayList topFriendPlayers = new ArrayList();
	public static ArrayList topRichPlayers = new ArrayList();
	public static bool shopInfoSeted = false;
	public static bool userInfoSeted = false;
	/// <summary>
	/// Defaults to "old"; only the instance method SetUserStatus changes it.
	/// </summary>
	private static string userStatus = "old";
	public static bool userInfoReset=false;
	public static bool backHome = false;
	public static bool changePanel = false;
	public static bool isInternetConnection = false;
	public static bool isDebug = false;
	
	/// <summary>
	/// Largest "created" value among news merged by AddNews; ClearNews resets it to 0.
	/// </summary>
	public static double lastNews=0;
	
	private static ArrayList currentNews = new ArrayList();
	
	public static double lastMessage = 0;
	
	private static ArrayList currentMessages = new ArrayList();

	/// <summary>
	/// Maps an owner object to an ArrayList of ScheduledAction. Update runs due entries and drops
	/// owners whose lists become empty.
	/// </summary>
	private static Hashtable scheduledActions = new Hashtable();

    public const bool useNewUI = true;

	public static ArrayList GetCurrentNews() {
		return currentNews;
	}

	/// <summary>
	/// Linear search on the "itemid" strings; both sides are cast to string, so == compares text.
	/// Returns the list index, or -1 when absent.
	/// </summary>
	public static int HasNews(Hashtable n) {
		for (int i = 0; i < currentNews.Count; i++) {
			Hashtable news = (Hashtable)currentNews[i];
			if ((string)news["itemid"] == (string)n["itemid"]) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Among news of the given type whose start..finish window (both ends inclusive) contains the
	/// current server time in seconds, picks the largest "created". Because of &gt;=, a tie goes to
	/// the later item in the list. Example: active items created 100 and 200 return the 200 item;
	/// an item whose finish is already past is ignored whatever its created value. Returns null
	/// when none match.
	/// </summary>
	public static Hashtable GetLatestNews(string type) {
		double latestCreated = 0;
		int latestIndex = -1;
		for (int i = 0; i < currentNews.Count; i++) {
			Hashtable news = (Hashtable)currentNews[i];
			if ((string)news["type"] == type) {
				double created = Convert.ToDouble(news["created"]);
				double start = Convert.ToDouble(news["start"]);
				double finish = Convert.ToDouble(news["finish"]);
				double now = getServerTime();
				if (now >= start && now <= finish && created >= latestCreated) {
					latestCreated = created;
					latestIndex = i;
				}
			}
		}
		if (latestIndex >= 0) {
			return (Hashtable)currentNews[latestIndex];
		}
		return null;
	}

	/// <summary>
	/// Case-sensitive substring test, so "SpringSale" and "CasualGoldSale" both match; null or
	/// empty gives false.
	/// </summary>
	public static bool IsSale(string quest) {
		if (string.IsNullOrEmpty(quest)) {
			return false;
		}
		if (quest.Contains("Sale")) {
			return true;
		}
		return false;
	}

	public static bool IsSaleSpring(string quest) {
		if (quest == "SpringSale") {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Merges incoming news by itemid: a known id is replaced at its old position, a new one is
	/// appended. lastNews tracks the newest created value, and the whole list is saved as JSON
	/// under "news" for Awake to restore. Each sale type is then checked so that any with an active
	/// news item is started on the TaskController object.
	/// </summary>
	public static void AddNews(ArrayList news) {
		if (news == null) {
			return;
		}
		ESDebug.Log("Core.addNews " + JSON.JsonEncode(news));
		for (int i = 0; i < news.Count; i++) {
			Hashtable item = (Hashtable)news[i];
			int index = HasNews(item);
			if (index == -1) {
				currentNews.Add(item);
			} else {
				currentNews[index] = item;
			}
			double created = Convert.ToDouble(item["created"]);
			if (lastNews < created) {
				lastNews = created;
			}
		}
		PlayerPrefs.SetString("news", JSON.JsonEncode(currentNews));
		// May be null when no such object exists; StartSaleIfActive touches it only once a sale is
		// found active.
		GameObject taskController = GameObject.Find("TaskController");

		// The casual gold sale is tried only when no Valentine gold sale is active. Every other
		// type is checked independently, so several sales can start in one call.
		if (!StartSaleIfActive(taskController, "ValentineSaleGold", null)) {
			StartSaleIfActive(taskController, "CasualGoldSale", null);
		}
		StartSaleIfActive(taskController, "SpringSale", null);
		StartSaleIfActive(taskController, "saleRails", null);
		StartSaleIfActive(taskController, "saleTrains", null);
		StartSaleIfActive(taskController, "saleDecorations", null);
		StartSaleIfActive(taskController, "NewIndependentDaySale", null);
		StartSaleIfActive(taskController, "NewElvisDaySale", null);
		StartSaleIfActive(taskController, "HotDogSale", null);
		StartSaleIfActive(taskController, "NewGrandparentsSale", null);
		StartSaleIfActive(taskController, "NewRedsDaySale", null);
		StartSaleIfActive(taskController, "BossDaySale", null);
		StartSaleIfActive(taskController, "HalloweenDaySale", "Starting halloween sale");
		StartSaleIfActive(taskController, "ThanksgivingDaySale_Old", "Starting thanksgiving sale");
		StartSaleIfActive(taskController, "old_NewYearSale", "Starting thanksgiving sale");
		StartSaleIfActive(taskController, "ArtistsMoveDaySale", "Starting ArtistsMoveDaySale sale");
		StartSaleIfActive(taskController, "old_GroundhogDaySale", "Starting ArtistsMoveDaySale sale");
		StartSaleIfActive(taskController, "ValentineMoveDaySale", "Starting ValentineMoveDaySale sale");
		StartSaleIfActive(taskController, "FirstSpringDaySale", "Starting FirstSpringDaySale sale");
		StartSaleIfActive(taskController, "PatrickDaySale", "Starting PatrickDaySale sale");
		StartSaleIfActive(taskController, "AprilFoolsDaySale", "Starting AprilFoolsDaySale sale");
		StartSaleIfActive(taskController, "VictoryDaySale1", "Starting VictoryDaySale sale");
		StartSaleIfActive(taskController, "NewFathersDaySale", "Starting FathersDaySale sale");
	}

	/// <summary>
	/// Sends "StartSale" with the type name and returns true when GetLatestNews finds an active
	/// item of that type; otherwise it does nothing and returns false.
	/// </summary>
	private static bool StartSaleIfActive(GameObject taskController, string saleType, string logMessage) {
		if (GetLatestNews(saleType) == null) {
			return false;
		}
		taskController.SendMessage("StartSale", saleType);
		if (logMessage != null) {
			ESDebug.Log(logMessage);
		}
		return true;
	}

	/// <summary>
	/// Empties the in-memory list, the stored "news" string and lastNews together, so the next
	/// AddNews rebuilds everything from scratch.
	/// </summary>
	public static void ClearNews() {
		ESDebug.Log("ClearNews");
		PlayerPrefs.SetString("news", string.Empty);
		lastNews = 0;
		currentNews.Clear();
	}

	/// <summary>
	/// Number of station entries plus number of trains in the shown user table; 0 unless both keys
	/// are present.
	/// </summary>
	public static int getCountMaxBag() {
		if (userInfo.Contains("stations") && userInfo.Contains("trains")) {
			int count = ((Hashtable)getUserInfo()["stations"]).Count + ((ArrayList)getUserInfo()["trains"]).Count;
			return count;
		}
		return 0;
	}

	/// <summary>
	/// True when the later of last_daily and last_extra_daily lies less than three days before
	/// getTime. It is also true for an empty userid or "bot", and false when the user table or
	/// either field is missing. Example: last_daily 1000 and last_extra_daily 5000 use 5000;
	/// getTime 5000+259199999 gives true, and 5000+259200000 gives false.
	/// </summary>
	public static bool IsPlayingLastDays() {
		if (userInfo.Contains("user") && (userInfo["user"] as Hashtable).Contains("last_daily") && (userInfo["user"] as Hashtable).Contains("last_extra_daily")) {
			string userId = (string)((Hashtable)userInfo["user"])["userid"];
			if (string.IsNullOrEmpty(userId) || userId == "bot") {
				return true;
			}
			string lastDaily = (string)(getUserInfo()["user"] as Hashtable)["last_daily"];
			double lastDailyTime = Convert.ToDouble(lastDaily);
			string lastExtraDaily = (string)(getUserInfo()["user"] as Hashtable)["last_extra_daily"];
			double lastExtraDailyTime = Convert.ToDouble(lastExtraDaily);
			double lastVisitTime = lastDailyTime >= lastExtraDailyTime ? lastDailyTime : lastExtraDailyTime;
			//three days in milliseconds
			if (getTime() - lastVisitTime >= 259200000d) {
				return false;
			}
		} else {
			return false;
		}
		return true;
	}

	public static ArrayList GetCurrentMessages() {
		return currentMessages;
	}

	/// <summary>
	/// A message is identified by its ("from", "created") pair. Matches in currentMessages and in
	/// the resavedMessages list of the player's own data both count, so a deleted message is not
	/// re-added by AddMessages. "created" must be boxed as a double, because the (double) unboxing
	/// casts throw for any other numeric type.
	/// </summary>
	public static bool HasMessage(Hashtable m) {
		for (int i = 0; i < currentMessages.Count; i++) {
			Hashtable message = (Hashtable)currentMessages[i];
			ESDebug.Log("currentMessages message=" + JSON.JsonEncode(message));
			if ((string)message["from"] == (string)m["from"] && (double)message["created"] == (double)m["created"]) {
				return true;
			}
		}
		ArrayList resavedMessages = (ArrayList)hidenUserInfo["resavedMessages"];
		for (int i = 0; i < resavedMessages.Count; i++) {
			Hashtable message = (Hashtable)resavedMessages[i];
			ESDebug.Log("resavedMessages message=" + JSON.JsonEncode(message));
			if ((string)message["from"] == (string)m["from"] && (double)message["created"] == (double)m["created"]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Moves the first matching message into resavedMessages as a from/created record and removes
	/// it from the current list. The state is saved and MenuPanel is told to refresh even when
	/// nothing matched.
	/// </summary>
	public static void DeleteMessage(Hashtable m) {
		if (m == null) {
			return;
		}
		ESDebug.Log("Delete message=" + JSON.JsonEncode(m));
		for (int i = 0; i < currentMessages.Count; i++) {
			Hashtable message = (Hashtable)currentMessages[i];
			if ((string)message["from"] == (string)m["from"] && (double)message["created"] == (double)m["created"]) {
				ArrayList resavedMessages = (ArrayList)hidenUserInfo["resavedMessages"];
				Hashtable resaved = new Hashtable();
				resaved["from"] = message["from"];
				resaved["created"] = message["created"];
				resavedMessages.Add(resaved);
				currentMessages.RemoveAt(i);
				break;
			}
		}
		DataServerCSHelper.SaveState(UserDataType.anotherDataPeace);
		GameObject menuPanel = GameObject.Find("MenuPanel");
		if (menuPanel != null) {
			menuPanel.SendMessage("ResetMessages");
		}
	}

	/// <summary>
	/// Appends only messages unknown to HasMessage and advances lastMessage to the newest created
	/// value among them. Unlike AddNews, this does not write the list to PlayerPrefs.
	/// </summary>
	public static void AddMessages(ArrayList messages) {
		if (messages == null) {
			return;
		}
		for (int i = 0; i < messages.Count; i++) {
			Hashtable message = (Hashtable)messages[i];
			ESDebug.Log("message=" + JSON.JsonEncode(message));
			if (!HasMessage(message)) {
				currentMessages.Add(message);
				double created = Convert.ToDouble(message["created"]);
				if (lastMessage < created) {
					lastMessage = created;
				}
			}
		}
		GameObject menuPanel = GameObject.Find("MenuPanel");
		if (menuPanel != null) {
			menuPanel.SendMessage("ResetMessages");
		}
	}

	/// <summary>
	/// Resets the in-memory list, the stored "messages" string and lastMessage together.
	/// </summary>
	public static void ClearMessages() {
		ESDebug.Log("ClearMessages");
		PlayerPrefs.SetString("messages", string.Empty);
		lastMessage = 0;
		currentMessages.Clear();
	}

    void Awake() {
		Instance = this;
		// Must be read before startupTime is captured, because getTime adds _addTime.
		_addTime = double.Parse(PlayerPrefs.GetString("addTime", "0"));
		
		// When the stored string does not decode to an ArrayList, the empty list from the field
		// initializer is kept.
		ArrayList news = JSON.JsonDecode(PlayerPrefs.GetString("news", string.Empty)) as ArrayList;
		
		if (news != null) {
			ESDebug.Log("Initialized current news with " + JSON.JsonEncode(news));
			currentNews = news;
		} else {
			ESDebug.Log("No current news");
			
		}

		startupTime = getTime();
		
		ESDebug.Log("Starting core on " + Application.platform + ' ' + "platform");
		
		
		// Only desktop, editor and web players clear isMobile; the console and phone cases leave
		// it at its default of true.
		switch (Application.platform) {
			case RuntimePlatform.WindowsPlayer:
				isMobile = false;
			break;
			case RuntimePlatform.WindowsWebPlayer:
				isMobile = false;
			break;			
			case RuntimePlatform.WindowsEditor:
				isMobile = false;
			break;
			case RuntimePlatform.OSXPlayer:
				isMobile = false;
			break;
			case RuntimePlatform.OSXWebPlayer:
				isMobile = false;
			break; 
			case RuntimePlatform.OSXEditor:
				isMobile = false;
			break; 
			case RuntimePlatform.OSXDashboardPlayer:
				isMobile = false;
			break;
			case RuntimePlatform.WiiPlayer:
			break;
			case RuntimePlatform.XBOX360:
			break;
			case RuntimePlatform.PS3:
			break;
			case RuntimePlatform.IPhonePlayer:
			break; 
			case RuntimePlatform.Android:
			break; 
		}
		
		// Automatic rotation is switched off so that UpdateScreenOrientation, called here and
		// every frame, alone decides the orientation.
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		
		UpdateScreenOrientation();
	}
	/// <summary>
	/// Always false.
	/// </summary>
	public static bool IsRetina () {
		return false;
	}
	
	public static void setPossibleInvitedFriends(ArrayList _p) {
		posibleInvitedFriends = _p;
	}
	
	/// <summary>
	/// Keeps only the ids present in the friend dictionary loaded from prefs and builds {name, id}
	/// tables from them. The result is sorted by name and replaces the old list.
	/// </summary>
	public static void setPossibleFacebookFriends(ArrayList _p) {
		ArrayList newPossibleFriends = new ArrayList();
		Dictionary<string, string> AppfrindsList = MainSocialController.GetFacebookFriendsFromPrefs();
		for (int i = 0; i < _p.Count; i++) {
			if (AppfrindsList.ContainsKey((string)_p[i])) {
				Hashtable newFriend = new Hashtable();
				string id = (string)_p[i];
				newFriend["name"] = AppfrindsList[id];
				newFriend["id"] = id;
				newPossibleFriends.Add(newFriend);
			}
		}
		newPossibleFriends.Sort(new UserNameComparer());
		possibleFacebookFriends = newPossibleFriends;
	}
	/// <summary>
	/// Each entry is a plain name string turned into a table with only a "name" key, then sorted by
	/// name.
	/// </summary>
	public static void setPossibleTwitterFriends(ArrayList _p) {
		ArrayList newPossibleFriends = new ArrayList();
		for (int i = 0; i < _p.Count; i++) {
			Hashtable newFriend = new Hashtable();
			newFriend["name"] = (string)_p[i];
			newPossibleFriends.Add(newFriend);
		}
		newPossibleFriends.Sort(new UserNameComparer());
		possibleTwitterFriends = newPossibleFriends;
	}
	public static void setTopPlayers(ArrayList _t) {
		topPlayers = _t;
	}
	public static void setTopWeeklyPlayers(ArrayList _t) {
		topWeeklyPlayers = _t;
	}
	public static void setTopFriendPlayers(ArrayList _t) {
		topFriendPlayers = _t;
	}
	public static void setTopRichPlayers(ArrayList _t) {
		topRichPlayers = _t;
	}
	/// <summary>
	/// Removes only the first entry whose "userid" matches; deleteInvitesFriend does the same on
	/// "id".
	/// </summary>
	public static void deleteInvitedFriend(string _t) {
		for (int i = 0;i < invitedFriends.Count;i++) {
			Hashtable inv = (Hashtable)invitedFriends[i];
			if ((string)inv["userid"]==_t) {
				invitedFriends.RemoveAt(i);
				break;
			}
		}
	}
	public static void addInvitedFriends(Hashtable _t) {
		invitedFriends.Add(_t);
	}
	
	
	/// <summary>
	/// Puts non-Hashtable or null items first, then orders by "name" using case-insensitive
	/// current-culture comparison.
	/// </summary>
	private class UserNameComparer : IComparer {
			public UserNameComparer() {
			}
			#region IComparer Members

			public int Compare(object x, object y) {
				Hashtable cls_x= x as Hashtable;
				Hashtable cls_y= y as Hashtable;
				if(cls_x == null && cls_y == null) {
					return 0;
				}
				if(cls_x == null && cls_y != null) {
					return -1;
				}
				if(cls_x != null && cls_y == null) {
					return 1;
				}
				return string.Compare((string)cls_x["name"], (string)cls_y["name"], StringComparison.CurrentCultureIgnoreCase);
			}

			#endregion
		}
	
	public static void setInvitedFriends(ArrayList _p) {
		invitedFriends = _p;
	}
	
	
	public static void deleteInvitesFriend(string _t) {
		for (int i = 0;i < invitesFriends.Count;i++) {
			Hashtable inv = (Hashtable)invitesFriends[i];
			if ((string)inv["id"]==_t) {
				invitesFriends.RemoveAt(i);
				break;
			}
		}
	}
	
	public static void setInvitesFriends(ArrayList _p) {
		invitesFriends = _p;
	}
	
	/// <summary>
	/// A device held in landscape left or right is followed directly. Otherwise, if the screen is
	/// not already landscape, it is forced to LandscapeLeft. Example: with the device flat and the
	/// screen in LandscapeRight, nothing changes; with the device portrait and the screen portrait,
	/// it becomes LandscapeLeft.
	/// </summary>
	private void UpdateScreenOrientation() {
		if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}

		if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}

		//Forced only for landscape orientation
		if (!Input.deviceOrientation.Equals(DeviceOrientation.LandscapeRight) && 
				!Input.deviceOrientation.Equals(DeviceOrientation.LandscapeLeft) && 
					!Screen.orientation.Equals(ScreenOrientation.LandscapeRight) && 
						!Screen.orientation.Equals(ScreenOrientation.LandscapeLeft)) {
			Screen.orientation = ScreenOrientation.LandscapeLeft;

		}
	}

	/// <summary>
	/// Queues the action to run during the first Update at or after Time.time + delay seconds,
	/// passing obj back as its argument. The same action may be queued many times. obj is a
	/// Hashtable key, so it must not be null.
	/// </summary>
	public static void ScheduleAction(Action<object> action, object obj, TimeSpan delay) {
		ArrayList actions = (ArrayList)scheduledActions[obj];
		if (actions == null) {
			actions = new ArrayList();
			scheduledActions[obj] = actions;
		}
		actions.Add(new ScheduledAction { Action = action, Timer = Time.time + (float)delay.TotalSeconds });
	}

	/// <summary>
	/// Timer holds an absolute Time.time deadline, not a remaining duration.
	/// </summary>
	class ScheduledAction {
		public Action<object> Action;
		public float Timer;
	}

	/// <summary>
	/// Removes every queued entry whose delegate equals action, stepping i back after each removal
	/// so the shifted next entry is still checked. An emptied list stays until Update drops its
	/// owner.
	/// </summary>
	public static void UnScheduleAction(Action<object> action, object obj) {
		ArrayList actions = (ArrayList)scheduledActions[obj];
		if (actions == null) {
			return;
		}
		for (int i = 0; i < actions.Count; i++) {
			ScheduledAction scheduleAction = (ScheduledAction)actions[i];
			if (scheduleAction.Action == action) {
				actions.RemoveAt(i);
				--i;
			}
		}
	}

	public static void UnScheduleActions(object obj) {
		scheduledActions.Remove(obj);
	}

	public static void UnScheduleActions() {
		scheduledActions.Clear();
	}

	/// <summary>
	/// For each owner, due actions run in queue order and are removed with the same index
	/// step-back. Owners left empty are collected and removed after the foreach, because removing
	/// from a Hashtable during enumeration invalidates the enumerator.
	/// </summary>
	void Update() {
		UpdateScreenOrientation();
		if (scheduledActions.Count > 0) {
			ArrayList removeKeys = null;
			foreach (DictionaryEntry entry in scheduledActions) {
				ArrayList actions = (ArrayList)entry.Value;
				for (int i = 0; i < actions.Count; i++) {
					ScheduledAction scheduleAction = ((ScheduledAction)actions[i]);
					if (scheduleAction.Timer <= Time.time) {
						scheduleAction.Action(entry.Key);
						actions.RemoveAt(i);
						--i;
					}
				}
				if (actions.Count == 0) {
					if (removeKeys == null) {
						removeKeys = new ArrayList();
					}
					removeKeys.Add(entry.Key);
				}
			}
			if (removeKeys != null) {
				for (int i = 0; i < removeKeys.Count; i++) {
					scheduledActions.Remove(removeKeys[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Maps reachability to the flag: any state other than NotReachable counts as connected.
	/// </summary>
	public static void internetConnection () {
		if (iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable) {
			isInternetConnection = true;
		} else {
			isInternetConnection = false;
		}
	}
	
	/// <summary>
	/// Clears the table's contents rather than replacing it. After setUserInfo both fields share
	/// one table, so this empties hidenUserInfo too unless a friend visit is under way.
	/// </summary>
	public static void Reset() {
		levels.Clear();
		userInfo.Clear();
		userInfoSeted = false;
		shopInfoSeted = false;
	}
	
	public static void setUnloadUserInfo() {
		userInfoSeted = false;
	}
	public static void setLoadUserInfo() {
		userInfoSeted = true;
	}
	
	/// <summary>
	/// Ignores data without a "user" entry. Otherwise it keeps the player's own data from
	/// DataServerCS._userInfo in hidenUserInfo, shows the friend's data and raises changePanel.
	/// </summary>
	public static void VisitFriend(Hashtable _friendFullInfo) {
		if (!_friendFullInfo.Contains("user")) {
			return;
		}
		hidenUserInfo = DataServerCS._userInfo;
		userInfo = _friendFullInfo;
		changePanel = true;
	}

	public void OnAccountRestored() {
		userInfoReset = true;
		changePanel = false;
	}

	/// <summary>
	/// Shows the player's own data again and raises backHome.
	/// </summary>
	public static void backToItself() {
		userInfo = hidenUserInfo;
		userInfoReset = false;
		
		backHome = true;
	}
		
	public void SetUserStatus(string _userStatus) {
		userStatus = _userStatus;
	}
	
	public static string GetUserStatus() {
		return userStatus;
	}
	
	/// <summary>
	/// Subtracting this from DateTime.UtcNow in getTime gives time since the Unix epoch.
	/// </summary>
	private static System.DateTime baseTime = new System.DateTime(1970,1,1,0,0,0); //world base time
	public static void useDeflatio() {
		// 10 when DataServerCS.useDeflatio is set, else 1.
		deflatio = DataServerCS.useDeflatio ? 10f : 1f;
	}
	public static bool isJournalistBuild {get{ return false;}}
	/// <summary>
	/// Milliseconds since the Unix epoch plus the persisted offset; for example, an _addTime of
	/// 60000 moves every result one minute ahead.
	/// </summary>
	public static double getTime() {
		
		System.DateTime now = System.DateTime.UtcNow;
		double time = (now-baseTime).TotalMilliseconds + _addTime;
		
		return time;
	} 
	
	//Time on server
	public static double getServerTime() {
		// Unlike getTime, this is in seconds: client milliseconds / 1000 plus the player's own
		// "timeDifferenceForServer", parsed from its string form. Example: getTime 10000 and a
		// difference of 3 give 13.
		return 	getTime() / 1000 + Convert.ToDouble(((Hashtable)getRealUserInfo()["user"])["timeDifferenceForServer"].ToString());
	}
	
	//dif time between client and server
	public static double getDifTimeBetweenClientServer() {
		return Convert.ToDouble(((Hashtable)getRealUserInfo()["user"])["timeDifferenceForServer"].ToString());
	}
	
	public static void addTime(double time) {
		_addTime += time;
		PlayerPrefs.SetString("addTime", _addTime.ToString());
	}
	
	public static void resetAddTime() {
		_addTime = 0;
		PlayerPrefs.DeleteKey("addTime");
	}
	
	/// <summary>
	/// Client time as a span since the Unix epoch, offset included.
	/// </summary>
	public static TimeSpan getTimeSpan() {
		return TimeSpan.FromSeconds(Core.getTime()/1000);
	}
	
	public static double getRunningTime() {
		return getTime() - startupTime;
	}

	/// <summary>
	/// A missing "banned" field means not banned; any other value goes through Convert.ToBoolean,
	/// so "True"/"false" strings and numbers both work.
	/// </summary>
	public static bool isBanned {
		get{
			var obj = ((Hashtable)getRealUserInfo()["user"])["banned"];
			if(obj == null) {
				return false;
			}
			return Convert.ToBoolean(obj);
		}
	}

	/// <summary>
	/// Both fields get the same table, so edits through either are seen by the other until
	/// VisitFriend separates them.
	/// </summary>
	public static void setUserInfo(Hashtable _userInfo) {
		userInfo = _userInfo;
		hidenUserInfo = _userInfo;
		userInfoSeted = true;
	}
	
	public static Hashtable getRealUserInfo() {
		return hidenUserInfo;
	}
	
	/// <summary>
	/// If "friends" is missing or not an ArrayList, an empty list is stored in its place. The
	/// returned list is the stored one, so changes to it change the user data.
	/// </summary>
	public static ArrayList GetFriends() {
		var ht = (Hashtable)hidenUserInfo["user"];
		if(!(ht["friends"] is ArrayList)) {
			ht["friends"] = new ArrayList();
		}
		return ((ArrayList)ht["friends"]);
	}

	public static long GetUserCurrentExp() {
		return Convert.ToInt64(((Hashtable)hidenUserInfo["user"])["experience"]);
	}
	
	/// <summary>
	/// Pushes the player's own experience bar, level, gold, silver, name and the three loot
	/// counters to the panel. The level table must already be loaded for the experience step.
	/// </summary>
	public static void refreshUserInfoInGame() {
		long exp = Convert.ToInt64(((Hashtable)hidenUserInfo["user"])["experience"]);
		refreshExperienceInGame(exp);
		
		PanelObjects.Instance.SetLevel(Convert.ToInt32(((Hashtable)hidenUserInfo["user"])["level"]));
		PanelObjects.Instance.SetGoldCoins(Convert.ToDouble(((Hashtable)hidenUserInfo["user"])["votes"]));
		PanelObjects.Instance.SetSilverCoins(Convert.ToInt64(((Hashtable)hidenUserInfo["user"])["money"]));
		PanelObjects.Instance.SetPlayerName(((Hashtable)hidenUserInfo["user"])["name"].ToString());
		refreshAdditionalLootInGame(getAdditionalLoot(additionalLootKey_1),
									getAdditionalLoot(additionalLootKey_2),
									getAdditionalLoot(additionalLootKey_3));
	}
	
	public static void refreshMoneyInGame(long money) {
		PanelObjects.Instance.SetSilverCoins(money);
	}
	
	public static void refreshGoldInGame(double gold) {	
		PanelObjects.Instance.SetGoldCoins(gold);
	}
	
	/// <summary>
	/// Fills the bar between the current level's threshold and the next. Example: with level exps
	/// [0, 100, 300] and 150 experience, getLevelOnExp returns index 1 (level 2); next =
	/// levels[2].exp = 300, prev = levels[1].exp = 100, so the bar shows (150-100)/(300-100) =
	/// 0.25. A next threshold of 0 or less leaves the bar unchanged, and equal thresholds show it
	/// full.
	/// </summary>
	public static void refreshExperienceInGame(long totalProgress) {
		long nextLevelExp = getMaxExpOnLevel(getLevelOnExp(totalProgress).level);
		
		if (nextLevelExp > 0) {
			
			long prevLevelExp = getMaxExpOnLevel(getLevelOnExp(totalProgress).level - 1);
			
			if (nextLevelExp > prevLevelExp) {
				PanelObjects.Instance.SetExpPercentage((float)(totalProgress - prevLevelExp) / (nextLevelExp - prevLevelExp));
			} else {
				PanelObjects.Instance.SetExpPercentage(1f);
			}
		}
	}

	
	public static void refreshLevelInGame(int level) {		
		PanelObjects.Instance.SetLevel(level);
	}
	
	public static void refreshPlayerNameInGame(string name) {
		PanelObjects.Instance.SetPlayerName(name);
	}
	
	public static void refreshAdditionalLootInGame(int count, int count_2, int count_3) {
		PanelObjects.Instance.SetAdditionalLoot(count, count_2, count_3);
	}

	/// <summary>
	/// The "levels" table is read by the string keys "1".."N", where N is its entry count, so the
	/// keys must run without gaps or the lookup yields null. Each entry's money, gold and exp
	/// become one LevelUpInfo appended to levels.
	/// </summary>
	public static void setShopInfo(Hashtable _shopInfo) {
		shopInfo = _shopInfo;
		shopInfoSeted = true;

		Hashtable levelsHash = (Hashtable)shopInfo["levels"];
		
		for(int i=1;i<=levelsHash.Count;i++) {
			Hashtable ht = (Hashtable)levelsHash[i.ToString()];
			
			levels.Add(new LevelUpInfo(i, Convert.ToInt32(ht["money"]), Convert.ToInt32(ht["gold"]), Convert.ToInt32(ht["exp"])));
			
		}
		
	}
	
	/// <summary>
	/// Logs and returns null when the resource is missing or is not a Texture.
	/// </summary>
	public static Texture loadTexture(string texName) {
		Texture tex = (Texture)Resources.Load(texName, typeof(Texture));
		if (tex == null) {
			ESDebug.LogError("texture not loaded " + texName);		
		}		
		return tex;
	}
	
	/// <summary>
	/// Unloads unreferenced assets, then forces a managed garbage collection.
	/// </summary>
	public static void unloadUnusedAssets() {
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// After trimming, a name needs more than three characters and must not start with the first
	/// three characters of the localized "noPlayerName" text, which therefore needs at least three
	/// characters. Example: "  Bob " trims to "Bob" and fails on length; "Robert" passes unless it
	/// shares that prefix.
	/// </summary>
	public static bool isValidUserName(string name) {
		if (name == null) {
			return false;
		}
		name = name.Trim();
		if (string.IsNullOrEmpty(name)) {
			return false;
		}
		if (name.Length <= 3) {
			return false;
		}
		
		if (name.StartsWith(Initializer.Localize("noPlayerName").Substring(0, 3))) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Valid only when the code starts with lowercase "u" and has at most 14 characters in all;
	/// "u123" passes, while "U123" and empty codes fail.
	/// </summary>
	public static bool isValidBonusCode(string bonusCode) {
		if (string.IsNullOrEmpty(bonusCode)) {
			return false;
		}
		if (bonusCode.StartsWith("u")) {
			if (bonusCode.Length > 14) {
				return false;
			}
			return true;
		}

		return false;
	}
	
	public static string getUserName() {
		return ((Hashtable)userInfo["user"])["name"].ToString();
	}
	
	public static Hashtable getUserInfo() {
		return userInfo;
	}	
	
	public static Hashtable getShopInfo() {
		return shopInfo;
	}
	
	public static object getShopItems(string nameItem) {
		return shopInfo[nameItem];
	}
	
	/// <summary>
	/// A negative level gives a default LevelUpInfo. Otherwise the level is used directly as a list
	/// index and clamped to the last entry.
	/// </summary>
	public static LevelUpInfo getLevelUpInfoByLevel(int level) {
		if (level < 0) {
			return new LevelUpInfo();
		}
		if (level < levels.Count) {
			return (LevelUpInfo)levels[level];
		}
		return (LevelUpInfo)levels[levels.Count - 1];
	}
	
	/// <summary>
	/// Returns the entry i with levels[i].exp &lt;= exp &lt; levels[i+1].exp, which assumes the
	/// thresholds rise. Experience at or beyond the last threshold, or below the first, falls
	/// through to the last entry. The list must not be empty.
	/// </summary>
	public static LevelUpInfo getLevelOnExp(long exp) {		
		for (int i = 0; i < levels.Count - 1; i++) {			
			if (((LevelUpInfo)levels[i]).exp <= exp) {
				if (((LevelUpInfo)levels[i + 1]).exp > exp) {
					return (LevelUpInfo)levels[i];
					
				}
				
			}
		}
		return (LevelUpInfo)levels[levels.Count - 1];
	}
	
	/// <summary>
	/// The exp of entry lvl, clamped to the last entry for large values; a negative lvl has no
	/// guard.
	/// </summary>
	public static long getMaxExpOnLevel(int lvl) {
		if (lvl < levels.Count) {
			return ((LevelUpInfo)levels[lvl]).exp;
		}
		return ((LevelUpInfo)levels[levels.Count - 1]).exp;
	}
	
	/// <summary>
	/// Constants are stored as strings and parsed with Convert.ToSingle. No shop data, no
	/// "constants" table or a missing name (a null string converts to 0) all give 0.
	/// </summary>
	public static float getConstant(string name) {
		if(shopInfo != null) {
			Hashtable ht = (Hashtable)shopInfo["constants"];
			if (ht==null){ return 0;}
			return Convert.ToSingle(((string)ht[name]));

		}
		return 0;
	}

	/// <summary>
	/// Unlike getConstant, this has no guard for missing shop data or a missing "constants" table.
	/// </summary>
	public static string getStrConstant(string name) {
		Hashtable ht = (Hashtable)shopInfo["constants"];
		return (string)ht[name];
	}

	/// <summary>
	/// -1 signals that the player's data has no "money" field.
	/// </summary>
	public static long getMoney() {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo["money"] != null) {
			return Convert.ToInt64(userInfo["money"]);
		}
		return -1;
	}
	
	/// <summary>
	/// Shows the shortfall dialog on failure.
	/// </summary>
	public static bool addMoney(int money, int stat) {
		return addMoney(money, stat, true);
	}

	// The older (amount[, invokeUpsDialog]) form: no statistics category (-1).
	public static bool addMoney(int money, bool invokeUpsDialog = true) {
		return addMoney(money, -1, invokeUpsDialog);
	}

	/// <summary>
	/// Applies the change only if the balance stays at or above zero. On success it stores the new
	/// balance as a string, updates the panel, saves, records a statistics event stamped with whole
	/// server seconds, reports gains to TaskController and adds silver to Profiles when stat &gt;=
	/// 100. Example: a balance of 30 and money -50 is refused, and the dialog shows a shortfall of
	/// -(-50) - 30 = 20.
	/// </summary>
	public static bool addMoney(int money, int stat, bool invokeUpsDialog) {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo["money"] != null) {
			long currentMoney = Convert.ToInt64(userInfo["money"]);
			if (currentMoney + money >= 0) {
				userInfo["money"] = (currentMoney + money).ToString();
				refreshMoneyInGame(currentMoney + money);
				DataServerCSHelper.SaveState(UserDataType.userDataPeace);
				Statistics.AddEvent(stat, money, 0, (int)getServerTime());

				if(money > 0)	{
					CheckAchivements((int)(currentMoney + money), false);
				}
				if(stat >= 100)
				{
					Profiles.AddSilver(money);
				}
				return true;
			}
		}
		if (invokeUpsDialog) {
			DialogController.ShowUpsDialog(false, (int)(-money - getMoney()));
		}
		return false;
	}
	
	public static double getGold() {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo["votes"] != null) {
			return Convert.ToDouble(userInfo["votes"]);
		}
		return 0;
	}

	public static bool addGold(double money, int stat) {
		return addGold(money, stat, true);
	}

	// The older (amount[, invokeUpsDialog]) form: no statistics category (-1).
	public static bool addGold(double money, bool invokeUpsDialog = true) {
		return addGold(money, -1, invokeUpsDialog);
	}
	
	/// <summary>
	/// Same flow as addMoney, for the "votes" field. It also keeps a check value in TaskData: the
	/// gold times deflatio, truncated to int and XORed with the mask.
	/// </summary>
	public static bool addGold(double money, int stat, bool invokeUpsDialog) {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo["votes"] != null) {
			double currentGold = Convert.ToDouble(userInfo["votes"]);
			
				int mask= 512;
				// Decodes the stored check value. Example with deflatio 1: a stored value of 552
				// gives 552 ^ 512 = 40, which matches a balance of 40.
				int hash= (int) (double.Parse(TaskData.GetString("svaltask32", "0"))*deflatio);
				hash = hash^mask;
			// A mismatch only raises the counter; the gold change still goes ahead.
			if(hash !=currentGold *deflatio)
			{
				amCheater+=1;
			}
			if (currentGold + money >= 0) {
				userInfo["votes"] = (currentGold + money).ToString();
				refreshGoldInGame(currentGold + money);
				DataServerCSHelper.SaveState(UserDataType.userDataPeace);
				Statistics.AddEvent(stat, 0, money, (int)getServerTime());
				if(money > 0) {
					CheckAchivements(currentGold + money, true);
				}
				if(stat >= 100)
				{
					Profiles.AddGold(money);
				}
				// The check value is rewritten only when the change succeeds, so a refused change
				// leaves it as it was.
				TaskData.SetString("svaltask32", ((int)((currentGold+money)*deflatio)^mask).ToString());
				return true;
			}
		}
		if (invokeUpsDialog) {
			DialogController.ShowUpsDialog(true, -money - getGold());
		}
		return false;
	}

	/// <summary>
	/// Silver totals are sent as int and gold totals as double to the cached TaskController object.
	/// </summary>
	static void CheckAchivements(double money, bool isGold) {
		if(!isGold) {
			TaskControllerObj.SendMessage("OnSilverEarned", (int)money);
		}
		else {
			TaskControllerObj.SendMessage("OnGoldEarned", money);
		}
	}

	private static GameObject taskControllerObj = null;
	
	/// <summary>
	/// Looks up the object lazily and caches it. Unity's overloaded null check treats a destroyed
	/// object as null, so a new lookup follows its destruction.
	/// </summary>
	private static GameObject TaskControllerObj {
		get {
			if(taskControllerObj == null) {
				taskControllerObj = GameObject.Find("TaskController");
			}
			return taskControllerObj;
		}
	}
		
	/// <summary>
	/// Works on the player's own data. An existing non-empty id is kept unless rewrite is true, and
	/// only a non-empty id from JavaConnector replaces it. Nothing is saved here.
	/// </summary>
	public static void TrySetUrbanAirshipId(bool rewrite) {
		if(userInfoReset) {
			//хак для того чтобы текущий пользователь не получил id игрока которого посетил
			//так как мы уже переадресовали
			return;
		}
		var userInfo = (Hashtable)hidenUserInfo["user"];
		
		if(!rewrite && userInfo["urbanAirshipId"] != null) {
			var userId = userInfo["urbanAirshipId"].ToString();
			if(!string.IsNullOrEmpty(userId)) {
				return;
			}
		}

		string airShipId = string.Empty;
		
		airShipId = JavaConnector.GetUrbanAirshipId();

		if(!string.IsNullOrEmpty(airShipId)) {
			userInfo["urbanAirshipId"] = airShipId;
		}
	}
	
	/// <summary>
	/// Reads the shown table, which during a friend visit holds the friend's data rather than the
	/// player's.
	/// </summary>
	public static bool IsUrbanAirshipIdAvaliable() {
		Hashtable userInfo = (Hashtable)getUserInfo()["user"];
		if (userInfo["urbanAirshipId"] != null) {
			var userId = userInfo["urbanAirshipId"].ToString();
			if (string.IsNullOrEmpty(userId)) {
				return false;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// This overload and the one-argument addAdditionalLoot only log a warning; they return 0 and
	/// true.
	/// </summary>
	public static int getAdditionalLoot() {
		Debug.LogWarning("Wrong method");
		return 0;
	}

	public const string additionalLootKey_1 = "loot1";
	public const string additionalLootKey_2 = "loot2";
	public const string additionalLootKey_3 = "loot3";
	/// <summary>
	/// A missing counter is created as "0" in the player's data, without saving, and 0 is returned.
	/// </summary>
	public static int getAdditionalLoot(string key) {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo == null) {
			return 0;
		}
		
		if (userInfo[key] != null) {
			return Convert.ToInt32(userInfo[key]);
		}
		userInfo[key] = "0";
		return 0;
	}
	
	public static bool addAdditionalLoot(int amount) {
		Debug.LogWarning("Wrong method");
		return true;
	}
	
	public static bool addAdditionalLoot(int amount, string key) {
		return addAdditionalLoot(amount, key, true);
	}

	/// <summary>
	/// Acts only when the counter already exists. A change that would drop it below zero is
	/// refused, and the dialog shows the shortfall when isFailDialog is set. Example: 5 loot and
	/// amount -7 gives a dialog shortfall of 2 and returns false. On success the value is saved and
	/// all three counters are pushed to the panel.
	/// </summary>
	public static bool addAdditionalLoot(int amount, string key, bool isFailDialog) {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo[key] != null) {
			
			int currentLoot = Convert.ToInt32(userInfo[key]);
			if (amount > 0) {

				if (userInfo[key] == null) {
					userInfo[key] = "0";
				}
				userInfo[key] = (getAdditionalLoot(key) + amount).ToString();
			}
			if (currentLoot + amount >= 0) {
				
				userInfo[key] = (currentLoot + amount).ToString();
				DataServerCSHelper.SaveState(UserDataType.userDataPeace);
				refreshAdditionalLootInGame(getAdditionalLoot(additionalLootKey_1),
											getAdditionalLoot(additionalLootKey_2),
											getAdditionalLoot(additionalLootKey_3));
				return true;
			} else if (isFailDialog) {
				DialogController.ShowUpsDialog(true, -amount - currentLoot, true);
			}
		}
		return false;
	}
	
	#region buyListStation
	
	/// <summary>
	/// Expects "friends" to be an ArrayList; GetFriends is the variant that creates one when it is
	/// missing.
	/// </summary>
	public static int getFriendsCount() {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		return ((ArrayList)userInfo["friends"]).Count;
	}

	#endregion
	
	/// <summary>
	/// The player's own level, or 0 when the player's data has no user table.
	/// </summary>
	public static int getLevel() {
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo == null) {
			return 0;
		}
		
		int level = Convert.ToInt32(userInfo["level"]);
		return level;
	}
	
	public static void addExp(long exp) {
		addExp(exp, -1);
	}

	/// <summary>
	/// Negative amounts are ignored; isJournalistBuild is always false, so the level-30 stop never
	/// applies. Each threshold crossed from the new level down to the old one grants that entry's
	/// gold and money and shows its dialog, with the end-game dialog when i equals the LAST_LEVEL
	/// constant. Example: thresholds [0, 100, 300], level 1, experience 50 + 300 = 350:
	/// getLevelOnExp gives level 3, and i = 2 then i = 1 both pay out before the level is set to 3.
	/// </summary>
	public static void addExp(long exp, int stat) {

		if (exp < 0) {
			return;
		}
		
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (isJournalistBuild && Convert.ToInt32(userInfo["level"]) == 30) {
			return;
		}
		
		if (userInfo["experience"] != null) {
			
			long newExp = Convert.ToInt64(userInfo["experience"]) + exp;
			int newLvl = getLevelOnExp(newExp).level;
			int oldLvl = Convert.ToInt32(userInfo["level"]);
			int lastLevel = (int)getConstant("LAST_LEVEL");
			
			// Runs downward, so the rewards and dialog for the highest crossed level come first.
			for (int i = newLvl - 1; i >= oldLvl; i--) {
				if (newExp >= getMaxExpOnLevel(i)) {

					LevelUpInfo levelInfo = getLevelUpInfoByLevel(i);
					//add gold and silver
					
					addGold(levelInfo.gold,2000+newLvl);
					addMoney(levelInfo.money,2000+newLvl);
					
					if (i == lastLevel) {
						DialogController.ShowEndGameDialog(levelInfo);
					} else {
						DialogController.ShowCongratulationsLevelUpDialog(levelInfo);
					}
					
				}
			}
			
			userInfo["experience"] = newExp.ToString();
			if (newLvl > oldLvl) {
				
				userInfo["level"] = newLvl.ToString();
				refreshLevelInGame(newLvl);
				
				GameObject fog = GameObject.Find("Fog");
				
				// Requires a scene object named "Fog"; it is notified only when the level actually
				// rises.
				fog.SendMessage("extClouds");
			}
			
			
			refreshExperienceInGame(newExp);
			DataServerCSHelper.SaveState(UserDataType.userDataPeace);
		}
	}
	
	/// <summary>
	/// Returns 0 before any user data is set or when the "experience" field is missing.
	/// </summary>
	public static long getExp() {
		
		if(hidenUserInfo == null) {
			return 0;
		}
		
		Hashtable userInfo = (Hashtable)hidenUserInfo["user"];
		if (userInfo["experience"] != null) {
			return Convert.ToInt64(userInfo["experience"]);
		}
		return 0;
	}

	#region Memory profiling

	/// <summary>
	/// Compares the current mesh and texture instance ids with those recorded by the previous call
	/// and logs the new ones. New meshes referenced by a MeshFilter are logged with their
	/// GameObject as context, and the rest as not found in the scene. The current ids then become
	/// the baseline for the next call.
	/// </summary>
	public void DumpNewObjects() {
		Debug.Log("=============== DumpNewObjects  begin   ===============");
		Mesh[] meshes = Resources.FindObjectsOfTypeAll(typeof(Mesh)) as Mesh[];
		Hashtable tempMeshesIds = new Hashtable();
		ArrayList newMeshes = new ArrayList();
		for (int i = 0; i < meshes.Length; i++) {
			int id = meshes[i].GetInstanceID();
			if (!existingMeshes.ContainsKey(id)) {
				newMeshes.Add(meshes[i]);
			}
			tempMeshesIds[id] = id;
		}
		if (existingMeshes.Count > 0) {
			GameObject[] gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
			for (int i = 0; i < gameObjects.Length; i++) {
				MeshFilter mf = gameObjects[i].GetComponent<MeshFilter>();
				if (mf != null) {
					int idx = newMeshes.IndexOf(mf.sharedMesh);
					if (idx != -1) {
						Debug.Log("New mesh " + mf.mesh.name + " with " + mf.mesh.vertexCount + " vertices", gameObjects[i]);
						newMeshes.RemoveAt(idx);
					}
				}
			}
			foreach (Mesh mesh in newMeshes) {
				Debug.Log("Unfound in scene new mesh " + mesh.name + " with " + mesh.vertexCount + " vertices");
			}
		}
		existingMeshes = tempMeshesIds;
		Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		Hashtable tempTextureIds = new Hashtable();
		ArrayList newTextures = new ArrayList();
		for (int i = 0; i < textures.Length; i++) {
			int id = textures[i].GetInstanceID();
			if (!existingTextures.ContainsKey(id)) {
				newTextures.Add(textures[i]);
			}
			tempTextureIds[id] = id;
		}

		if (existingTextures.Count > 0) {
			foreach (Texture texture in newTextures) {
				Debug.Log("New texture " + texture.name + " of size " + SizeOfTexture(texture as Texture2D));
			}
		}
		existingTextures = tempTextureIds;

		Debug.Log("TotalMemory = " + System.GC.GetTotalMemory(false));
		Debug.Log("Profiler.usedHeapSize=" + Profiler.usedHeapSize);
		Debug.Log("Meshes " + meshes.Length);
		Debug.Log("Textures " + textures.Length);
		Debug.Log("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
		Debug.Log("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
		Debug.Log("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
		Debug.Log("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
		Debug.Log("=============== DumpNewObjects  end   ===============");
	}


	/// <summary>
	/// Rough size in kilobytes: four bytes per pixel, sides rounded up to powers of two and halved
	/// per mip level down to 1. Example: 100x60 with two mips gives 128*64*4 + 64*32*4 = 40960
	/// bytes, returned as 40.
	/// </summary>
	public static float SizeOfTexture(Texture2D t) {
		if (t == null) return 0;

		int size = 0;
		int currSizeX = Mathf.NextPowerOfTwo(t.width);
		int currSizeY = Mathf.NextPowerOfTwo(t.height);
		for (int i= 0;i<t.mipmapCount;i++) {
			size += currSizeX*currSizeY*4;
			if (currSizeX > 1) {
				currSizeX /= 2;
			}
			if (currSizeY > 1) {
				currSizeY /= 2;
			}
		}
		return size/1024f;
	}

	/// <summary>
	/// Non-Texture2D entries are set to null so the comparer sorts them last and the loop skips
	/// them. Totals cover all sizes, and unnamed textures are also summed separately.
	/// </summary>
	public static void DumpTexturesInfo() {
		Debug.Log("=============== Dumping textures information  begin   ===============");
		Texture[] textures = Resources.FindObjectsOfTypeAll(typeof(Texture)) as Texture[];
		for (int i = 0; i < textures.Length; i++) {
			Texture texture = textures[i];
			if (!(texture is Texture2D)) {
				textures[i] = null;
			}
		}
		Array.Sort(textures, new TextureComparer());
		float totalMemory = 0;
		float unknownMemmory = 0;
		for (int i = 0; i < textures.Length; i++) {
			Texture texture = textures[i];
			if (texture != null) {
				float textureMemory = SizeOfTexture(texture as Texture2D);
				totalMemory += textureMemory;
				if (string.IsNullOrEmpty(texture.name)) {
					unknownMemmory += textureMemory;
				}
				Debug.Log("Texture " + texture.name + " of size " + textureMemory);
			}
		}
		Debug.Log("Total texture count " + textures.Length + " of total size " + totalMemory+ " uknown textures size " + unknownMemmory);
		Debug.Log("=============== Dumping textures information  end   ===============");
	}
	/// <summary>
	/// Orders non-null textures first, then by estimated size from largest down, then by name using
	/// culture-sensitive comparison.
	/// </summary>
	class TextureComparer : IComparer {
		 #region IComparer Members

		int IComparer.Compare(object x, object y) {
			if (x == null && y != null) {
				return 1;
			}
			if (x != null && y == null) {
				return -1;
			}
			if (x == null && y == null) {
				return 0;
			}
			Texture2D tex1 = (Texture2D)x;
			Texture2D tex2 = (Texture2D)y;
			float s1 = Core.SizeOfTexture(tex1);
			float s2 = Core.SizeOfTexture(tex2);
			if (s1 > s2) {
				return -1;
			}
			if (s1 < s2) {
				return 1;
			}
			return string.Compare(tex1.name, tex2.name);
		}

		#endregion
	}
	#endregion
}
