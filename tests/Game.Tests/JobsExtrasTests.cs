using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Treasurer, fortune teller, train repair, whip and cake, obstacles.
public class JobsExtrasTests
{
	// Closes the welcome dialog and steps the tutorial to its end as its quests do (TaskController state 1, saved).
	static object Call(object o, string name, params object[] args)
	{
		return o.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
	}

	// The player's save as the server keeps it, after the game has sent its changes.
	static Hashtable Saved()
	{
		DataServerCS.DoSaveState();
		Play.Wait(15);
		string[] f = Directory.GetFiles(Path.Combine(Play.Dir, "players"), "u*.json");
		return (Hashtable)((Hashtable)JSON.JsonDecode(File.ReadAllText(f[0])))["save"];
	}

	static Station City() { return GameObject.Find("st2").GetComponent<Station>(); }

	// The city's dialog opened by a tap on the city, then a tap on the button it lays out in that rect.
	static void TapCity(string rect)
	{
		JobsMapTests.TapWorld(City().transform.position);
		Play.Wait(30);
		JobsGoodsTests.TapCity(Assert.IsType<UICityDialog>(DialogController.TopDialog()), rect);
	}

	static int Const(string name) { return Convert.ToInt32(Core.getConstant(name)); }

	// Railway a-b built and a train of type 1 on it, as the save loads them (SceneLoader) and the game saves them.
	static RailWay RailWithTrain(int a, int b)
	{
		RailWay rw = Play.BuildRail(a, b);
		rw.SetTrain(1);
		DataServerCS.setTrain(new ArrayList { a, b, 0, 0, 1 });
		Play.Wait(5);
		Play.CloseDialogs();
		return rw;
	}

