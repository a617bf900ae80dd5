using System;
using System.Collections;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// Wish list, achievements, level-up and end of game, highscores, friends, visits, help and gifts, airship.
public class JobsFriendsTests
{
	// Closes the welcome dialog and steps the tutorial to its end as its quests do (TaskController state 1, saved).
	// A request of another player to the server stand-in, as that player's game makes it.
	static Hashtable Server(string action, params object[] kv)
	{
		Hashtable body = new Hashtable();
		for (int i = 0; i + 1 < kv.Length; i += 2) body[kv[i]] = kv[i + 1];
		using (HttpClient c = new HttpClient())
		{
			string text = c.PostAsync(Program.ServerUrl + "/" + action, new StringContent(JSON.JsonEncode(body))).Result.Content.ReadAsStringAsync().Result;
			return (Hashtable)JSON.JsonDecode(text);
		}
	}

	// A second player on the same server: its own sign-in with another device id.
	static string SecondPlayer() { return (string)Server("login", "device", "friend-" + Guid.NewGuid().ToString("N"))["userid"]; }

	static string Me() { return (string)((Hashtable)DataServerCS._userInfo["user"])["userid"]; }

	static void WaitFor(Func<bool> done, int seconds = 30)
	{
		for (int i = 0; i < seconds && !done(); i++) Play.Wait(30);
		Assert.True(done());
	}

	// B's game saves a part of B's save (B played today: its daily bonus time is now).
	static void PlayedToday(string id, Hashtable extra)
	{
		Hashtable save = (Hashtable)Server("user", "userid", id)["user"];
		((Hashtable)save["user"])["last_daily"] = Core.getTime().ToString();
		Hashtable parts = new Hashtable { { "user", save["user"] } };
		foreach (DictionaryEntry e in extra) parts[e.Key] = e.Value;
		Server("save", "userid", id, "parts", parts);
	}

	static void Visit(string id)
	{
		MenuPanel.Instance.VisitFriend(id);
		WaitFor(() => Core.userInfoReset && SceneLoader.isInited && (string)((Hashtable)Core.userInfo["user"])["userid"] == id);
		Play.Wait(30);
	}

