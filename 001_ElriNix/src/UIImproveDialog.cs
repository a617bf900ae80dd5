/*
 * Shows the offer to upgrade one building of a Station to its next level, with both levels'
 * pictures, effect texts and price. setParam takes the building type and station, reads the
 * current and next level entries from the server shop table, builds the texts, picks gold or
 * silver pricing and loads the two pictures. DialogInit draws from those fields, so setParam has
 * to run before the dialog is drawn. OnOkBtnClicked reads the balance again in the chosen
 * currency. If it covers the cost, it raises the level, charges the player, saves the station and
 * notifies the city dialog, the task signals and the collections; otherwise it opens the shortfall
 * dialog.
 */
using System;
using System.Collections;
using UnityEngine;

using Object=UnityEngine.Object;

public class UIImproveDialog : UIDialog
{
    #region Resources

    /// <summary>
    /// Frame texture drawn over each building picture; slot 1 holds the current level and slot 2
    /// the next one.
    /// </summary>
    private UITexture PanelPic;
    private Rect PanelPicCoords1;
    private Rect PanelPicCoords2;

    private UITexture ObjectPic1;
    private UITexture ObjectPic2;

    private UITexture Arrow;

    /// <summary>
    /// Heading text for the chosen building type; the two effect texts are filled in by setParam.
    /// </summary>
    private string  Text_1;
    private string  Text_21;    // First station effect
    private string  Text_22;    // Second station effect

    /// <summary>
    /// The price kept as a string; for gold DialogInit parses it back to scale it for display.
    /// </summary>
    private string mCoinsValue;



    #endregion

    // dialog params
    Station city;
    Station.BuildType type;
    int cost;
	long money;
    /// <summary>
    /// True when the next level has a nonzero "votes" price; false means the price comes from
    /// "cost" and is checked against Core.getMoney.
    /// </summary>
    bool isGold = true;

    #region Sizes

    private int dlgWidth = 553;
    private int dlgHeight = 360;

    #endregion

    // Use this for initialization
    void Start ()
    {		
		base.LoadTextures();

        title = DialogBase._("improveCityTitle");
        typeDialog = DialogTypes.DT_IMPROVE_DIALOG;
        LoadResources();

        width = dlgWidth;
        height = dlgHeight;
				
        this.BasicStart();
        this.Construct();
	}

    // Load resource textures
    private void LoadResources()
    {
        PanelPic     = UILoadTexture("GUI/panels/ramm003");
        Arrow        = UILoadTexture("GUI/task/arrow");

        // Both slots are 192x180; DialogInit centers narrower pictures inside the 192-wide slot
        // with (192-w)/2.
        PanelPicCoords1 = new Rect(80, 120, 192, 180);
        PanelPicCoords2 = new Rect(320, 120, 192, 180);
    }

