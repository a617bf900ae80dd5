/*
 * Shows one train's buy, unlock or sell offer and carries out the chosen deal when OK is pressed.
 * One of buyTrainId, unlockTrainId, sellTrainId or sellTrainFromRailway must run first. Each one
 * sets idTrain and the mode flags, loads the train picture and calls GetInfo, which reads the shop
 * table and fixes costTrain and isGold. setStation, setRailWay and setResId give optional context
 * that the OK handler uses when it places a bought train on a railway. DialogInit draws from that
 * shared state. OnOkBtnClicked charges or credits the player, reports to the server and closes the
 * dialog.
 */
using UnityEngine;
using System.Collections; 

public class UIBuySellTrainDialog : UIDialog
{
    private int dlgWidth = 513;
    private int dlgHeight = 320;
    
    UITexture  comfortStar;
    UITexture  comfortHalfStar;

    public UITexture TrainsPic; public Vector2 TrainsPicCoords;
	public UITexture PanelPic; public Vector2 PanelPicCoords;

    string mTrainName;	
	string mPowerValue;


    int idTrain;
	public string PowerValue;
    UITexture  railsPanel;
	/// <summary>
	/// A value of -1 means no resource: OnOkBtnClicked then skips the resource click. A value of
	/// -10 skips the whole station follow-up after a train is placed.
	/// </summary>
	int idRes  = -1;
	
	/// <summary>
	/// isBuying and isUnlocking together pick the mode, and sellTrainId clears both. buyTrainId and
	/// unlockTrainId each set only their own flag.
	/// </summary>
	bool isBuying=false;
    bool isUnlocking=false;
	
	RailWay railWay;
	Station station;
	
	/// <summary>
	/// costTrain is the price that OK charges or credits. isGold picks gold or money for both the
	/// price icon and the Core call.
	/// </summary>
	int  costTrain;
    bool isGold = true;
	
    UITexture coinsPic;

    public UIBuySellTrainDialog()
    {
    }

    public void buyTrainId(int _idTrain)
    {
        title = DialogBase._("buyTrain");
        idTrain = _idTrain;
        isBuying = true;
        TrainsPic = UILoadTexture("GUI/trains/parr" + idTrain);
        GetInfo();
    }
	
    public void unlockTrainId(int _idTrain)
    {
        title = DialogBase._("unlockTrain");
        idTrain = _idTrain;
        isUnlocking= true ;
        TrainsPic = UILoadTexture("GUI/trains/parr" + idTrain);
        GetInfo();
    }

    /// <summary>
    /// Keeps the railway whose train OK sells; the sell title and price come from the train's
    /// type.
    /// </summary>
    public void sellTrainFromRailway(RailWay _railWay)
    {
        railWay = _railWay;
        sellTrainId(_railWay.GetTrain().getTrainType());
    }

    public void sellTrainId(int _idTrain)
    {
        title = DialogBase._("sellTrain");
        idTrain = _idTrain;
        isBuying = false;
        isUnlocking = false;
        TrainsPic = UILoadTexture("GUI/trains/parr" + idTrain);
        GetInfo();
    }
	
	public void setStation( Station _station ) {
		station = _station;
	}
    public void setResId(int _idRes)
    {
        idRes = _idRes;
    }
    public void setRailWay(RailWay _railWay)
    {
        railWay = _railWay;
    }

    void Start()
    {  
	    LoadTextures();
		
        railsPanel = UILoadTexture("GUI/panels/railsPanel");
        comfortStar = UILoadTexture("GUI/progressBars/star");
        comfortHalfStar = UILoadTexture("GUI/progressBars/halfStar");

        PanelPic = UILoadTexture("GUI/panels/emptyPanel");

        coinsPic = UILoadTexture("GUI/task/ActionFoolsDay/hood");
		
        width = dlgWidth;
        height = dlgHeight;
        typeDialog = 3;

        base.BasicStart();
		Construct();
    }
	
