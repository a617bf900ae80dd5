// The host's scenes as Unity built them: pre_loader and train (the objects the code looks up, with their components and inspector values) and the prefabs the code loads by name.
using System;
using System.Reflection;
using UnityEngine;

static class Scenes
{
	// Where the map's x and z below stand in the world: there the tutorial's camera (TaskCamera.MoveTo's fixed points) shows
	// its railway 2-3, from the city to the farm, above the open toolbar.
	static readonly Vector3 origin = new Vector3(-1, 0, -3);
	// Station id on the server, library item (factory type or City), map area, x and z on the map; all in Resources/allStations too.
	static readonly object[][] stations = {
		new object[] { 0, "Agfarm", 0, -4, -2 }, new object[] { 1, "Odezhda", 0, -4, 2 }, new object[] { 2, "City", 0, 0, 0 },
		new object[] { 3, "Farm", 0, 4, 2 }, new object[] { 4, "Flowers", 0, 4, -2 }, new object[] { 5, "City", 0, 0, 5 },
		new object[] { 6, "Wagonworks", 1, 0, 9 }, new object[] { 7, "Agfarm", 1, -4, 10 }, new object[] { 8, "Farm", 1, 4, 10 },
		// The factories that the sales and quests name by id, in map area 2.
		new object[] { 10, "Farm", 2, -8, 14 }, new object[] { 14, "Wagonworks", 2, -4, 16 }, new object[] { 22, "Agfarm", 2, 0, 14 },
		new object[] { 24, "Odezhda", 2, 4, 16 }, new object[] { 25, "Flowers", 2, 8, 14 }, new object[] { 27, "Agfarm", 2, -12, 16 },
		new object[] { 31, "Farm", 2, 12, 16 } };
	static readonly int[][] rails = { new[] { 2, 3 }, new[] { 1, 2 }, new[] { 0, 2 }, new[] { 2, 4 }, new[] { 2, 5 }, new[] { 3, 5 }, new[] { 4, 5 }, new[] { 1, 5 }, new[] { 5, 6 }, new[] { 6, 7 }, new[] { 6, 8 },
		new[] { 7, 10 }, new[] { 7, 14 }, new[] { 6, 22 }, new[] { 8, 24 }, new[] { 8, 25 }, new[] { 10, 27 }, new[] { 25, 31 } };
	// The railways that cross a bridge, in the order of the catalogue's bridges (bridge id 1 first).
	static readonly int[][] bridges = { new[] { 1, 5 }, new[] { 3, 5 }, new[] { 4, 5 }, new[] { 5, 6 }, new[] { 6, 7 } };

	// Template name after "Dialog", and its class when that is not "UI" + name + "Dialog".
	static readonly string[] dialogs = {
		"Achievements", "AchievementsDeflatio", "AirshipCongratulationsResource", "AirshipReturn", "Bandits",
		"BonusCode:UIEnterBonusDialog", "Boost", "BuyAirship", "BuyBoost", "BuyCollectionItem", "BuyCollectionItemFriend", "BuyDecoration",
		"BuySellTrain", "CancelAirship", "ChestNotification", "City", "CollectionGift", "CollectionInfo", "Collections:UICollectionDialog",
		"CongratulationsAchievementCollected", "CongratulationsCollectionCollected", "CongratulationsDaily", "CongratulationsLevelUp",
		"CongratulationsNewDecotation:UICongratulationsNewDecoration", "DailyDecorationBonus", "ElriNixGoldMoney", "ElriNixSilverMoney",
		"EndGame", "ExitGame", "Extras", "Factory:UIFabricDialog", "FallenTree", "ForceArtistsSpectacle", "ForceBuildBridge", "ForceStopGood",
		"Fortune", "FortuneWheel", "FriendAdded", "FriendBusy", "GetBonusCode", "GoldMoney", "Hammers", "Help", "HelpFriends", "Highscore",
		"ImproveObject:UIImproveDialog", "Invite", "MarathonPart", "Money", "MoreGames", "NewStationConnected:UINewStationConnectDailog",
		"NewStationsOpened", "News", "Offer", "OpenRail", "PlayerInfo", "Profile", "RenameCity", "RepairAllTrains", "Restart",
		"RestartAllContracts", "RestoreAccount", "RestoreExit:UIRestoreExit", "Screenshot", "Scrooge", "SellAllGoods", "SendAirship",
		"SignHere", "SilverMoney", "SocialClicks", "SpecialContractInfo", "SpecialOffer:UICongratulationsSpecialOffer", "SureStopContract",
		"Task:UITaskDialog", "Troll", "TutorialEnded", "UnlockGood", "Update", "Ups", "Welcome", "WishList" };

