using System;
using System.Collections;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Factory contracts, selling goods, extras, unlocking goods, city upgrades and renaming.
public class JobsGoodsTests
{
	// A new start; the dialog stack is a static a new process starts without.
	static void Start()
	{
		DialogController.Reset();
		Play.Start();
	}

	// Closes the welcome dialog and steps the tutorial to its end as its quests do (TaskController state 1, saved).
	// Builds every piece of a railway at the first rail type as its build buttons do (piece level, then RailWay.build), which connects its stations.
	static RailWay Build(string name)
	{
		RailWay rw = GameObject.Find(name).GetComponent<RailWay>();
		foreach (object r in rw.rails) r.GetType().GetField("lvlRailPart").SetValue(r, 1);
		rw.build();
		Play.Wait(5);
		Play.CloseDialogs();
		return rw;
	}

	static Station Station(int id) { return GameObject.Find("st" + id).GetComponent<Station>(); }

	// A tap on a thing on the map.
	static void TapOn(Transform t)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		Play.Tap(p.x, Screen.height - p.y);
		Play.Wait(3);
	}

	// Runs the farm's first good, as a contract is started, and opens the farm's dialog again on it; its tap brings up DialogForceStopGood.
	static Station RunningFarm()
	{
		Station farm = Station(3);
		Build("railviews/railview-2-3");
		TapOn(farm.transform);
		((UIFabricDialog)DialogController.TopDialog()).ResClicked(0);
		Play.Wait(5);
		// The camera now follows the train, so the farm is opened as its click does.
		farm.ActivateDialog();
		Play.Wait(3);
		((UIFabricDialog)DialogController.TopDialog()).ResClicked(0);
		Play.Wait(3);
		return farm;
	}

	static object Call(object o, string name)
	{
		return o.GetType().GetMethod(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(o, null);
	}

	// The player's save as the server keeps it, once the marked parts are sent.
	static JsonNode Saved(Func<JsonNode, bool> done)
	{
		DataServerCS.DoSaveState();
		string file = Path.Combine(Play.Dir, "players", (string)((Hashtable)Core.userInfo["user"])["userid"] + ".json");
		for (int i = 0; i < 100; i++)
		{
			Play.Wait(3);
			if (File.Exists(file) && done(JsonNode.Parse(File.ReadAllText(file))["save"])) break;
		}
		return JsonNode.Parse(File.ReadAllText(file))["save"];
	}

	[Fact]
	public void AFactoryContractStartsFromTheFactoryDialogAndIsSaved()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station farm = Station(3);
			Build("railviews/railview-2-3");
			Assert.True(farm.isConnected);
			TapOn(farm.transform);
			UIFabricDialog dlg = Assert.IsType<UIFabricDialog>(DialogController.TopDialog());
			int type = ((ResourseInfo)((ArrayList)AllStationsInfo.factProd[farm.getLibraryName()])[0]).typeID;
			dlg.ResClicked(0);
			Play.Wait(5);
			Assert.True(farm.isWorking);
			Assert.Equal(type, farm.convers_resource);
			Assert.NotNull(((RailWay)farm.railWays[0]).GetTrain());
			JsonNode st = Saved(s => (string)s["stations"]?["3"]?["convers_resource"] == type.ToString())["stations"]["3"];
			Assert.Equal(type.ToString(), (string)st["convers_resource"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void StoppingARunningContractCostsGoldAndEndsIt()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station farm = RunningFarm();
			UIForceStopGoodDialog dlg = Assert.IsType<UIForceStopGoodDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			Call(dlg, "onStopButton");
			Play.Wait(3);
			Assert.IsType<UISureStopContractDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(5);
			Assert.False(farm.isWorking);
			Assert.Equal(gold - Core.getConstant("goldStopContractColumn_12"), Core.getGold());
			Assert.False(DialogController.TopDialog() is UIForceStopGoodDialog);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void GoodsForcedToTheCitySellThereForSilverAndExperience()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station farm = RunningFarm(), city = Station(2);
			int good = farm.convers_resource;
			double gold = Core.getGold();
			Call(DialogController.TopDialog(), "onForceButton");
			Assert.Equal(gold - Core.getConstant("goldForceContractColumn_12"), Core.getGold());
			Assert.False(farm.isWorking);
			Assert.True(city.containResID(good));
			for (int i = 0; i < 200 && !(DialogController.TopDialog() is UICityDialog); i++) Play.Wait(1);
			// Once the dialog has grown to its size.
			Play.Wait(30);
			UICityDialog dlg = Assert.IsType<UICityDialog>(DialogController.TopDialog());
			long money = Core.getMoney();
			long exp = Core.GetUserCurrentExp();
			// The city's only good: a tap on its button.
			Play.Tap((UIButton)Play.Field(((ArrayList)Play.Field(dlg, "resButton"))[0], "clickButton"));
			Play.Wait(5);
			Assert.True(Core.getMoney() > money);
			Assert.True(Core.GetUserCurrentExp() > exp);
			Assert.False(city.containResID(good));
			Assert.NotNull(Core.userInfo["forex"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void ExtrasSellAllGoodsAndRestartAllContractsForGold()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station farm = RunningFarm(), city = Station(2);
			int good = farm.convers_resource;
			Call(DialogController.TopDialog(), "onForceButton");
			Play.Wait(90);
			Play.CloseDialogs();
			Assert.True(city.containResID(good));
			GameObject.Find("menuExtraBtn").GetComponent<ExtraDialogActivator>().Perform();
			Play.Wait(3);
			UIExtrasDialog extras = Assert.IsType<UIExtrasDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			long money = Core.getMoney();
			extras.SellAllBtnOnMouseClicked();
			Play.Wait(3);
			Assert.IsType<UISellAllGoodsDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(3);
			// Each of the extras costs 3 gold (the dialogs' own price).
			Assert.Equal(gold - 3, Core.getGold());
			Assert.True(Core.getMoney() > money);
			Assert.False(city.containResID(good));
			Assert.False(farm.isWorking);
			extras.RestartAllContractsBtnOnMouseClicked();
			Play.Wait(3);
			Assert.IsType<UIRestartAllContractsDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(3);
			Assert.Equal(gold - 6, Core.getGold());
			Assert.True(farm.isWorking);
			Assert.Equal(good, farm.convers_resource);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void UnlockingTheFarmsThirdGoodCostsItsGoldAndIsSaved()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station farm = Station(3);
			Build("railviews/railview-2-3");
			TapOn(farm.transform);
			UIFabricDialog dlg = Assert.IsType<UIFabricDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			dlg.UnlockResButtonClicked();
			Play.Wait(3);
			Assert.IsType<UIUnlockGoodDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(3);
			Hashtable slot = (Hashtable)((Hashtable)((Hashtable)Core.getShopInfo()["stat_upgr"])["3"])["3"];
			Assert.Equal(gold - Convert.ToInt32(slot["votes"]), Core.getGold());
			Assert.Contains(3, farm.resources_opened.ToArray());
			Assert.Same(dlg, DialogController.TopDialog());
			JsonNode st = Saved(s => s["stations"]?["3"]?["resources_opened"]?.AsArray().Count == 3)["stations"]["3"];
			Assert.Equal(3, st["resources_opened"].AsArray().Count);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	// A tap on the middle of what the city dialog lays out in the rect of that name (in the dialog's own space).
	internal static void TapCity(UICityDialog dlg, string rect)
	{
		Rect r = (Rect)Play.Field(dlg, rect);
		Vector2 p = Program.OnScreen(dlg.GetComponentInChildren<UIToolkit>(), r.center + new Vector2((float)Play.Field(dlg, "left"), (float)Play.Field(dlg, "top")));
		Play.Tap(p.x, p.y);
		Play.Wait(30);
	}

	[Fact]
	public void UpgradingTheCityDepotAndShopByTheirButtonsCostsSilverAndIsSaved()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station city = Station(2);
			TapOn(city.transform);
			Play.Wait(30);
			UICityDialog dlg = Assert.IsType<UICityDialog>(DialogController.TopDialog());
			// The prices are the next level's rows (depot "2", shop "1"); the silver comes as from sales.
			Hashtable shops = (Hashtable)Core.getShopInfo()["shops"];
			int depot = Convert.ToInt32(((Hashtable)((Hashtable)shops["2"])["2"])["cost"]), shop = Convert.ToInt32(((Hashtable)((Hashtable)shops["1"])["2"])["cost"]);
			Core.addMoney(depot + shop, -1);
			long money = Core.getMoney();
			TapCity(dlg, "StoresBtnRect");
			Assert.IsType<UIImproveDialog>(DialogController.TopDialog());
			JobsEventsTests.TapOk();
			TapCity(dlg, "ShopsBtnRect");
			Assert.IsType<UIImproveDialog>(DialogController.TopDialog());
			JobsEventsTests.TapOk();
			Assert.Equal(2, city.storeLevel);
			Assert.Equal(2, city.shopLevel);
			Assert.Equal(money - depot - shop, Core.getMoney());
			Assert.Same(dlg, DialogController.TopDialog());
			JsonNode st = Saved(s => (string)s["stations"]?["2"]?["shop_level"] == "2")["stations"]["2"];
			Assert.Equal("2", (string)st["depot_level"]);
			Assert.Equal("2", (string)st["shop_level"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void RenamingACityCostsGoldAndIsSaved()
	{
		try
		{
			Start();
			Play.EndTutorial();
			Station city = Station(2);
			TapOn(city.transform);
			UICityDialog dlg = Assert.IsType<UICityDialog>(DialogController.TopDialog());
			double gold = Core.getGold();
			dlg.StylusClicked();
			Play.Wait(3);
			UIRenameCityDialog rename = Assert.IsType<UIRenameCityDialog>(DialogController.TopDialog());
			GUI.StandInSetNextText("Riverton");
			Play.Wait(3);
			rename.OnOkBtnClicked();
			Play.Wait(3);
			Assert.Equal("Riverton", city.getName());
			Assert.Equal(gold - Core.getConstant("RENAME_CITY_COST"), Core.getGold());
			Assert.Same(dlg, DialogController.TopDialog());
			Assert.Equal("Riverton", (string)Saved(s => (string)s["stations"]?["2"]?["title"] == "Riverton")["stations"]["2"]["title"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
