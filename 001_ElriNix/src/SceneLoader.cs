/*
 * Loads the map scene from the saved user data, then turns on the menus and the cameras. Awake
 * registers the single instance and rebuilds station info. Start rebuilds the panel objects and
 * registers this component with Initializer. InitializeAsync runs the trade scaling, then the
 * rail, station and train coroutines, then endOfInitialization, then the station icon refresh,
 * with mouse input and camera movement blocked until it ends. The static flags railsInited,
 * stationsInited and trainsInited link the coroutines: each sets its own flag, and
 * endOfInitialization waits for all three. PlayerPrefs timestamps drive a clock check that counts
 * suspected cheating and can mark the user banned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoader : MonoBehaviour, IInitializable
{
    /// <summary>
    /// Set in Start: false after a user info reset, true otherwise. endOfInitialization passes it
    /// to Marathon.OnCheckMarathon.
    /// </summary>
    private bool dailyBonus;
#region singleton
    /// <summary>
    /// Assigned in Awake. The static coroutines and OnCheckCheater reach instance members through
    /// it, so Awake must run before them.
    /// </summary>
    public static SceneLoader instance;
#endregion
    /// <summary>
    /// Static, so the trade scaling in hackForBrirera runs once per app run even if this scene
    /// loads again.
    /// </summary>
    static bool hackWorked;

    /// <summary>
    /// InitializeAsync clears this flag and its two neighbours. Each init coroutine sets its own
    /// flag when it finishes.
    /// </summary>
    private static bool railsInited;
    private static bool stationsInited;
    private static bool trainsInited;
    /// <summary>
    /// Static, so the end game dialog appears at most once per app run.
    /// </summary>
    private static bool endGameDialogShowed = false;
    /// <summary>
    /// OnCheckCheater clears this flag and ItsCheater sets it, so ItsCheater acts at most once per
    /// check.
    /// </summary>
    private static bool isCheaterWinShowed = false;

    /// <summary>
    /// Awake clears it and endOfInitialization sets it, just before the GUI is enabled.
    /// </summary>
    public static bool isInited = false;

    /// <summary>
    /// Returns true. The work is done in InitializeAsync, and Initialize is empty.
    /// </summary>
    public bool IsAsync()
    {
        return true;
    }

    void Awake()
    {
        instance = this;
        isInited = false;
        // Reset comes before Init so that station data from an earlier load is not carried over.
        // The stored cheat count defaults to 0.
        AllStationsInfo.Reset();
        AllStationsInfo.Init();
        Core.amCheater = PlayerPrefs.GetInt("amCheater",0);

        if(Core.isLowPerformance)
        {
            GameObject mapDecors = GameObject.Find("MapDecors");
            if(mapDecors != null)
            {
                UnityEngine.Object.Destroy(mapDecors);
            }
        }
    }

    void Start()
    {
        FallingStars.loadAnim();
        // Registers this component with Initializer, passing the value 1000.
        Initializer.setObjectToInit(this, 1000);

        // After a user info reset the panel is rebuilt with false. Otherwise each sale task that
        // is found rebuilds it with true. The last check has an else, so the panel is rebuilt with
        // false whenever NewRedsDaySale is absent. Example: if only AprilFoolsDaySale exists,
        // Rebuild(true) runs and then Rebuild(false).
        if (Core.userInfoReset)
        {
            dailyBonus = false;
            Core.setLoadUserInfo();
            PanelObjects.Instance.Rebuild(false);
        }
        else
        {
            dailyBonus = true;

            if (Core.backHome)
            {
                Core.setLoadUserInfo();
            }

            if(TaskController.CheckTaskName("AprilFoolsDaySale"))
                PanelObjects.Instance.Rebuild(true);

            if(TaskController.CheckTaskName("NewElvisDaySale"))
                PanelObjects.Instance.Rebuild(true);

            if(TaskController.CheckTaskName("NewGrandparentsSale"))
                PanelObjects.Instance.Rebuild(true);

            if(TaskController.CheckTaskName("NewIndependentDaySale"))
                PanelObjects.Instance.Rebuild(true);
            
            if(TaskController.CheckTaskName("VictoryDaySale1"))
                PanelObjects.Instance.Rebuild(true);
            
            if(TaskController.CheckTaskName("NewFathersDaySale"))
                PanelObjects.Instance.Rebuild(true);

            if(TaskController.CheckTaskName("NewRedsDaySale"))
                PanelObjects.Instance.Rebuild(true);
            else 
                PanelObjects.Instance.Rebuild(false);
        }

        // Start enables camera movement here. InitializeAsync later turns it off with high
        // priority while loading.
        CameraController.Instance.ActivateMove();
    }

#region hack
    /// <summary>
    /// Scales trade entries in the shop info by constants divided by 100. For example, a
    /// PRICE_RES_COEF of 150 gives 1.5, so a cost of "200" becomes "300". Results are stored back
    /// as strings, and the int cast drops any fraction.
    /// </summary>
    void hackForBrirera()
    {
        if (hackWorked)
            return;

        hackWorked = true;
        float priceCoef = Convert.ToInt32(Core.getConstant("PRICE_RES_COEF")) / 100f;
        float expCoef = Convert.ToInt32(Core.getConstant("EXP_RES_COEF")) / 100f;
        float specCoef = Convert.ToInt32(Core.getConstant("SPEC_RES_COEF")) / 100f;

        Hashtable tradeInfo = (Hashtable)Core.getShopInfo()["trade"];
        ESDebug.Log("trade.Count = " + tradeInfo.Count);
        foreach (DictionaryEntry kvp in AllStationsInfo.factProd)
        {
            if (kvp.Key.ToString() != "City")
            {
                // Takes every factProd entry except City. For each of its five rows, it scans the
                // first ten ResourseInfo items: the item with pos equal to row is the product, and
                // the item with pos row+5 is its resource. Positions 0 to 9 must all be present.
                for (int row = 0; row < 5; ++row)
                {
                    int prodIndex = -1;
                    int resIndex = -1;
                    ArrayList elem = ((ArrayList)kvp.Value);
                    for (int col = 0; col < 10; ++col)
                    {
                        if (((ResourseInfo)elem[col]).pos == row)
                            prodIndex = col;

                        if (((ResourseInfo)elem[col]).pos == row + 5)
                            resIndex = col;
                    }
                    int prodID = ((ResourseInfo)elem[prodIndex]).typeID;
                    int resID = ((ResourseInfo)elem[resIndex]).typeID;

                    // The trade table is looked up with int keys one less than the type ID, so
                    // type 1 maps to key 0.
                    Hashtable prod = (Hashtable)tradeInfo[prodID - 1];
                    Hashtable res = (Hashtable)tradeInfo[resID - 1];

                    // The product cost is scaled by priceCoef and the product exp by expCoef.
                    prod["cost"] = ((int)(Convert.ToInt32(prod["cost"].ToString()) * priceCoef)).ToString();
                    prod["exp"] = ((int)(Convert.ToInt32(prod["exp"].ToString()) * expCoef)).ToString();
                    // The resource values come from the product values just written, times
                    // specCoef. Example: cost 200 at price 1.5 becomes 300, and with specCoef 0.5
                    // the resource cost becomes 150.
                    res["cost"] = ((int)(Convert.ToInt32(prod["cost"].ToString()) * specCoef)).ToString();
                    res["exp"] = ((int)(Convert.ToInt32(prod["exp"].ToString()) * specCoef)).ToString();
                }
            }
            else
            { //City
                // For City, trade keys 0 to 4 get only their cost scaled by priceCoef; exp is left
                // as it is.
                Hashtable cou = (Hashtable)tradeInfo[0];
                cou["cost"] = ((int)(Convert.ToInt32(cou["cost"].ToString()) * priceCoef)).ToString();

                Hashtable che = (Hashtable)tradeInfo[1];
                che["cost"] = ((int)(Convert.ToInt32(che["cost"].ToString()) * priceCoef)).ToString();

                Hashtable nau = (Hashtable)tradeInfo[2];
                nau["cost"] = ((int)(Convert.ToInt32(nau["cost"].ToString()) * priceCoef)).ToString();

                Hashtable nau2 = (Hashtable)tradeInfo[3];
                nau2["cost"] = ((int)(Convert.ToInt32(nau2["cost"].ToString()) * priceCoef)).ToString();

                Hashtable nau3 = (Hashtable)tradeInfo[4];
                nau3["cost"] = ((int)(Convert.ToInt32(nau3["cost"].ToString()) * priceCoef)).ToString();
            }
        }
    }
#endregion

    #region realise initialize
    public void Initialize()
    {
    }
    #endregion

    /// <summary>
    /// Each Find here expects the named object to be in the scene. Each handler's SetVisibility
    /// decides whether its button shows.
    /// </summary>
    private void enableGUITexture()
    {
        GameObject.Find("menuCollectionsBtn").GetComponent<CollectionActivator>().SetVisibility();

        GameObject.Find("menuDecorsBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();
        GameObject.Find("menuExtraBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();
        GameObject.Find("menuFriendsBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();

        GameObject.Find("menuGoHomeBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();
        GameObject.Find("menuRailsBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();
        GameObject.Find("menuRouletteBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();

        GameObject.Find("menuTrainsBtn").GetComponent<MenuStateButtonHandler>().SetVisibility();
        GameObject mp = GameObject.Find("MenuPanel");

        foreach(Transform item in mp.transform)
        {
            // Every MenuPanel child gets updateVisibility with the reset flag. DontRequireReceiver
            // skips children that have no such handler.
            item.SendMessage("updateVisibility", Core.userInfoReset, SendMessageOptions.DontRequireReceiver);
        }

        mp.GetComponent<GUITexture>().enabled = true;

        // Boosts stay off while the user info is reset.
        if(Core.userInfoReset)
            MenuPanel.Instance.SetBoostsEnabled(false);
        else
            MenuPanel.Instance.SetBoostsEnabled(true);

        GameObject.Find("a_settingsBtn_noanim").GetComponent<GUITexture>().enabled = true;
        GameObject.Find("e_screenshot_noanim").GetComponent<GUITexture>().enabled = true;
        GameObject.Find("f_highscore_noanim").GetComponent<HighscoreDialogActivator>().SetVisibility();
        GameObject.Find("g_zoom_noanim").GetComponent<GUITexture>().enabled = true;
        GameObject.Find("j_collection_noanim").GetComponent<CollectionActivator>().SetVisibility();
        GameObject.Find("j_gamecenter_noanim").GetComponent<GameCenterActivator>().SetVisibility();
        GameObject.Find("k_blog_noanim").GetComponent<BlogActivator>().SetFriend();
        GameObject.Find("k_wishs_noanim").GetComponent<WishsActivator>().SetVisibility();
    }

    /// <summary>
    /// Polls every 0.25 s until all three init flags are set. It then removes the loading objects,
    /// hides the splash and turns on both cameras.
    /// </summary>
    static IEnumerator endOfInitialization()
    {
        while (!(railsInited && stationsInited && trainsInited))
            yield return new WaitForSeconds(0.25f);

        MenuPanel.drawShadow = false;
        DataServerCS.progressBarObj = null;

        GameObject pod = GameObject.Find("podgruzca(Clone)");
        if (pod != null) UnityEngine.Object.Destroy(pod);

        GameObject filler = GameObject.Find("filler");
        if (filler != null) UnityEngine.Object.Destroy(filler);

        GameObject emptyBar = GameObject.Find("emptyBar");
        if (emptyBar != null) UnityEngine.Object.Destroy(emptyBar);

        GameObject pod2 = GameObject.Find("podgruzca");
        if (pod2 != null) UnityEngine.Object.Destroy(pod2);
		
        GameObject splash = GameObject.Find("splash");
        if (splash != null) splash.renderer.enabled = false;
		
        GameObject _uiCameraHolder = GameObject.Find("UICamera");
        _uiCameraHolder.camera.enabled = true;
		
        GameObject _mCameraHolder = GameObject.Find("MainCamera");

        _mCameraHolder.camera.enabled = true;
        _mCameraHolder.GetComponent<GUILayer>().enabled = true;

        GameObject StepPogress = GameObject.Find("StepPogress");
        if (StepPogress != null)
            UnityEngine.Object.Destroy(StepPogress);
        MenuPanel.drawProgressBar = false;

        // Unused assets are unloaded only after the loading objects have been destroyed.
        Core.unloadUnusedAssets();

        // The clock check and the marathon run only for users who are not banned. OnCheckCheater
        // may set the banned flag, and the check below reads that same flag again.
        if (!Convert.ToBoolean(((Hashtable)Core.getRealUserInfo()["user"])["banned"]))
        {
            OnCheckCheater();
            Marathon.OnCheckMarathon(instance.dailyBonus);
        }

        FriendHelper.getFriendsBusyOnAirships();
        Core.refreshUserInfoInGame();

        // Set before the GUI is enabled and before the dialogs below.
        isInited = true;

        instance.enableGUITexture();

        if (!Core.userInfoReset)
        {

            // Shows the ban dialog. The user ID drops a leading "u" before ToReadableBonusCode
            // formats it.
            if (Convert.ToBoolean(((Hashtable)Core.getRealUserInfo()["user"])["banned"]))
            {
                string uid = (string)((Hashtable)Core.userInfo["user"])["userid"];
                if (uid.StartsWith("u"))
                    uid = Functions.ToReadableBonusCode(uid.Substring(1));
                DialogController.ShowSpecialContractInfoDialog(string.Format(Initializer.Localize("youAreBannedMsg"), uid), "deta4ca02vamp", Initializer.Localize("youAreBannedTitle"));
            }
            else
            {
                // If more than 86400000 time units have passed since the last showing, the new
                // version flag is true and ControllerState is not 0, the code clears the flag and
                // stores the current time. No dialog is shown here.
                if (Core.getTime() - Convert.ToDouble(Core.getRealUserInfo()["lastShowNewVersionDialog"]) > 86400000 &&
                        Convert.ToBoolean(Core.getRealUserInfo()["newVersionAvailable"]) && TaskData.GetInt("ControllerState") != 0)
                {
                    Core.getRealUserInfo()["newVersionAvailable"] = false;
                    Core.getRealUserInfo()["lastShowNewVersionDialog"] = Core.getTime().ToString();
                }
            }
                
            ResGetterForCitys.InitAllResources();

            string uid2 = (string)((Hashtable)Core.userInfo["user"])["userid"];
            // Drops the first character of the user ID without checking that it is "u".
            JavaConnector.OnSetSupportID_IC(Functions.ToReadableBonusCode(uid2.Substring(1)));
            JavaConnector.OnSetLevel_IC(Core.getLevel());
            // Level 2 is the same threshold that ItsCheater and OnCheckElriNix use.
            if (Core.getLevel() >= 2)
            {
                JavaConnector.OnInitIC();
                OnCheckElriNix();
            }
        }

        JavaConnector.OnSetLocalizedStrings();

        // Mouse input is unblocked here, and again at the end of InitializeAsync after
        // updateStations.
        GUIMouseHandler.blocked = false;
		
        TaskController.Initialize();
        ObstaclesController.Initialize();
        instance.CheckEndGameDialog();
        MenuPanel.Instance.CheckExclamationMP();

        yield return 0;
    }

    #region async initialize
    /// <summary>
    /// Each yield return StartCoroutine waits for that coroutine to finish, so rails, stations and
    /// trains load strictly in that order. hackForBrirera runs before any of them.
    /// </summary>
    public IEnumerator InitializeAsync()
    {
        GUIMouseHandler.blocked = true;
        CameraController.Instance.DeactivateMoveHighPriority();
        railsInited = false;
        stationsInited = false;
        trainsInited = false;

        hackForBrirera();

        yield return StartCoroutine(initRailviews());
        yield return StartCoroutine(initStations());
        yield return StartCoroutine(initTrains());
        yield return StartCoroutine(endOfInitialization());
        yield return StartCoroutine(updateStations());

        GUIMouseHandler.blocked = false;
        CameraController.Instance.ActivateMoveHighPriority();
        yield return 0;
    }
    #endregion

    void CheckEndGameDialog()
    {
        // The level is computed from experience points. The dialog appears only when that level
        // equals LAST_LEVEL exactly, and only once.
        LevelUpInfo info = Core.getLevelOnExp(Core.getExp());
        int level = info.level;
        int lastLevel = (int)Core.getConstant("LAST_LEVEL");
        if (level == lastLevel && !endGameDialogShowed)
        {
            DialogController.ShowEndGameDialog(info);
            endGameDialogShowed = true;
        }
    }

    public void ItsCheater()
    {
        // Does nothing below level 2, or if it already ran since the last OnCheckCheater.
        if (Core.getLevel() < 2 || isCheaterWinShowed)
            return;

        // The count is saved to PlayerPrefs. On the third count (amCheater >= 3) the user info is
        // marked banned with the string "true".
        Core.amCheater++;
        PlayerPrefs.SetInt("amCheater",Core.amCheater);
        Marathon.Release();
        Marathon.OnBonusCanceled();
        Marathon.UpdateLastVisitTime();
        isCheaterWinShowed = true;

        if(Core.amCheater >= 3)
            ((Hashtable)Core.getRealUserInfo()["user"])["banned"] = "true";


        // Shows the cheater dialog, or the ban dialog if banned is now true.
        if(!Convert.ToBoolean(((Hashtable)Core.getRealUserInfo()["user"])["banned"]))
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("youAreCheaterMsg"), "deta4ca02vamp", Initializer.Localize("youAreCheaterTitle"));
        }
        else
        {
            string uid = (string)((Hashtable)Core.userInfo["user"])["userid"];
            if (uid.StartsWith("u"))
                uid = Functions.ToReadableBonusCode(uid.Substring(1));
            DialogController.ShowSpecialContractInfoDialog(string.Format(Initializer.Localize("youAreBannedMsg"),uid), "deta4ca02vamp", Initializer.Localize("youAreBannedTitle"));
        }
        // Every fabric station gets its convers_start reset to 0, its state saved and its icons
        // refreshed.
        for(int i = 0; i < AllStationsInfo.fabrics.Count; ++i)
        {
            Station st = (Station)AllStationsInfo.fabrics[i];
            st.convers_start = 0;
            st.saveStationState();
            st.updateIcons();
        }
    }

    /// <summary>
    /// Keeps the last three timestamps, in seconds, in lasttime1 to lasttime3 and shifts them on
    /// each call. If the clock is more than two days behind lasttime3, the user is banned at once.
    /// If it is between one and two days behind, ItsCheater runs. Example: lasttime3 1,000,000 and
    /// now 900,000 gives 900,000 &lt; 913,600 but not &lt; 827,200, so ItsCheater runs. A stored 0
    /// never triggers either branch.
    /// </summary>
    public static void OnCheckCheater()
    {
        isCheaterWinShowed = false;
        int preaprev = PlayerPrefs.GetInt("lasttime2", 0);
        int prevtime = PlayerPrefs.GetInt("lasttime3", 0);
        if ((Core.getTime() / 1000) < prevtime - 2 * 24 * 3600)
        {
            ((Hashtable)Core.getRealUserInfo()["user"])["banned"] = "true";
        }
        else if ((Core.getTime() / 1000) < prevtime - 24 * 3600)
        {
            instance.ItsCheater();
        }

        PlayerPrefs.SetInt("lasttime1", preaprev);
        PlayerPrefs.SetInt("lasttime2", prevtime);
        PlayerPrefs.SetInt("lasttime3", (int)(Core.getTime() / 1000));
    }

    public static void OnCheckElriNix()
    {
        // Shows the ElriNix info only once, because the PlayerPrefs flag is set right after the
        // dialog.
        if (DataServerCS.useElriNix && PlayerPrefs.GetInt("isElriNixInfoShow", 0) == 0 && Core.getLevel() >= 2)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("elriNixInfoText"), "deta4ca03", Initializer.Localize("elriNixInfoTitle"),false, false,false,null,false,true, true);
            PlayerPrefs.SetInt("isElriNixInfoShow", 1);
        }
    }

    /// <summary>
    /// Handles each train whose station pair is not zero: it finds the railview named after the
    /// pair and places the train there.
    /// </summary>
    public static IEnumerator initTrains()
    {
        ESDebug.Log(" initTrains ");
        if (Core.userInfo == null)
            yield return false;

        ArrayList trains = (ArrayList)Core.userInfo["trains"];

        for (int i = 0; i < trains.Count; ++i)
        {
            Hashtable train = (Hashtable)trains[i];
            if (Convert.ToInt32((string)train["station1"]) != 0 || Convert.ToInt32((string)train["station2"]) != 0)
            {
                String nameRailWay = "railviews/railview-" + (string)train["station1"] + "-" + (string)train["station2"];
                GameObject railWayObj = GameObject.Find(nameRailWay);
                if (railWayObj != null)
                {
                    RailWay railWay = railWayObj.GetComponent<RailWay>();

                    // A missing conv_time is taken from the end station that is not a city. If
                    // both ends are cities, the current time is used.
                    if (!train.Contains("conv_time"))
                    {
                        Station st = railWay.station1;
                        if (st.isCity)
                            st = railWay.station2;

                        if (st.isCity)
                            train["conv_time"] = Core.getTime();
                        else
                            train["conv_time"] = st.conv_time;
                    }

                    double conv_time = Convert.ToDouble(train["conv_time"].ToString());
                    if (railWay.GetTrain() == null)
                    {
                        railWay.SetTrain(Convert.ToInt32((string)train["type"]), conv_time);
                    }
                    else
                    {
                        Train railwayTrain = railWay.GetTrain();
                        // If the saved type is higher than the train already on the railway,
                        // DataServerCS.setTrain gets two zeros, both station server IDs and the
                        // old type. The new train then replaces it. Otherwise the entry's stations
                        // are set to "0".
                        if (railwayTrain.getTrainType() < Convert.ToInt32((string)train["type"]))
                        {
                            Debug.Log("New Code start");
                            ArrayList parameters = new ArrayList() { (int)0, (int)0, railwayTrain.railWay.station1.idOnServer, railwayTrain.railWay.station2.idOnServer, railwayTrain.getTrainType() };
                            DataServerCS.setTrain(parameters);

                            if (!Core.userInfoReset)
                                MenuPanel.Instance.updateTrainCount();
                            railWay.SetTrain(Convert.ToInt32((string)train["type"]), conv_time);
                        }
                        else
                        {
                            train["station1"] = "0";
                            train["station2"] = "0";
                        }
                    }
                }
                else
                {
                    ESDebug.Log("Error not found :  " + nameRailWay);
                }
            }
            // Each of the three init coroutines adds 33 split across its items, for about 99 in
            // total.
            MenuPanel.setFillerPart(33.0f / (float)trains.Count);

            // Yields a frame at i = 0, 4, 8 and so on.
            if(i % 4 == 0)
                yield return null;
        }

        trainsInited = true;
    }
    
    public static IEnumerator initRailviews()
    {
        ESDebug.Log(" initRailviews ");
        if (Core.userInfo == null)
            yield return false;

        int a = 0;

        Hashtable rails = (Hashtable)Core.userInfo["rails"];
        foreach (DictionaryEntry elem in rails)
        {
            ++a;
            String nameRailWay = elem.Key.ToString();
            // A key such as "3_7" becomes the object name "railviews/railview-3-7".
            nameRailWay = nameRailWay.Replace("_", "-");
            GameObject railWayObj = GameObject.Find("railviews/railview-" + nameRailWay);
            if (railWayObj != null)
            {
                railWayObj.GetComponent<RailWay>().SetPartBuilt((ArrayList)((Hashtable)elem.Value)["levels"], Convert.ToInt32(((Hashtable)elem.Value)["station1"]), Convert.ToInt32(((Hashtable)elem.Value)["station2"]));
            }
            else
            {
                ESDebug.Log("Error not found :  railviews/railview-" + nameRailWay);
            }
            MenuPanel.setFillerPart(33.0f / (float)rails.Count);

            if(a % 2 == 0)
                yield return null;
        }

        railsInited = true;
        // Waits one frame after the flag is set. FixNewIntersectRailways is skipped after a reset
        // or when returning home.
        yield return null;
        if (!Core.userInfoReset && !Core.backHome)
        {
            FixNewIntersectRailways();
        }
    }

    /// <summary>
    /// Fixes two fixed railviews under RailView. For 17-20 it walks rails from the end backward,
    /// and for 29-30 from the start. While a rail and its intersecting counterpart share a
    /// direction but differ in level, the level is copied over and the intersecting railway is
    /// rebuilt. The walk stops at the first direction mismatch or equal level. Example: directions
    /// match with levels 2 and 1, so the counterpart becomes 2; the next pair is equal, so it
    /// stops.
    /// </summary>
    private static void FixNewIntersectRailways()
    {
        GameObject rv = GameObject.Find("RailView");
        foreach (Transform child in rv.transform)
        {
            if (child.name == "railviews/railview-17-20")
            {
                RailWay firstRW = child.GetComponent<RailWay>();
                RailWay intersect = firstRW.intersectRailWay;
                for (int i = 0; i < firstRW.rails.Count; ++i)
                {
                    if (((Rail)firstRW.rails[firstRW.rails.Count - 1 - i]).dir == ((Rail)intersect.rails[intersect.rails.Count - 1 - i]).dir)
                    {
                        if (((Rail)firstRW.rails[firstRW.rails.Count - 1 - i]).lvlRailPart == ((Rail)firstRW.intersectRailWay.rails[firstRW.intersectRailWay.rails.Count - 1 - i]).lvlRailPart)
                        {
                            break;
                        }
                        else
                        {
                            ESDebug.Log("build = " + (intersect.rails.Count - 1 - i));
                            ESDebug.Log("base level = " + ((Rail)firstRW.rails[firstRW.rails.Count - 1 - i]).lvlRailPart);
                            ESDebug.Log("intersect level = " + ((Rail)intersect.rails[intersect.rails.Count - 1 - i]).lvlRailPart);
                            ((Rail)intersect.rails[intersect.rails.Count - 1 - i]).lvlRailPart = ((Rail)firstRW.rails[firstRW.rails.Count - 1 - i]).lvlRailPart;
                            child.GetComponent<RailWay>().intersectRailWay.build();
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (child.name == "railviews/railview-29-30")
            {
                RailWay rw = child.GetComponent<RailWay>();
                for (int i = 0; i < rw.rails.Count; ++i)
                {
                    if (((Rail)rw.rails[i]).dir == ((Rail)rw.intersectRailWay.rails[i]).dir)
                    {
                        if (((Rail)rw.rails[i]).lvlRailPart == ((Rail)rw.intersectRailWay.rails[i]).lvlRailPart)
                        {
                            break;
                        }
                        else
                        {
                            ((Rail)rw.intersectRailWay.rails[i]).lvlRailPart = ((Rail)rw.rails[i]).lvlRailPart;
                            child.GetComponent<RailWay>().intersectRailWay.build();
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }

    public static IEnumerator initStations()
    {
        ESDebug.Log(" initStations ");
        if (Core.userInfo == null)
            yield return false;

        int a = 0;

        Hashtable stations = (Hashtable)Core.userInfo["stations"];
        foreach (DictionaryEntry elem in stations)
        {
            ++a;
            // Each station entry goes to connectStations, with a yield after every fourth entry.
            AllStationsInfo.connectStations((Hashtable)elem.Value);
            MenuPanel.setFillerPart(33.0f / (float)stations.Count);

            if(a % 4 == 0)
                yield return null;
        }

        stationsInited = true;
    }

    /// <summary>
    /// Runs after endOfInitialization. It refreshes the icons of every city, yielding after every
    /// fourth.
    /// </summary>
    public static IEnumerator updateStations()
    {
        ESDebug.Log(" updateStations ");
        if (Core.userInfo == null)
            yield return false;
        int a = 0;
        foreach (Station st in AllStationsInfo.citys)
        {
            ++a;
            st.updateIcons();
            if(a % 4 == 0)
                yield return null;
        }
    }
}