	public static void Register()
	{
		Engine.RegisterScene("pre_loader", PreLoader);
		Engine.RegisterScene("train", Train);
		// The flags over trains and obstacles, with the script that takes their clicks (or runs them) after the ':'.
		foreach (string f in new[] { "StateFlag:RefuelTrainActivator", "ObstacleFlag:ObstacleFlagScript", "CargoFlag", "HatFlag", "PresentFlag", "SunFlag", "GuitarFlag", "ValentineFlag", "WhipFlag:WhipActivator", "CakeFlag:CakeActivator", "BoostSmoke:BoostSmokeScript" })
			Engine.RegisterPrefab(f.Split(':')[0], g =>
			{
				Art(g);
				if (f.Contains(":")) g.AddComponent(f.Split(':')[1]);
				// The whip and the cake stand 0.094 apart over a train (Train.SetWhipFlagEnabled, SetCakeFlagEnabled): each is smaller.
				if (f.StartsWith("WhipFlag") || f.StartsWith("CakeFlag")) g.transform.localScale = new Vector3(0.08f, 0.08f, 0.08f);
			});
		Engine.RegisterPrefab("AirshipObj", g => { Art(g); g.AddComponent<AirshipScript>(); });
		Engine.RegisterPrefab("PopUpText", g => { Label(g).AddComponent<SceneText>(); g.AddComponent<PopUpText>(); });
		Engine.RegisterPrefab("railPartBuildButton", g => { Flat(g).AddComponent<BuildButtonToRailWayConnector>().updateMat = Mat(); });
		Engine.RegisterPrefab("MusicSalute", g => { Art(g); g.AddComponent<MusicSaluteScript>(); });
		Engine.RegisterPrefab("HeartSalute", g => { Art(g); g.AddComponent<HeartSaluteScript>(); });
		Engine.RegisterPrefab("SaluteBang", g => { Art(g); g.AddComponent<SaluteScript>(); });
		Engine.RegisterPrefab("ClickableObj", g => { Art(g); g.AddComponent<ClickableObjScript>(); });
		Engine.RegisterPrefab("ClickableObjIndep", g => { Art(g); g.AddComponent<ClickableObjScript>(); });
		Engine.RegisterPrefab("clown", g => { Art(g); Clown c = g.AddComponent<Clown>(); c.mat = Mat(); c.mat1 = Mat(); c.mat2 = Mat(); c.mat3 = Mat(); c.mat4 = Mat(); });
	}

	static void PreLoader()
	{
		Obj("Core").AddComponent<Core>();
		Obj("Initializer").AddComponent<Initializer>();
		GameObject ds = Obj("DataServer");
		ds.AddComponent<DataServerCS>().serverUrl = Program.ServerUrl;
		Obj("SocialController").AddComponent<MainSocialController>();
		Obj("JavaConnector").AddComponent<JavaConnector>();
		Obj("TwitterAndroidEventListener").AddComponent<TwitterAndroidEventListener>();
		Obj("iOSConnector").AddComponent<iOSConnector>();
		Obj("Twitter").AddComponent<TwitterController>();
		Obj("startUp").AddComponent<startUp>();
		Camera pre = Obj("PreCamera").AddComponent<Camera>();
		pre.orthographic = true;
		GameObject splash = Obj("splash");
		Art(splash).sharedMaterials = new[] { Mat(), Mat() };
		splash.AddComponent<ScaleSplash>();
		Gui(Obj("podgruzca"), 0, 0, Screen.width, Screen.height);
		Gui(Obj("emptyBar"), Screen.width / 2 - 129, 60, 258, 16);
		Gui(Obj("filler"), Screen.width / 2 - 129, 60, 258, 16).gameObject.AddComponent<ProgressBarCS>();
		Gui(Obj("StepPogress"), Screen.width / 2 - 129, 80, 258, 16);
	}

