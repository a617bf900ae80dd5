/*
 * Shows a reward dialog for a station's airship and, on OK, clears that airship's state and pays
 * coins. Awake sizes the dialog and works out the coin amount from the player's level. setParams
 * must supply the Station before OK is clicked, because OnOkBtnClicked releases the friend entries
 * held in the station's airship strings. It then zeroes the airship fields, saves the station,
 * credits the same coin formula and closes.
 */
using System.Collections;
using System;
using UnityEngine;

public class AirshipReturnDialog : Dialog
{
    private string mCoinsValue;

    public Texture Airship;
    public Vector2 SellPicCoords = new Vector2(0f, 0f);

	private int dlgWidth = 513;
    private int dlgHeight = 360;
	private Station city;
    public GameObject AirshipObj;
    
    private void Awake()
    {
        LoadTextures();
        height = dlgHeight;
        width = dlgWidth;
        typeDialog = 20;
        base.BasicStart();
		GetInfo();
    }

	public void setParams(Station s)
	{
		city = s;
	}

	private void GetInfo()
	{
		// The reward is COEF_MONEY times the player level times 10, truncated by the int cast. For
		// example, 0.75 * 3 * 10 = 22.5 shows as 22.
		Hashtable uInfo_ = Core.getUserInfo();
		Hashtable userInfo = (Hashtable)uInfo_["user"];
		int curLvl = Convert.ToInt32(userInfo["lvl"]);

		int coefMoney = (int)(Core.getConstant("COEF_MONEY") * curLvl * 10);

		mCoinsValue = coefMoney.ToString();
	}

    public override void DialogPreInit(int wnd)
    {
        // Centres the window on a 1024-wide layout: (1024 - 513) / 2 uses integer division and
        // gives 255, then left is subtracted.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }
    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder (backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8);
        
        // Centres the airship picture vertically in the dialog, 10 pixels lower than the exact
        // middle.
        GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin + 45, dlgHeight/2 - Airship.height/2 + 10, Airship.width, Airship.height), Airship);
        
        Rect textRealrect = new Rect(SellPicCoords.x + Airship.width + 40, SellPicCoords.y + 135, Airship.width * 1.4f, 80);
		Rect dollarPic = new Rect(SellPicCoords.x + Airship.width + 195, textRealrect.yMax + 15, coinsGold.width, coinsGold.height);
        GUI.Label(textRealrect, _("AirshipReturn"));
		GUI.DrawTexture(dollarPic, coinsSilver);

		// The amount label sits to the left of the coin icon, 50 pixels wider than the icon, so
		// longer numbers fit.
		Rect r = new Rect(dollarPic.xMin - dollarPic.width - 50, dollarPic.yMin, dollarPic.width + 50, dollarPic.height);
		GUI.Label (r, mCoinsValue.ToString ());
    }

    public override void OnOkBtnClicked()
    {
		string air_friend_res = city.airship_friend_resource;
		string air_friend = city.airship_friend;
		// Only values containing "u" are released. If "accept" is present it is stripped before
		// the id is passed, so the helper gets the value without that marker.
		if(air_friend_res.Contains ("u"))
		{
			if(city.airship_friend_resource.Contains("accept"))
			{
				air_friend_res = city.airship_friend_resource.Replace("accept",string.Empty);
				FriendHelper.removeBusyFriendAirship(air_friend_res);
			}
			else
			{
				FriendHelper.removeBusyFriendAirship(air_friend_res);
			}
		}
		
		if(air_friend.Contains ("u"))
		{
			if(city.airship_friend.Contains("accept"))
			{
				air_friend = city.airship_friend.Replace("accept",string.Empty);
				FriendHelper.removeBusyFriendAirship(air_friend);
			}
			else
			{
				FriendHelper.removeBusyFriendAirship(air_friend);
			}
		}
		
		// The fields are reset only after both friend strings have been read, and the station is
		// saved so the cleared state persists.
		city.airship_time = 0;
		city.airship_friend = string.Empty;
		city.airship_friend_resource = string.Empty;
		
		city.saveStationState ();

		Hashtable uInfo_ = Core.getUserInfo();
		Hashtable userInfo = (Hashtable)uInfo_["user"];
		int curLvl = Convert.ToInt32(userInfo["lvl"]);

		// Recomputed from the level at click time with the same formula as GetInfo, rather than
		// reusing the displayed string.
		int coefMoney = (int)(Core.getConstant("COEF_MONEY") * curLvl * 10);

		Core.addMoney(coefMoney, true);

        Deactivate();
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
