using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// Starts the program as the README's start command does (a new player on a fresh server and device), for the tests of the jobs.
public static class Play
{
	public static string Dir;

	// The repository's root, where the Resources and the server's data are; the program runs from there.
	public static readonly string Root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Source()), "..", ".."));

	static string Source([CallerFilePath] string path = "") { return path; }

	[ModuleInitializer]
	internal static void RunFromRoot() { Environment.CurrentDirectory = Root; }

	public static void Start() { Start(null); }

	// A new player on a new device; data: the server's data folder when a test gives it its own (else the repository's).
	public static void Start(string data)
	{
		Dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Engine.PersistentDataPath = Path.Combine(Dir, "device");
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		GameServer server = data == null ? null : GameServer.StartServer(port, data, Path.Combine(Dir, "players"));
		Load("--port", port.ToString(), "--state", Path.Combine(Dir, "players"));
		Program.Server = Program.Server ?? server;
	}

	// The game loaded again on the same device and server, as the player starts it anew.
	public static void Reload()
	{
		PlayerPrefs.Save();
		GameServer server = Program.Server;
		Load("--server", Program.ServerUrl);
		Program.Server = server;
	}

	static void Load(params string[] args)
	{
		// What other tests left in the game's statics (a new process starts without it), released as the restart dialog does.
		Core.userInfo = new System.Collections.Hashtable();
		Initializer.Reset();
		FogOfWar.Reset();
		PromoActions.ReleasePromoActions();
		// The sales' loot pictures, and the pages and buy dialogs that keep them once drawn.
		PromoActions.LootTextureName1 = PromoActions.LootTextureName2 = PromoActions.LootTextureName3 = string.Empty;
		foreach (Type t in new[] { typeof(UITaskDialog), typeof(UIBuyDecorationDialog) })
			foreach (string f in new[] { "ActionLoot", "ActionLoot_2", "ActionLoot_3" })
				t.GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		if (Field(typeof(TaskController), "tasks") != null)
			TaskController.ReleaseTaskControllerData();
		Marathon.Release();
		AirshipDialogsInvoker.timesToInvoke.Clear();
		AirshipDialogsInvoker.startMonitor = false;
		typeof(AirshipDialogsInvoker).GetField("getTimesFromDataServer", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		DataServerCS.Reset();
		MenuPanel.Reset();
		Core.Reset();
		Core.ClearMessages();
		Achievements.Release();
		DialogController.Reset();
		TimeQuest.isActive = false;
		TimeQuest.canTouchSunduk = false;
		UITaskDialog.isActive = false;
		UITaskDialog.State = 3;
		Core.ClearNews();
		// A game left in the rails mode, or with the camera on a train, leaves the mode's choice of railway and the
		// camera's train (a restarted game in one process keeps them too).
		typeof(RailWay).GetField("isRailWayChosen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		RailWay.minSqrDist = 10000000f;
		TaskCamera.followTrain = false;
		// A visit to a friend leaves the friend's mode and the player's own save aside.
		typeof(TaskController).GetField("_controllerState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		Core.hidenUserInfo = null;
		Core.userInfo = null;
		// The clowns' places stay registered until a clown wakes, which only a sale's spawn does.
		Clown.spawn = false;
		((System.Collections.IList)typeof(Clown).GetField("clownPoints", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		Program.Start(args);
		Assert.True(Program.WaitReady(120), "the train scene did not finish loading");
		Assert.True(Program.Do("wait 30"));
	}

	public static void Stop()
	{
		if (Program.Server != null) Program.Server.Stop();
		Program.Server = null;
	}

	public static void Tap(float x, float y) { Program.Do("tap " + x + " " + y); }

	// A finger moved across the screen (top-left origin) in ten steps, as a player pans the map or scrolls a list.
	public static void Drag(float x0, float y0, float x1, float y1)
	{
		Vector2 a = new Vector2(x0, Screen.height - y0), b = new Vector2(x1, Screen.height - y1);
		Input.SetTouches(new Touch(a, TouchPhase.Began));
		Wait(1);
		for (int i = 1; i <= 10; i++)
		{
			Input.SetTouches(new Touch(a + (b - a) * (i / 10f), TouchPhase.Moved, (b - a) / 10f));
			Wait(1);
		}
		Input.SetTouches(new Touch(b, TouchPhase.Ended));
		Wait(1);
	}

	// A tap on the middle of what a toolkit button shows.
	public static void Tap(UITouchableSprite button)
	{
		Vector2 p = Program.OnScreen(button.manager, button.visibleFrame.center);
		Tap(p.x, p.y);
	}

	// A tap on the button that a text of the top dialog labels: the one nearest to the text, as a player reads it; of a
	// text that stands in several rows, the row-th (a shadow a few pixels off is no row); of the buttons, those drawn
	// with picture, where it is given.
	public static void TapLabel(string text, int row = 0, UITexture picture = null)
	{
		List<Vector2> rows = new List<Vector2>();
		List<UITouchableSprite> buttons = new List<UITouchableSprite>();
		foreach (Transform child in DialogController.TopDialog().transform)
			if (child.GetComponent<UIToolkit>() != null)
				foreach (UIObject o in child.GetComponent<UIToolkit>().elements)
				{
					Vector2 p = o is UITextInstance ? Program.OnScreen(((UITextInstance)o).manager, o.frame.center) : Vector2.zero;
					if (o is UITextInstance && ((UITextInstance)o).text == text && !o.hidden && !rows.Exists(r => (r - p).sqrMagnitude <= 32))
						rows.Add(p);
					if (o is UITouchableSprite && !o.hidden && (picture == null || ((UISprite)o).uvFrame.Equals(picture.info.uvRect)))
						buttons.Add((UITouchableSprite)o);
				}
		Assert.True(rows.Count > row);
		Vector2 at = rows[row];
		buttons.Sort((a, b) => (Program.OnScreen(a.manager, a.visibleFrame.center) - at).sqrMagnitude.CompareTo((Program.OnScreen(b.manager, b.visibleFrame.center) - at).sqrMagnitude));
		Tap(buttons[0]);
	}

	public static void Wait(int frames) { Program.Do("wait " + frames); }

	// A railway built to level 1 and its stations connected, as the save loads them (SceneLoader) and the game saves them.
	public static RailWay BuildRail(int a, int b)
	{
		RailWay rw = GameObject.Find("railviews/railview-" + a + "-" + b).GetComponent<RailWay>();
		System.Collections.ArrayList levels = new System.Collections.ArrayList();
		foreach (Vector3 p in rw.railsPos) levels.Add("1");
		rw.SetPartBuilt(levels, a, b);
		rw.station1.connect(rw);
		rw.station2.connect(rw);
		DataServerCS.setRail(new System.Collections.ArrayList { a, b, levels });
		return rw;
	}

	// A private or protected field of a game object, as the tests read what a screen shows.
	public static object Field(object o, string name)
	{
		Type t = o as Type ?? o.GetType();
		for (; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
			if (f != null) return f.GetValue(o is Type ? null : o);
		}
		throw new MissingFieldException(name);
	}

	// Moves a new player past the tutorial as the game's own tutorial steps do, and closes what they opened.
	public static void EndTutorial()
	{
		for (int i = 0; i < 30 && !(DialogController.TopDialog() is UIWelcomeDialog); i++) Wait(1);
		DialogController.TopDialog().OnOkBtnClicked();
		Wait(5);
		for (int i = 0; i < 50 && TaskController.ControllerState == 0; i++) TaskController.OnSwitchTutorialTasks();
		Assert.Equal(1, TaskController.ControllerState);
		Wait(5);
		CloseDialogs();
		Assert.Equal(0, DialogController.GetDialogCount());
		// The last dialog's closing animation still takes the taps for a moment.
		Wait(30);
	}

	public static void CloseDialogs()
	{
		for (int i = 0; i < 20 && DialogController.GetDialogCount() > 0; i++) { DialogController.TopDialog().OnOkBtnClicked(); Wait(5); }
	}
}