	static void Train()
	{
		GameObject templates = Obj("Templates");
		templates.SetActive(false);
		GameObject background = Obj("background");
		Art(background);
		// The map, z from -8 to 18 from its origin: map area 0, then the clouds over areas 1 and 2.
		background.transform.position = origin + new Vector3(0, -0.1f, 5);
		background.transform.localScale = new Vector3(30, 1, 26);

		GameObject ui = Obj("UICamera");
		Camera uiCamera = ui.AddComponent<Camera>();
		uiCamera.orthographic = true;
		uiCamera.enabled = false;
		ui.AddComponent<UI>();
		GameObject main = Obj("MainCamera");
		main.tag = "MainCamera";
		// Turned so that the map moves with the finger as CameraController pans it (screen x, y to world x, z, camera
		// going the finger's way): the screen's right is world -x, its top world -z; the city at 0, 0 shows at 512 484.
		main.transform.position = origin + new Vector3(0, 10, -1);
		main.transform.rotation = Quaternion.Euler(90, 180, 0);
		main.AddComponent<Camera>().orthographic = true;
		main.AddComponent<GUILayer>();
		main.AddComponent<AudioSource>();
		main.AddComponent<CameraController>().Target = background;
		main.AddComponent<CameraState>();
		main.AddComponent<TaskCamera>();
		main.AddComponent<CutBound>().Target = background;

		GameObject sound = Obj("SoundManager");
		sound.AddComponent<AudioSource>();
		SoundManagerController sm = sound.AddComponent<SoundManagerController>();
		sm.AudioClips = new AudioClip[Enum.GetValues(typeof(SoundType)).Length];
		for (int i = 0; i < sm.AudioClips.Length; i++) sm.AudioClips[i] = new AudioClip();
		// The birds flying over the map (1 grey, 2 black, 3 sparrow); a bird pack clones them.
		for (int i = 1; i <= 3; i++)
		{
			GameObject b = Obj("Bird" + i);
			Flat(b).transform.position = origin + new Vector3(0, 1, 0);
			b.AddComponent<Animation2D>().countFrame = new Vector2(1, 1);
			Bird bird = b.AddComponent<Bird>();
			bird.typeBird = i;
			bird.Target = background;
			bird.mat1 = Mat();
		}
		Obj("HelpPointers").AddComponent<HelpPointers>();
		Obj("TimeQuest").AddComponent<TimeQuest>();
		Label(Obj("nullText")).AddComponent<SceneText>();
		// Icon templates, off the map and lying flat like the map's pictures: a station's state icon, and a railway's,
		// which takes the clicks for its railway.
		Flat(Obj("question")).transform.position = new Vector3(1000, 0, 0);
		Flat(Obj("noTrain")).AddComponent<TrainsPanelActivator>().transform.position = new Vector3(1000, 0, 0);
		Obj("MapDecors");
		Obj("Twitter").AddComponent<TwitterController>();
		Obj("iOSConnector").AddComponent<iOSConnector>();

		GameObject task = Obj("TaskController");
		task.AddComponent<TaskController>();
		task.AddComponent<GameInfo>();
		Dialog(Obj("PanelObjects"), "PanelObjects");
		Dialog(Obj("TaskBtnHandler"), "TaskBtnHandler");
		GameObject cp = Obj("CollectionPanel");
		cp.AddComponent<CollectionPanelBase>().UICPPrefab = Dialog(Obj("UICollectionPanel", templates), "UICollectionPanel");
		Menu(templates);
		Settings();
		Arrows();

		GameObject dialogs = Obj("uiDialogs", templates);
		foreach (string d in Scenes.dialogs)
		{
			string[] p = d.Split(':');
			Dialog(Obj("Dialog" + p[0], dialogs), p.Length > 1 ? p[1] : "UI" + p[0] + "Dialog");
		}
		dialogs.transform.Find("DialogRestoreAccount").GetComponent<UIRestoreAccountDialog>().podgruzka = Loading(templates);
		dialogs.transform.Find("DialogBonusCode").GetComponent<UIEnterBonusDialog>().textFieldStyle = new GUIStyle();
		dialogs.transform.Find("DialogProfile").GetComponent<UIProfileDialog>().textFieldStyle = new GUIStyle();
		dialogs.transform.Find("DialogRenameCity").GetComponent<UIRenameCityDialog>().textFieldStyle = new GUIStyle();
		dialogs.transform.Find("DialogCity").GetComponent<UICityDialog>().flyingLabelStyle = new GUIStyle();
		dialogs.transform.Find("DialogFortuneWheel").gameObject.AddComponent<AudioSource>();
		// UIFabricDialog draws the factory picture from its own renderer.
		Art(dialogs.transform.Find("DialogFactory").gameObject);
		Obj("DialogController").AddComponent<DialogController>().uiDialogs = dialogs;

		Obj("SceneLoader").AddComponent<SceneLoader>();
		Obj("CollectionController").AddComponent<CollectionController>();
		Dialog(Obj("ItemForChargeVisualizer"), "ItemForChargeVisualizer");
		Obj("BoostGUI").AddComponent<BoostGUIScript>();
		Obj("Marathon").AddComponent<Marathon>();
		Obj("AirshipDialogsInvoker").AddComponent<AirshipDialogsInvoker>();
		Obj("SpecificInput").AddComponent<SpecificInput>();
		Obj("TrainIcon").AddComponent<TrainIcon>();
		Obj("DecorIcon").AddComponent<DecorIcon>();
		Obj("ArrowController").AddComponent<ArrowController>();
		ObstaclesController oc = Obj("ObstaclesController").AddComponent<ObstaclesController>();
		oc.Obstacles = new[] { Obstacle(templates, "FallenTree"), Obstacle(templates, "Bandit"), Obstacle(templates, "Troll") };
		GameObject trains = Obj("Trains", templates);
		for (int i = 1; i <= 12; i++) Flat(Obj("nullTrain" + i, trains)).AddComponent<Train>();
		for (int i = 5; i <= 30; i += 5) Flat(Obj("nullWag" + i, trains)).AddComponent<Wagon>();
		Obj("TrainFactory").AddComponent<TrainFactory>().trainsPrefab = trains;
		GameObject fireworks = Obj("Fireworks", templates);
		ParticleController pc = Obj("ParticleController").AddComponent<ParticleController>();
		pc.partEmPref = new[] { Firework(fireworks, FireWorkType.smallWhite), Firework(fireworks, FireWorkType.bigBang) };
		FallingStars();
		foreach (Vector3 p in new[] { new Vector3(-2, 0.5f, -2), new Vector3(2, 0.5f, -2) })
			Obj("ClownPoint").AddComponent<ClownPoint>().transform.position = origin + p;
		// The characters of the seasonal sales, each waiting off the map until its sale; Santa and the witch fly with a sound.
		Character<Santa>("Santa", background).gameObject.AddComponent<AudioSource>();
		Character<Witch>("Witch", background).gameObject.AddComponent<AudioSource>();
		Character<Groundhog>("Groundhog", background);
		for (int i = 0; i < 4; i++)
			Character<GroundhogCloud>("GroundhogCloud" + i, background).typeCloud = i;
		Character<Snowdrift>("Snowdrift", background);
		Character<Leprechaun>("Leprechaun", background);
		Obj("ClownInvoker").AddComponent<ClownInvoker>();
		Fog();
		Map();
	}

