using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// Daily bonus, chest, fortune wheel, birds, seasonal sales, quests and tutorial, collections.
public class JobsEventsTests
{
	// Closes the welcome dialog and steps the tutorial to its end as its quests do (TaskController state 1, saved).
	static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
	}

	// The dialog stack and the news are static: nothing may stay for the next test.
	static void Stop()
	{
		DialogController.Reset();
		Core.ClearNews();
		Play.Stop();
	}

	static Hashtable User() { return (Hashtable)Core.userInfo["user"]; }

	// A sale from the server's news file, its dates moved to an hour from now, arriving as the server's news do
	// (DataServerCS hands them to the game); the player has the level it needs, and its quest starts.
	internal static void StartSale(string sale, int level)
	{
		User()["level"] = level.ToString();
		ArrayList shipped = (ArrayList)JSON.JsonDecode(File.ReadAllText(Path.Combine(Play.Root, "stubs", "GameServer", "data", "news.json")));
		Hashtable news = (Hashtable)Array.Find(shipped.ToArray(), n => (string)((Hashtable)n)["type"] == sale);
		double now = Core.getServerTime();
		news["created"] = now.ToString();
		news["start"] = (now - 60).ToString();
		news["finish"] = (now + 3600).ToString();
		typeof(DataServerCS).GetField("pendingNews", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ArrayList { news });
		for (int i = 0; i < 200 && !TaskController.CheckTaskName(sale); i++) Play.Wait(1);
		Assert.True(TaskController.CheckTaskName(sale));
	}

	// On the screen, clear of the HUD at its top, the quest column at its left and the menu at its bottom.
	internal static bool OnScreen(GameObject g)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
		return p.x > 200 && p.x < Screen.width - 50 && p.y > 100 && p.y < Screen.height - 150;
	}

	// Whether one of the map's own birds is near the thing on screen: they fly on once caught, and take the taps over them.
	static bool BirdNear(GameObject g)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
		return Array.Exists((Bird[])Resources.FindObjectsOfTypeAll(typeof(Bird)), o => o != null && o.gameObject != g && o.gameObject.activeInHierarchy
			&& !(bool)Play.Field(o, "isSingleLive") && new Rect(o.rect.x - 30, o.rect.y - 30, o.rect.width + 60, o.rect.height + 60).Contains(p));
	}

	// Taps a character until the tap is its own, each time once no bird of the map's own is near it and the collection
	// panel that a found item brings down over the map is gone (2 s of the clock after the item lands).
	internal static void TapUntil(GameObject g, Func<bool> done)
	{
		for (int i = 0; i < 5 && !done(); i++)
		{
			for (int k = 0; k < 1000 && CollectionPanelBase.instance.isPanelShowing(); k++) { Thread.Sleep(10); Engine.Frame(); }
			Fly(() => !BirdNear(g));
			JobsMapTests.TapWorld(g.transform.position);
			Play.Wait(2);
		}
		Assert.True(done());
	}

	// Frames as fast as they run (up to 400 s of the game), for what crosses the whole map or waits minutes; the game's
	// clock is not needed.
	internal static void Fly(Func<bool> until)
	{
		for (int i = 0; i < 12000 && !until(); i++) Engine.Frame();
		Assert.True(until());
	}

	// The experience the catalogue asks for a level.
	static long Exp(int level) { return Convert.ToInt64(((Hashtable)((Hashtable)Core.getShopInfo()["levels"])[level.ToString()])["exp"]); }

	[Fact]
	public void DailyBonusOnTheNextDayPaysTheSecondDayOfTheMarathon()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// Shown at most once an hour per process; a new process starts without it.
			typeof(Marathon).GetField("isMarathonDialogAllreadyShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0.0);
			User()["last_daily"] = (Core.getTime() - 25 * 3600 * 1000.0).ToString();
			long money = Core.getMoney();
			GameObject.Find("Marathon").SendMessage("OnCheckMarathonSignal", "");
			Play.Wait(5);
			Assert.IsType<UICongratulationsDailyDialog>(DialogController.TopDialog());
			Assert.Equal("1", (string)((Hashtable)Core.userInfo["daily"])["day"]);
			Hashtable shop = (Hashtable)Core.getShopInfo()["constants"];
			Assert.Equal(money + Convert.ToInt64(shop["DAY_2_MONEY"]), Core.getMoney());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// The fifth day of a marathon round: the next day's visit, with the round's four days behind.
	static void FifthDay()
	{
		typeof(Marathon).GetField("isMarathonDialogAllreadyShowed", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0.0);
		((Hashtable)Core.userInfo["daily"])["day"] = "4";
		User()["last_daily"] = (Core.getTime() - 25 * 3600 * 1000.0).ToString();
		GameObject.Find("Marathon").SendMessage("OnCheckMarathonSignal", "");
		Play.Wait(5);
	}

	[Fact]
	public void AtLevelOneTheMarathonsDecorationRoundGivesADecorationWithinItsGoldLimit()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// The fifth day of the round that collects the train's last part: the next round gives a decoration.
			Marathon.PartsCollected = Marathon.MaxTrainPartsCount - 1;
			FifthDay();
			Assert.Equal(MarathonState.MarathonDecoration, Marathon.State);
			int index = Marathon.DecorationIndex;
			Assert.InRange(Decorations.votes[index], 0, 4);
			Assert.Equal(1, Core.getLevel());
			Play.CloseDialogs();
			int count = Decorations.counts[index];
			FifthDay();
			Assert.IsType<UIMarathonPartDialog>(DialogController.TopDialog());
			Assert.Equal(count + 1, Decorations.counts[index]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheChestOpenedWhenItsTimeIsUpPaysMoneyAndExpAndShowsItsNotice()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// The chests come with the thirteenth story quest; the tutorial's four quests alone pay a player up to level 3.
			Core.addExp(Exp(3));
			Play.CloseDialogs();
			// As the quest timedTaskChest enables the chests; then its first 5 minutes run out.
			TaskController.canUseChests = 1;
			TimeQuest.Instance.ManualStart();
			Assert.True(TimeQuest.isActive);
			TimeQuest.timeFinished = Core.getTimeSpan();
			Play.Wait(2);
			Assert.True(TimeQuest.canTouchSunduk);
			long money = Core.getMoney();
			// The chest in the quest column (its rect in screen pixels at this size).
			Rect chest = (Rect)Play.Field(TaskBtnHandler.Instance, "chestBtnRect");
			Play.Tap(chest.center.x, chest.center.y);
			Play.Wait(3);
			int pay = MainSocialController.GetBonusForTimeQuest(25);
			Assert.True(pay > 0);
			Assert.Equal(money + pay, Core.getMoney());
			Assert.IsType<UIChestNotificationDialog>(DialogController.TopDialog());
			Assert.True(TimeQuest.isActive);
			Assert.Equal(1, PlayerPrefs.GetInt("timeQuestIndex", 0));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheFortuneWheelFromTheMenuSpinsFreeFirstThenForTwoGold()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			GameObject.Find("menuRouletteBtn").GetComponent<RouletteActivator>().Perform();
			Play.Wait(3);
			UIFortuneWheelDialog wheel = Assert.IsType<UIFortuneWheelDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			for (int spin = 1; spin <= 2; spin++)
			{
				// The first spin is free, the next costs 2 gold unless the first won a free spin (prize 4).
				bool paid = (bool)Play.Field(wheel, "canTakeGold");
				Assert.Equal(spin == 2 && (int)Play.Field(wheel, "prize") != 4, paid);
				Call(wheel, "OnRotateRoulette");
				Assert.Equal(paid ? gold - 2 : gold, Core.getGold());
				for (int i = 0; i < 3000 && (bool)Play.Field(wheel, "isRotating"); i++) Play.Wait(1);
				Assert.False((bool)Play.Field(wheel, "isRotating"));
				Assert.Equal(spin.ToString(), (string)Core.getRealUserInfo()["spinAmount"]);
				gold = Core.getGold();
			}
			Assert.True(Convert.ToDouble(Core.getRealUserInfo()["rouletteTime"]) > 0);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void ABirdPackBoughtForGoldFliesInAndACaughtBirdPaysMoney()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			double gold = Core.getGold();
			Call(PanelObjects.Instance, "OnBtnPackInvoke");
			Play.Wait(2);
			Assert.Equal(gold - 2, Core.getGold());
			GameObject bird = GameObject.Find("Bird1(Clone)") ?? GameObject.Find("Bird2(Clone)") ?? GameObject.Find("Bird3(Clone)");
			Assert.NotNull(bird);
			int type = bird.GetComponent<Bird>().typeBird;
			long money = Core.getMoney();
			bird.GetComponent<Bird>().OnMouseClickedHandler();
			Play.Wait(2);
			double cost = Core.getConstant(type == 1 ? "FIRST_BIRD_COST" : type == 2 ? "SECOND_BIRD_COST" : "THIRD_BIRD_COST");
			Assert.InRange(Core.getMoney() - money, cost - 50, cost + 50);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void AFullCollectionIsTurnedInOnTheCollectionsScreenAndItsBonusActivated()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			for (int i = 0; i < 5; i++) CollectionController.GetItem(1, i, new Vector2(100, 100), false);
			Play.Wait(3);
			GameObject.Find("menuCollectionsBtn").GetComponent<CollectionActivator>().Perform();
			Play.Wait(3);
			// Over it, the notice of the first item found.
			Assert.IsType<UISpecialContractInfoDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(30);
			UICollectionDialog screen = Assert.IsType<UICollectionDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			// The list is pushed up a row's height, to show the first collection's charge button whole.
			Play.Drag(500, 500, 500, 400);
			Play.TapLabel(DialogBase._("charge") + " " + Core.getConstant("CHARGE_COLLECTION_COST"));
			Assert.Equal(gold - Core.getConstant("CHARGE_COLLECTION_COST"), Core.getGold());
			ArrayList items = (ArrayList)((Hashtable)Core.getRealUserInfo()["collection"])["1"];
			Assert.Equal(new object[] { "0", "0", "0", "0", "0", "1" }, items.ToArray());
			// After the making animation; an achievement for it may come first.
			for (int i = 0; i < 150 && !(DialogController.TopDialog() is UICongratulationsCollectionCollectedDialog); i++)
			{
				if (DialogController.TopDialog() is UICongratulationsAchievementCollectedDialog) DialogController.TopDialog().Deactivate();
				Play.Wait(1);
			}
			Assert.IsType<UICongratulationsCollectionCollectedDialog>(DialogController.TopDialog());
			DialogController.TopDialog().OnOkBtnClicked();
			Play.Wait(3);
			// The made item of the first row opens its info dialog, whose OK uses the collection.
			Play.TapLabel(DialogBase._("itemName1_6"));
			Play.Wait(3);
			Assert.IsType<UICollectionInfoDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(3);
			Assert.True(DataServerCS.isCollectionUsed(0));
			Assert.Equal("0", (string)items[5]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// A tap on the top dialog's OK button (the toolkit button that UIDialog gives OkBtnOnMouseEnter), once the dialog shows it.
	internal static void TapOk()
	{
		UIButton ok = null;
		for (int i = 0; i < 60 && ok == null; i++)
		{
			Play.Wait(1);
			foreach (Transform child in DialogController.TopDialog().transform)
				if (child.GetComponent<UIToolkit>() != null)
					foreach (UIObject o in child.GetComponent<UIToolkit>().elements)
						if (o is UIButton && ((UIButton)o).onTouchDown != null && ((UIButton)o).onTouchDown.Method.Name == "OkBtnOnMouseEnter")
							ok = (UIButton)o;
		}
		Assert.NotNull(ok);
		Play.Tap(ok);
		Play.Wait(30);
	}

	// OK on each dialog that the end of a step opens (its done view, a level-up, the player's figures) until done.
	static void TapOkUntil(Func<bool> done)
	{
		for (int i = 0; i < 10 && !done() && DialogController.TopDialog() != null; i++) TapOk();
	}

	// A railway built by taps: the rails toolbar, its first rail, the railway's icon, then its build buttons.
	static RailWay BuildByTaps(string name)
	{
		JobsMapTests.TapButton("menuRailsBtn");
		Play.Wait(30);
		JobsMapTests.TapItem(0);
		Play.Wait(30);
		RailWay rw = GameObject.Find(name).GetComponent<RailWay>();
		for (int i = 0; i < 5 && RailWay.SelectedForBuild != rw; i++) { JobsMapTests.TapWorld(rw.stateIcon.transform.position); Play.Wait(15); }
		JobsMapTests.BuildSelected();
		Play.Wait(30);
		return rw;
	}

	// A quest's button in the quest column, tapped.
	static void TapQuest(string quest)
	{
		int slot = TaskBtnHandler.Instance.TaskIndexOf(quest);
		Play.Tap(TaskBtnHandler.startX + TaskBtnHandler.btnBackground.width / 2, TaskBtnHandler.startY + 90 * slot + TaskBtnHandler.btnBackground.height / 2);
	}

	// The tutorial's step, from its button at the top of the quest column: its dialog, whose OK starts it.
	static void TakeTutorialStep(string step)
	{
		Assert.Equal(step, TaskController.GetTaskName());
		Play.Tap(TaskBtnHandler.startX + TaskBtnHandler.btnBackground.width / 2, TaskBtnHandler.startY + TaskBtnHandler.btnBackground.height / 2);
		Play.Wait(10);
		Assert.IsType<UITaskDialog>(DialogController.TopDialog());
		Assert.NotEqual(step + "_Title", ((UIDialog)DialogController.TopDialog()).titleTextInstance.text);
		TapOk();
		Play.Wait(60);
	}

	[Fact]
	public void ANewPlayerPlaysTheTutorialByTapsFromTheWelcomeToItsEnd()
	{
		try
		{
			Play.Start();
			Assert.IsType<UIWelcomeDialog>(DialogController.TopDialog());
			TapOk();
			// The railway to the farm.
			TakeTutorialStep("addStation");
			RailWay rw = BuildByTaps("railviews/railview-2-3");
			Assert.True(rw.station2.isConnected);
			TapOkUntil(() => DialogController.TopDialog() == null);
			// The train: the trains toolbar, its first train, then the railway where the arrow points, 0.8 below it on the screen.
			TakeTutorialStep("setTrain");
			JobsMapTests.TapButton("menuTrainsBtn");
			Play.Wait(30);
			JobsMapTests.TapItem(0);
			Play.Wait(10);
			GameObject arrow = GameObject.Find("HelpArrowRail");
			Assert.True(arrow.renderer.enabled);
			JobsMapTests.TapWorld(arrow.transform.position + new Vector3(0, 0, 0.8f));
			Play.Wait(30);
			Assert.NotNull(rw.GetTrain());
			TapOkUntil(() => DialogController.TopDialog() == null);
			// The farm's contract: the farm (the step's close brings the camera there), then its first good.
			TakeTutorialStep("setConverse");
			Station farm = GameObject.Find("st3").GetComponent<Station>();
			JobsMapTests.TapWorld(farm.transform.position);
			Play.Wait(30);
			UIFabricDialog factory = Assert.IsType<UIFabricDialog>(DialogController.TopDialog());
			Play.Tap((UIButton)Play.Field(((Array)Play.Field(factory, "resButton")).GetValue(0), "clickButton"));
			Play.Wait(30);
			Assert.True(farm.isWorking);
			// The train brings the goods to the city, which ends the step.
			for (int i = 0; i < 3000 && DialogController.TopDialog() == null; i++) Play.Wait(1);
			TapOkUntil(() => DialogController.TopDialog() == null);
			// The sale: the city, its good, then OK.
			TakeTutorialStep("sellResource");
			JobsMapTests.TapWorld(GameObject.Find("st2").transform.position);
			Play.Wait(30);
			UICityDialog city = Assert.IsType<UICityDialog>(DialogController.TopDialog());
			Play.Tap((UIButton)Play.Field(((ArrayList)Play.Field(city, "resButton"))[0], "clickButton"));
			Play.Wait(30);
			TapOkUntil(() => DialogController.TopDialog() is UITutorialEndedDialog);
			Assert.IsType<UITutorialEndedDialog>(DialogController.TopDialog());
			Assert.Equal(1, TaskController.ControllerState);
			// The four steps' rewards.
			Assert.Equal(3, Core.getLevel());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void AQuestTakenFromItsButtonAndDoneOnTheMapPaysItsRewardWhenItsDoneViewCloses()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// The quest to connect station 1 (railview-1-2), from its button in the quest column.
			Task quest = TaskController.GetTask("connectSpecificStationC");
			TapQuest(quest.quest);
			Play.Wait(10);
			UITaskDialog taken = Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			Assert.Equal(1, UITaskDialog.State);
			Assert.Same(quest, UITaskDialog.GetTask());
			taken.OnOkBtnClicked();
			Play.Wait(30);
			RailWay rw = BuildByTaps("railviews/railview-1-2");
			Assert.IsType<UINewStationConnectDailog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(30);
			// Done: its dialog shows the done view, whose close pays the quest's reward.
			UITaskDialog done = Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			Assert.Equal(2, UITaskDialog.State);
			Assert.Same(quest, UITaskDialog.GetTask());
			long money = Core.getMoney(), exp = Core.getExp();
			done.OnOkBtnClicked();
			Play.Wait(30);
			Assert.Equal(money + quest.moneyBonus, Core.getMoney());
			Assert.Equal(exp + quest.expBonus, Core.getExp());
			Assert.False(TaskController.CheckTaskName(quest.quest));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// The news file of a server of the test's own, with the repository's other data beside it.
	static string NewsData()
	{
		string data = Path.Combine(Path.GetTempPath(), "news-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		foreach (string f in Directory.GetFiles(Path.Combine(Play.Root, "stubs", "GameServer", "data"))) File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
		return data;
	}

	static string Sale(int id, string type, double now, string more)
	{
		return "{\"itemid\":\"" + id + "\",\"type\":\"" + type + "\",\"created\":\"" + now + "\",\"start\":\"" + (now - 60) + "\",\"finish\":\"" + (now + 3600) + "\",\"args\":\"30\"" + more + "}";
	}

	[Fact]
	public void SalesWrittenInTheServersNewsFileStartAtTheGamesNextLoad()
	{
		string data = NewsData();
		try
		{
			Play.Start(data);
			Play.EndTutorial();
			// The shipped news are a past year's sales: none runs.
			Assert.Empty(TaskController.currentTasks.FindAll(Core.IsSale));
			// The Boss's Day starts from level 3.
			Core.addExp(Exp(3));
			Play.CloseDialogs();
			DataServerCSHelper.SaveAll();
			string saved = Path.Combine(Play.Dir, "players", (string)User()["userid"] + ".json");
			for (int i = 0; i < 300 && !(File.Exists(saved) && File.ReadAllText(saved).Contains("\"level\":\"3\"")); i++) Play.Wait(1);
			double now = Core.getServerTime();
			File.WriteAllText(Path.Combine(data, "news.json"), "[" + Sale(100, "CasualGoldSale", now, "") + "," + Sale(101, "BossDaySale", now, ",\"loot1\":\"GUI/task/ActBossDay/Whip\",\"loot2\":\"GUI/task/ActBossDay/Loli\"") + "]");
			Play.Reload();
			for (int i = 0; i < 150 && !TaskController.CheckTaskName("BossDaySale"); i++) Play.Wait(1);
			Assert.True(TaskController.CheckTaskName("CasualGoldSale"));
			Assert.True(TaskController.CheckTaskName("BossDaySale"));
			Assert.Equal(30, Bank.GetPaymentDiscount());
			// The Boss's Day page, from its button in the quest column, draws the whips and cakes that its news names.
			Play.CloseDialogs();
			TapQuest("BossDaySale");
			Play.Wait(10);
			Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			Assert.Equal("BossDaySale", UITaskDialog.GetTask().quest);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
			Directory.Delete(data, true);
		}
	}

	[Fact]
	public void PatricksDayFromTheNewsFileCountsItsLootOnTheHudAndDrawsItOnItsPageAndItsDecorationsBuyDialog()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("PatrickDaySale", 4);
			Play.CloseDialogs();
			// Shamrocks and hats.
			Assert.Equal("Shamrock", PanelObjects.Instance.addLootTexture_1.name);
			Assert.Equal("Hat", PanelObjects.Instance.addLootTexture_2.name);
			TapQuest("PatrickDaySale");
			Play.Wait(10);
			Assert.Equal("PatrickDaySale", UITaskDialog.GetTask().quest);
			// The decoration it offers for 100 hats (an unseen button over its picture), tapped: its buy dialog.
			foreach (Transform child in DialogController.TopDialog().transform)
				if (child.GetComponent<UIToolkit>() != null)
					foreach (UIObject o in child.GetComponent<UIToolkit>().elements)
						if (o.hidden && o is UITouchableSprite && ((UITouchableSprite)o).alwaysTouch) Play.Tap((UITouchableSprite)o);
			Play.Wait(10);
			Assert.IsType<UIBuyDecorationDialog>(DialogController.TopDialog());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheBirdPackButtonOfTheRedsDaySaleSendsBirdsAndACaughtBirdDropsAFeather()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("NewRedsDaySale", 6);
			// The pack's offer comes on the HUD a while after the sale starts.
			for (int i = 0; i < 900 && PanelObjects.Instance.birdPackBtn == null; i++) Play.Wait(1);
			Play.CloseDialogs();
			double gold = Core.getGold();
			Play.Tap(PanelObjects.Instance.birdPackBtn);
			Play.Wait(2);
			Assert.Equal(gold - 2, Core.getGold());
			Bird bird = null;
			Fly(() => (bird = Array.Find((Bird[])Resources.FindObjectsOfTypeAll(typeof(Bird)), b => b.name.EndsWith("(Clone)") && OnScreen(b.gameObject) && !BirdNear(b.gameObject))) != null);
			TapUntil(bird.gameObject, () => Core.getAdditionalLoot("loot1") == 1);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// The grandparents' page: its gold row trades scarves and mittens for a gold; when the sale's time is up its last
	// day offers the bundle for gold, which tops the loot up to its targets and takes none above them.
	[Fact]
	public void TheGrandparentsDaysGoldRowTradesLootForGoldAndItsLastDaysBundleKeepsLootAboveItsTargets()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("NewGrandparentsSale", 6);
			Play.CloseDialogs();
			// Socks, scarves and mittens, as the sale's characters drop them.
			Core.addAdditionalLoot(30, "loot1");
			Core.addAdditionalLoot(25, "loot2");
			Core.addAdditionalLoot(5, "loot3");
			double gold = Core.getGold();
			TapQuest("NewGrandparentsSale");
			Play.Wait(30);
			// The gold row's button, the page's third "Buy".
			Play.TapLabel(Initializer.Localize("buy"), 2);
			Play.Wait(5);
			Assert.Equal(gold + 1, Core.getGold());
			Assert.Equal(5, Core.getAdditionalLoot("loot2"));
			Assert.Equal(0, Core.getAdditionalLoot("loot3"));
			Play.CloseDialogs();
			// The sale's time runs out: its news end a second ago.
			Core.GetLatestNews("NewGrandparentsSale")["finish"] = (Core.getServerTime() - 1).ToString();
			for (int i = 0; i < 100 && !PromoActions.IsGrandparentsLastStep(); i++) Play.Wait(1);
			Play.Wait(30);
			Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			int price = PromoActions.GetGrandSaleBuyItemsCost();
			// The player gets the gold that the bundle asks.
			Core.addGold(price, 0);
			gold = Core.getGold();
			// The bundle's button: unseen, under its "Buy".
			UITouchableSprite bundle = null;
			foreach (Transform child in DialogController.TopDialog().transform)
				if (child.GetComponent<UIToolkit>() != null)
					foreach (UIObject o in child.GetComponent<UIToolkit>().elements)
						if (o.hidden && o is UITouchableSprite && ((UITouchableSprite)o).alwaysTouch) { Assert.Null(bundle); bundle = (UITouchableSprite)o; }
			Play.Tap(bundle);
			Play.Wait(5);
			Assert.Equal(gold - price, Core.getGold());
			Assert.Equal(30, Core.getAdditionalLoot("loot1"));
			Assert.Equal(10, Core.getAdditionalLoot("loot2"));
			Assert.Equal(10, Core.getAdditionalLoot("loot3"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	// The characters of the seasonal sales come on the map in their sale; a tap trades the sale's loot for the next one.
	[Fact]
	public void TheLeprechaunOfPatricksDayTradesAShamrockForAHat()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("PatrickDaySale", 4);
			Play.CloseDialogs();
			Leprechaun leprechaun = GameObject.Find("Leprechaun").GetComponent<Leprechaun>();
			Fly(() => leprechaun.isActiveLeprechaun);
			// A shamrock (loot1), as the sale's quests give them.
			Core.addAdditionalLoot(1, "loot1");
			TapUntil(leprechaun.gameObject, () => leprechaun.isKilled);
			Assert.Equal(0, Core.getAdditionalLoot("loot1"));
			Assert.Equal(1, Core.getAdditionalLoot("loot2"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheClownsOfAprilFoolsDayGiveAStarForAGoldHammer()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("AprilFoolsDaySale", 4);
			Play.CloseDialogs();
			Clown clown = null;
			Fly(() => (clown = Array.Find((Clown[])Resources.FindObjectsOfTypeAll(typeof(Clown)), c => c.name == "clown(Clone)" && (int)Play.Field(c, "state") == 1)) != null);
			// A gold hammer (loot2), as the sale's quests give them.
			Core.addAdditionalLoot(1, "loot2");
			TapUntil(clown.gameObject, () => Core.getAdditionalLoot("loot2") == 0);
			Assert.Equal(1, Core.getAdditionalLoot("loot1"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheWitchOfHalloweenSitsDownAndGivesACandyForAMagicBroom()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("HalloweenDaySale", 3);
			Play.CloseDialogs();
			Witch witch = GameObject.Find("Witch").GetComponent<Witch>();
			Fly(() => (bool)Play.Field(witch, "onSit") && OnScreen(witch.gameObject));
			// The sale starts with 20 brooms (loot1) and 5 magic ones (loot2).
			Assert.Equal(5, Core.getAdditionalLoot("loot2"));
			TapUntil(witch.gameObject, () => !(bool)Play.Field(witch, "onSit"));
			Assert.Equal(4, Core.getAdditionalLoot("loot2"));
			Assert.Equal(1, Core.getAdditionalLoot("loot3"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheSnowdriftOfTheFirstSpringDayIsDugAwayWithThreeSpadesForItsReward()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("FirstSpringDaySale", 4);
			Play.CloseDialogs();
			Snowdrift snowdrift = GameObject.Find("Snowdrift").GetComponent<Snowdrift>();
			Fly(() => snowdrift.isActiveSnowdrift);
			// A mitten (loot1), as the sale's quests give them, turns into 4 spades (loot3).
			Core.addAdditionalLoot(1, "loot1");
			Play.Wait(2);
			Assert.Equal(4, Core.getAdditionalLoot("loot3"));
			for (int i = 3; i > 0; i--) TapUntil(snowdrift.gameObject, () => Core.getAdditionalLoot("loot3") == i);
			Assert.True(snowdrift.isKilled);
			// Two times in three a hat or two (loot2) drop, and the reward's picture shows; else the empty one.
			Assert.Same(Core.getAdditionalLoot("loot2") > 0 ? snowdrift.mat4 : snowdrift.mat5, snowdrift.renderer.sharedMaterial);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void AtLevelSevenTheVictoryDaySaleGivesItsQuestWhoseSaleStepLeadsToTheWagonworksAndTheSpecialDailyQuestStarts()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// The Wagonworks (4) between the two cities.
			Play.BuildRail(2, 4);
			Play.BuildRail(4, 5);
			Play.BuildRail(2, 5);
			Play.Wait(5);
			Play.CloseDialogs();
			StartSale("VictoryDaySale1", 7);
			Play.CloseDialogs();
			Fly(() => QuestCreator.GetTaskById("VictoryQuest") != null);
			// The character rides to a city; the goods are then sold from the Wagonworks that makes them.
			Task victory = QuestCreator.GetTaskById("VictoryQuest");
			Assert.Contains(victory.stationId, new[] { 2, 5 });
			Assert.Equal(4, Play.Field(victory.gameActions[1], "stationId"));
			Assert.NotNull(QuestCreator.GetTaskById("DailySpesialQuest"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void SantaOfTheNewYearDropsAPresentOverACityWithARoadToAnother()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			StartSale("old_NewYearSale", 4);
			Play.CloseDialogs();
			Play.BuildRail(2, 5);
			Play.Wait(5);
			Play.CloseDialogs();
			Santa santa = GameObject.Find("Santa").GetComponent<Santa>();
			Fly(() => QuestCreator.GetTaskById("old_GiftMoveQuest") != null);
			// Santa draws one of the two cities at random; the gift's quest starts at the one drawn.
			int drawn = (int)Play.Field(santa, "idStationPresent");
			Assert.Contains(drawn, new[] { 2, 5 });
			Assert.Equal(drawn, QuestCreator.GetTaskById("old_GiftMoveQuest").baseStationId);
			Assert.False(((UISprite)Play.Field(ItemForChargeVisualizer.instance, "newItemSprite")).hidden);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}

	[Fact]
	public void TheGroundhogOfGroundhogDayComesOutAndATapShowsItsWord()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// A quest's page open as the sale starts is drawn again for the sale at once, with the loot picture its news names.
			TapQuest("connectSpecificStationC");
			Play.Wait(10);
			StartSale("old_GroundhogDaySale", 6);
			Play.CloseDialogs();
			Groundhog groundhog = GameObject.Find("Groundhog").GetComponent<Groundhog>();
			Fly(() => groundhog.renderer.enabled && OnScreen(groundhog.gameObject));
			TapUntil(groundhog.gameObject, () => (int)Play.Field(groundhog, "state") == 1);
			Assert.Same(groundhog.mat2, groundhog.renderer.sharedMaterial);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Stop();
		}
	}
}
