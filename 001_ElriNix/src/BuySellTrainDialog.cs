/*
 * A Unity dialog that shows one train's name, condition time, power, comfort stars and price, and
 * on OK buys, unlocks or sells that train. A caller picks the mode with buyTrainId, unlockTrainId
 * or sellTrainId/sellTrainFromRailway. Each of these sets the title and idTrain, loads the train
 * picture and calls GetInfo, which reads the train's shop entry and sets costTrain and isGold. A
 * bought train is placed on a railway only when setRailWay (or sellTrainFromRailway) and
 * setStation were called first. DialogPreInit and DialogInit redraw the frame and content on every
 * GUI pass. OnOkBtnClicked charges or pays the player, sends messages to the "DataServer" object,
 * updates MenuPanel and closes the dialog.
 */
using UnityEngine;
using System.Collections;

public class BuySellTrainDialog : Dialog
{
    /////////////////////////////////////////////////////////////////////
    //ui
    //width and height of the main window
    private int dlgWidth = 513;
    private int dlgHeight = 320;
	
    /// <summary>
    /// Loaded in Awake; DrawStars scales both textures to the height of the rect it is given.
    /// </summary>
    Texture comfortStar;
    Texture comfortHalfStar;

    public Texture TrainsPic = null;
    public Vector2 TrainsPicCoords;

    public Texture PanelPic = null; // for static train content frame
    public Vector2 PanelPicCoords;

    private string mTrainName;
    private string mPowerValue;
    private string conditionTime;

	/// <summary>
	/// The train id is 1-based. GetInfo and OnOkBtnClicked read shop entry idTrain - 1, so train 1
	/// uses the first entry. It also builds the picture path and is the star level passed to
	/// DrawStars.
	/// </summary>
	private int idTrain;

    public GUISkin skinBigFont;

	public string PowerValue = "";

    /// //////////////////////////////////////////////////////////////////
	
	//id of res to be removed
	private int idRes = -1;
    //rail containing train to be sold
    private RailWay railWay = null;
    private Texture railsPanel  = null;
	/// <summary>
	/// OnOkBtnClicked tests isUnlocking first, then isBuying. It sells only when both are false and
	/// railWay is set.
	/// </summary>
	private bool isBuying;
    private bool isUnlocking;
    /// <summary>
    /// True means costTrain is in gold, shown with the gold icon and charged through Core.addGold.
    /// False means money, with the silver icon and Core.addMoney.
    /// </summary>
    private bool isGold = true;
    private Station station = null;
    private int costTrain;
	
	public 	BuySellTrainDialog() {}
        
    /// <summary>
    /// Buy mode. GetInfo prices the train from "votes" in gold, or from "cost" in money when votes
    /// is 0.
    /// </summary>
    public void buyTrainId(int _idTrain)
    {
        title = _("buyTrain");
        idTrain = _idTrain;
        isBuying = true;

        TrainsPic = Core.loadTexture("GUI/trains/parr" +idTrain);

        GetInfo();
    }

    /// <summary>
    /// Unlock mode. GetInfo picks a gold or a money price from the player's level and friend count.
    /// </summary>
    public void unlockTrainId(int _idTrain)
    {
        title = _("unlockTrain");
        idTrain = _idTrain;
        isUnlocking = true;

        TrainsPic = Core.loadTexture("GUI/trains/parr" +idTrain);

        GetInfo();
    }
    
	/// <summary>
	/// Keeps the railway so the sell branch of OnOkBtnClicked can remove its train. The train type
	/// comes from the train currently on that railway.
	/// </summary>
	public void sellTrainFromRailway(RailWay _railWay)
    {
		railWay = _railWay;	
		sellTrainId(_railWay.GetTrain().getTrainType());
	}
	
	/// <summary>
	/// Sell mode. The shown price comes from the same votes/cost rule as buying, and OK pays it
	/// out.
	/// </summary>
	public void sellTrainId(int _idTrain)
    {
        title = _("sellTrain"); // "Sell train";
        idTrain = _idTrain;
		isBuying = false;
        isUnlocking = false;

        TrainsPic = Core.loadTexture("GUI/trains/parr" +idTrain);

		//laod data
		GetInfo();
    }

	public void setStation (Station _station)
	{
		station = _station;
	}
	
	public void setResId (int _idRes)
	{
		idRes = _idRes;
	}
	
	public void setRailWay (RailWay _railWay)
	{
		railWay = _railWay;
	}
	
