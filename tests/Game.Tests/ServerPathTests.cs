using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// A save made through DataServerCS reaches the server stand-in over loopback and a new start loads it back.
public class ServerPathTests
{
	static string Temp()
	{
		string d = Path.Combine(Path.GetTempPath(), "serverpath-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	// A start of the game: the engine, the device and the pre_loader objects that sign-in needs.
	static void Start(string persistent, int port)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Engine.PersistentDataPath = persistent;
		Engine.ResourcesPath = Path.Combine(Play.Root, "Resources");
		AndroidStandIns.Register();
		DataServerCS.Reset();
		Core.userInfo = null;
		Core.userInfoSeted = Core.shopInfoSeted = false;
		Engine.RegisterScene("pre_loader", () =>
		{
			new GameObject("JavaConnector").AddComponent<JavaConnector>();
			new GameObject("Core").AddComponent<Core>();
			new GameObject("DataServer").AddComponent<DataServerCS>().serverUrl = "http://127.0.0.1:" + port;
		});
		Engine.LoadScene("pre_loader");
	}

	// Frames until done (replies come from other threads), at most a few seconds.
	static bool Run(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < 10000)
		{
			Engine.Frame();
			Thread.Sleep(2);
		}
		return done();
	}

	static ArrayList Trains() { return (ArrayList)Core.userInfo["trains"]; }

	[Fact]
	public void ASaveReachesTheServerAndANewStartLoadsItBack()
	{
		string persistent = Temp(), state = Temp();
		int port = FreePort();
		GameServer server = GameServer.StartServer(port, Path.Combine(Play.Root, "stubs", "GameServer", "data"), state);
		try
		{
			JavaGeneralFacade.DeviceId = "device-" + Guid.NewGuid().ToString("N");
			Start(persistent, port);
			Assert.True(Run(() => Core.userInfoSeted && Core.userInfo != null));
			Assert.True(Core.isInternetConnection);
			int trains = Trains().Count;
			// As BuySellTrainDialog buys a train: a message to the DataServer object.
			GameObject.Find("DataServer").SendMessage("buyTrain", new ArrayList { 3, Train.getBrokenTime(3) });
			DataServerCS.addCollectionItem(4, 2);
			DataServerCSHelper.SaveAll();
			string file = Path.Combine(state, (string)((Hashtable)Core.userInfo["user"])["userid"] + ".json");
			Assert.True(Run(() => File.ReadAllText(file).Contains("\"type\":\"3\"")));
			PlayerPrefs.Save();

			// A new start on the same device: the id is the one kept in PlayerPrefs "UID".
			JavaGeneralFacade.DeviceId = "another-device";
			Start(persistent, port);
			Assert.Null(Core.userInfo);
			Assert.True(Run(() => Core.userInfoSeted && Core.userInfo != null));
			Assert.Equal(trains + 1, Trains().Count);
			Assert.Equal("3", ((Hashtable)Trains()[trains])["type"]);
			// UICollectionDialog reads "1".."19" as six counts.
			ArrayList row = (ArrayList)((Hashtable)Core.getRealUserInfo()["collection"])["4"];
			Assert.Equal(6, row.Count);
			Assert.Equal(1, Convert.ToInt32(row[2]));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void NoServerLeavesNoInternetConnectionWithoutAnException()
	{
		Start(Temp(), FreePort());
		Core.isInternetConnection = true;
		Assert.True(Run(() => !Core.isInternetConnection));
		Assert.Null(Core.userInfo);
		Assert.Empty(Engine.Exceptions);
	}
}