	// The stations under AllStations (allStationsParse names them from Resources/allStations) and the rails between them.
	static void Map()
	{
		GameObject all = Obj("AllStations");
		all.AddComponent<allStationsParse>();
		// By id; the last station has the highest.
		Station[] st = new Station[(int)stations[stations.Length - 1][0] + 1];
		foreach (object[] s in stations)
		{
			GameObject g = Obj("st" + s[0], all);
			g.transform.position = origin + new Vector3((int)s[3], 0.5f, (int)s[4]);
			Flat(g);
			Station station = g.AddComponent<Station>();
			station.idOnServer = (int)s[0];
			station.isCity = (string)s[1] == "City";
			station.mapId = (int)s[2];
			station.levelAnimInfo = "{}";
			st[(int)s[0]] = station;
		}
		// The decoration places, named by their placeid (the tutorial points at place 21); their marker picture is "marker_s".
		GameObject places = Obj("DecorationPlaces");
		for (int i = 0; i < 6; i++)
		{
			GameObject g = Obj("small(Clone)_" + (19 + i), places);
			g.transform.position = origin + new Vector3(i < 3 ? -2 : 2, 0.5f, -1 + 2 * (i % 3));
			Flat(g).renderer.sharedMaterial.mainTexture.name = "marker_s";
			Decoration d = g.AddComponent<Decoration>();
			d.placeid = 19 + i;
			d.trees = new Transform[0];
		}
		GameObject view = Obj("RailView");
		// The platforms at both ends of each railway: one mesh, a quad per platform (PeronController shows them as they are built).
		Vector3[] pv = new Vector3[8 * rails.Length];
		int[] pt = new int[12 * rails.Length];
		for (int i = 0; i < 2 * rails.Length; i++)
		{
			Vector3 p = st[rails[i / 2][i % 2]].transform.position;
			for (int k = 0; k < 4; k++) pv[4 * i + k] = p + new Vector3(k == 1 || k == 2 ? 0.3f : -0.3f, 0, k >= 2 ? 0.3f : -0.3f);
			new[] { 4 * i, 4 * i + 1, 4 * i + 2, 4 * i, 4 * i + 2, 4 * i + 3 }.CopyTo(pt, 6 * i);
		}
		Mesh perons = new Mesh();
		perons.vertices = pv;
		perons.triangles = pt;
		perons.colors = new Color[pv.Length];
		GameObject pg = Obj("Perons");
		pg.AddComponent<MeshFilter>().sharedMesh = perons;
		Art(pg);
		pg.AddComponent<PeronController>();
		GameObject bridgesInit = Obj("BridgesInit");
		int n0 = 0;
		foreach (int[] r in rails)
		{
			GameObject g = Obj("railviews/railview-" + r[0] + "-" + r[1], view);
			Vector3 a = st[r[0]].transform.position, b = st[r[1]].transform.position;
			int n = Mathf.Max(2, (int)(Vector3.Distance(a, b) / 0.5f));
			RailWay rw = g.AddComponent<RailWay>();
			rw.railsPos = new Vector3[n];
			rw.railsDir = new int[n];
			Vector3[] v = new Vector3[4 * n];
			int[] tri = new int[6 * n];
			for (int i = 0; i < n; i++)
			{
				Vector3 p = a + (b - a) * ((i + 0.5f) / n);
				p.y = 0;
				rw.railsPos[i] = p;
				rw.railsDir[i] = Mathf.Abs(b.x - a.x) > Mathf.Abs(b.z - a.z) ? 1 : 2;
				v[4 * i] = p + new Vector3(-0.2f, 0, -0.2f); v[4 * i + 1] = p + new Vector3(0.2f, 0, -0.2f);
				v[4 * i + 2] = p + new Vector3(0.2f, 0, 0.2f); v[4 * i + 3] = p + new Vector3(-0.2f, 0, 0.2f);
				new[] { 4 * i, 4 * i + 1, 4 * i + 2, 4 * i, 4 * i + 2, 4 * i + 3 }.CopyTo(tri, 6 * i);
			}
			Mesh mesh = new Mesh();
			mesh.vertices = v;
			mesh.uv = new Vector2[4 * n];
			mesh.triangles = tri;
			g.AddComponent<MeshFilter>().sharedMesh = mesh;
			Art(g);
			rw.hitTestCenter = (a + b) * 0.5f;
			rw.hitTestSize = new Vector3(Mathf.Abs(b.x - a.x) + 2, 2, Mathf.Abs(b.z - a.z) + 2);
			rw.station1 = st[r[0]];
			rw.station2 = st[r[1]];
			rw.leftPeronPos = a;
			rw.rightPeronPos = b;
			rw.leftPeronMeshShift = n0++;
			rw.rightPeronMeshShift = n0++;
			int bridge = Array.FindIndex(bridges, x => x[0] == r[0] && x[1] == r[1]);
			rw.bridges = bridge < 0 ? new GameObject[0] : new[] { BridgeOn(bridgesInit, bridge + 1, rw.railsPos[n / 2], Mathf.Max(rw.station1.mapId, rw.station2.mapId)) };
		}
	}

