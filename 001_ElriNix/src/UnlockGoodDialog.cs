/*
 * Offers to unlock a goods type at a station for a price, shown with the goods icon and a gold or
 * silver coin. setParam reads the station's upgrade entry from the shop info. It decides the
 * currency from the player's level and friend count and stores the price. OnOkBtnClicked unlocks
 * the goods, charges the stored amount in the stored currency, refreshes the top dialog and
 * reports the unlock. OnNoBtnClicked only refreshes the top dialog. setParam must run before
 * drawing or confirming, because it fills fabric, the price and the name.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnlockGoodDialog : Dialog
{
	private Texture PanelPic;
	private Vector2 PanelPicCoords;
	int resfonWidth = 115;
   	int resfonHeight = 115;
   	int dlgWidth = 513;
    int dlgHeight = 360;

	private Texture ObjectBackPic;
	
	private string Text_1;
	private string mObjectName;
	/// <summary>
	/// The price in the currency chosen by isGold. It is both shown and subtracted on confirm.
	/// </summary>
	private int mCoinsValue;
	
	private int resLocalId;
	private int resId;
	private Station fabric;
	/// <summary>
	/// True when the price is taken from the "votes" entry and paid in gold, false when it is paid
	/// as money.
	/// </summary>
	private bool isGold;

	void Awake() {
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 22;
		LoadResources();
		BasicStart();
		Text_1 = _("wontBuildWorkshopForNewGoods");
	}
	
	/// <summary>
	/// The list must hold, in order, the local resource id (int), the global resource id (int) and
	/// the Station. Each is cast directly, so a different order or type throws.
	/// </summary>
	public void setParam(ArrayList param)
	{
		resLocalId = (int)param[0];
		resId = (int)param[1];
		fabric = (Station)param[2];
		
		// The entry is found by nested lookup: the "stat_upgr" table, then the station's server
		// id, then the local resource id. Numeric fields are stored as strings and converted with
		// Convert.ToInt32.
		Hashtable levelUpdatesInfo = ((Hashtable)Core.getShopInfo()["stat_upgr"]);
    	Hashtable statUpdatesInfo = ((Hashtable)levelUpdatesInfo[fabric.idOnServer.ToString()]);
    	Hashtable statUpdInfo = ((Hashtable)statUpdatesInfo[resLocalId.ToString()]);
    	int needLevel = Convert.ToInt32((string)statUpdInfo["need_level"]);
    	int needFriends = Convert.ToInt32((string)statUpdInfo["friends"]);
    	// Gold is required if either the level or the friend requirement is not met. Only when
    	// both are met is the cheaper money price used.
    	if(needLevel > Core.getLevel() || needFriends > Core.getFriendsCount())
    	{
    		isGold = true;
    		mCoinsValue = Convert.ToInt32((string)statUpdInfo["votes"]);
    	}else
    	{
    		isGold = false;
   			// The money price is cost times a constant, truncated. For example, cost "200" with
   			// GOODS_UNLOCK_COEF 1.5 gives 300.
   			mCoinsValue = (int)(Convert.ToInt32((string)statUpdInfo["cost"])*(float)Core.getConstant("GOODS_UNLOCK_COEF"));
   			
    	}
    	// The display name comes from a localization key built from the global resource id, for
    	// example "goodTitle3".
    	mObjectName = _("goodTitle"+resId);
	}
	
	private void LoadResources()
    {
    	ObjectBackPic  = Core.loadTexture("GUI/panels/resfon");
    	PanelPic = Core.loadTexture("GUI/panels/oo01o");
		PanelPicCoords = new Vector2();
		// The panel anchor is a third of the dialog size, shifted 10 to the left. For 513x360 that
		// gives (161, 120).
		PanelPicCoords.x = width / 3f - 10f;
		PanelPicCoords.y = height / 3f;
    }

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{	
		Rect tLabel_1 = new Rect(50, 20, 450, 100);
		GUI.Label(tLabel_1, Text_1);
		
		Rect nameLabel = new Rect(0, 65, 550, 100);
		GUI.Label(nameLabel, mObjectName);
    	
    	DrawWindowCenter(backWnd, new Rect(PanelPicCoords.x + 3, PanelPicCoords.y + 17, 230, 184.45f), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f));
       	DrawWindowBorder(backWnd, new Rect(PanelPicCoords.x + 3, PanelPicCoords.y + 17, 230, 184.45f), 8f, 8f, 8f, 8f);
       	
    	GUI.DrawTexture(new Rect(PanelPicCoords.x + 60, PanelPicCoords.y + 30, resfonWidth, resfonHeight), ObjectBackPic);
    	GUI.DrawTexture(new Rect(PanelPicCoords.x + 60 - 5, PanelPicCoords.y + 30-4, resfonWidth*1.1f, resfonHeight*1.1f), PanelPic);
    	
    	// Graphics.DrawTexture is only called during the Repaint event, because in OnGUI it draws
    	// directly and other event types would not render it.
    	if (Event.current.type.Equals(EventType.Repaint)){
    		// The table is indexed from zero while resource ids start at 1, so resId 1 reads entry
    		// 0. The entry is a pixel rectangle within the shared resource texture.
    		Rect uvRect = (Rect)AllStationsInfo.imageNameOfResourse[resId-1];
	    	Graphics.DrawTexture(new Rect(PanelPicCoords.x + 70 + PanelPic.width / 2 - uvRect.width / 2, PanelPicCoords.y + 39 + PanelPic.height / 2 - uvRect.height / 2, uvRect.width , uvRect.height), 
        	AllStationsInfo.resTexture, 
        	Functions.PixelsToUV(uvRect, AllStationsInfo.resTexture), 0, 0, 0, 0);
    	}

    	// This is the shared skin label style, not a copy. The alignment is changed for the price
    	// label and then set back to MiddleCenter.
    	GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleRight;
		
		Rect labelCoins = new Rect(170, 270, 100, 50);
    	GUI.Label(labelCoins, mCoinsValue.ToString());
    	
    	labelStyle.alignment = TextAnchor.MiddleCenter;
    	if(isGold)
    	{
    		GUI.DrawTexture(new Rect(280, 275, coinsGold.width, coinsGold.height), coinsGold);
    	}else
    	{
    		GUI.DrawTexture(new Rect(280, 275, coinsSilver.width, coinsSilver.height), coinsSilver);
    	}
	}
	
	public override void OnOkBtnClicked()
	{
		// Unlocks the goods first and then subtracts the price by adding a negative amount in the
		// chosen currency.
		fabric.openResourse(resLocalId);
		if(isGold)
		{
			Core.addGold(-mCoinsValue);
		}else
		{
			Core.addMoney(-mCoinsValue);
		}
		
		base.OnOkBtnClicked();
		// The top dialog is read after the base handler has run. "setInfoFabric" is sent to
		// whatever dialog DialogController reports then.
		DialogBase Dialog = DialogController.TopDialog();
    	Dialog.SendMessage("setInfoFabric");
    	TaskSignalReceiver.OnUnlockGoods(resId, fabric.getLevel(), fabric.idOnServer, fabric.getDetailedLevel());
    	CollectionController.TryGetItem(fabric, new Vector2(Screen.width / 2, Screen.height / 2), 40f, false);
	}
	
	public override void OnNoBtnClicked()
	{
		base.OnNoBtnClicked();
	    DialogBase Dialog = DialogController.TopDialog();
    	Dialog.SendMessage("setInfoFabric");
	}
	
	public override void Activate()
	{
		onActivated();
		ArrowController.ShowArrowOnRes(false);
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
}
