/*
 * Shows a reward dialog after a station or city is connected. It scales coin and experience
 * rewards by a per-map tax, draws the station art, reward counts and an optional share panel, and
 * offers train-purchase buttons. setStation must run before the dialog draws or activates, because
 * drawing, sharing, Activate and the purchase handler all read the stored station. DialogPreInit
 * sets the button rectangle each frame, and DialogInit shifts it and places the cheap and best
 * train buttons. The train levels on those buttons come from scanning shop data against the user's
 * comma-separated unlock list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINewStationConnectDailog : UIDialog 
{
    protected int dlgWidth = 735; 
    protected int dlgHeight = 541;
    /// <summary>
    /// Moves the text, reward row and buttons down by 50 when no social panel is shown.
    /// DialogPreInit sets it to 0 once social buttons may show, and nothing shown sets it back.
    /// </summary>
    int socialOffset = 50;

    /// <summary>
    /// Loaded in Start and drawn at the bottom-left, with its bottom edge 12 pixels past the dialog
    /// height.
    /// </summary>
    UITexture deta4caTexture;
    string textP;
    AllStationsInfo stationsInfoScript;
    Vector3 oldscaleFon;
    Vector3 oldscale;
    /// <summary>
    /// The connected station, set by setStation. Drawing, sharing, Activate and the purchase
    /// handler all dereference it.
    /// </summary>
    Station fabric;
    Rect btnRect;
    int coinsCount;
    int expCount;
    /// <summary>
    /// Makes the connect sound play on the first active DialogInit only, once per dialog instance.
    /// </summary>
    bool soundPlayed = false;

    public GUISkin skinBigFont;
    public class ButtonElement
    {
        public Rect BtnRect;
        public GUIContent BtnContent;
    }
    /// <summary>
    /// Filled by renderStationOnGUI in DialogPreInit and animated in Update; it stays null until
    /// the first DialogPreInit.
    /// </summary>
    private StationPart[] stationParts;

    void Start()
    {
        useShareReward = false;
        keepOpenedOnTouchedOutside = true;
        LoadTextures();
        typeDialog = DialogTypes.NEW_STATION_CONNECT;
        ESDebug.Log("New Station Started");

        deta4caTexture = UILoadTexture("GUI/girl/deta4ca00");

        width = dlgWidth;
        height = dlgHeight;
        isNO = false;
        
        BasicStart();

        title = @_("newStationTitle");
        textP = @_("newStationCongrats");

        Construct();
    }

    public void setStation(Station st)
    {
        fabric = st;
        // The coefficient stays 1 on map 0; other maps read RAIL_PART_TAX_<mapId> as a percentage.
        // With a tax of 150 and base coins of 100, coins are 100*1.5+0.5 = 150.5, truncated to
        // 150.
        float coef = 1f;
        if (fabric.mapId != 0)
        {
            coef = (float)System.Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + fabric.mapId)) / 100f;
        }
        coinsCount = (int)Core.getConstant("COUNT_MONEY_FOR_CONNECT_STATION");
        expCount = (int)Core.getConstant("COUNT_EXP_FOR_CONNECT_STATION");
        // Adding 0.5 before the int cast rounds half up for non-negative values. For example, an
        // experience of 5 at a 75 tax gives 3.75+0.5 = 4.25, which becomes 4.
        coinsCount = (int)(coinsCount * coef + 0.5f);
        expCount = (int)(expCount * coef + 0.5f);
    }

    public override void Update()
    {
        animateStationOnGUI(stationParts);
        base.Update();
    }

    public void setStationLibraryName(string _stationLibraryName)
    {
    }

    override public void DialogPreInit(int wnd)
    {
        // Centres the dialog on a 1024-wide layout: (1024-735)/2 = 144 with integer division,
        // minus left, at y 10.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        if(canShowSocialButtons)
        {
            socialOffset = 0;
        }

        // The first button's y depends on socialOffset, so the socialOffset check must come before
        // it. DialogInit later moves this rectangle up.
        btnRect = new Rect(480, 360 + socialOffset, btnGold1.width * 1.5f, btnGold1.height);
        
        Vector2 fabricbgSize = new Vector2(fabricbg.width * 1.4f, fabricbg.height * 1.4f);
        // The icon background is scaled 1.4 times and centred horizontally within the dialog
        // rectangle, 20 pixels from the top.
        Rect fabricIconRect = new Rect(TopDialogRealrect.x + (TopDialogRealrect.width - fabricbgSize.x) / 2, 20, fabricbgSize.x, fabricbgSize.y);

        GUIDrawTexture(fabricIconRect, fabricbg, (int)ScaleMode.ScaleAndCrop);
        // The station model is drawn at the icon's centre, 10 pixels lower. The parts returned
        // here are animated in Update.
        stationParts = renderStationOnGUI(fabric.gameObject, new Vector2(fabricIconRect.x + fabricIconRect.width / 2, fabricIconRect.y + fabricIconRect.height / 2 + 10), -2);

        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);

        // When share rewards are on, the share panel grows 150 pixels on each side. Start sets
        // useShareReward to false, so this is 0 unless something else changes it.
        int addWidth = useShareReward ? 150 : 0;
        if (canShowSocialButtons)
        {
            if (!MainSocialController.ShouldUseVkontakte())
            {             
                // With addWidth 0 the panel spans x 285 with width 735-480 = 255.
                DrawWindowCenter(backWnd, new Rect(285 - addWidth, 430, dlgWidth - 480 + 2 * addWidth, 105), 8.0f, 8.0f, 8.0f, 8.0f, new Rect(8.0f, 8.0f, 16.0f, 16.0f), false);
                DrawWindowBorder(backWnd, new Rect(285 - addWidth, 430, dlgWidth - 480 + 2 * addWidth, 105), 8.0f, 8.0f, 8.0f, 8.0f);
            }
            else
            {
                // The three-button layout ignores addWidth and adds 40 on the left, 40 on the
                // right and a 100-wide button slot. Without share rewards: x = 285-40-50 = 195,
                // width = 255+80+100 = 435. With them: x 190, y 420, width 445, height 125.
                addWidth = 0;
                float addHeight = useShareReward ? 20 : 0;
                float btnWidth = 100;

                float leftWidth = useShareReward ? 10 : 0;

                DrawWindowCenter(backWnd, new Rect(285 - addWidth - 40 - btnWidth / 2 - leftWidth / 2, 430 - addHeight / 2, dlgWidth - 480 + 2 * addWidth + 80 + leftWidth + btnWidth, 105 + addHeight), 8.0f, 8.0f, 8.0f, 8.0f, new Rect(8.0f, 8.0f, 16.0f, 16.0f), false);
                DrawWindowBorder(backWnd, new Rect(285 - addWidth - 40 - btnWidth / 2 - leftWidth / 2, 430 - addHeight / 2, dlgWidth - 480 + 2 * addWidth + 80 + leftWidth + btnWidth, 105 + addHeight), 8.0f, 8.0f, 8.0f, 8.0f);
            }
        }

        GUIDrawTexture(new Rect(26, fabricbgSize.y, gorodPanel02.width, gorodPanel02.height), gorodPanel02);
        GUIDrawTexture(new Rect(5, dlgHeight - deta4caTexture.height + 12, deta4caTexture.width, deta4caTexture.height), deta4caTexture);

        // (541-24)/2 is 258 in integer division, so the text starts at y 238 plus socialOffset.
        // The reward row sits 120 pixels below it.
        GUILabel(new Rect(190, (dlgHeight - 24) / 2 - 20 + socialOffset, (int)440, 100), textP, labelStyle);

        Rect silverCoinsRect = new Rect(200, (dlgHeight - 24) / 2 + 100 + socialOffset, 100, 50);
        GUILabel(silverCoinsRect, "+" + coinsCount.ToString(), new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
        GUIDrawTexture(new Rect(silverCoinsRect.x + silverCoinsRect.width + 5, silverCoinsRect.y + 5, (float)coinsSilver.width, (float)coinsSilver.height), coinsSilver);

        Rect expRect = new Rect(330, (dlgHeight - 24) / 2 + 100 + socialOffset, 100, 50);
        GUILabel(expRect, "+" + expCount.ToString(), new UITextStyle(labelStyle) { alignment = TextAnchor.MiddleRight });
        GUIDrawTexture(new Rect(expRect.x + expRect.width, expRect.y + 5, (float)expStar.width, (float)expStar.height), expStar);
    }

    override public void DialogInit(int wnd)
    {
        // isActive is checked so the sound waits for Activate. soundPlayed then stops it from
        // repeating on every GUI frame.
        if (isActive && !soundPlayed)
        {
            SoundManagerController.PlaySound(SoundType.onTrains);
            soundPlayed = true;
        }
        // Train buttons and the share panel are hidden during the tutorial and in the
        // after-tutorial state.
        if (!TaskController.IsTutorial() && !TaskController.isAfterTutorialState)
        {

            // Raises the cheap-train button by half a button height plus 10. The best-train button
            // then sits btnGold1.height-2 below it. The shift is relative to the value that
            // DialogPreInit assigns each frame.
            btnRect = new Rect(btnRect.x, btnRect.y - btnGold1.height / 2 - 10, btnRect.width, btnRect.height);
            Rect goldButtonRect = new Rect(btnRect.x, btnRect.y + btnGold1.height - 2, btnRect.width, btnRect.height);

            // The cheap option is the highest unlocked, not-available train level. The best option
            // is the next available level with votes, or 1 if none exists.
            int baseTrainType = getSilverTrainType();
            int goldTrainType = getGoldTrainTypeAfter(baseTrainType);

            int baseTrainTypeObj = 0;
            baseTrainTypeObj = baseTrainType;
            int goldTrainTypeObj = 0;
            goldTrainTypeObj = goldTrainType;

            // The delegates capture these locals, so a click buys the level computed in this
            // frame.
            GUIButton(goldButtonRect, btnGold1, string.Empty, delegate { OnBuyTrainClicked(goldTrainTypeObj); });
            GUILabel(new Rect(goldButtonRect.x - 20, goldButtonRect.y, goldButtonRect.width - 20, goldButtonRect.height), @_("bestTrain"), buttonStyle);
            UITexture trainTexture = UILoadTexture("GUI/trains/parr" + Train.GetTrainIdForLevel(goldTrainTypeObj).ToString());
            // The train picture is scaled to the button height, keeping its aspect ratio, and
            // overlaps the button's right 70 pixels.
            GUIDrawTexture(new Rect(goldButtonRect.x + goldButtonRect.width - 70, goldButtonRect.y - 2, goldButtonRect.height * trainTexture.width / trainTexture.height, goldButtonRect.height), trainTexture);

            // Cities always get the cheap-train button. Plain stations skip it while the current
            // task is "setTrain", which leaves only the best-train button.
            if (fabric.isCity)
            {
                GUIButton(btnRect, btnGold1, string.Empty, delegate { OnBuyTrainClicked(baseTrainTypeObj); });
                GUILabel(new Rect(btnRect.x - 20, btnRect.y, btnRect.width - 20, btnRect.height), @_("cheapTrain"), buttonStyle);
                UITexture trainTexture2 = UILoadTexture("GUI/trains/parr" + Train.GetTrainIdForLevel(baseTrainTypeObj).ToString());
                GUIDrawTexture(new Rect(btnRect.x + btnRect.width - 70, btnRect.y - 2, goldButtonRect.height * trainTexture2.width / trainTexture2.height, btnRect.height), trainTexture2);
            }
            else
            {
                if (TaskController.GetTaskName() != "setTrain")
                {
                    GUIButton(btnRect, btnGold1, string.Empty, delegate { OnBuyTrainClicked(baseTrainTypeObj); });
                    GUILabel(new Rect(btnRect.x - 20, btnRect.y, btnRect.width - 20, btnRect.height), @_("cheapTrain"), buttonStyle);
                    UITexture trainTexture2 = UILoadTexture("GUI/trains/parr" + Train.GetTrainIdForLevel(baseTrainTypeObj).ToString());
                    GUIDrawTexture(new Rect(btnRect.x + btnRect.width - 70, btnRect.y - 2, goldButtonRect.height * trainTexture2.width / trainTexture2.height, btnRect.height), trainTexture2);
                }
            }
            if (canShowSocialButtons)
            {
                GUILabel(new Rect(365, 416, 100, 50), @_("share"));
                if (!MainSocialController.ShouldUseVkontakte())
                {
                    int addWidth = useShareReward ? 150 : 0;
                    // Share buttons offer coinsCount as their silver reward only when
                    // useShareReward is set; otherwise they offer 0.
                    AddFBButton(new Vector2(305 - addWidth, 495), useShareReward ? coinsCount : 0, 0, 0);
                    AddTWButton(new Vector2(435, 495), useShareReward ? coinsCount : 0, 0, 0);
                }
                else
                {
                    // Spreads three buttons across the wider panel: Facebook and Twitter move 50
                    // left and VK moves 50 right. With share rewards they spread 15 further, rise
                    // 18, and Facebook moves another 20 left.
                    float leftAdd = 50 + (useShareReward ? 15 : 0);
                    float rightAdd = 50 + (useShareReward ? 15 : 0);
                    float upAdd = (useShareReward ? 18 : 0);
                    AddFBButton(new Vector2(295 - leftAdd - (useShareReward ? 20 : 0), 495 - upAdd), useShareReward ? coinsCount : 0, 0, 0, true, useShareReward);
                    AddTWButton(new Vector2(425 - leftAdd, 495 - upAdd), useShareReward ? coinsCount : 0, 0, 0, true, useShareReward);
                    AddVKButton(new Vector2(455 + rightAdd, 495 - upAdd), useShareReward ? coinsCount : 0, 0, 0, true, useShareReward);
                }
            }
        }
    }

    protected override void OnShareFacebook()
    {
        // Posts a connect action with the station library name, lowercased, as a custom field;
        // otherwise it falls back to a plain feed share. The city and station variants differ only
        // in their text keys, the "city" or "station" modifier, and the caption and trailing
        // number.
        if (DataServerCS.ShouldUseActionsOnFacebook())
        {
            Dictionary<string, string> customFields = new Dictionary<string, string>();
            customFields.Add("station", fabric.getLibraryName().ToLower());
            if (fabric.isCity)
            {
                string cityModificator = "city";
                
                PostActionFacebook(cityModificator, "connect", fabric.getName(), _SocialId("fbNewCityConnected"), fabric.getName(), string.Empty,
                    customFields);
            }
            else
            {
                string cityModificator = "station";
                PostActionFacebook(cityModificator, "connect", fabric.getName(), _SocialId("fbNewStationConnected"), fabric.getName(), string.Empty,
                    customFields);
            }
        }
        else
        {
            if (fabric.isCity)
                ShareFacebook(string.Format(_Social("fbNewCityConnected"), fabric.getName()), _Social("gameName"), _Social("fbLink"), string.Empty,
                    _Social("fbIconLink"), true, _Social("fbNewCityCaption"), 2);
            else
                ShareFacebook(string.Format(_Social("fbNewStationConnected"), fabric.getName()), _Social("gameName"), _Social("fbLink"), string.Empty,
                    _Social("fbIconLink"), true, _Social("fbNewStationCaption"), 1);
        }
    }
    
    protected override void OnShareVkontakte()
    {
        if(fabric.isCity)
            ShareVkontakte(string.Format(_Social("fbNewCityConnected"), fabric.getName()), _Social("gameName"), _Social("fbLink"), string.Empty,
                _Social("fbIconLink"), _Social("fbNewCityCaption"), 2);
        else
            ShareVkontakte(string.Format(_Social("fbNewStationConnected"), fabric.getName()), _Social("gameName"), _Social("fbLink"), string.Empty,
                _Social("fbIconLink"), _Social("fbNewStationCaption"), 1);
    }

    protected override void OnShareTwitter()
    {
        if (fabric.isCity)
            ShareTwitter(string.Format(_Social("twNewCityConnected"), fabric.getName()), 2);
        else
            ShareTwitter(string.Format(_Social("twNewStationConnected"), fabric.getName()), 1);
    }

    public override void Activate()
    {
        isActive = true;
        onActivated();
        // Attempts a collection-item drop at the screen centre each time the dialog is activated.
        CollectionController.TryGetItem(fabric, new Vector2(Screen.width / 2, Screen.height/2), 25);
    }

    public override void Deactivate()
    {
        isActive = false;
        onDeactivated();
    }
        
    /// <summary>
    /// Scans levels 1 to TrainToRender and keeps the highest one whose 1-based train id is in the
    /// unlock list and whose shop entry is not marked available. For example, if only ids for
    /// levels 1 and 3 qualify, the result is 3. If none qualify, the result is 1.
    /// </summary>
    int getSilverTrainType()
    {
        int free = 1;
        ArrayList trainsArray = (ArrayList)Core.getShopInfo()["trains"];
        // The unlock list is matched by exact string, so an id counts only if it appears as a
        // whole comma-separated entry.
        ArrayList unlocksArray = new ArrayList((Core.userInfo["user"] as Hashtable)["unlocks"].ToString().Split(','));
        
        for (int i = 0; i < Train.TrainToRender; ++i)
        {
            // Shop trains are indexed from 0, so the 1-based id for the level is reduced by one
            // before indexing.
            int trainId = Train.GetTrainIdForLevel(i + 1) - 1;
            Hashtable currentTrain = ((Hashtable)trainsArray[trainId]);
            if (unlocksArray.IndexOf((trainId + 1).ToString()) != -1 && System.Convert.ToInt32(currentTrain["available"]) != 1)
                free = i + 1;
        }

        return free; 
    }

    int getGoldTrainTypeAfter(int startTrainType)
    {
        int gold = startTrainType;
        ArrayList trainsArray = (ArrayList)Core.getShopInfo()["trains"];
        ArrayList unlocksArray = new ArrayList((Core.userInfo["user"] as Hashtable)["unlocks"].ToString().Split(','));
        
        // The loop starts at i = startTrainType, so the first level tested is startTrainType+1.
        // For example, a start of 3 checks levels 4, 5 and so on.
        for (int i = gold; i < Train.TrainToRender; ++i)
        {
            int trainId = Train.GetTrainIdForLevel(i + 1) - 1;
            Hashtable currentTrain = ((Hashtable)trainsArray[trainId]);
            // Votes are cast to string before parsing, so this entry must hold a string. The first
            // level that is available with positive votes wins.
            if (System.Convert.ToInt32(currentTrain["available"]) == 1 && System.Convert.ToInt32((string)currentTrain["votes"]) > 0)
                return i + 1;
        }

        return 1;
    }

    void OnBuyTrainClicked(int newTrainId)
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        RailWay targetRailway = null;

        // There is no break, so the last railway without a train is chosen.
        for (int i = 0; i < fabric.railWays.Count; ++i)
            if (((RailWay)fabric.railWays[i]).GetTrain() == null)
                targetRailway = (RailWay)fabric.railWays[i];

        // With no free railway the dialog stays open and nothing is bought.
        if (targetRailway == null)
        {
            ESDebug.Log("Error: Free railWay not found!");
            return;
        }
        int firstTraincount = 0;
        Hashtable userInfo = Core.getUserInfo();
        ArrayList trains = (ArrayList)userInfo["trains"];
        // Counts owned trains whose type equals the clicked level and that are not placed between
        // two stations (station1 and station2 both 0).
        for (int i = 0; i < trains.Count; i++)
        {
            Hashtable item = (Hashtable)trains[i];
            if (System.Convert.ToInt32(item["station1"]) != 0 || System.Convert.ToInt32(item["station2"]) != 0 || System.Convert.ToInt32(item["type"]) != newTrainId)
            {
                continue;
            }
            firstTraincount++;        
        }
        // With no such spare train, the purchase dialog opens for the level's train id. Otherwise
        // the spare train is handed to TrainIcon for dropping onto the free railway. In both cases
        // the dialog closes.
        if (firstTraincount == 0)
        {
            DialogController.ShowBuySellTrainDialog(Train.GetTrainIdForLevel(newTrainId), fabric, targetRailway);
        }
        else
        {
            TrainIcon.Instance.Activate(newTrainId);
            TrainIcon.Instance.setRailWayForDrop(targetRailway);
            
        }
        Deactivate();
    }

    void OnGoToStationClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowFactoryDialog(fabric.idOnClient);
        Deactivate();
    }

    override public void OnOkBtnClicked()
    {
        // Only the base connect reward is credited here. The social rewards are only added to the
        // totals passed to VisualBonus, and each counts only if its button was clicked and the
        // player is still logged in to that network.
        Core.addMoney(coinsCount, StatType.BonusStationConnect);
        Core.addExp(expCount, StatType.BonusStationConnect);
        int totalExpGain = expCount;
        int totalCoinsGain = coinsCount;

        if (fbClicked && IsLoggedOnFacebook())
        {
            totalExpGain += fbExpReward;
            totalCoinsGain += fbSilverReward;
        }
        if (twClicked && IsLoggedOnTwitter())
        {
            totalExpGain += twExpReward;
            totalCoinsGain += twSilverReward;
        }
        if (vkClicked && IsLoggedOnVkontakte())
        {
            totalExpGain += vkExpReward;
            totalCoinsGain += vkSilverReward;
        }

        MenuPanel.Instance.VisualBonus(this, totalExpGain, totalCoinsGain);
        base.OnOkBtnClicked();
    }

    override public void onPushDown()
    {

    }

    override public void onPopUp()
    {

    }

}