	// A bridge over a railway's middle piece (its name, with "bridge" in it, lets a troll stand on it), hidden until it is built,
	// and beside it its build button, named by the catalogue's bridge id, with the map area that its time and price go by.
	static GameObject BridgeOn(GameObject bridgesInit, int id, Vector3 p, int mapId)
	{
		GameObject g = Obj("bridge" + id, bridgesInit);
		Flat(g).transform.position = p;
		g.renderer.enabled = false;
		GameObject button = Obj("bridgeButton" + id, bridgesInit);
		Flat(button).transform.position = p + new Vector3(1, 0.5f, 0);
		BridgeBuildButton bb = button.AddComponent<BridgeBuildButton>();
		bb.bridges = new[] { g };
		bb.mapId = mapId;
		g.AddComponent<Bridge>().buildButton = button;
		return g;
	}

	// FogOfWar with its unlock buttons and one cloud per locked map area (Fog01 covers area 1).
	static void Fog()
	{
		GameObject fog = Obj("Fog");
		GameObject gold = Obj("mapGoldUnlock", fog), silver = Obj("mapSilverUnlock", fog);
		foreach (string n in new[] { "levelTF", "friendsTF", "unlockTF" }) Label(Obj(n, gold));
		Art(Obj("unlockGold", gold));
		Art(Obj("lockIcon", gold));
		Art(Obj("goldUnlockButton", gold)).gameObject.AddComponent<UnlockMapButton>();
		Label(Obj("costTF", silver));
		Art(Obj("silverUnlockButton", silver)).gameObject.AddComponent<UnlockMapButton>();
		for (int i = 1; i <= 2; i++)
		{
			GameObject cloud = Obj("Fog0" + i, fog);
			Art(cloud);
			cloud.transform.position = origin + new Vector3(0, 0.6f, 5 + 5 * i);
			cloud.transform.localScale = new Vector3(30, 5, 1);
			Obj("marker", cloud).transform.position = origin + new Vector3(0, 1, 3 + 5 * i);
		}
		fog.AddComponent<FogOfWar>();
	}

