using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Build a railway, connect a station, unlock a rail type, unlock a territory, buy a train, build a
// bridge, place decorations.
public class JobsMapTests
{
	// Closes the welcome dialog and steps the tutorial to its end as its quests do; the tutorial-ended
	// dialog's close tops the player up to level 2, whose level-up dialog opens the territories.
	// The territories open from level 2, which the tutorial-ended dialog's reward gives.
	static void EndTutorial()
	{
		Play.EndTutorial();
		TaskController.InvokeTutorialEndedDialog();
		Play.CloseDialogs();
		Play.Wait(30);
	}

	// Taps the middle of a menu button (a GUITexture, its inset from the bottom left).
	internal static void TapButton(string name)
	{
		Rect r = GameObject.Find(name).GetComponent<GUITexture>().pixelInset;
		Play.Tap(r.center.x, Screen.height - r.center.y);
	}

	// Taps toolbar slot i of the open toolbar (MenuPanel: a 32 px arrow, then 140 px items, 80 px high).
	internal static void TapItem(int i) { Play.Tap(32 + 140 * i + 70, Screen.height - 40); }

	internal static void TapWorld(Vector3 p)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		Play.Tap(s.x, Screen.height - s.y);
	}

	// Taps the selected railway's build button until the railway is built (the tap order of the rails toolbar).
	internal static void BuildSelected()
	{
		for (int i = 0; i < 20 && RailWay.buttonScript1.IsEnabled() && DialogController.TopDialog() == null; i++)
		{
			TapWorld(RailWay.buttonScript1.transform.position);
			Play.Wait(15);
		}
	}

	static Hashtable User() { return (Hashtable)Core.userInfo["user"]; }

	static Hashtable Catalogue(string table, int i) { return (Hashtable)((ArrayList)Core.getShopInfo()[table])[i - 1]; }

	// The player's save as the server stores it holds text, once the game's next save (every 5 s) has brought it.
	static void AssertSaved(string text)
	{
		string path = Path.Combine(Play.Dir, "players", (string)User()["userid"] + ".json");
		for (int i = 0; i < 250 && !(File.Exists(path) && File.ReadAllText(path).Contains(text)); i++) Play.Wait(1);
		Assert.Contains(text, File.ReadAllText(path));
	}

	// The place ids of the player's decorations (-1 for one in stock), lowest first.
	static string Placed() { return string.Join(",", ((ArrayList)Core.userInfo["fancy"]).ToArray().Select(f => (string)((Hashtable)f)["placeid"]).OrderBy(int.Parse)); }

	[Fact]
	public void TutorialRailsTapsBuildRailway23PieceByPieceAndSaveIt()
	{
		try
		{
			Play.Start();
			DialogController.TopDialog().OnOkBtnClicked();
			Play.Wait(10);
			TapButton("menuRailsBtn");
			Play.Wait(30);
			TapItem(0);
			Play.Wait(30);
			Assert.Equal(1, MenuPanel.Instance.railsID);
			RailWay rw = GameObject.Find("railviews/railview-2-3").GetComponent<RailWay>();
			for (int i = 0; i < 5 && RailWay.SelectedForBuild != rw; i++) { TapWorld(rw.stateIcon.transform.position); Play.Wait(15); }
			Assert.Equal(rw, RailWay.SelectedForBuild);
			long money = Core.getMoney(), exp = Core.getExp();
			double gold = Core.getGold();
			BuildSelected();
			Play.Wait(30);
			int n = rw.railsPos.Length;
			// Rail type 1 costs no coins, so it is sold for its "votes" in gold, with no experience.
			Hashtable rail = Catalogue("rails", 1);
			Assert.Equal("0", rail["cost"]);
			Assert.Equal(gold - n * Convert.ToInt32(rail["votes"]), Core.getGold());
			Assert.Equal(money, Core.getMoney());
			Assert.Equal(exp, Core.getExp());
			ArrayList levels = (ArrayList)((Hashtable)((Hashtable)Core.userInfo["rails"])["2_3"])["levels"];
			Assert.Equal(n, levels.Count);
			foreach (object l in levels) Assert.Equal("1", l);
			AssertSaved("\"2_3\"");
			Assert.True(rw.station2.isConnected);
			// The tutorial's task (OnRailBuilt) is done: its dialog shows the done view.
			Assert.IsType<UITaskDialog>(DialogController.TopDialog());
			Assert.Equal("addStation", TaskController.GetTaskName());
			Assert.Equal(2, UITaskDialog.State);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void BuildingTheLastRailConnectsTheStationAndItsDialogPaysTheReward()
	{
		try
		{
			Play.Start();
			EndTutorial();
			TapButton("menuRailsBtn");
			Play.Wait(30);
			TapItem(0);
			Play.Wait(30);
			RailWay rw = RailWay.SelectedForBuild;
			Station st = rw.station1.isConnected ? rw.station2 : rw.station1;
			Assert.False(st.isConnected);
			BuildSelected();
			Assert.True(st.isConnected);
			UINewStationConnectDailog dlg = Assert.IsType<UINewStationConnectDailog>(DialogController.TopDialog());
			long money = Core.getMoney(), exp = Core.getExp();
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			Assert.Equal(money + (long)Core.getConstant("COUNT_MONEY_FOR_CONNECT_STATION"), Core.getMoney());
			Assert.Equal(exp + (long)Core.getConstant("COUNT_EXP_FOR_CONNECT_STATION"), Core.getExp());
			Assert.True(((Hashtable)Core.userInfo["stations"]).ContainsKey(st.idOnServer.ToString()));
			AssertSaved("\"parentid\":\"" + st.idOnServer + "\"");
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void LockedRailTypeTappedOpensTheUnlockDialogWhoseOkPaysGoldAndSelectsIt()
	{
		try
		{
			Play.Start();
			EndTutorial();
			TapButton("menuRailsBtn");
			Play.Wait(30);
			TapItem(1);
			Play.Wait(10);
			UIOpenRailDialog dlg = Assert.IsType<UIOpenRailDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			// Without the gold the payment is refused: the "not enough" dialog, and the rail stays locked.
			Core.addGold(-gold);
			dlg.OnOkBtnClicked();
			Play.Wait(5);
			Assert.IsType<UIUpsDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(30);
			Assert.DoesNotContain("22", ((string)User()["unlocks"]).Split(','));
			Assert.Same(dlg, DialogController.TopDialog());
			Core.addGold(gold);
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			// Level and friends are short of rail type 2's, so it costs its "unlock" price in gold.
			Assert.Equal(gold - Convert.ToInt32(Catalogue("rails", 2)["unlock"]), Core.getGold());
			Assert.Contains("22", ((string)User()["unlocks"]).Split(','));
			Assert.Equal(2, MenuPanel.Instance.railsID);
			AssertSaved("1,21,22");
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void UnlockMapButtonTappedOpensTheTerritoryDialogWhoseOkPaysAndClearsTheFog()
	{
		try
		{
			Play.Start();
			EndTutorial();
			Assert.Equal(1, TaskController.canUnlockNewMaps);
			GameInfo.MoveToFirstUnlockMapBtn(true);
			Play.Wait(30);
			TapWorld(GameObject.Find("goldUnlockButton").transform.position);
			Play.Wait(10);
			UINewStationsOpenedDialog dlg = Assert.IsType<UINewStationsOpenedDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			long exp = Core.getExp();
			dlg.OnOkBtnClicked();
			Play.Wait(10);
			// Below map 1's level the territory costs its "votes" in gold; the dialog comes back as the congratulation.
			Hashtable map = (Hashtable)((Hashtable)Core.getShopInfo()["map"])["1"];
			Assert.Equal(gold - Convert.ToInt32(map["votes"]), Core.getGold());
			Assert.Equal("2", User()["extnum"].ToString());
			Assert.True(FogOfWar.mapIsOpened(1));
			Assert.Null(GameObject.Find("Fog01"));
			Assert.IsType<UINewStationsOpenedDialog>(DialogController.TopDialog());
			Assert.Equal(exp + 3 * (long)Core.getConstant("COUNT_EXP_FOR_CONNECT_STATION") * Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_1")) / 100, Core.getExp());
			AssertSaved("\"extnum\":\"2\"");
			// Then territory 2's button, at its marker inside the map, opens its seven stations (for gold the player has bought).
			Play.CloseDialogs();
			map = (Hashtable)((Hashtable)Core.getShopInfo()["map"])["2"];
			Core.addGold(Convert.ToInt32(map["votes"]));
			GameInfo.MoveToFirstUnlockMapBtn(true);
			Play.Wait(30);
			Vector3 button = GameObject.Find("goldUnlockButton").transform.position;
			Assert.InRange(Camera.main.WorldToScreenPoint(button).y, 0, Screen.height);
			TapWorld(button);
			Play.Wait(10);
			dlg = Assert.IsType<UINewStationsOpenedDialog>(DialogController.TopDialog());
			gold = Core.getGold();
			dlg.OnOkBtnClicked();
			Play.Wait(10);
			Assert.Equal(gold - Convert.ToInt32(map["votes"]), Core.getGold());
			Assert.Equal("3", User()["extnum"].ToString());
			Assert.Null(GameObject.Find("Fog02"));
			Assert.True(AllStationsInfo.getStation(25).isOnOpenedArea());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void GoldTrainTappedInTheTrainsToolbarOpensTheBuyDialogWhoseOkPaysAndAddsTheTrain()
	{
		try
		{
			Play.Start();
			EndTutorial();
			TapButton("menuTrainsBtn");
			Play.Wait(30);
			// The right arrow scrolls to the last items; train 10 (sold for gold) is the last one.
			Play.Tap(Screen.width - 16, Screen.height - 40);
			Play.Wait(5);
			TapItem(5);
			Play.Wait(10);
			UIBuySellTrainDialog dlg = Assert.IsType<UIBuySellTrainDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			int trains = ((ArrayList)Core.userInfo["trains"]).Count;
			dlg.OnOkBtnClicked();
			Play.Wait(30);
			Assert.Equal(gold - Convert.ToInt32(Catalogue("trains", 10)["votes"]), Core.getGold());
			ArrayList list = (ArrayList)Core.userInfo["trains"];
			Assert.Equal(trains + 1, list.Count);
			Assert.Equal("10", ((Hashtable)list[list.Count - 1])["type"].ToString());
			AssertSaved("\"type\":\"10\"");
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void BridgeButtonOfTheSelectedRailwayStartsTheBridgeForSilverAndItsDialogFinishesItForGold()
	{
		try
		{
			Play.Start();
			EndTutorial();
			Play.BuildRail(2, 4);
			Play.Wait(5);
			Play.CloseDialogs();
			TapButton("menuRailsBtn");
			Play.Wait(30);
			TapItem(0);
			Play.Wait(30);
			// Railway 4-5 crosses bridge 3; selected for building, it shows the bridge's button.
			RailWay rw = GameObject.Find("railviews/railview-4-5").GetComponent<RailWay>();
			for (int i = 0; i < 5 && RailWay.SelectedForBuild != rw; i++) { TapWorld(rw.stateIcon.transform.position); Play.Wait(15); }
			Assert.Equal(rw, RailWay.SelectedForBuild);
			BridgeBuildButton button = BridgeBuildButton.GetBridgeButton(3);
			Assert.True(button.gameObject.activeSelf);
			// The camera went to the railway's own build buttons; a drag brings the bridge's button from under the HUD.
			Vector3 s = Camera.main.WorldToScreenPoint(button.transform.position);
			Play.Drag(512, 384, 1024 - s.x, s.y);
			long money = Core.getMoney();
			TapWorld(button.transform.position);
			Play.Wait(5);
			Assert.Equal(money - (long)Core.getConstant("BRIDGE_BASE_PRICE"), Core.getMoney());
			Assert.True(button.buildInProcess);
			// Its dialog's gold button (the catalogue's bridge 3 is finished for gold) ends the building at once.
			Assert.IsType<UIForceBuildBridgeDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			long exp = Core.getExp();
			Play.TapLabel(DialogBase._("helpKaty"));
			Play.Wait(5);
			Assert.Equal(gold - 1, Core.getGold());
			// Its experience; an achievement or a quest that the bridge completes may add theirs.
			Assert.True(Core.getExp() >= exp + (long)Core.getConstant("BRIDGE_BASE_EXP"));
			Assert.True(button.IsBuilded);
			Assert.True(rw.bridges[0].GetComponent<Bridge>().isItBuilding());
			AssertSaved("\"expGet\":\"1\"");
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void DecorationsBoughtAreDraggedOrTappedOntoTheirPlacesShownAndDraggedBack()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			TapButton("menuDecorsBtn");
			Play.Wait(30);
			// The first decoration, none in stock: its item opens the buy dialog, whose price button pays 100 silver.
			long money = Core.getMoney();
			TapItem(0);
			Play.Wait(20);
			Play.TapLabel("100");
			Play.Wait(30);
			Assert.Equal(money - 100, Core.getMoney());
			Assert.Equal("-1", Placed());
			// Dragged from the toolbar onto a free place; the map stays where it is.
			Decoration first = GameObject.Find("small(Clone)_22").GetComponent<Decoration>();
			Decoration second = GameObject.Find("small(Clone)_19").GetComponent<Decoration>();
			Vector3 camera = Camera.main.transform.position, at = Camera.main.WorldToScreenPoint(first.transform.position);
			Play.Drag(32 + 70, Screen.height - 40, at.x, Screen.height - at.y);
			Play.Wait(10);
			Assert.Equal(camera, Camera.main.transform.position);
			Assert.Equal(0, first.id);
			AssertSaved("\"placeid\":\"22\"");
			// A second one, bought the same way, tapped in the toolbar and then on another place.
			TapItem(0);
			Play.Wait(20);
			Play.TapLabel("100");
			Play.Wait(30);
			TapItem(0);
			Play.Wait(5);
			TapWorld(second.transform.position);
			Play.Wait(10);
			Assert.Equal(0, second.id);
			Assert.Equal("19,22", Placed());
			// With the toolbar closed a tap on a placed one shows it.
			TapButton("menuDecorsBtn");
			Play.Wait(30);
			TapWorld(first.transform.position);
			Play.Wait(20);
			Assert.True((bool)Play.Field(Assert.IsType<UIBuyDecorationDialog>(DialogController.TopDialog()), "showing"));
			Play.CloseDialogs();
			Play.Wait(30);
			// In the decorations toolbar it is dragged back onto the toolbar, into stock.
			TapButton("menuDecorsBtn");
			Play.Wait(30);
			at = Camera.main.WorldToScreenPoint(first.transform.position);
			Play.Drag(at.x, Screen.height - at.y, 500, Screen.height - 40);
			Play.Wait(10);
			Assert.True(first.isMarked);
			Assert.Equal(1, Decorations.counts[0]);
			Assert.Equal("-1,19", Placed());
			// Decoration 93, which raises every good: two pages on, unlocked for 3 gold, bought for 750 and dragged onto the free place.
			Play.Tap(Screen.width - 16, Screen.height - 40);
			Play.Tap(Screen.width - 16, Screen.height - 40);
			TapItem(2);
			Play.Wait(20);
			Play.TapLabel("3");
			Play.Wait(30);
			TapItem(2);
			Play.Wait(20);
			Play.TapLabel("750");
			Play.Wait(30);
			at = Camera.main.WorldToScreenPoint(first.transform.position);
			Play.Drag(32 + 140 * 2 + 70, Screen.height - 40, at.x, Screen.height - at.y);
			Play.Wait(10);
			Assert.Equal(14, first.id);
			int bonus = Decorations.GetTotalBonusOnResource(5);
			// The one on place 19 dragged onto it: the two trade places and each bonus still counts once.
			at = Camera.main.WorldToScreenPoint(second.transform.position);
			Vector3 to = Camera.main.WorldToScreenPoint(first.transform.position);
			Play.Drag(at.x, Screen.height - at.y, to.x, Screen.height - to.y);
			Play.Wait(10);
			Assert.Equal(0, first.id);
			Assert.Equal(14, second.id);
			Assert.Equal(bonus, Decorations.GetTotalBonusOnResource(5));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