    /// <summary>
    /// _param[0] must be a Station.BuildType and _param[1] the Station. The shop table is keyed "1"
    /// shop, "2" storehouse, "3" academy, "4" townhall, and each maps a level string to a Hashtable
    /// with "bonus", "votes" and "cost". The table must hold an entry for the next level as well as
    /// the current one.
    /// </summary>
    public void setParam( ArrayList _param )
    {
        isGold = true;

		string	type_str = string.Empty;    // Station type
        int     currLevel = 0;
		
		Hashtable shops = (Hashtable)Core.getShopInfo()["shops"]; // Shops params from server
		// After the branch below, lvl_params holds the next level's entry, so the price read later
		// is the price of the upgrade. If the type matches no branch it stays empty: both
		// Convert.ToInt32 calls then get null and return 0, so cost is 0 in silver.
		Hashtable type_params, lvl_params = new Hashtable();                    // Params

        city  = (Station) _param[1];
        type  = (Station.BuildType) _param[0];

        // Warehouse
		if ((int)type == 0) // Storage
        {
            Text_1 = DialogBase._("improveCityWarehouse");
            Text_21 = Text_22 = DialogBase._("improveCityWarehouseEffect");

			type_str = "storehouse";
			type_params = (Hashtable)shops["2"];
			lvl_params = (Hashtable)type_params[city.storeLevel.ToString()];
			// A storage bonus is multiplied by CAPACITY_CONST before it is shown; e.g. bonus "5"
			// with a constant of 20 appends "100".
			Text_21 += ((Convert.ToInt32((string)lvl_params["bonus"])) * Core.getConstant("CAPACITY_CONST")).ToString();
			lvl_params = (Hashtable)type_params[(city.storeLevel+1).ToString()];
			Text_22 += ((Convert.ToInt32((string)lvl_params["bonus"])) * Core.getConstant("CAPACITY_CONST")).ToString(); 
            currLevel = city.storeLevel;
        }
        // Academy
        else if (type == Station.BuildType.ACADEMY) 
        {
            Text_1 = DialogBase._("improveCityAcademy");
            Text_21 = Text_22 = DialogBase._("improveCityAcademyEffect");

			type_str = "academy";
			type_params = (Hashtable)shops["3"];
			lvl_params = (Hashtable)type_params[city.academyLevel.ToString()];
			Text_21 += (string)lvl_params["bonus"];							
			lvl_params = (Hashtable)type_params[(city.academyLevel+1).ToString()];
			Text_22 += (string)lvl_params["bonus"];								
			Text_21 += "%";
			Text_22 += "%";
            currLevel = city.academyLevel;
        }
        // Townhall
        else if (type == Station.BuildType.TOWNHALL)
        {
            Text_1 = DialogBase._("improveCityTownhall");
            Text_21 = Text_22 = DialogBase._("improveCityTownhallEffect");
						
			type_str = "townhall";		
			type_params = (Hashtable)shops["4"];
			lvl_params = (Hashtable)type_params[city.townhallLevel.ToString()];			
			Text_21 += (string)lvl_params["bonus"];			
			lvl_params = (Hashtable)type_params[(city.townhallLevel+1).ToString()];			
			Text_22 += (string)lvl_params["bonus"];			
			
			Text_21 += "%";
			Text_22 += "%";
			currLevel = city.townhallLevel;
		}
        // Shop
        else if (type == Station.BuildType.SHOP) 
        {
            Text_1 = DialogBase._("improveCityShop");
            Text_21 = Text_22 = DialogBase._("improveCityShopEffect");
			
			type_str = "shop";
			type_params = (Hashtable)shops["1"];
			lvl_params = (Hashtable)type_params[city.shopLevel.ToString()];  			
            // The bonus object is concatenated directly here, so the value is not cast to string
            // first.
            Text_21 += lvl_params["bonus"] +"%";
			lvl_params = (Hashtable)type_params[(city.shopLevel+1).ToString()];  			
            Text_22 += lvl_params["bonus"] +"%";
			currLevel = city.shopLevel;
        }

        money = (long)Core.getGold();
        // A "votes" price, when present and nonzero, makes this a gold purchase.
        cost = System.Convert.ToInt32(lvl_params["votes"]);
		
		// no gold price: pay in silver
		if (cost == 0) 
		{
			cost = System.Convert.ToInt32(lvl_params["cost"]);  
            money = Core.getMoney();
			isGold = false;
			
			// With collection 7 in use the silver price is halved and truncated: 301 becomes
			// (int)150.5f, which is 150.
			if (DataServerCS.isCollectionUsed(7)) 
			{
				cost = (int)(cost * 0.5f);
			}
			        
		} 
        mCoinsValue = cost.ToString();
	    
        ESDebug.Log("Loading building images");
        // Picture names join the type and level, e.g. "academy2" for the current level and
        // "academy3" for the next.
        ObjectPic1 = UILoadTexture("GUI/CityBuildings/" + type_str + currLevel);
        ObjectPic2 = UILoadTexture("GUI/CityBuildings/" + type_str + (currLevel+1));
    }

    #region Draw

