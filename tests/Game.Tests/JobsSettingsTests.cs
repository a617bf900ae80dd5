using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Settings, help and outside links, the camera, push and telemetry.
public class JobsSettingsTests
{
	// Past the tutorial as its last step leaves it (TaskController.OnSwitchTutorialTasks), the welcome dialog closed.
	static void PastTutorial()
	{
		TaskController.currentTask = (int)Play.Field(typeof(TaskController), "requiredTasks") - 1;
		TaskController.OnSwitchTutorialTasks();
		while (DialogController.TopDialog() != null) DialogController.TopDialog().Deactivate();
		Play.Wait(15);
	}

	// A tap on the middle of a settings button, as the player makes it.
	static void TapOn(string name)
	{
		Rect r = GameObject.Find(name).guiTexture.GetScreenRect();
		Play.Tap(r.center.x, Screen.height - r.center.y);
		Play.Wait(15);
	}

	[Fact]
	public void SettingsPanelTurnsMusicAndSoundOffAndZoomsOut()
	{
		try
		{
			Play.Start();
			PastTutorial();
			Camera cam = Camera.main;
			float size = cam.orthographicSize;
			TapOn("a_settingsBtn_noanim");
			Play.Wait(60);
			Assert.True(SettingsBehaviour.itOpened());
			TapOn("b_music");
			TapOn("c_sound");
			Assert.Equal(0, PlayerPrefs.GetInt("MusicState", 1));
			Assert.Equal(0, PlayerPrefs.GetInt("SoundState", 1));
			Assert.True(cam.audio.mute);
			Assert.True(SoundManagerController.Instance.audio.mute);
			TapOn("g_zoom_noanim");
			Play.Wait(60);
			Assert.True(CameraController.isZoomedMin);
			Assert.Equal(2 * size, cam.orthographicSize, 2);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	// One frame of touches (screen pixels, bottom-left origin).
	static void Touches(params Touch[] t)
	{
		Input.SetTouches(t);
		Play.Wait(1);
	}

	[Fact]
	public void CameraPansByDragZoomsByPinchAndFollowsAQuestTarget()
	{
		try
		{
			Play.Start();
			PastTutorial();
			Camera cam = Camera.main;
			// A drag: the ground under the finger stays under it.
			Vector3 ground = cam.ScreenToWorldPoint(new Vector3(600, 300, 10));
			Touches(new Touch(new Vector2(600, 300), TouchPhase.Began));
			for (int x = 580; x >= 400; x -= 20) Touches(new Touch(new Vector2(x, 300), TouchPhase.Moved));
			Play.Wait(1);
			Vector3 under = cam.WorldToScreenPoint(ground);
			Assert.Equal(400, under.x, 0);
			Assert.Equal(300, under.y, 0);
			Touches(new Touch(new Vector2(400, 300), TouchPhase.Ended));
			// A pinch: fingers from 400 to 100 pixels apart double the view (the farthest zoom out).
			float size = cam.orthographicSize;
			Touches(new Touch(new Vector2(300, 400), TouchPhase.Began), new Touch(new Vector2(700, 400), TouchPhase.Began));
			Touches(new Touch(new Vector2(450, 400), TouchPhase.Moved), new Touch(new Vector2(550, 400), TouchPhase.Moved));
			Touches(new Touch(new Vector2(450, 400), TouchPhase.Ended), new Touch(new Vector2(550, 400), TouchPhase.Ended));
			Assert.Equal(2 * size, cam.orthographicSize, 3);
			// A quest's "show me": the camera goes to the station and reports that it stopped.
			bool stopped = false;
			Station st = AllStationsInfo.getStation(3);
			TaskCamera.MoveToStation(3);
			CameraController.SetCameraStoppedCallback(o => stopped = true, null);
			Play.Wait(90);
			Assert.True(stopped);
			Vector3 seen = cam.WorldToScreenPoint(st.GetCenterPosition());
			Assert.InRange(seen.x, Screen.width / 2 - 25, Screen.width / 2 + 25);
			Assert.InRange(seen.y, Screen.height / 2, Screen.height / 2 + Screen.height / 10);
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}

	[Fact]
	public void HelpUpdateRateAndMoreGames()
	{
		try
		{
			Play.Start();
			PastTutorial();
			List<string> log = new List<string>();
			Engine.LogHook = (kind, s) => { lock (log) log.Add(s); };
			// Help and the blog from the settings panel go to the device, which opens its page, and close the panel.
			TapOn("a_settingsBtn_noanim");
			Play.Wait(60);
			TapOn("d_help");
			Play.Wait(60);
			Assert.False(SettingsBehaviour.itOpened());
			TapOn("a_settingsBtn_noanim");
			Play.Wait(60);
			TapOn("k_blog_noanim");
			// The news in the extras too.
			DialogController.ShowExtrasDialog();
			Play.Wait(5);
			Play.TapLabel(Initializer.Localize("newsBtn"));
			Play.Wait(5);
			lock (log) Assert.Equal(new[] { "help", "blog", "news" }, log.FindAll(l => l.StartsWith("RailsActivity.OnGameCenter")).ConvertAll(l => l.Split(' ')[6]));
			// The update dialog's OK leads to the store.
			DialogController.ShowUpdateDialog();
			Play.Wait(5);
			UIUpdateDialog update = Assert.IsType<UIUpdateDialog>(DialogController.TopDialog());
			update.OnOkBtnClicked();
			lock (log) Assert.Single(log.FindAll(l => l.StartsWith("GeneralFacade.RedirectToMarket")));
			// The rate-the-game quest's button (TaskDialogSignals) leads there too and notes it for the quest's reward.
			GameObject.Find("TaskController").SendMessage("RedirectToMarket", TaskController.GetTask("rateTheGame"));
			Play.Wait(30);
			Assert.Equal(1, PlayerPrefs.GetInt("rateTheGame", 0));
			lock (log) Assert.Equal(2, log.FindAll(l => l.StartsWith("GeneralFacade.RedirectToMarket")).Count);
			// More games asks the offer server, which cannot be reached here: the dialog stays, with nothing in it.
			DialogController.ShowMoreGamesDialog();
			Play.Wait(90);
			UIMoreGamesDialog more = Assert.IsType<UIMoreGamesDialog>(DialogController.TopDialog());
			Assert.Null(Play.Field(more, "data"));
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Engine.LogHook = null;
			Play.Stop();
		}
	}

	// The silver noted for a statistics category in the frequent events of a list (0 when none).
	static int Noted(ArrayList events, int stat)
	{
		foreach (Hashtable e in events)
			if (Convert.ToInt32(e["e"]) == stat) return Convert.ToInt32(e["s"]);
		return 0;
	}

	[Fact]
	public void PushIdAndTelemetryOfACurrencyChangeAndTheSessionMoney()
	{
		try
		{
			Play.Start();
			PastTutorial();
			// This device has no push service: no id is set.
			Core.TrySetUrbanAirshipId(false);
			Assert.False(Core.IsUrbanAirshipIdAvaliable());
			// A bag of silver collected (category 1102): noted for the statistics, sent with the save, stored by the server
			// with the player and flushed from the device.
			int before = Noted(Statistics.FrequentEvents, 1102);
			Assert.True(Core.addMoney(250, 1102));
			Assert.Equal(before + 250, Noted(Statistics.FrequentEvents, 1102));
			Play.Wait(90);
			Assert.Equal(0, Noted(Statistics.FrequentEvents, 1102));
			Assert.Equal(0, Noted(JSON.JsonDecode(PlayerPrefs.GetString("frequentEvents")) as ArrayList ?? new ArrayList(), 1102));
			string userid = (string)((Hashtable)Core.userInfo["user"])["userid"];
			Hashtable stored = (Hashtable)JSON.JsonDecode(File.ReadAllText(Path.Combine(Play.Dir, "players", userid + ".json")));
			int sent = 0;
			foreach (Hashtable batch in ((Hashtable)stored["events"]).Values)
				sent += Noted((ArrayList)batch["frequent"], 1102);
			Assert.Equal(before + 250, sent);
			Assert.Equal(250, Profiles.GetTotalSilverIncome());
			// A new session reports the session's money to the device and starts the totals again.
			Profiles.OnStartSession();
			Assert.Equal(0, Profiles.GetTotalSilverIncome());
			Assert.Empty(Engine.Exceptions);
		}
		finally
		{
			Play.Stop();
		}
	}
}
