/*
 * Shows a confirmation dialog for buying an airship for one Station, with the price read from the
 * AIRSHIP_COST constant and drawn next to a gold-coin icon. setParams must supply the station
 * before OK is pressed, because OnOkBtnClicked uses city without a null check. On OK it charges
 * gold, raises the station's airship level, saves the station, starts the airship effect and
 * signals the task system.
 */
using UnityEngine;
using System;

public class UIBuyAirshipDialog : UIDialog
{
	
	/// <summary>
	/// The price is kept as text, so each draw and each charge parses it again with
	/// Convert.ToInt32.
	/// </summary>
	private string mCoinsValue;
	public Texture AirshipBuy;
	public  Vector2 SellPicCoords;
	private Station city;
	private int dlgWidth = 513;
	private int dlgHeight = 360;
	private void Start()
	{
		LoadTextures();	
		AirshipBuy = Core.loadTexture("GUI/Airship/airship_buy");
		height = dlgHeight;
		width = dlgWidth;
		typeDialog=20;
		BasicStart();
		title = _("addAirship");
		GetInfo();
		Construct();
		
	}

	public void setParams(Station s){
		city=s;

	}

	private void GetInfo()
	{		
		mCoinsValue=Core.getConstant("AIRSHIP_COST").ToString();
	}
	
	override public void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);		
	}

	override public void DialogInit(int wnd)
	{
		GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin +45,dlgHeight/2-AirshipBuy.height/2+10,AirshipBuy.width,AirshipBuy.height),AirshipBuy);								  			
		DrawWindowCenter(backWnd, new Rect(SellPicCoords.x+40, 55, dlgWidth-45, dlgHeight-90),8, 8, 8, 8, new Rect(8, 8, 16-1, 16-1), false);
		DrawWindowBorder(backWnd, new Rect(SellPicCoords.x+40, 55, dlgWidth-45, dlgHeight-90), 8, 8, 8, 8);		
		Rect curRect = new Rect(SellPicCoords.x+AirshipBuy.width+90,SellPicCoords.y+105, Airship.width*1.3f,60);
		Rect coinsTextrect = new Rect((float)(SellPicCoords.x+AirshipBuy.width+170),(curRect.yMax+15),coinsGold.width,coinsGold.height);
		GUILabel(curRect,_("wantBuyAirship"));
		GUIDrawTexture(coinsTextrect,coinsGold);								
		Rect curCostRect = new Rect(coinsTextrect.xMin-coinsTextrect.width-1, coinsTextrect.yMin, coinsTextrect.width, coinsTextrect.height);
		// The shown price is the constant times Core.deflatio, truncated to an int; for example
		// 100 × 0.75 shows 75.
		GUILabel(curCostRect,((int)(Convert.ToInt32(mCoinsValue) * Core.deflatio)).ToString());	
		
	}
	
	override public void OnOkBtnClicked()
	{	
		// Everything below runs only when Core.addGold returns true for the negative amount.
		if(Core.addGold( -Convert.ToInt32(mCoinsValue), 1003))
		{
			// Level 2 becomes 3; any other level, including 0 or 3, becomes 1.
			if(city.airship_level == 2)
			{
				city.airship_level = 3;
			}else{
				city.airship_level = 1;
			}
			Deactivate();
			city.saveStationState();
			// DontRequireReceiver means the call raises no error when the top dialog has no
			// StartAirshipRain handler.
			DialogController.TopDialog().SendMessage("StartAirshipRain",SendMessageOptions.DontRequireReceiver);
			city.InitAirship(true);
			TaskSignalReceiver.OnAirshipBought(city.idOnServer);
		}
	}
	
	override public void Activate()
	{		
		// Activating hides the resource arrow before the base activation runs.
		ArrowController.ShowArrowOnRes(false);
		onActivated();	
	}
	
	override public void Deactivate()
	{
		onDeactivated();
	}
	
}