	public override void DialogPreInit(int wnd)
    {        
        // Centers the 553-wide window in a 1024-wide layout: (1024-553)/2 = 235, less the left
        // offset.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}

    
    /// <summary>
    /// Scales the texture to the rect's width and crops its height to fit, drawing only part of it.
    /// tw/(tw+bw) is the share of the excess height skipped from the source origin, so tw+bw must
    /// be nonzero. Example: a 174x164 rect and a 348x400 texture give a scale of 0.5 and 328
    /// texture rows that fit, leaving 72 extra; with tw 0.7 and bw 0.3 the source starts 50.4 rows
    /// in.
    /// </summary>
    public void DrawTextureFitWidth(Rect rc, UITexture tex, float tw, float bw) 
	{
		ESDebug.Log("DrawTextureFitWidth");

		// Draw lower part of the texture to have less height then original
		float texWidth = tex.width;
		float texWorkingWidth = rc.width / texWidth;
		float texWorkingHeight = rc.height / texWorkingWidth;
		float texLowerPartHeight = tex.height - texWorkingHeight;
		
		Rect lowerPartOfTheTexture = new Rect(0, texLowerPartHeight * tw / (tw + bw), texWidth, texWorkingHeight);
		GraphicsDrawTexture(rc, tex, lowerPartOfTheTexture);
	}

	public override void DialogInit(int wnd)
    {
		// The arrow is centered at x 295, between the two picture slots.
		int arrowX = 590/2;
		int arrowY = 200;
		
		Rect r1 = new Rect(   0, 20,590, 100);
        GUILabel(r1, Text_1);
        Rect r4 = new Rect(50   , 50, 250, 100);
        GUILabel(r4, Text_21);
        Rect r5 = new Rect(288  , 50, 250, 100);
        GUILabel(r5, Text_22);

        // w starts at 192, so storage and shop pictures have no centering offset. Townhall narrows
        // it to 76.8 (offset 57.6) and academy to about 115 (offset about 38.5). Each picture sits
        // 9 in from the left and top, with width w-18 and height h-16.
        float w = PanelPicCoords1.width;
        float h = PanelPicCoords1.height;
		
		// Draw warehouse images
		if ((int)type == 0) // Storage
		{
			DrawTextureFitWidth(new Rect(PanelPicCoords1.x + 9 + (192-w)/2, PanelPicCoords1.y + 9, w - 18, h - 16), ObjectPic1, 1, 0);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.x + 9 + (192-w)/2, PanelPicCoords2.y + 9, w - 18, h - 16), ObjectPic2, 1, 0);
		}
		else if (type == Station.BuildType.TOWNHALL)
		{
			w /= 2.5f;
			DrawTextureFitWidth(new Rect(PanelPicCoords1.x + 9 + (192-w)/2, PanelPicCoords1.y + 9, w - 18, h - 16), ObjectPic1, 0.2f, 0.5f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.x + 9 + (192-w)/2, PanelPicCoords2.y + 9, w - 18, h - 16), ObjectPic2, 0.2f, 0.5f);
		}
		else if (type == Station.BuildType.ACADEMY)
		{
			w /= 1.67f;
			DrawTextureFitWidth(new Rect(PanelPicCoords1.x + 9 + (192-w)/2, PanelPicCoords1.y + 9, w - 18, h - 16), ObjectPic1, 0.7f, 0.3f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.x + 9 + (192-w)/2, PanelPicCoords2.y + 9, w - 18, h - 16), ObjectPic2, 0.7f, 0.3f);
		}
		else if (type == Station.BuildType.SHOP)
		{
			DrawTextureFitWidth(new Rect(PanelPicCoords1.x + 9 + (192-w)/2, PanelPicCoords1.y + 9, w - 18, h - 16), ObjectPic1, 0.5f, 0.2f);
			DrawTextureFitWidth(new Rect(PanelPicCoords2.x + 9 + (192-w)/2, PanelPicCoords2.y + 9, w - 18, h - 16), ObjectPic2, 0.5f, 0.2f);
		}
		
        // The frames are drawn after the pictures, so they lie on top with 24-unit borders.
        DrawWindowBorder( PanelPic, new Rect( PanelPicCoords1.x + (192-w)/2 , PanelPicCoords1.y , w, h ), 24, 24, 24, 24 );
        DrawWindowBorder( PanelPic, new Rect( PanelPicCoords2.x + (192-w)/2 , PanelPicCoords2.y , w, h ), 24, 24, 24, 24 );
				
        GUIDrawTexture( new Rect( arrowX-Arrow.width/2, arrowY-Arrow.height/2, Arrow.width, Arrow.height ), Arrow );

        Rect r31 = new Rect(200, 300, 100, 50);//Money
        Rect r32;
        if (isGold)
        {
			// The gold figure shown is cost times Core.deflatio, truncated; OnOkBtnClicked charges
			// and compares the unscaled cost. Silver is shown unchanged.
			GUILabel(r31, ((int) (Convert.ToInt32(mCoinsValue)*Core.deflatio)).ToString(), new UITextStyle(UIDialog.labelStyle) { alignment = TextAnchor.MiddleRight });
            r32 = new Rect(310, 305, coinsGold.width, coinsGold.height);
            GUIDrawTexture(r32, coinsGold);

        }
        else
        {
            GUILabel(r31, mCoinsValue, new UITextStyle(UIDialog.labelStyle) { alignment = TextAnchor.MiddleRight });
            r32 = new Rect(310, 305, coinsSilver.width, coinsSilver.height);
            GUIDrawTexture(r32, coinsSilver);
        }
	}
    #endregion

    #region Event handlers

    public override void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        SetArrowOnOk(false);
		// The balance is read again at click time instead of using the value stored by setParam.
		if (isGold)
		{
			money = (long)Core.getGold();
		}
		else
		{
			money = Core.getMoney();
		}

        if (cost <= money)
        {
            // The level is raised first and the item id is base plus the new level: 1010 storage,
            // 1020 townhall, 1030 academy, 1040 shop. For example, an academy going from 2 to 3
            // gives 1033.
            int item_id = 0;
            if ((int) type == 0)
            {
                city.storeLevel++;
                item_id = 1010 + city.storeLevel;
            }
            else if (type == Station.BuildType.TOWNHALL)
            {
                city.townhallLevel++;
                item_id = 1020 + city.townhallLevel;
            }
            else if (type == Station.BuildType.ACADEMY)
            {
                city.academyLevel++;
                item_id = 1030 + city.academyLevel;
            }
            else if (type == Station.BuildType.SHOP)
            {
                city.shopLevel++;
                item_id = 1040 + city.shopLevel;
            }

            // The station's animation and icons are refreshed for the new level before the player
            // is charged.
            city.updateAnim();
            city.updateIcons();
            if (isGold)
            {
                Core.addGold(-cost, item_id);
            }
            else
            {
                Core.addMoney(-cost, item_id);
            }
			
            Deactivate();
            city.saveStationState();

            // The city dialog is only refreshed if one is open.
            UICityDialog dlg = DialogController.GetDialogByType<UICityDialog>();
            if (dlg != null)
            {
                dlg.setInfoCity();
                dlg.StartRain(type);
            }
			
            city.updateResDevelop();
			
			// report a TaskSignal that new town building was created | sended everytime to improve resources count 
			TaskSignalReceiver.OnCityUpgraded(city.getDetailedLevel(), type, city.idOnServer);

            SoundManagerController.PlaySound(SoundType.onUpgrade);

			// Offers a collection item for this station at the screen center.
			CollectionController.TryGetItem((object)city, new Vector2(Screen.width/2,Screen.height/2), 40);  
        }
        else
        {
            // Passes the missing amount, cost minus the current balance, in the same currency.
            DialogController.ShowUpsDialog(isGold, cost - money);
        }
        
    }

	public override void Activate()
	{
		// Hides the resource arrow before the base activation.
		ArrowController.ShowArrowOnRes(false);		
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}

    #endregion
}
