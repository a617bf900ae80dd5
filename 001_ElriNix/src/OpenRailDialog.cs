/*
 * Offers to unlock a rail type. It loads the type's shop entry and shows its name, speed bonus and
 * unlock price; on OK it charges the price, then unlocks and selects the rail in MenuPanel. Awake
 * prepares rail type 1, and setRailType reloads the data for another type, so the shown price
 * matches the last type set.
 */
using System;
using System.Collections;

using UnityEngine;

public class OpenRailDialog : Dialog
{
	
	private Texture RailsPic;
	
	private Texture PanelPic;
	private Vector2 PanelPicCoords;
	
	private string mRailName;
	private string mSpeedValue;
	private string mCoinsValue;
	private string Speed = "Speed: ";
	
	private int railType = 1;
	
	private int dlgWidth = 450;
	private int dlgHeight = 320;
	
	public GUISkin skinBigFont;
	
	private bool itsGoldCost = true;
	
	void Awake()
	{
		Dialog.LoadTextures();
		typeDialog = DialogTypes.OPEN_RAIL;
		LoadResources();
		height = dlgHeight;
		width = dlgWidth;
		BasicStart();
		
		
		railType = 1;
		
		GetInfo();
		
	}
	
	public void setRailType(int _railType)
	{
		railType = _railType;
		
		GetInfo();
	}
	
	void LoadResources()
	{
		PanelPic = Core.loadTexture("GUI/panels/emptyPanel");
		RailsPic = Core.loadTexture("GUI/unlock_rails_dialog/railtype1");
		
		PanelPicCoords = new Vector2();
		PanelPicCoords.x = 85;
		PanelPicCoords.y = 100;
	}
	
	/// <summary>
	/// Reads shop entry railType - 1, so types are 1-based. A player below the entry's level or
	/// friend requirement pays its unlock value in gold. Otherwise the price is cost times
	/// RAILS_UNLOCK_COEF in silver; for example, cost 200 with a coefficient of 1.5 gives 300.
	/// </summary>
	void GetInfo()
	{
		ArrayList rails = (ArrayList)Core.getShopInfo()["rails"];
		
		Hashtable railInfo = (Hashtable)rails[railType-1];
		
		RailsPic = Core.loadTexture("GUI/unlock_rails_dialog/railtype"+railType);
		
		mRailName = _("railTitle" + railType);
		// power is stored as a string and shown as a percentage, so 20 becomes +20%.
		mSpeedValue = "+" + System.Convert.ToInt32((string)railInfo["power"]) + "%";
		
		int ulevel = System.Convert.ToInt32((string)railInfo["level"]);
		int ufriends = System.Convert.ToInt32((string)railInfo["friends"]);
		
		itsGoldCost = true;
		
		if (Core.getLevel() < ulevel || Core.getFriendsCount() < ufriends)
		{
			mCoinsValue = (string)railInfo["unlock"];
		}
		else
		{
			itsGoldCost = false;
			mCoinsValue = System.Convert.ToInt32(System.Convert.ToInt32((string)railInfo["cost"]) * Core.getConstant("RAILS_UNLOCK_COEF")).ToString();
		}
		
		
	}
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		
		DrawWindowBorder(TopDialogRealrect);	}
	
	public override void DialogInit(int wnd)
	{
		DrawWindowCenter( backWnd, new Rect ( PanelPicCoords.x - 41, PanelPicCoords.y - 35 , 395, 217 ), 8, 8, 8, 8, new Rect (8, 8, 16, 16), false);
		
		DrawWindowBorder( backWnd, new Rect ( PanelPicCoords.x - 41, PanelPicCoords.y - 35 , 395 , 217 ), 8, 8, 8, 8);
		
		// The panel picture is drawn at 70% of its size.
		GUI.DrawTexture(new Rect(PanelPicCoords.x - rect.xMin, PanelPicCoords.y - rect.yMin, PanelPic.width * 0.7f, PanelPic.height * 0.7f), PanelPic);
		
		GUI.DrawTexture(new Rect(PanelPicCoords.x + 20, PanelPicCoords.y + 37, RailsPic.width, RailsPic.height), RailsPic);
		
		// tmp is the shared GUI.skin.label itself, so its alignment is set back to centre at the
		// end.
		GUIStyle tmp = GUI.skin.label;
		tmp.alignment = TextAnchor.MiddleCenter;
		Rect jjlAtlus2Rect = new Rect(225,95, 220 , 30);
		GUI.Label(jjlAtlus2Rect, mRailName);
		
		Rect decsripionRect = new Rect(225,155, 220 , 30);
		GUI.Label(decsripionRect, Speed + mSpeedValue);

		tmp.alignment = TextAnchor.MiddleRight;
		Rect costRect = new Rect(210,225, 100 , 30);
		GUI.Label(costRect, mCoinsValue);
		
		// The currency icon after the price follows itsGoldCost.
		if( itsGoldCost )
		{
			GUI.DrawTexture( new Rect(320, 220, coinsGold.width, coinsGold.height), coinsGold);
		}
		else
		{
			GUI.DrawTexture( new Rect(320, 220, coinsSilver.width, coinsSilver.height), coinsSilver);
		}
		
		tmp.alignment = TextAnchor.MiddleCenter;
	}
	
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		
		// mCoinsValue holds the price as text and is parsed back here. The currency comes from
		// itsGoldCost as set by the last GetInfo.
		if (itsGoldCost)
		{
			Core.addGold(-System.Convert.ToInt32(mCoinsValue));
		}
		else
		{
			Core.addMoney(-System.Convert.ToInt32(mCoinsValue));
		}
		
		
		// MenuPanel is updated before rail visibility is refreshed, and the task signal fires only
		// after the dialog is closed.
		MenuPanel.Instance.unlockRailType(railType);
		
		MenuPanel.Instance.checkUnlockedRails();
		
		MenuPanel.Instance.SelectRail(railType);
		
		UpdateRailRoad.updateVisibleAllRailRoad();
		
		Deactivate();
		
		TaskSignalReceiver.OnRailsUnlocked( railType );
	}
}
