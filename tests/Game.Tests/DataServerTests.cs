/*
 * These tests check that user state written by DataServerCS calls, or by one private RailWay
 * method called through reflection, is read back correctly by the game code that uses it, such as
 * BoostController, FogOfWar, GameInfo, Bank and AirshipDialogsInvoker. Save builds a small save
 * and shop table and hands it to both Core and DataServerCS. Make and Set create game objects and
 * fill private fields that the tests cannot reach directly. Core, DataServerCS and the controllers
 * keep their state in statics, so every test calls Save first to start again from the same data.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// A state call of DataServerCS followed by the game code that reads it back gives the same value.
public class DataServerTests
{
	/// <summary>
	/// The save has six boost entries with all counters at "0" and a level-3 user with 1000 money,
	/// unlocks "1,21" and extnum "1". The shop has eleven train kinds, each with max_nadezn 10 and
	/// cost 100, plus the constants COLLECTION_USE_TIME 60 and BROKEN_COEF 0.
	/// DataServerCS._userInfo is given the very same Hashtable that was passed to Core.setUserInfo.
	/// </summary>
	static Hashtable Save()
	{
		ArrayList boosts = new ArrayList();
		for (int i = 0; i < 6; i++) boosts.Add(new Hashtable { { "startTime", "0" }, { "dailyStartTime", "0" }, { "usedToday", "0" }, { "count", "0" } });
		Hashtable user = new Hashtable { { "userid", "u1" }, { "name", "Tester" }, { "level", "3" }, { "experience", "0" }, { "money", "1000" },
			{ "votes", "100" }, { "unlocks", "1,21" }, { "extnum", "1" }, { "timeDifferenceForServer", "0" }, { "friends", new ArrayList() },
			{ "friendsWhoWeAlreadyGetBag", new Hashtable() }, { "boostBuyed", boosts }, { "boostUsedByCollection", "0" } };
		Hashtable save = new Hashtable { { "user", user }, { "stations", new Hashtable() }, { "rails", new Hashtable() }, { "trains", new ArrayList() },
			{ "fancy", new ArrayList() }, { "collection", new Hashtable() }, { "collectionUsedTime", new Hashtable() }, { "resavedMessages", new ArrayList() } };
		ArrayList trains = new ArrayList();
		for (int i = 0; i < 11; i++) trains.Add(new Hashtable { { "max_nadezn", "10" }, { "cost", "100" } });
		Core.shopInfo = new Hashtable { { "constants", new Hashtable { { "COLLECTION_USE_TIME", "60" }, { "BROKEN_COEF", "0" } } }, { "trains", trains } };
		Core.setUserInfo(save);
		DataServerCS._userInfo = save;
		return save;
	}

	/// <summary>
	/// The type is looked up by name in the Game assembly. Passing true lets Activator use a
	/// constructor that is not public.
	/// </summary>
	static object Make(string type) { return Activator.CreateInstance(Type.GetType(type + ", Game"), true); }
	/// <summary>
	/// Private and public instance fields are both found by name. A name that does not exist makes
	/// GetField return null, and the SetValue call on that null then throws.
	/// </summary>
	static void Set(object o, string field, object v) { o.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v); }

	[Fact]
	public void RailBuiltThroughRailWayIsInUserInfoRails()
	{
		Save();
		RailWay rw = (RailWay)Make("RailWay");
		Station s1 = (Station)Make("Station"), s2 = (Station)Make("Station");
		s1.idOnServer = 7;
		s2.idOnServer = 3;
		rw.station1 = s1;
		rw.station2 = s2;
		// This adds three rail parts with levels 1, 1 and 2, so the saved levels list should read
		// "1", "1", "2".
		foreach (int lvl in new[] { 1, 1, 2 }) { object rail = Make("Rail"); Set(rail, "lvlRailPart", lvl); rw.rails.Add(rail); }
		// saveRailWayProgress is not public, so it is invoked through reflection on this RailWay.
		typeof(RailWay).GetMethod("saveRailWayProgress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rw, null);

		// SceneLoader.initRailviews reads "id1_id2" -> {station1, station2, levels}.
		Hashtable rail37 = (Hashtable)((Hashtable)Core.userInfo["rails"])["3_7"];
		Assert.Equal(3, Convert.ToInt32(rail37["station1"]));
		Assert.Equal(7, Convert.ToInt32(rail37["station2"]));
		Assert.Equal(new ArrayList { "1", "1", "2" }, (ArrayList)rail37["levels"]);
		// The same after a trip through JSON, as a new start reads it from the server.
		Hashtable again = (Hashtable)JSON.JsonDecode(JSON.JsonEncode(Core.userInfo));
		Assert.Equal(new ArrayList { "1", "1", "2" }, (ArrayList)((Hashtable)((Hashtable)again["rails"])["3_7"])["levels"]);
	}

	[Fact]
	public void BoostsBoughtAndUsedAreReadBackByBoostController()
	{
		Save();
		BoostController.Initialize();
		// Two buys give a count of 2. Using one "Spade" takes the count to 1 and starts its timer.
		// startTime is compared with Core.getTime() divided by 1000, allowing a difference under
		// 5.
		DataServerCS.buyBoost(BoostType.spade);
		DataServerCS.buyBoost(BoostType.spade);
		BoostController.UpdateCount();
		Assert.Equal(2, BoostController.spade.count);
		DataServerCS.useBoost(new ArrayList { "Spade" });
		BoostController.UpdateCount();
		BoostController.UpdateStartTime();
		Assert.Equal(1, BoostController.spade.count);
		Assert.True(Math.Abs(BoostController.spade.startTime - Core.getTime() / 1000) < 5);
		// When "no_boost" comes ahead of "Spade" in the list, the spade's startTime is expected to
		// go back to 0.
		DataServerCS.useBoost(new ArrayList { "no_boost", "Spade" });
		BoostController.UpdateStartTime();
		Assert.Equal(0, BoostController.spade.startTime);
	}

	[Fact]
	public void TerritoriesAndUnlocksAreReadBackByTheMap()
	{
		Save();
		// The save starts at extnum "1". After buyMapExt with 3, the map is expected to count
		// territory 2 as open and territory 3 as the first locked one.
		DataServerCS.buyMapExt(new ArrayList { 3 });
		Assert.True(FogOfWar.mapIsOpened(2));
		Assert.False(FogOfWar.mapIsOpened(3));
		Assert.Equal(3, GameInfo.GetFirstLockedTerritoryId());
		// The unlock list is split on commas so the check needs "22" as a whole entry, not just as
		// part of a longer one.
		DataServerCS.unlock(22u);
		Assert.Contains("22", ((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(','));
	}

	[Fact]
	public void TrainsBoughtAndPlacedAreInUserInfoTrains()
	{
		Save();
		// This buys a train of type 4 with conditionTime 150.0, then places it between stations 1
		// and 2. Every field is read back as a string.
		DataServerCS.buyTrain(new ArrayList { 4, 150.0 });
		DataServerCS.setTrain(new ArrayList { 1, 2, 0, 0, 4 });
		Hashtable t = (Hashtable)((ArrayList)Core.userInfo["trains"])[0];
		// Train.setRailWay and SceneLoader.initTrains read these as strings.
		Assert.Equal("1", (string)t["station1"]);
		Assert.Equal("2", (string)t["station2"]);
		Assert.Equal(4, Convert.ToInt32((string)t["type"]));
		Assert.Equal(150.0, Convert.ToDouble((string)t["conditionTime"]));
		Assert.True(Convert.ToDouble((string)t["lastrepair"]) > 0);
		Assert.Equal(1, Core.getCountMaxBag());
		// The assert after this call reads t, the Hashtable fetched before the call, so setTrain
		// must change that train entry in place.
		DataServerCS.setTrain(new ArrayList { 0, 0, 2, 1, 4 });
		Assert.Equal("0", (string)t["station1"]);
		DataServerCS.deleteTrain(new ArrayList { 0, 0, 4 });
		Assert.Empty((ArrayList)Core.userInfo["trains"]);
	}

	[Fact]
	public void AirshipTimesAndAuthorisationAreReadBack()
	{
		Save();
		AirshipDialogsInvoker.timesToInvoke.Clear();
		// This is a message-like entry from user "u2" with a par table. TimesFromDataServer is
		// expected to queue exactly this entry.
		Hashtable t = new Hashtable { { "from", "u2" }, { "created", 5.0 }, { "par", new Hashtable { { "time", "1" } } } };
		DataServerCS.SetAirshipTime(t);
		AirshipDialogsInvoker.TimesFromDataServer();
		Assert.Single(AirshipDialogsInvoker.timesToInvoke);
		Assert.Equal("u2", ((Hashtable)AirshipDialogsInvoker.timesToInvoke[0])["from"]);

		// Right after authorisation, Bank is expected to give a payment discount of 200. Setting
		// the start time back to zero ends the recent authorisation.
		DataServerCS.SetAuthorizationStartTime();
		Bank.UpdatePaymentDiscount();
		Assert.Equal(200, Bank.GetPaymentDiscount());
		DataServerCS.SetAuthorizationStartTimeZero();
		Assert.False(DataServerCS.AuthorizedRecently());
	}

	[Fact]
	public void CollectionsWishesBagsAndStarsKeepTheirValues()
	{
		Save();
		// This adds items 0 to 4 to collection 4. createNewItem(4) is then expected to remove item
		// 2 from it.
		for (int i = 0; i < 5; i++) DataServerCS.addCollectionItem(4, i);
		Assert.True(DataServerCS.isCollectionItemExist(4, 2));
		DataServerCS.createNewItem(4);
		Assert.False(DataServerCS.isCollectionItemExist(4, 2));
		DataServerCS.useCollection(4);
		Assert.True(DataServerCS.isCollectionUsed(3));
		DataServerCS.addItemForChargeCollection(2);
		Assert.Equal(1, DataServerCS.getCountItemForChargeCollection(2));

		// Two wishes of the same type 20 are reduced to one by removeWishRepeat. Deleting type 20
		// then leaves the list empty.
		DataServerCS.addWish(new Hashtable { { "type", 20 } });
		DataServerCS.addWish(new Hashtable { { "type", 20 } });
		DataServerCS.removeWishRepeat();
		Assert.Single(DataServerCS.getListOfWish());
		DataServerCS.deleteWish(20);
		Assert.Empty(DataServerCS.getListOfWish());

		// Taking a bag from "u2" records countDeals "1" under that friend's id in
		// friendsWhoWeAlreadyGetBag.
		DataServerCS.getBag("u2");
		Assert.Equal(1, DataServerCS.canGetBag("u2"));
		Hashtable bags = (Hashtable)((Hashtable)Core.getRealUserInfo()["user"])["friendsWhoWeAlreadyGetBag"];
		Assert.Equal("1", ((Hashtable)bags["u2"])["countDeals"]);

		// The save has no stars, so the getter starts at 0 and adding 3 gives 3. Buying the
		// starter kit once turns CanBuyStarterKit off.
		DataServerCS.SetSheriffStarsCount(DataServerCS.GetSheriffStarsCount() + 3);
		Assert.Equal(3, DataServerCS.GetSheriffStarsCount());
		Assert.True(DataServerCS.CanBuyStarterKit());
		DataServerCS.BuyStarterKit();
		Assert.False(DataServerCS.CanBuyStarterKit());
	}
}