	[Fact]
	public void HiringATreasurerPaysGoldAndSavesTheCity()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			double gold = Core.getGold();
			TapCity("shopkeeperButtonRect");
			UIScroogeDialog d = Assert.IsType<UIScroogeDialog>(DialogController.TopDialog());
			Call(d, "buyClick");
			Play.Wait(5);
			Assert.Equal(gold - Const("SCROOGE_COST"), Core.getGold());
			Assert.True(City().treasurer > 0);
			Hashtable st = (Hashtable)((Hashtable)Saved()["stations"])["2"];
			Assert.Equal(City().treasurer, Convert.ToDouble(st["scrooge"]));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void FortuneTellerPaysGoldAndRaisesTheCity()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			double gold = Core.getGold();
			TapCity("fortunetellerButtonRect");
			Assert.IsType<UIFortuneDialog>(DialogController.TopDialog());
			JobsEventsTests.TapOk();
			Assert.Equal(gold - Const("FUTURE_COST"), Core.getGold());
			Assert.Equal(2, City().airship_level);
			Assert.Equal("2", ((Hashtable)((Hashtable)Saved()["stations"])["2"])["airship_level"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void TapOnABrokenTrainsFlagRepairsIt()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			TaskController.canBreakTrains = 1;
			Train t = RailWithTrain(2, 3).GetTrain();
			t.unRepair();
			Play.Wait(5);
			long exp = Core.getExp();
			JobsMapTests.TapWorld(((GameObject)Play.Field(t, "stateFlag")).transform.position);
			Play.Wait(5);
			Assert.False(t.isBroken);
			Assert.Equal(exp + 10, Core.getExp());
			Hashtable saved = (Hashtable)((ArrayList)Saved()["trains"])[0];
			Assert.Equal("2", saved["station1"]);
			Assert.True(Convert.ToInt64(saved["lastrepair"]) > 0);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void PayingTheLoggerClearsAFallenTree()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			RailWay rw = RailWithTrain(2, 3);
			Assert.Same(rw, ObstaclesController.CreateObstacleOnRandomRailWay(ObstacleType.fallenTree));
			Assert.Single((ArrayList)Saved()["obstacles"]);
			JobsMapTests.TapWorld(rw.obstacle.GetComponent<Obstacle>().ObstacleIcon.transform.position);
			Play.Wait(5);
			UIFallenTreeDialog d = Assert.IsType<UIFallenTreeDialog>(DialogController.TopDialog());
			double money = Core.getMoney();
			int cost = (int)Play.Field(d, "costSilver");
			Call(d, "onSilverButton");
			Play.Wait(5);
			Assert.Equal(money - cost, Core.getMoney());
			Assert.False(rw.withObstacle);
			Assert.True(rw.obstacle == null);
			Assert.Empty((ArrayList)Saved()["obstacles"]);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	// A troll on the railway, its flag tapped: its dialog.
	static UITrollDialog Troll(RailWay rw)
	{
		Assert.Same(rw, ObstaclesController.CreateObstacleOnRandomRailWay(ObstacleType.troll));
		JobsMapTests.TapWorld(rw.obstacle.GetComponent<Obstacle>().ObstacleIcon.transform.position);
		Play.Wait(5);
		return Assert.IsType<UITrollDialog>(DialogController.TopDialog());
	}

	[Fact]
	public void TrollsOnBridgesAreFedForTheirSilverOrGoldAndStayForTheirBonus()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			// Railway 4-5 crosses bridge 3, whose name lets a troll stand on it.
			RailWay rw = RailWithTrain(4, 5);
			UITrollDialog d = Troll(rw);
			Vector3 bridge = rw.bridges[0].transform.position, troll = rw.obstacle.transform.position;
			Assert.InRange(new Vector2(troll.x - bridge.x, troll.z - bridge.z).magnitude, 0, 0.5f);
			long money = Core.getMoney();
			Play.TapLabel(DialogBase._("TrollFeed") + " " + d.getSilverCostLabel());
			Play.Wait(5);
			Assert.Null(DialogController.TopDialog());
			Assert.Equal(money - d.getCostSilver(), Core.getMoney());
			Assert.True(rw.obstacle.GetComponent<TrollScript>().silverBonus);
			Assert.Single((ArrayList)Saved()["obstacles"]);
			// Another on railway 3-5 (bridge 2), the map pushed up to show it: with too little gold the prompt opens; then fed
			// for its gold.
			rw = RailWithTrain(3, 5);
			Play.Drag(512, 500, 512, 300);
			d = Troll(rw);
			double gold = Core.getGold();
			Core.addGold(d.getCostGold() - 1 - gold);
			Play.TapLabel(DialogBase._("TrollFeed") + "   " + d.getGoldCostLabel());
			Play.Wait(5);
			Assert.IsType<UIUpsDialog>(DialogController.TopDialog()).OnOkBtnClicked();
			Play.Wait(5);
			Assert.Same(d, DialogController.TopDialog());
			Assert.Equal(d.getCostGold() - 1, Core.getGold());
			Core.addGold(gold - Core.getGold());
			Play.TapLabel(DialogBase._("TrollFeed") + "   " + d.getGoldCostLabel());
			Play.Wait(5);
			Assert.Null(DialogController.TopDialog());
			Assert.Equal(gold - d.getCostGold(), Core.getGold());
			Assert.True(rw.obstacle.GetComponent<TrollScript>().goldBonus);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void OnBossDayTheWhipAndTheCakeOverATrainBoostItForTheirLootAndExperience()
	{
		try
		{
			Play.Start();
			Play.EndTutorial();
			Train train = RailWithTrain(0, 2).GetTrain();
			JobsEventsTests.StartSale("BossDaySale", 6);
			Play.CloseDialogs();
			// The whip (for a whip, loot1) is offered again 5 minutes after its last use, the cake (loot2) whenever the train
			// is not boosted.
			foreach (string flag in new[] { "whipFlag", "cakeFlag" })
			{
				string loot = flag == "whipFlag" ? "loot1" : "loot2";
				JobsEventsTests.Fly(() => !train.boostTrain && Play.Field(train, flag) != null && JobsEventsTests.OnScreen(train.gameObject));
				long exp = Core.getExp();
				int left = Core.getAdditionalLoot(loot);
				Assert.True(left > 0);
				JobsEventsTests.TapUntil((GameObject)Play.Field(train, flag), () => Core.getAdditionalLoot(loot) == left - 1);
				Assert.True(train.boostTrain);
				Assert.True(Core.getExp() > exp);
			}
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
