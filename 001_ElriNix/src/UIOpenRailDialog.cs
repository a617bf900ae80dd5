/*
 * Shows a dialog for unlocking one rail type and charges the player for it on confirmation. Start
 * loads textures, reads the rail's shop entry in GetInfo to build the name, speed and price
 * strings, then builds the window. DialogPreInit and DialogInit draw the frame, panel, rail
 * picture, labels and currency icon from those strings. OnOkBtnClicked charges coins or gold
 * depending on whether the player meets the level and friends requirement, then unlocks and
 * selects the rail and closes. setRailType has to be called before Start runs, because GetInfo
 * indexes the shop data by railType.
 */
using UnityEngine;
using System;
using System.Collections;


public class UIOpenRailDialog : UIDialog
{
	private UITexture RailsPic;	
	public GUISkin skinBigFont; 
	private UITexture PanelPic;
	private Vector2 PanelPicCoords;
	private int dlgWidth = 450, dlgHeight = 320;
	private string mRailName, mSpeedValue, mCoinsValue;
	/// <summary>
	/// 1-based rail number: the shop entry is read at railType-1, while texture and title keys use
	/// railType itself.
	/// </summary>
	private int railType;
	private string Speed = "Speed: ";
	
	/// <summary>
	/// Chooses both the icon drawn beside the price and the currency that OnOkBtnClicked charges.
	/// </summary>
	bool itsGoldCost = true;
	
	private void Start()
	{
		LoadTextures();
		typeDialog = DialogTypes.OPEN_RAIL;
		
		LoadResources();
				
		height = dlgHeight;
		width = dlgWidth;
		
		BasicStart();
		posFonY -= 3;
		
		
		GetInfo();
		
				
		Construct();
	}
	
	public void setRailType(int _railType)
	{
		railType = _railType;
		title = _("unlockRails");
	}
	
	private void LoadResources()
	{
		PanelPic = UILoadTexture("GUI/panels/emptyPanel");
        RailsPic = UILoadTexture("GUI/unlock_rails_dialog/railtype1");		
		PanelPicCoords = new Vector2();
		PanelPicCoords.x = 85f;
		PanelPicCoords.y = 30 + 70f;
	}
	
	private void GetInfo()
	{
		// For railType 2 this reads shop entry 1 and loads "railtype2" and the title key
		// "railTitle2".
		ArrayList trainsInfo = (ArrayList)Core.getShopInfo()["rails"];
        Hashtable shopInfo = (Hashtable)trainsInfo[railType-1];
        
        RailsPic = UILoadTexture("GUI/unlock_rails_dialog/railtype" + railType);
        mRailName = _("railTitle" + railType);
        mSpeedValue = "+" + System.Convert.ToInt32( shopInfo["power"] ) + "%" ;
		int needLevel = System.Convert.ToInt32( shopInfo["level"] );
		int needFriends = System.Convert.ToInt32( shopInfo["friends"] );
		
		itsGoldCost = true;
		// Players who meet both the level and the friends requirement pay in coins; anyone else
		// pays the gold amount from the "unlock" field.
		if ( Core.getLevel() >= needLevel && Core.getFriendsCount() >= needFriends )
		{
			itsGoldCost = false;
			// Coin price is the shop cost times the RAILS_UNLOCK_COEF constant, converted to int,
			// e.g. cost 300 with coefficient 0.5 gives "150".
			mCoinsValue = System.Convert.ToInt32(System.Convert.ToInt32( shopInfo["cost"] ) * Core.getConstant("RAILS_UNLOCK_COEF")).ToString() ;
		}
		else
		{
			mCoinsValue = shopInfo["unlock"] as string;
		}
	} /*GetInfo*/
	
	
	public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide layout offset by left, e.g. (1024-450)/2 = 287 minus
		// left.
		TopDialogRealrect = new Rect( (1024-dlgWidth)/2  - left, 10,dlgWidth-2,dlgHeight-4);

		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);	
	}
	
	
	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd,new Rect(PanelPicCoords.x - 41f,PanelPicCoords.y - 35f,395f,217f),8,8,8,8,new Rect(8,8,16,16),false);		
		DrawWindowBorder(backWnd,new Rect(PanelPicCoords.x - 41f,PanelPicCoords.y - 35f,395f,217f),8,8,8,8);		
		
		GUIDrawTexture(new Rect(PanelPicCoords.x - rect.xMin,PanelPicCoords.y - rect.yMin, PanelPic.width * 0.7f, PanelPic.height * 0.7f),PanelPic);
		
		GUIDrawTexture(new Rect(PanelPicCoords.x + 20, PanelPicCoords.y + 37,RailsPic.width, RailsPic.height),RailsPic);
		
		
		
		UITextStyle leftT = new UITextStyle(labelStyle);
		leftT.alignment = TextAnchor.MiddleCenter;
		Rect textRect = new Rect(225 ,95,220,30);
		GUILabel(textRect, mRailName, leftT);
		
		Rect spRect = new Rect(225, 155,220,30);
		Speed = _("railsSpeed") + ": ";
		GUILabel(spRect, Speed + mSpeedValue, leftT);
		
		UITextStyle rightT = new UITextStyle(labelStyle);
		rightT.alignment = TextAnchor.MiddleRight;
		Rect costRect = new Rect( 210,225,100,30);
		GUILabel(costRect, mCoinsValue, rightT);
		if (itsGoldCost)
		{
			GUIDrawTexture(new Rect(320 ,220,coinsGold.width, coinsGold.height),coinsGold);
		}
		else
		{
			GUIDrawTexture(new Rect(320 ,220,coinsSilver.width, coinsSilver.height),coinsSilver);
		}
	}/*DialogInit*/
	
	
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		
		if ( itsGoldCost )
		{
			// The price string is parsed back to an int and charged as a negative amount, tagged
			// 100 + railType; if the charge returns false the dialog stays open and nothing is
			// unlocked.
			if (!Core.addGold(-System.Convert.ToInt32( mCoinsValue ), 100 + railType))
			{
				return;
			}
		}
		else if (!Core.addMoney(-System.Convert.ToInt32( mCoinsValue ), 100 + railType))
		{
			return;
		}
        // Unlocks, refreshes the unlocked list, selects the new rail and redraws the railroad
        // before closing; the rails-unlocked signal is sent last.
        MenuPanel.Instance.unlockRailType(railType);
		MenuPanel.Instance.checkUnlockedRails();
		
		MenuPanel.Instance.SelectRail(railType);
		UpdateRailRoad.updateVisibleAllRailRoad();
        
		Deactivate();
		
		TaskSignalReceiver.OnRailsUnlocked(railType);
	}/*OnOkBtnClicked*/
} /*UIOpenRailDialog*/