	/// <summary>
	/// Loads the base, panel and star textures, then sets the size and dialog type before
	/// BasicStart runs.
	/// </summary>
	void Awake()
	{
        LoadTextures();
        
        railsPanel = Core.loadTexture("GUI/panels/railsPanel");

        comfortStar = Core.loadTexture("GUI/progressBars/star");
        comfortHalfStar = Core.loadTexture("GUI/progressBars/halfStar");

		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 3;		//buy train
		BasicStart();
	}

    /// <summary>
    /// The level counts half stars. Stars are drawn left to right, each step moving by the rect
    /// width and each star scaled to the rect height. Level 1 is a special case that draws one full
    /// star. Otherwise every 2 levels give a full star and an odd remainder gives a half star. For
    /// example, level 5 gives 3 → 1 after two full stars, then a half star. Level 4 gives two full
    /// stars, and level 0 draws nothing.
    /// </summary>
    private void DrawStars(Rect firstStarRect, int level)
    {
        float ratio = firstStarRect.height / comfortStar.height;

        Rect starRect = firstStarRect;
        if (level == 1)
        {
            GUI.DrawTexture(new Rect(starRect.x, starRect.y, comfortStar.width * ratio, comfortStar.height * ratio), comfortStar);
            return;
        }

        for (; 1 < level; level -= 2)
        {
            GUI.DrawTexture(new Rect(starRect.x, starRect.y, comfortStar.width * ratio, comfortStar.height * ratio), comfortStar);
            starRect.x += firstStarRect.width;
        }

        if (0 != level)
        {
            GUI.DrawTexture(new Rect(starRect.x, starRect.y, comfortStar.width * ratio, comfortStar.height * ratio), comfortHalfStar);
        }
    }
	
	/// <summary>
	/// Every shop value is stored as a string and parsed to int here. An id beyond the trains list,
	/// or a missing key, makes the indexing or parsing throw.
	/// </summary>
	void GetInfo()
	{
		ArrayList trainsParam = (ArrayList)Core.getShopInfo()["trains"];
		Hashtable trainInfo = (Hashtable)trainsParam[idTrain - 1];

		mTrainName = _("train" + idTrain + "Title");
        // The "max_nadezn" value is converted by Initializer.ToReadableTime into the condition
        // text shown under ConditionValue.
        conditionTime = Initializer.ToReadableTime(int.Parse((string)trainInfo["max_nadezn"]));
		mPowerValue = (string)trainInfo["power"];

        if (isUnlocking)
        {
            isGold = true;
            // The train costs "unlock" in gold if the player is below the train's level or has
            // fewer friends than it requires. Otherwise it costs "cost" in money times
            // TRAINS_UNLOCK_COEF.
            int trainLevel = System.Convert.ToInt32((string)trainInfo["level"]);
            int friendsCount = System.Convert.ToInt32((string)trainInfo["friends"]);

            // Check conditions.
            if ((Core.getLevel() < trainLevel) || (Core.getFriendsCount() < friendsCount))
            {
                // Buy for gold.
                costTrain = System.Convert.ToInt32((string)trainInfo["unlock"]);
            }
            else
            {
                // Unlock for money (but extendedptice coef).
                isGold = false;
                // The (int) cast truncates a fractional product. For example, cost 333 with a
                // coefficient of 1.5 gives 499.5, which becomes 499.
                costTrain = (int)(System.Convert.ToInt32((string)trainInfo["cost"]) * Core.getConstant("TRAINS_UNLOCK_COEF"));
            }
            return;
        }

        isGold = true;
        costTrain = System.Convert.ToInt32((string)trainInfo["votes"]);

        // A zero gold price means the train is sold for money. For example, votes "0" and cost
        // "500" give 500 in money.
        if (costTrain == 0)
        {
            isGold = false;
            costTrain = System.Convert.ToInt32((string)trainInfo["cost"]);
        }
	}
	
    /// <summary>
    /// draw dialog window
    /// </summary>
    /// <param name="wnd"></param>
    public override void DialogPreInit (int wnd)
	{
        // Centers the frame in a 1024-unit-wide layout. (1024 - 513) / 2 is 255 by integer
        // division, then left is subtracted.
        TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth - 2, dlgHeight + 8);

        //background
        DrawWindowCenter(TopDialogRealrect);
        