	// The bottom menu: its bar, the eight slots and the mode and dialog buttons.
	static void Menu(GameObject templates)
	{
		GameObject menu = Obj("MenuPanel");
		Gui(menu, 0, 0, Screen.width, 45);
		float w = Screen.width / 8f;
		for (int i = 0; i < 8; i++)
			Gui(Obj("Slot" + (i + 1), menu), i * w, 0, w, 45).gameObject.AddComponent<MenuStateLunkaController>();
		string[] buttons = { "menuRailsBtn", "menuTrainsBtn", "menuDecorsBtn", "menuFriendsBtn", "menuExtraBtn", "menuRouletteBtn", "menuCollectionsBtn", "menuBoostsBtn", "menuGoHomeBtn", "menuNewsBtn", "menuTankUpBtn" };
		for (int i = 0; i < buttons.Length; i++)
		{
			GameObject b = Obj(buttons[i], menu);
			Gui(b, i < 8 ? i * w + 8 : (i - 8) * w + 8, i < 8 ? 4 : 50, w - 16, 37);
			b.AddComponent<GrowingButtonHandler>().isSignalUpwards = false;
			if (i < 6 || i == 8) b.AddComponent<MenuStateButtonHandler>();
			if (i == 4) b.AddComponent<ExtraDialogActivator>();
			if (i == 5) b.AddComponent<RouletteActivator>();
			if (i == 6) b.AddComponent<CollectionActivator>();
			if (i == 7) b.AddComponent<BoostDialogActivator>();
			if (i == 9) b.AddComponent<NewsDialogActivator>();
			if (i == 10) b.AddComponent<TankUpAllTrainsDialogActivator>();
		}
		MenuPanel mp = menu.AddComponent<MenuPanel>();
		mp.podgruzka = Loading(templates);
		mp.skin = new GUISkin();
		mp.locker1 = new Texture2D(64, 64); mp.itemBack = new Texture2D(64, 64); mp.shadowTex = new Texture2D(64, 64);
		mp.progressEmpty = new Texture2D(258, 16); mp.progressFill = new Texture2D(258, 16);
	}

