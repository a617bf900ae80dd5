/*
 * Offers the player an airship for the station passed to setParams, priced by the AIRSHIP_COST
 * constant read once in Awake. DialogPreInit draws the outer window and DialogInit draws the inner
 * panel, airship picture, prompt and price. OnOkBtnClicked either completes the purchase on the
 * stored station or opens the shortage dialog, so setParams must run before OK can be pressed.
 */
using UnityEngine;

public class BuyAirshipDialog : Dialog
{				
	string mCoinsValue;				
	public Texture Airship;				
	public Vector2 SellPicCoords;
	/// <summary>
	/// Target station; stays null until setParams is called, and OnOkBtnClicked dereferences it.
	/// </summary>
	Station city;
	public GameObject AirshipObj;
	int dlgWidth = 513;
	int dlgHeight = 360;							
												
	private void Awake()
	{
		Dialog.LoadTextures();
		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 20;						
		base.BasicStart();
		title = _("addAirship");
		GetInfo();		
	}
	
	public void setParams(Station s)
	{
		city = s;
	}
		
	void GetInfo()
	{
		// The cost is kept as a string for drawing and parsed back to int in OnOkBtnClicked.
		mCoinsValue = Core.getConstant("AIRSHIP_COST").ToString();
	}
									
	public override void DialogPreInit(int wnd)															
	{		
		// With dlgWidth 513 the x is (1024 - 513)/2 - left = 255 - left under integer division,
		// centring the window on a 1024-wide layout.
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);				
	}		
			
	public override void DialogInit(int wnd)
	{		
		DrawWindowCenter(Dialog.backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45,  dlgHeight-90), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(Dialog.backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45,  dlgHeight-90), 8f, 8f, 8f, 8f);

		GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin + 45, dlgHeight/2 - Airship.height/2 + 10, Airship.width, Airship.height), Airship);

		var txtRect = new Rect(SellPicCoords.x + Airship.width + 50, SellPicCoords.y + 135, Airship.width * 1.3f, 60);
		var coinsPicRect = new Rect(SellPicCoords.x + Airship.width + 170, txtRect.yMax + 15,
			(int)coinsGold.width, (int)coinsGold.height);

		GUI.Label(txtRect, _("wantBuyAirship"));
		GUI.DrawTexture(coinsPicRect, coinsGold);
		
		// The price label gets the same size as the coin icon and sits one pixel to the left of
		// it.
		var coinsValue = new Rect(coinsPicRect.xMin - coinsPicRect.width - 1, coinsPicRect.yMin, coinsPicRect.width, coinsPicRect.height);

		GUI.Label(coinsValue, mCoinsValue.ToString());						
	}

	public override void OnOkBtnClicked()
	{       
		// Gold is checked against the parsed cost; e.g. 40 gold against a cost of 50 gives -10, so
		// the else branch asks for the 10 missing.
		if(Core.getGold() - System.Convert.ToInt32(mCoinsValue)>=0) {
			// A current airship_level of 2 becomes 3; any other value becomes 1.
			if (city.airship_level == 2) {
				city.airship_level = 3;
			} else {				
				city.airship_level = 1;
			}
			// The dialog is closed before TopDialog() is read, so the cast needs the dialog now on
			// top to be a CityDialog, or it throws InvalidCastException.
			Deactivate();
			city.saveStationState();
			CityDialog cd = (CityDialog)DialogController.TopDialog();
			cd.StartAirshipRain();
			GameObject air = (GameObject) Instantiate(AirshipObj, city.transform.position, city.transform.rotation);
			// Before parenting, localPosition equals world position, so this shifts the airship by
			// -0.3, +0.2, -0.9 from the station; it is then parented to the station, which also
			// keeps a reference to it.
			air.transform.localPosition = new Vector3(air.transform.position.x - 0.3f,air.transform.position.y+0.2f, air.transform.position.z - 0.9f);
			air.transform.parent = city.transform;
			city.AirshipObj = air;
			TaskSignalReceiver.OnAirshipBought(city.idOnServer);
		} else {
			DialogController.ShowUpsDialog(true, (int)Core.getConstant("AIRSHIP_COST") - Core.getGold());
		}
	}
				
	public override void Activate()
	{
		ArrowController.ShowArrowOnRes(false);			
		base.onActivated();					
	}		
			
	public override void Deactivate()
	{
		base.onDeactivated();			
	}			
}