        DrawWindowBorder(TopDialogRealrect);
		
	}
	
    /// <summary>
    /// draw dialog content
    /// </summary>
    /// <param name="wnd"></param>
    public override void DialogInit (int wnd)
	{
        DrawWindowCenter(backWnd, new Rect(TrainsPicCoords.x - 38, TrainsPicCoords.y - 35, 460, 217),
                8, 8, 8, 8, new Rect(8, 8, 16, 16));

        DrawWindowBorder(backWnd, new Rect(TrainsPicCoords.x - 38, TrainsPicCoords.y - 35, 460, 217),
                8, 8, 8, 8);

		// Panel positions are offset by the origin of rect, so the public coords can be set in the
		// same space as rect.
		GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 15, PanelPicCoords.y - rect.yMin, PanelPic.width, PanelPic.height), PanelPic);                
        GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin - 10, PanelPicCoords.y - rect.yMin - 5, railsPanel.width, railsPanel.height), railsPanel);

		Vector2 vPanelCenter;
        // This is the panel's center. The train picture is drawn at center minus half its own
        // size, so it sits centered on the panel.
        vPanelCenter.x = PanelPicCoords.x - rect.xMin + PanelPic.width/2f;
        vPanelCenter.y = PanelPicCoords.y - rect.yMin + PanelPic.height/2f;
		GUI.DrawTexture(new Rect(vPanelCenter.x - TrainsPic.width/2f,vPanelCenter.y - TrainsPic.height/2f,TrainsPic.width,TrainsPic.height), TrainsPic);
		
		// GUIStyle is a reference type, so this edits the skin's shared label style. Later
		// GUI.Label calls with no style argument also pick up these font, alignment and color
		// changes. That is why alignment is reset to MiddleCenter at the end.
		GUIStyle fontStyle = GUI.skin.label;
		fontStyle.font = skinBigFont.font;
		
		fontStyle.alignment = TextAnchor.MiddleCenter;
		fontStyle.normal.textColor = highlightColor;
		
		Rect cf = new Rect(265, 60, 220, 100);
		GUI.Label(cf, mTrainName, fontStyle);
		
		fontStyle.font = skin.font;
		fontStyle.alignment = TextAnchor.MiddleRight;
		Rect cb = new Rect(138, 140, 220, 100);
		GUI.Label (cb, _("PowerValue"));
		Rect cb2 = new Rect(138, 110, 220, 100);
		GUI.Label (cb2, _("ConditionValue"));

        fontStyle.alignment = TextAnchor.MiddleLeft;
		fontStyle.normal.textColor = highlightColor;
		
		Rect gh = new Rect(360, 148, 25, 25);
        // The train id is the star level. For example, train 3 shows one full star and one half
        // star.
        DrawStars(gh, idTrain);
		
		Rect cd = new Rect(363, 140, 220, 100);
		GUI.Label (cd, mPowerValue);

		fontStyle.alignment = TextAnchor.MiddleRight;
		fontStyle.normal.textColor = highlightColor;
		
		fontStyle.font = skinBigFont.font;
		Rect ce = new Rect(270, 215, 150, 50);
		GUI.Label (ce, costTrain.ToString());
		
		fontStyle.font = skin.font;
		// The icon rect takes its size from the silver coin texture whichever icon is drawn.
		Rect cg = new Rect(430, 220, coinsSilver.width, coinsSilver.height);

        if (isGold)
        {
            GUI.DrawTexture(cg, coinsGold);
        }
        else
        {
            GUI.DrawTexture(cg, coinsSilver);
        }

		fontStyle.alignment = TextAnchor.MiddleCenter;
    }
    
    /// <summary>
    /// delete or buy train in railway
    /// </summary>
    public override void OnOkBtnClicked()
    {
		SoundManagerController.PlaySound(SoundType.onClick);

		ArrayList trainsParam = (ArrayList)Core.getShopInfo()["trains"];
		Hashtable trainInfo = (Hashtable)trainsParam[idTrain - 1];
		
		GameObject serverObj = GameObject.Find("DataServer");

		ArrayList trainDataToServer2 = new ArrayList();
		
		// Payload order is train id, then Train.getBrokenTime for that id.
		trainDataToServer2.Add(idTrain);
		// Both the buy message and the unlock branch use this payload; the setTrain and deleteTrain
		// messages later clear and reuse the same list.
		trainDataToServer2.Add(Train.getBrokenTime(idTrain));
		
        if (isUnlocking)
        {
            if (isGold)
            {
                // If the charge fails, the method returns before Deactivate. The dialog stays open
                // and no server message is sent.
                if (!Core.addGold(-costTrain, true))
                {
				    return;
			    }

                //DataServer.cs
                serverObj.SendMessage("unlock", (uint)idTrain);

                // Add flying silver after unlock.
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 40);
            }
            else
            {
                if (!Core.addMoney(-costTrain, true))
                {
                    return;
                }
                //DataServer.cs
                serverObj.SendMessage("unlock", (uint)idTrain);
                // Add flying silver after unlock.
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 40);
            }
            // Runs only after a successful unlock charge in either currency.
            MenuPanel.Instance.checkUnlockedTrains();
        }
        else if (isBuying)
        {
            if (isGold)
            {
                if (!Core.addGold(-costTrain, true))
                {
                    return;
                }

                // Only the gold path plays the star purchase animation. The item amount passed to
                // CollectionController is 75 for gold and 4 for money.
                MenuPanel.Instance.StarAnimTrainBuy(costTrain, idTrain);
                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 75);
            }
            else
            {
                if (!Core.addMoney(-costTrain, true))
                {
                    return;
                }

                CollectionController.TryGetItem(this, new Vector2(Screen.width / 2, Screen.height / 2), 4);
            }

            // Task signal for OnTrainBought
            TaskSignalReceiver.OnTrainBought(idTrain);
            
            //DataServer.cs
			serverObj.SendMessage("buyTrain", trainDataToServer2);
			
			// Without both a railway and a station, the bought train is only selected in the menu
			// panel.
			if (railWay != null && station != null)
			{
				//DataServer.cs
				trainDataToServer2.Clear();
				
				// The setTrain payload is station1 server id, station2 server id, two zeros, then
				// the train id.
				trainDataToServer2.Add(railWay.station1.idOnServer);
				trainDataToServer2.Add(railWay.station2.idOnServer);
				trainDataToServer2.Add(0);
				trainDataToServer2.Add(0);
				trainDataToServer2.Add(idTrain);
				serverObj.SendMessage("setTrain", trainDataToServer2);
				
				railWay.SetTrain(idTrain);
				
                SoundManagerController.PlaySound(SoundType.onTrains);

                // Task signal for On Train drop.
                TaskSignalReceiver.OnTrainDropped(railWay.station1.idOnServer, railWay.station2.idOnServer, railWay.name);
				
				//update building menu
				if (idRes != -1)
				{	
					station.setClickedOnRes(idRes);
					// Unity names an instantiated prefab with a "(Clone)" suffix.
					// DontRequireReceiver keeps SendMessage from logging an error if nothing
					// handles Deactivate.
					GameObject dialog = GameObject.Find("DialogFactory(Clone)");
					if (dialog != null)
					{
						dialog.SendMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
					}
				}

                // Called after railWay.SetTrain, so GetTrain returns the newly placed train.
                GameInfo.SetCurrentTrain(railWay.GetTrain());
			}
            else
            {
                MenuPanel.Instance.SelectTrain(idTrain);
            }
            MenuPanel.Instance.updateTrainCount();
        }
        else if (railWay != null)
        {
            // Selling pays the price shown and takes the train off its railway.
            if (isGold)
            {
                // The return values of the credit calls are not checked, so the train is deleted
                // either way.
                Core.addGold(costTrain, true);
            }
            else
            {
                Core.addMoney(costTrain, true);
            }

            //DataServer.cs
            trainDataToServer2.Clear();
            // The deleteTrain payload is station1 server id, station2 server id, then the train
            // id.
            trainDataToServer2.Add(railWay.station1.idOnServer);
            trainDataToServer2.Add(railWay.station2.idOnServer);
            trainDataToServer2.Add(idTrain);
            serverObj.SendMessage("deleteTrain", trainDataToServer2);

            railWay.DeleteTrain();
            MenuPanel.Instance.updateTrainCount();
        }
        
        // Task signal for On train unlock.
		if (isUnlocking)
		{
            // Reached only after a successful unlock, because a failed charge returns earlier.
            TaskSignalReceiver.OnTrainUnlocked(idTrain);
        }

		Deactivate();
    }

    /// <summary>
    /// Advances the task pointer arrow animation every frame while one exists.
    /// </summary>
    void Update()
    {       
        if (null != TaskPointerArrowAnim)
        {
            TaskPointerArrowOffset = TaskPointerArrowAnim.DoStep("TaskArrow");
        }    
    }
	
	public override void OnNoBtnClicked()
	{
		// While the task controller state is 0, the No button does nothing and the dialog stays
		// open.
		if(TaskController.ControllerState == 0)
		{
			return;
		}
		base.OnNoBtnClicked();
	}

}