    /// <summary>
    /// Draws one full star for every two levels, side by side and stepping by firstStarRect.width,
    /// plus a half star for an odd remainder. Each star is scaled so its height matches
    /// firstStarRect.height. Level 1 is special-cased to one full star. Level 5 gives two full
    /// stars and a half, because the loop runs at 5 and 3 and leaves 1. Level 10 gives five full
    /// stars.
    /// </summary>
    void DrawStars(Rect firstStarRect, int level)
    {
        float srcScale = firstStarRect.height / comfortStar.height;
        Rect currentRect = firstStarRect;

        if (level == 1)
        {
            GUIDrawTexture (new Rect (currentRect.x, 
                                              currentRect.y,
                                              comfortStar.width * srcScale, 
                                              comfortStar.height * srcScale), 
			                                comfortStar);

            return;
        }

        // The cap keeps the row to at most five stars.
        if (level > 10)
        {
            level = 10;
        }

        for (; level > 1; level -= 2)
        {
            GUIDrawTexture(new Rect (
                                     currentRect.x, 
                                     currentRect.y,
                                     comfortStar.width * srcScale, 
                                     comfortStar.height * srcScale), 
			                         comfortStar);
            currentRect.x += firstStarRect.width;
        }
        // An odd level leaves 1 here and gets a half star, while an even level leaves 0 and gets
        // none. A level of 0 draws nothing at all.
        if (level != 0)
        {
            GUIDrawTexture (new Rect (
                                      currentRect.x, 
                                      currentRect.y,
                                      comfortStar.width * srcScale, 
                                      comfortStar.height * srcScale), 
                                      comfortHalfStar);
        }
    }


    /// <summary>
    /// Reads the train's row from the shop info. The list is indexed from 1 by train id, so id 3
    /// uses index 2. Every field is stored as a string and converted.
    /// </summary>
    void GetInfo()
    {
        ArrayList train = (ArrayList)Core.getShopInfo()["trains"];
        Hashtable _trainInfo = (Hashtable)train[idTrain - 1];

        mTrainName = DialogBase._("train" + idTrain + "Title");
        mPowerValue = (string)_trainInfo["power"];

        if (isUnlocking)
        {
            isGold = true;

            int levelForUnlock = System.Convert.ToInt32((string)_trainInfo["level"]);
            int friendsForUnlock = System.Convert.ToInt32((string)_trainInfo["friends"]);

            // When the player meets both the level and the friends requirement, unlocking costs
            // money: cost times TRAINS_UNLOCK_COEF, truncated. A cost of 1000 with a coefficient
            // of 0.5 gives 500. Otherwise it costs the gold price in "unlock".
            if(Core.getLevel() >= levelForUnlock && Core.getFriendsCount() >= friendsForUnlock)
            {
                isGold = false;
                costTrain = (int)(System.Convert.ToInt32((string)_trainInfo["cost"])*Core.getConstant("TRAINS_UNLOCK_COEF"));
            }
            else
            {
                costTrain = System.Convert.ToInt32((string)_trainInfo["unlock"]);
            }

        }
        else
        {
            isGold = true;

            // Buying and selling use the gold "votes" price. A votes price of 0 falls back to the
            // money price in "cost".
            costTrain = System.Convert.ToInt32((string)_trainInfo["votes"]);

            if(costTrain==0)
            {
                isGold = false;
                costTrain = System.Convert.ToInt32((string)_trainInfo["cost"]);
            }

        }
    }