	// The settings buttons in the top right corner; the first child gives the place the others fan out from.
	static void Settings()
	{
		GameObject root = Obj("SettingsBtns");
		string[] names = { "a_settingsBtn_noanim", "a_settingsBtn", "b_music", "c_sound", "d_help", "e_screenshot_noanim", "f_highscore_noanim",
			"g_zoom_noanim", "j_collection_noanim", "j_gamecenter_noanim", "k_blog_noanim", "k_wishs_noanim", "e_saveUserInfo_noanim" };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject b = Obj(names[i], root);
			bool side = i >= 5;
			// Anchored at the top right corner (negative insets), which HelpActivator's check of its inset relies on.
			Gui(b, -60 - (side ? 60 : 0), -60 - (side ? (i - 4) * 55 : 0), 50, 50).transform.position = new Vector3(1, 1, 0);
			// The settings button opens and closes the panel (Perform goes up to SettingsBehaviour); the others act themselves.
			GrowingButtonHandler h = names[i] == "b_music" || names[i] == "c_sound" || names[i] == "g_zoom_noanim" ? b.AddComponent<ToogleButtonHandler>() : b.AddComponent<GrowingButtonHandler>();
			h.isSignalUpwards = i < 2;
			if (h is ToogleButtonHandler) ((ToogleButtonHandler)h).toogledTexture = new Texture2D(50, 50);
			if (names[i] == "d_help") b.AddComponent<HelpActivator>();
			if (names[i] == "e_screenshot_noanim") b.AddComponent<ScreenshotDialogActivator>();
			if (names[i] == "f_highscore_noanim") b.AddComponent<HighscoreDialogActivator>();
			if (names[i] == "j_collection_noanim") b.AddComponent<CollectionActivator>();
			if (names[i] == "j_gamecenter_noanim") b.AddComponent<GameCenterActivator>();
			if (names[i] == "k_blog_noanim") b.AddComponent<BlogActivator>();
			if (names[i] == "k_wishs_noanim") b.AddComponent<WishsActivator>();
		}
		root.AddComponent<SettingsBehaviour>();
	}

	// The tutorial pointers: the task arrow on the menu with its captions (each with four outline copies), the map arrows.
	static void Arrows()
	{
		GameObject btn = Obj("HelpTaskBtn");
		Gui(btn, 0, -100, 68, 74);
		btn.AddComponent<HelpPointerBehaviour>();
		btn.AddComponent<TaskArrow>();
		foreach (string t in new[] { "HelpTaskBtnText", "HelpTaskBtnText_2" })
		{
			Caption(t);
			for (int i = 1; i <= 4; i++) Caption(t + "_b" + i);
		}
		GameObject rail = Obj("HelpArrowRail");
		Art(rail).enabled = false;
		rail.AddComponent<TextureArrowBehaviour>();
		GameObject group = Obj("HelpArrowGroup");
		group.AddComponent<TextureArrowBehaviour>();
		Art(Obj("HelpArrow_1", group)).enabled = false;
		Art(Obj("HelpArrow_2", group)).enabled = false;
		Gui(Obj("ObjectArrow_noanim"), 0, -100, 68, 74).gameObject.AddComponent<HelpPointerBehaviour>();
	}

	static void Caption(string name)
	{
		GameObject g = Obj(name);
		g.transform.position = new Vector3(0, 0, 1);
		g.AddComponent<GUIText>();
		g.AddComponent<HelpPointerTextBehaviour>();
	}

	// The containers Functions.fallingStars picks a free one from: coin and exp icons, their texts and seven stars.
	static void FallingStars()
	{
		GameObject all = Obj("FallingStars");
		for (int k = 0; k < 3; k++)
		{
			GameObject fs = Obj("FallingStars" + k, all);
			Art(Obj("Coins1", fs));
			Label(Obj("CoinsFlying", fs)).AddComponent<SceneText>();
			Art(Obj("Exp1", fs));
			Label(Obj("ExpFlying", fs)).AddComponent<SceneText>();
			for (int i = 1; i <= 7; i++) Art(Obj("Star" + i, fs));
			fs.AddComponent<global::FallingStars>();
		}
	}

	// A character lying on the map, with the map as its Target and a blank picture in each of its materials before it wakes.
	static T Character<T>(string name, GameObject map) where T : MouseHandler
	{
		GameObject g = Obj(name);
		g.SetActive(false);
		Flat(g).transform.position = new Vector3(1000, 0, 0);
		T c = g.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields())
			if (f.FieldType == typeof(Material)) f.SetValue(c, Mat());
		typeof(T).GetField("Target").SetValue(c, map);
		g.SetActive(true);
		return c;
	}

	// An obstacle prefab: Obstacle and its script (FallenTreeScript, BanditScript, TrollScript), in ObstacleType order.
	static GameObject Obstacle(GameObject templates, string name)
	{
		GameObject g = Obj(name, templates);
		Art(g);
		g.AddComponent<Obstacle>();
		g.AddComponent(name + "Script");
		return g;
	}

	static GameObject Firework(GameObject holder, FireWorkType type)
	{
		GameObject g = Obj("Firework" + type, holder);
		g.AddComponent("EllipsoidParticleEmitter");
		g.AddComponent<ParticleEmiterFire>().type = type;
		return g;
	}

	// The loading overlay that a scene reload keeps on screen (SceneLoader removes its clone).
	static GameObject Loading(GameObject templates)
	{
		Transform t = templates.transform.Find("podgruzca");
		return t != null ? t.gameObject : Gui(Obj("podgruzca", templates), 0, 0, Screen.width, Screen.height).gameObject;
	}

	// A UIDialog object: its class and the toolkit children (with their geometry) that UIDialog.Awake collects: the dialog
	// sheet, and for the collection dialogs one without a sheet, which they give the sheet of the collection shown.
	static GameObject Dialog(GameObject g, string type)
	{
		Toolkit(g, "uiSheet", 0);
		if (g.name.Contains("Collect"))
			Toolkit(g, string.Empty, 1);
		g.AddComponent(type);
		return g;
	}

	static void Toolkit(GameObject dialog, string sheet, int layer)
	{
		GameObject geometry = Obj(sheet + " UIGeometry", dialog);
		geometry.AddComponent<MeshFilter>();
		geometry.AddComponent<MeshRenderer>();
		geometry.transform.localPosition = new Vector3(0, 0, layer);
		UIToolkit t = Obj(sheet + " UIToolkit", dialog).AddComponent<UIToolkit>();
		t.texturePackerConfigName = sheet;
		t.layer = layer;
		t.geometry = geometry;
	}

	static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.parent = parent.transform;
		return g;
	}

	// Art stays blank: a renderer with a material on a blank texture.
	static Renderer Art(GameObject g)
	{
		Renderer r = g.AddComponent<MeshRenderer>();
		r.sharedMaterial = Mat();
		return r;
	}

	// A picture on the map: a quad in its x-y plane turned to lie on the ground, seen from the camera above.
	static GameObject Flat(GameObject g)
	{
		Art(g);
		g.transform.rotation = Quaternion.Euler(270, 0, 0);
		return g;
	}

	static Material Mat()
	{
		Material m = new Material(Shader.Find("Unlit/Transparent"));
		m.mainTexture = new Texture2D(64, 64);
		return m;
	}

	static GameObject Label(GameObject g)
	{
		g.AddComponent<TextMesh>();
		Art(g);
		return g;
	}

	// A screen element at a pixel rect (bottom-left origin).
	static GUITexture Gui(GameObject g, float x, float y, float w, float h)
	{
		g.transform.position = Vector3.zero;
		g.transform.localScale = Vector3.zero;
		GUITexture t = g.AddComponent<GUITexture>();
		t.texture = new Texture2D(Mathf.Max(1, (int)w), Mathf.Max(1, (int)h));
		t.pixelInset = new Rect(x, y, w, h);
		return t;
	}
}