	// B asks A to be friends and A accepts as its Requests tab does.
	static string Friend()
	{
		string b = SecondPlayer();
		Server("friend", "userid", b, "id", Me(), "status", "invite");
		Program.Do("wait 1");
		MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(new ArrayList { b, "accept" }));
		WaitFor(() => Core.GetFriends().Count == 1);
		return b;
	}

	// The messages reach A with a save's answer while A plays; A opens the friends toolbar and taps B's item (after the invite item and the bot).
	static void OpenMessagesOf(string id, int count)
	{
		WaitFor(() => Core.GetCurrentMessages().Count == count);
		Play.Wait(30);
		Rect r = GameObject.Find("menuFriendsBtn").GetComponent<GUITexture>().pixelInset;
		Play.Tap(r.center.x, Screen.height - r.center.y);
		Play.Wait(30);
		Assert.Equal(id, (string)((Hashtable)Core.GetFriends()[0])["id"]);
		Play.Tap(32 + 140 * 2 + 70, Screen.height - 40);
		Play.Wait(5);
	}

	static ArrayList Inbox(string id) { return (ArrayList)Server("user", "userid", id)["messages"]; }

	static object Call(object o, string name, params object[] args)
	{
		foreach (MethodInfo m in o.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			if (m.Name == name && m.GetParameters().Length == args.Length) return m.Invoke(o, args);
		throw new MissingMethodException(name);
	}

	[Fact]
	public void AchievementReachedShowsCongratulationsPaysAndTheListOpens()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// Achievements keep the packs of an earlier test's player; built again as TaskController's start does in a new process.
			Achievements.Release();
			Achievements.Init();
			Achievement a = Achievements.GetList().Find(x => x.KeyName == "birdcatcher" && x.KeyType == "Bronze");
			long money = Core.getMoney(), exp = Core.getExp();
			Assert.True(a.SetProgress(a.TotalProgress));
			Play.Wait(5);
			UICongratulationsAchievementCollectedDialog d = Assert.IsType<UICongratulationsAchievementCollectedDialog>(DialogController.TopDialog());
			if (d.rewardType == 0) Assert.True(Core.getMoney() > money); else Assert.True(Core.getExp() > exp);
			Assert.Equal(a.TotalProgress.ToString(), ((Hashtable)Core.userInfo["achievdata"])["birdcatcherBronze"]);
			d.OnOkBtnClicked();
			Play.Wait(5);
			Assert.IsType<UIAchievementsDialog>(DialogController.TopDialog());
			DialogController.TopDialog().OnOkBtnClicked();
			Play.Wait(5);
			GameObject.Find("j_gamecenter_noanim").GetComponent<GameCenterActivator>().Perform();
			Play.Wait(5);
			Assert.IsType<UIAchievementsDialog>(DialogController.TopDialog());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void ExperienceToTheNextLevelAndPastTheLastLevelShowsLevelUpThenEndGame()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			int level = Core.getLevel();
			long money = Core.getMoney();
			double gold = Core.getGold();
			LevelUpInfo next = Core.getLevelUpInfoByLevel(level);
			Core.addExp(Core.getMaxExpOnLevel(level) - Core.getExp());
			Play.Wait(5);
			Assert.IsType<UICongratulationsLevelUpDialog>(DialogController.TopDialog());
			Assert.Equal(level + 1, Core.getLevel());
			Assert.Equal(money + next.money, Core.getMoney());
			Assert.Equal(gold + next.gold, Core.getGold());
			Play.CloseDialogs();
			int last = (int)Core.getConstant("LAST_LEVEL");
			Core.addExp(Core.getMaxExpOnLevel(last - 1) - Core.getExp());
			Play.Wait(5);
			Play.CloseDialogs();
			Core.addExp(Core.getMaxExpOnLevel(last) - Core.getExp());
			Play.Wait(5);
			Assert.IsType<UIEndGameDialog>(DialogController.TopDialog());
			Assert.Equal(last + 1, Core.getLevel());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void HighscoreButtonOpensTheTopsFromTheServer()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string other = SecondPlayer();
			GameObject.Find("f_highscore_noanim").GetComponent<HighscoreDialogActivator>().Perform();
			Play.Wait(5);
			Assert.IsType<UIHighscoreDialog>(DialogController.TopDialog());
			WaitFor(() => Core.topPlayers != null && Core.topPlayers.Count == 2);
			Assert.Contains(Core.topPlayers.ToArray(), p => (string)((Hashtable)p)["userid"] == other);
			Assert.Contains(Core.topFriendPlayers.ToArray(), p => (string)((Hashtable)p)["userid"] == Me());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void WishListOfAVisitedFriendShowsTheWishAndOffersTheGift()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = SecondPlayer();
			PlayedToday(b, new Hashtable { { "wishes", new ArrayList { new Hashtable { { "type", "3" } } } } });
			Visit(b);
			GameObject.Find("k_wishs_noanim").GetComponent<WishsActivator>().Perform();
			Play.Wait(5);
			UIWishListDialog d = Assert.IsType<UIWishListDialog>(DialogController.TopDialog());
			Assert.Single(DataServerCS.getFriendListOfWish());
			Assert.NotNull(((object[])Play.Field(d, "wishItemsSprites"))[0]);
			// Once the dialog has grown to its size.
			Play.Wait(30);
			Play.TapLabel(DialogBase._("giveWish"));
			Play.Wait(5);
			Assert.IsType<UIBuyCollectionItemFriendDialog>(DialogController.TopDialog());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void InviteDialogCommunityRefreshPaysAndInvitesAnotherPlayer()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = SecondPlayer();
			// The list shows once the player has a name: given in the profile, opened from the HUD.
			Play.Tap(780, 15);
			GUI.StandInSetNextText("Annabel");
			Play.Wait(2);
			DialogController.TopDialog().OnOkBtnClicked();
			Play.Wait(30);
			MenuPanel.Instance.onInviteClicked();
			Play.Wait(5);
			UIInviteDialog d = Assert.IsType<UIInviteDialog>(DialogController.TopDialog());
			d.setTab(UIInviteDialog.TabState.Community);
			Play.Wait(5);
			double gold = Core.getGold();
			Call(d, "OnCommunityRefreshClicked");
			Assert.Equal(gold - Core.getConstant("GET_RANDOM_USER_COST"), Core.getGold());
			WaitFor(() => Core.posibleInvitedFriends.Count == 1);
			Play.Wait(10);
			Play.TapLabel(DialogBase._("invite"));
			WaitFor(() => Core.invitedFriends.Count == 1);
			Assert.Equal(b, (string)((Hashtable)Core.invitedFriends[0])["id"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void VisitAFriendTakeABagWakeThemAndGoHome()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = Friend();
			PlayedToday(b, new Hashtable());
			Visit(b);
			long money = Core.getMoney();
			Play.Tap(512, 484);
			Play.Wait(10);
			Assert.Equal(money + (long)Core.getConstant("BAG_CLICK_MONEY_COUNT"), Core.getMoney());
			Assert.Equal(1, DataServerCS.canGetBag(b));
			GameObject.Find("TaskBtnHandler").GetComponent<TaskBtnHandler>().OnWakePlayer();
			Play.Wait(30);
			Assert.IsType<UISpecialContractInfoDialog>(DialogController.TopDialog());
			Play.CloseDialogs();
			Call(MenuPanel.Instance, "GoHome");
			WaitFor(() => !Core.userInfoReset && SceneLoader.isInited && Core.userInfo == DataServerCS._userInfo);
			Assert.Equal(Me(), (string)((Hashtable)Core.userInfo["user"])["userid"]);
			Assert.Equal(1, DataServerCS.canGetBag(b));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void AFriendsHelpRequestArrivesWhilePlayingAndOpensFromTheFriendsToolbarWhereTheAnswerGoesBack()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = Friend();
			// B's game asks A for a guest on B's airship, then for a second one.
			Server("message", "userid", b, "to", Me(), "msgid", "helpWithAirship", "args", "guest");
			Server("message", "userid", b, "to", Me(), "msgid", "helpWithAirship", "args", "guest2");
			OpenMessagesOf(b, 2);
			UIHelpFriendsDialog d = Assert.IsType<UIHelpFriendsDialog>(DialogController.TopDialog());
			Assert.Equal(2, FriendHelper.requests.Count);
			// Once the dialog has grown to its size: the second row's Accept, then the X beside the Accept left.
			Play.Wait(30);
			Play.TapLabel(DialogBase._("accept"), 1);
			WaitFor(() => Inbox(b).Count == 1);
			Hashtable m = (Hashtable)Inbox(b)[0];
			Assert.Equal("acceptairship", m["msgid"]);
			Assert.Equal("guest2", m["msgargs"]);
			Play.Wait(10);
			Play.TapLabel(DialogBase._("accept"), 0, (UITexture)Play.Field(d, "InviteClose"));
			WaitFor(() => Inbox(b).Count == 2);
			m = (Hashtable)Inbox(b)[1];
			Assert.Equal("rejectairship", m["msgid"]);
			Assert.Equal("guest", m["msgargs"]);
			Play.Wait(10);
			Assert.Empty(Core.GetCurrentMessages());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void TheThanksOfAFriendWhoseAirshipTookThePlayerAsItsGuestOpenHalfwayThroughItsFlightAndPay()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = Friend();
			// B's airship flew with A as its guest; B's game thanks A as it sends the airship (the flight's start in the
			// server's seconds), here 20 s short of halfway through the flight.
			double start = Core.getServerTime() - Core.getConstant("AIRSHIP_TIME") / 2 * 60 + 20;
			Server("message", "userid", b, "to", Me(), "msgid", "moneyForInvite", "args", JSON.JsonEncode(new Hashtable { { "name", "B" }, { "ava", "2" }, { "text", "AirshipBackThankYou" }, { "lvl", "3" }, { "time", ((int)start).ToString() } }));
			// A save's answer brings it, and it waits for its time, kept with the save.
			WaitFor(() => DataServerCS.GetAirshipTimes().Count == 1);
			Assert.Empty(Core.GetCurrentMessages());
			Assert.Null(DialogController.TopDialog());
			WaitFor(() => DialogController.TopDialog() is UIAirshipCongratulationsResourceDialog);
			Assert.True(Core.getServerTime() >= start + Core.getConstant("AIRSHIP_TIME") / 2 * 60 - 1);
			UIAirshipCongratulationsResourceDialog thanks = (UIAirshipCongratulationsResourceDialog)DialogController.TopDialog();
			long money = Core.getMoney();
			thanks.OnOkBtnClicked();
			Assert.Equal(money + (int)Play.Field(thanks, "coinsValue"), Core.getMoney());
			Assert.Empty(DataServerCS.GetAirshipTimes());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void AirshipBoughtAndSentWithAFriendWhoseAnswerAndThanksOpenFromTheFriendsToolbar()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			string b = Friend();
			Station city = GameObject.Find("st2").GetComponent<Station>();
			Play.Tap(512, 484);
			Play.Wait(10);
			UICityDialog cd = Assert.IsType<UICityDialog>(DialogController.TopDialog());
			Call(cd, "OnBuyAirship");
			Play.Wait(5);
			double gold = Core.getGold();
			Assert.IsType<UIBuyAirshipDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(5);
			Assert.Equal(gold - Core.getConstant("AIRSHIP_COST"), Core.getGold());
			Assert.Equal(1, city.airship_level);
			Assert.Equal("1", ((Hashtable)((Hashtable)Core.userInfo["stations"])["2"])["airship_level"]);
			Call(cd, "OnSendAirship");
			Play.Wait(5);
			Assert.IsType<UISendAirshipDialog>(DialogController.TopDialog());
			UISendAirshipDialog.friendSelected(b);
			WaitFor(() => Inbox(b).Count == 1);
			Assert.Equal("helpWithAirship", ((Hashtable)Inbox(b)[0])["msgid"]);
			Assert.Equal(b, city.airship_friend);
			Assert.Contains(b, FriendHelper.busyFriendsAirship.ToArray());
			Play.CloseDialogs();
			// B's game accepts (its help dialog's answer) and thanks A for a resource its airship brought.
			Server("message", "userid", b, "to", Me(), "msgid", "acceptairship", "args", "guest");
			Server("message", "userid", b, "to", Me(), "msgid", "moneyForResource", "args", JSON.JsonEncode(new Hashtable { { "name", "B" }, { "ava", "2" }, { "text", "AirshipComeThankYou" }, { "lvl", "3" } }));
			OpenMessagesOf(b, 2);
			Assert.Equal(b + "accept", city.airship_friend);
			Assert.IsType<UISignHereDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(5);
			UIAirshipCongratulationsResourceDialog thanks = Assert.IsType<UIAirshipCongratulationsResourceDialog>(DialogController.TopDialog());
			long money = Core.getMoney();
			thanks.OnOkBtnClicked();
			Assert.Equal(money + (int)Play.Field(thanks, "coinsValue"), Core.getMoney());
			Assert.Empty(Core.GetCurrentMessages());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