    public override void DialogPreInit(int wnd)
    {
        // Centers the frame in a 1024-wide layout: (1024 - 513) / 2 is 255 with integer division,
        // and the result is then shifted by left.
        TopDialogRealrect = new Rect ((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect (TrainsPicCoords.x - 38, TrainsPicCoords.y - 35, 460, 217), 8f, 8f, 8f, 8f, new Rect (8f, 8f, 16f, 16f), false);
        DrawWindowBorder(backWnd, new Rect (TrainsPicCoords.x - 38, TrainsPicCoords.y - 35, 460, 217), 8f, 8f, 8f, 8f);

        GUIDrawTexture(new Rect (PanelPicCoords.x - rect.xMin - 15, 
                           PanelPicCoords.y - rect.yMin,
                           PanelPic.width,
                           PanelPic.height), 
                           PanelPic);

        GUIDrawTexture(new Rect (PanelPicCoords.x - rect.xMin - 10, 
                           PanelPicCoords.y - rect.yMin - 5,
                           railsPanel.width, 
                           railsPanel.height), 
                           railsPanel);

	  	Vector2 truckPoint;
        // The train picture is centered on the middle of the panel, moved 15 left to match the
        // panel's own -15 offset.
        truckPoint.x = PanelPicCoords.x - rect.xMin + PanelPic.width / 2f - 15;
        truckPoint.y = PanelPicCoords.y - rect.yMin + PanelPic.height / 2f;

		GUIDrawTexture(new Rect (truckPoint.x - (TrainsPic.width / 2f), 
		                   truckPoint.y - (TrainsPic.height / 2f), 
		                  TrainsPic.width, 
		                  TrainsPic.height), 
		                  TrainsPic);
						 
        UITextStyle powerStyle = new UITextStyle(textStyle);
        powerStyle.alignment = TextAnchor.MiddleRight;

        UITextStyle valueStyle = new UITextStyle(textStyle);
        valueStyle.alignment = TextAnchor.MiddleCenter;

        UITextStyle priceStyle = new UITextStyle(titleStyle);
        priceStyle.alignment = TextAnchor.MiddleRight;

        UITextStyle levelStyle = new UITextStyle(textStyle);
        levelStyle.alignment = TextAnchor.MiddleLeft;

        Rect tanLabel = new Rect (265, 60, 220, 100);
        GUILabel(tanLabel, mTrainName, titleStyle);
        int last = 0;
        int clu = 147, coltan = 372;
        // Train 12 gets its own layout: a bonus line, the power row lower down and no condition
        // stars. The price row below then moves down 15.
        if (idTrain == 12)
        {
            Rect tanLabel1 = new Rect(clu + 123, 120, 220, 100);
            GUILabel(tanLabel1, DialogBase._("ArgusTrainBonus"), valueStyle);

            Rect transLabel = new Rect(clu, 170, 220, 100);
            GUILabel(transLabel, DialogBase._("PowerValue"), powerStyle);

            Rect transValue = new Rect(coltan, 170, 220, 100);
            GUILabel(transValue, mPowerValue, levelStyle);
        }
        else
        {
            Rect transLabel = new Rect(clu, 140, 220, 100);
            GUILabel(transLabel, DialogBase._("PowerValue"), powerStyle);

            Rect transLabel2 = new Rect(clu, 110, 220, 100);
            GUILabel(transLabel2, DialogBase._("ConditionValue"), powerStyle);


            Rect starRect = new Rect(coltan - 3, 145, 25, 25);
            // The star count comes from the train id itself, so train 5 shows two and a half
            // stars.
            DrawStars(starRect, idTrain);

            Rect powerRect = new Rect(coltan, 140, 220, 100);
            GUILabel(powerRect, mPowerValue, levelStyle);
        }
        last = 0; if (idTrain == 12) last += 15;

        Rect priceLabelRect = new Rect (coltan - 102, 215 + last, 150, 50);
        // Only the displayed gold figure is scaled by Core.deflatio; costTrain stays as GetInfo
        // read it. Train 11 always shows 50.
        string priceText = isGold ? ((int)(costTrain * Core.deflatio)).ToString() : costTrain.ToString();
        if (idTrain == 11) 
            priceText = "50";
        GUILabel(priceLabelRect, priceText,  priceStyle);

        
        // The icon rect takes coinsSilver's size whichever icon is drawn.
        Rect priceImgRect = new Rect (coltan + 58, 220 + last, coinsSilver.width, coinsSilver.height);
                                           
        if (isGold)
            GUIDrawTexture(priceImgRect, coinsGold);
        else
            GUIDrawTexture(priceImgRect, coinsSilver);
	}

    public override void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        // idsArr starts as the train id and its broken time for buyTrain. Later branches clear it
        // and refill it for other server calls.
        ArrayList idsArr = new ArrayList();
        idsArr.Add(idTrain);
        idsArr.Add(Train.getBrokenTime(idTrain));

        // Unlocking is checked first, then buying. Selling needs railWay; with no railway set and
        // neither flag on, OK does nothing and the dialog stays open.
        if (isUnlocking)
        {
            if (isGold)
            {
                // A negative amount charges the player. When the Core call returns false the
                // method returns, so nothing is unlocked and the dialog stays open.
                if(Core.addGold(-costTrain, 200+idTrain))
                {
                    DataServerCS.unlock((uint)idTrain);
                    CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 40f);
                }
                else
                    return;
            }
            else
            {
                     if(Core.addMoney(-costTrain, 200+idTrain))
                     {
                        DataServerCS.unlock((uint)idTrain);
                        CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 40f);
                    }
                    else
                        return;
            }

            
            TaskSignalReceiver.OnTrainUnlocked(idTrain);

