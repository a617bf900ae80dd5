/*
 * These end-to-end tests start the whole game through Play, finish the tutorial and then act as a
 * player would. They tap the screen, press dialog buttons read from private fields and call dialog
 * handlers. They then check money, gold, social posts, logged toasts, the saves the server stores
 * and the scene that ends up loaded. Start also sends every engine log message into log, so toasts
 * and quit messages can be checked as text. Each test runs inside try/finally so Stop always
 * clears the hook and stops Play, even when an assertion fails. Every test ends by requiring
 * Engine.Exceptions to be empty.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// Social logins, posts, screenshot, profile, purchase, bonus code, restore, restart, exit.
public class JobsAccountTests
{
	/// <summary>
	/// Each access to this list, from the log hook and from the tests, takes a lock on the list
	/// itself.
	/// </summary>
	readonly List<string> log = new List<string>();

	// Closes the welcome dialog and steps the tutorial to its end as its quests do (TaskController state 1, saved).
	void Start()
	{
		Play.Start();
		Play.EndTutorial();
		// Only the message text is kept; the kind of log message is dropped.
		Engine.LogHook = (kind, s) => { lock (log) log.Add(s); };
	}

	static void Stop()
	{
		// The hook is cleared before Play stops, so later log messages are not added to this
		// test's list.
		Engine.LogHook = null;
		Play.Stop();
	}

	static Hashtable User() { return (Hashtable)Core.userInfo["user"]; }

	// A player's save as the server stores it.
	static string Stored(string userid) { return File.ReadAllText(Path.Combine(Play.Dir, "players", userid + ".json")); }

	// What a touch on the dialog's toolkit button does.
	static void Press(object dialog, string button)
	{
		// The button is fetched from the dialog's field by name, and its onTouchUpInside handler
		// is called with the button itself. This skips any hit-testing of a real touch.
		UIButton b = (UIButton)Play.Field(dialog, button);
		b.onTouchUpInside(b);
	}

	static void Call(object o, string method)
	{
		// This finds a public or private instance method with no parameters. A name that does not
		// exist makes GetMethod return null, and calling Invoke on that null throws.
		o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, null);
	}

	static string Post(string action, string json)
	{
		// The raw JSON is posted to Program.ServerUrl + "/" + action, and the call blocks on
		// Result until the reply body has been read as text.
		using (HttpClient c = new HttpClient())
			return c.PostAsync(Program.ServerUrl + "/" + action, new StringContent(json)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>
	/// This needs an exact match with a whole logged line, not a substring.
	/// </summary>
	bool Logged(string line) { lock (log) return log.Contains(line); }

	[Fact]
	public void SocialConnectWithNobodySignedInFailsAndGivesNoReward()
	{
		try
		{
			Start();
			var gold = Core.getGold();
			Play.Tap(780, 15);
			UIProfileDialog dlg = Assert.IsType<UIProfileDialog>(DialogController.TopDialog());
			Play.Wait(2);
			Press(dlg, "FB_Button");
			Press(dlg, "TW_Button");
			Play.Wait(5);
			// Both sign-ins have failed, so these reward calls must add no gold and leave the
			// addedGoldForFB and addedGoldForTW counters at 0.
			iOSConnector.TryGiveFacebookReward();
			iOSConnector.TryGiveTwitterReward();
			Assert.True(Logged("Toast: " + Initializer.Localize("androidtwLoginFailed")));
			Assert.False(MainSocialController.IsFacebookLoggedIn() || MainSocialController.IsTwitterLoggedIn());
			Assert.Equal(0, PlayerPrefs.GetInt("addedGoldForFB", 0) + PlayerPrefs.GetInt("addedGoldForTW", 0));
			Assert.Equal(gold, Core.getGold());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TwitterPostWithNobodySignedInFailsThroughThePluginEventsWithoutReward()
	{
		try
		{
			Start();
			var money = Core.getMoney();
			var gold = Core.getGold();
			var exp = Core.getExp();
			Play.Tap(780, 15);
			UIProfileDialog dlg = Assert.IsType<UIProfileDialog>(DialogController.TopDialog());
			Play.Wait(2);
			Press(dlg, "postTW_BonusCodeButton");
			// The long wait gives the Twitter plugin time to deliver its events, and an empty
			// pendingEvents shows they were all handled.
			Play.Wait(150);
			Assert.True(Logged("Toast: " + Initializer.Localize("androidtwMsgFailed")));
			Assert.Empty(TwitterAndroid.pendingEvents);
			dlg.OnOkBtnClicked();
			Play.Wait(5);
			Assert.Equal(money, Core.getMoney());
			Assert.Equal(gold, Core.getGold());
			Assert.Equal(exp, Core.getExp());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// A level-6 player's paid starter kit: its dialog, on top, offers the shares with a bonus.
	UICongratulationsSpecialOffer StarterKitDialog()
	{
		Start();
		// The share boxes show from level 6.
		while (Core.getLevel() < 6)
		{
			Core.addExp(Core.getMaxExpOnLevel(Core.getLevel()) - Core.getExp());
			Play.Wait(5);
			Play.CloseDialogs();
		}
		// A tap here opens the money dialog, as the gold purchase test also checks. Without
		// PayNextPurchase the purchase would give nothing.
		Play.Tap(320, 20);
		JavaInAppPurchaseFacade.PayNextPurchase();
		UIMoneyDialog.staticSpecialOfferButtonClick();
		Play.Wait(30);
		// The silver and gold of the kit may complete achievements, whose dialogs come on top.
		for (int i = 0; i < 20 && !(DialogController.TopDialog() is UICongratulationsSpecialOffer); i++) { DialogController.TopDialog().OnOkBtnClicked(); Play.Wait(5); }
		return Assert.IsType<UICongratulationsSpecialOffer>(DialogController.TopDialog());
	}

	// The player ticks a share box of the dialog.
	static void TapBox(UIDialog dlg, string box)
	{
		Rect r = (Rect)Play.Field(dlg, box);
		// The box's Rect is relative to the dialog, so the dialog's left and top are added to get
		// the screen point to tap.
		Play.Tap(r.center.x + (float)Play.Field(dlg, "left"), r.center.y + (float)Play.Field(dlg, "top"));
		Play.Wait(5);
	}

	[Fact]
	public void FacebookSignedInFromTheShareBoxPostsWhenTheDialogClosesAndPaysTheShareReward()
	{
		try
		{
			UICongratulationsSpecialOffer dlg = StarterKitDialog();
			// The box signs in (the test lets the sign-in through), and the sign-in posts its message.
			JavaFacebookFacade.AcceptNextSignIn();
			TapBox(dlg, "fbButtonRect");
			Assert.True(MainSocialController.IsFacebookLoggedIn());
			Assert.True((bool)Play.Field(dlg, "fbClicked"));
			long money = Core.getMoney();
			dlg.OnOkBtnClicked();
			Play.Wait(5);
			// There are two posts: the first comes from signing in, and the second, at index 1, is
			// the starter kit message sent when the dialog closes.
			Assert.Equal(2, JavaFacebookFacade.Posts.Count);
			Assert.Equal(DialogBase._Social("BuyStarterKitFacebook"), JavaFacebookFacade.Posts[1]);
			Assert.Equal(money + (int)Play.Field(dlg, "fbSilverReward"), Core.getMoney());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TwitterSignedInFromTheShareBoxTweetsWhenTheDialogClosesAndPaysItsOwnRewardAtOnce()
	{
		try
		{
			UICongratulationsSpecialOffer dlg = StarterKitDialog();
			TwitterAndroid.AcceptNextSignIn();
			TapBox(dlg, "twButtonRect");
			Assert.True(MainSocialController.IsTwitterLoggedIn());
			long money = Core.getMoney();
			// The log is cleared so that only the toasts produced by closing the dialog are
			// checked.
			lock (log) log.Clear();
			dlg.OnOkBtnClicked();
			Play.Wait(5);
			Assert.Equal(DialogBase._Social("BuyStarterKitTwitter"), TwitterAndroid.Posts[TwitterAndroid.Posts.Count - 1]);
			Assert.Equal(money + (int)Play.Field(dlg, "twSilverReward"), Core.getMoney());
			Assert.False(Logged("Toast: " + Initializer.Localize("androidtwMsgFailed")));
			Assert.True(Logged("Toast: " + Initializer.Localize("androidtwMsgSuccess")));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void ScreenshotOpensItsDialogTwitterFailsToSignInAndSaveWritesThePicture()
	{
		try
		{
			Start();
			var money = Core.getMoney();
			GameObject.Find("e_screenshot_noanim").GetComponent<ScreenshotDialogActivator>().Perform();
			Play.Wait(5);
			UIScreenshotDialog dlg = Assert.IsType<UIScreenshotDialog>(DialogController.TopDialog());
			Press(dlg, "sendToTwitter");
			// This waits up to 20 times 30 frames for the screenshot dialog to set _isFinished
			// before its buttons are pressed.
			for (int i = 0; i < 20 && !(bool)Play.Field(dlg, "_isFinished"); i++) Play.Wait(30);
			Assert.True(Logged("Toast: " + Initializer.Localize("androidtwLoginFailed")));
			Press(dlg, "saveToPhotos");
			Play.Wait(5);
			// Saving the picture is expected to write exactly one PNG file under the persistent
			// data folder and to close the dialog.
			Assert.Single(Directory.GetFiles(Engine.PersistentDataPath, "*.png"));
			Assert.Equal(0, DialogController.GetDialogCount());
			Assert.Equal(money, Core.getMoney());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void ScreenshotSharedToFacebookSignsInThenPostsAndPaysTheDailyBonus()
	{
		try
		{
			Start();
			GameObject.Find("e_screenshot_noanim").GetComponent<ScreenshotDialogActivator>().Perform();
			Play.Wait(5);
			UIScreenshotDialog dlg = Assert.IsType<UIScreenshotDialog>(DialogController.TopDialog());
			for (int i = 0; i < 20 && !(bool)Play.Field(dlg, "_isFinished"); i++) Play.Wait(30);
			// The first press signs in (the test lets it through), which posts its message; the dialog stays.
			JavaFacebookFacade.AcceptNextSignIn();
			Press(dlg, "sendToFacebook");
			Play.Wait(5);
			Assert.True(MainSocialController.IsFacebookLoggedIn());
			var money = Core.getMoney();
			// The second press, now signed in, makes the second post and pays the screenshot
			// bonus. It also closes the dialog.
			Press(dlg, "sendToFacebook");
			Play.Wait(5);
			Assert.Equal(2, JavaFacebookFacade.Posts.Count);
			Assert.Equal(money + MainSocialController.GetBonusForScreenshotPosting(), Core.getMoney());
			Assert.Equal(0, DialogController.GetDialogCount());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void ProfileNameTappedOpensTheProfileAndOkSavesTheNameAndAvatarToTheServer()
	{
		try
		{
			Start();
			Play.Tap(780, 15);
			UIProfileDialog dlg = Assert.IsType<UIProfileDialog>(DialogController.TopDialog());
			// The next text field that the GUI draws receives "Alice". Waiting two frames lets the
			// profile dialog draw it.
			GUI.StandInSetNextText("Alice");
			Play.Wait(2);
			Press(dlg, "girlButton");
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			Assert.Equal("Alice", (string)User()["name"]);
			// The avatar chosen goes with the save of the same OK.
			Assert.Contains("\"name\":\"Alice\"", Stored((string)User()["userid"]));
			Assert.Contains("\"avatar\":\"2\"", Stored((string)User()["userid"]));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void GoldPurchaseGivesNothingUnpaidAndThePaidOneAddsGoldAndNotifiesTheServer()
	{
		try
		{
			Start();
			var gold = Core.getGold();
			Play.Tap(320, 20);
			Assert.IsAssignableFrom<UIMoneyDialog>(DialogController.TopDialog());
			// No payment is queued for this first call, so gold must stay the same.
			UIMoneyDialog.staticBuyButtonOnClick(0, true, false);
			Play.Wait(10);
			Assert.Equal(gold, Core.getGold());
			JavaInAppPurchaseFacade.PayNextPurchase();
			UIMoneyDialog.staticBuyButtonOnClick(0, true, false);
			Play.Wait(30);
			Assert.Equal(gold + Bank.GetPaymentGold(0), Core.getGold());
			Assert.NotNull(GameObject.Find("DialogGetBonusCode(Clone)"));
			// The server's payments.log must hold a line with this player's userid followed by
			// "item gold1".
			string payments = File.ReadAllText(Path.Combine(Play.Dir, "players", "payments.log"));
			Assert.Contains((string)User()["userid"] + " item gold1", payments);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void BonusCodeFromTheServersListPaysItsAmountsOnce()
	{
		try
		{
			Start();
			var money = Core.getMoney();
			var gold = Core.getGold();
			DialogController.ShowExtrasDialog();
			Play.Wait(5);
			((UIExtrasDialog)DialogController.TopDialog()).BonusCodeBtnOnMouseClicked();
			Play.Wait(5);
			UIEnterBonusDialog dlg = Assert.IsType<UIEnterBonusDialog>(DialogController.TopDialog());
			GUI.StandInSetNextText("WELCOME");
			Play.Wait(2);
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			Assert.Equal(money + 1000, Core.getMoney());
			Assert.Equal(gold + 5, Core.getGold());
			Assert.IsType<UIGetBonusCodeDialog>(DialogController.TopDialog());
			// The code was typed as "WELCOME" but is remembered in usedBonusCodes in lower case.
			Assert.Contains("welcome", PlayerPrefs.GetString("usedBonusCodes", string.Empty));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void RestoreAccountByCodeLoadsTheOtherPlayersSaveOntoThisDevice()
	{
		try
		{
			Start();
			// A login from another device creates a second player. Its save is then given the name
			// Bob.
			string other = (string)System.Text.Json.JsonDocument.Parse(Post("login", "{\"device\":\"old-phone\"}")).RootElement.GetProperty("userid").GetString();
			Post("setfull", "{\"userid\":\"" + other + "\",\"name\":\"Bob\"}");
			DialogController.ShowBonusCodeDialog(false, true);
			Play.Wait(5);
			UIEnterBonusDialog dlg = Assert.IsType<UIEnterBonusDialog>(DialogController.TopDialog());
			// The other player's userid is typed as the restore code.
			GUI.StandInSetNextText(other);
			Play.Wait(2);
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			Call(Assert.IsType<UIRestoreAccountDialog>(DialogController.TopDialog()), "OnRestorationAccepted");
			// This waits until the scene has been initialised again and the user info has switched
			// to the other player.
			for (int i = 0; i < 20 && !(Initializer.isSceneInited && (string)User()["userid"] == other); i++) Play.Wait(30);
			Assert.Equal("train", Engine.CurrentScene);
			Assert.Equal(other, (string)User()["userid"]);
			Assert.Equal("Bob", (string)User()["name"]);
			// The restored save must not contain the device name used to create that player.
			Assert.DoesNotContain("old-phone", Stored(other));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void RestartGivesUpThePlayerAndStartsANewOneAtTheTutorial()
	{
		try
		{
			Start();
			string old = (string)User()["userid"];
			var money = Core.getMoney();
			// The extra 5000 must not carry over: the new player should start with the money the
			// old one had before this was added.
			Core.addMoney(5000, 0);
			// A friend's message and a quest's dialog open: neither is the new player's.
			Core.AddMessages(new ArrayList { new Hashtable { { "from", "u1" }, { "created", 1.0 }, { "msgid", "helpWithAirship" }, { "msgargs", "guest" } } });
			TaskController.OnTaskBtnClicked(TaskController.GetTask("connectSpecificStationC"));
			Play.Wait(5);
			DialogController.ShowExtrasDialog();
			Play.Wait(5);
			((UIExtrasDialog)DialogController.TopDialog()).RestartBtnOnMouseClicked();
			Play.Wait(5);
			Assert.IsType<UIRestartDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(5);
			// Program.WaitReady must report ready within 120. The new player then needs a new
			// userid, the starting money, task state 0, no messages and no task dialog open.
			Assert.True(Program.WaitReady(120));
			Assert.NotEqual(old, (string)User()["userid"]);
			Assert.Equal(money, Core.getMoney());
			Assert.Equal(0, TaskController.ControllerState);
			Assert.Empty(Core.GetCurrentMessages());
			Assert.False(UITaskDialog.isActive);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void BackKeyOpensTheExitDialogAndTheRestoreExitQuits()
	{
		try
		{
			Start();
			// The first back opens the exit dialog, and a second back after some frames closes it
			// again.
			Program.Do("back");
			Assert.IsType<UIExitGameDialog>(DialogController.TopDialog());
			Play.Wait(30);
			Program.Do("back");
			Play.Wait(5);
			Assert.Equal(0, DialogController.GetDialogCount());
			DialogController.ShowRestoreExitDialog();
			Play.Wait(5);
			// Confirming this dialog leads to Application.Quit, which logs "Application.Quit" and
			// sets Engine.QuitRequested.
			Assert.IsType<UIRestoreExit>(DialogController.TopDialog()).OnOkBtnClicked();
			Assert.True(Engine.QuitRequested);
			Assert.True(Logged("Application.Quit"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}
}