            Deactivate();


            MenuPanel.Instance.checkUnlockedTrains();
        }
        else
            if (isBuying)
            {
                // Train 11 skips the charge and goes straight to being recorded as bought.
                if (idTrain != 11)
                {
                    if (isGold)
                    {
                        if (Core.addGold(-costTrain, 250 + idTrain))
                        {
                            MenuPanel.Instance.StarAnimTrainBuy(costTrain, idTrain);
                            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 75f);
                        }
                        else
                            return;
                    }
                    else
                    {
                        if (Core.addMoney(-costTrain, 250 + idTrain))
                            CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 4f);
                        else
                            return;
                    }
                }

                    TaskSignalReceiver.OnTrainBought(idTrain);

                    DataServerCS.buyTrain(idsArr);

                    Deactivate();

                // With both a railway and a station set, the new train is put on that railway at
                // once. Otherwise the menu selects the train's level instead.
                if (railWay != null && station != null)
                {

                    // setTrain receives the two station server ids, two zeros and the train id.
                    idsArr.Clear();
                    idsArr.Add(railWay.station1.idOnServer);
                    idsArr.Add(railWay.station2.idOnServer);
                    idsArr.Add(0);
                    idsArr.Add(0);
                    idsArr.Add(idTrain);
                    DataServerCS.setTrain(idsArr);

                    railWay.SetTrain(idTrain);

                    SoundManagerController.PlaySound(SoundType.onTrains);
                    TaskSignalReceiver.OnTrainDropped(railWay.station1.idOnServer, railWay.station2.idOnServer, railWay.name);
                    if (idRes != -10)
                    {
                        if (!station.isCity)
                        {
                            DialogController.ShowFactoryDialog(station.idOnClient);
                        }

                        if (idRes != -1)
                        {
                            station.setClickedOnRes(idRes);

                            UIFabricDialog frDialog = DialogController.GetDialogByType<UIFabricDialog>();
                            if (frDialog != null)
                                frDialog.Deactivate();
                        }

                        // The current train is set in every case except station 4 with resource 0
                        // while the runSpecialContract task check passes.
                        if (station.idOnServer != 4 || idRes != 0 || !TaskController.CheckTaskName("runSpecialContract") )
                        {

                            GameInfo.SetCurrentTrain(railWay.GetTrain());

                        }


                    }
                }
                else
                {
                    int trainLevel = Train.GetTrainLevelForId(idTrain);
                    MenuPanel.Instance.SelectTrain(trainLevel);
                }

                MenuPanel.Instance.updateTrainCount();
            }
            else if (railWay != null)
            {
                // Selling pays the price shown and takes the train off its railway.
                if (isGold)
                    Core.addGold(costTrain, 250 + idTrain);
                else
                    Core.addMoney(costTrain, 250 + idTrain);

                // deleteTrain receives the two station server ids and the train id. The local
                // railway is cleared afterwards.
                idsArr.Clear();
                idsArr.Add(railWay.station1.idOnServer);
                idsArr.Add(railWay.station2.idOnServer);
                idsArr.Add(idTrain);
                DataServerCS.deleteTrain(idsArr);

                railWay.DeleteTrain();
                Deactivate();
                MenuPanel.Instance.updateTrainCount();
            }
    }

    public override void OnNoBtnClicked()
    {
        // While TaskController.ControllerState is 0 the No button is ignored and the dialog stays
        // open.
        if (TaskController.ControllerState == 0)
        {
            return;
        }
        base.OnNoBtnClicked();
    }
}
