/*
 * Shows the airship's return reward. On OK, it releases the friends booked on the station's
 * airship, clears and saves that airship state, and pays a level-scaled coin reward. Start
 * computes the displayed amount through GetInfo and builds the window. DialogPreInit draws the
 * frame, and DialogInit draws the picture, message and amount. setParams must supply the Station
 * before OK is pressed, since OnOkBtnClicked reads and writes it.
 */
using UnityEngine;

public class UIAirshipReturnDialog : UIDialog
{
    string mCoinsValue;
    public Texture AirshipCom;
    public Vector2 SellPicCoords;
    Station city;

    public GameObject AirshipObj;

    int dlgWidth = 513;
    int dlgHeight = 360;

    void Start()
    {
        LoadTextures();
        height = dlgHeight;
        width = dlgWidth;
        AirshipCom = Core.loadTexture("GUI/Airship/airship_comming");
        typeDialog = 20;
        BasicStart();
        GetInfo();
        title = _("airship");
        Construct();
    }

    public void setParams(Station s)
    {
        ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! UIAirshipReturnDialog");
        city = s;
    }

    void GetInfo()
    {
        int level = Core.getLevel();
        // Computes level to the power 1.5 times 27 and COEF_MONEY, then passes it with 1000 to
        // Functions.Round. This runs once at Start, while OnOkBtnClicked recomputes the amount
        // with the level at payout time.
        int coinsValue = Functions.Round((int)(Core.getConstant("COEF_MONEY") * level * Mathf.Sqrt(level) * 27f), 1000);
        mCoinsValue = coinsValue.ToString();
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        GUIDrawTexture(new Rect(SellPicCoords.x - rect.xMin + 45, dlgHeight / 2 - AirshipCom.height / 2 + 10, AirshipCom.width, AirshipCom.height), AirshipCom);

        DrawWindowCenter(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8, 8, 8, 8);

        Rect AirshipReturnRect = new Rect(SellPicCoords.x + AirshipCom.width + 40, SellPicCoords.y + 135, AirshipCom.width * 1.4f, 80);
        Rect coinsValuePos = new Rect(SellPicCoords.x + AirshipCom.width + 195, AirshipReturnRect.yMax + 15, coinsGold.width, coinsGold.height);
        GUILabel(AirshipReturnRect, _("AirshipReturn"));
        GUIDrawTexture(coinsValuePos, coinsSilver);
        // Ends exactly at coinsValuePos.xMin, since (xMin - width - 50) + (width + 50) = xMin, so
        // the amount sits directly left of the coin icon.
        Rect coinsValueRect = new Rect(coinsValuePos.xMin - coinsValuePos.width - 50, coinsValuePos.yMin, coinsValuePos.width+50, coinsValuePos.height);
        GUILabel(coinsValueRect, mCoinsValue.ToString());
    }
    
    public override void OnOkBtnClicked()
    {
        string temp = city.airship_friend_resource;
        string temp2 = city.airship_friend;

        // A friend entry is released only when its stored string contains "u". An "accept" marker
        // is stripped first, so the remaining text is what reaches removeBusyFriendAirship.
        if (temp.Contains("u"))
        {
            if (city.airship_friend_resource.Contains("accept"))
            {
                temp = city.airship_friend_resource.Replace("accept", string.Empty);
                FriendHelper.removeBusyFriendAirship(temp);
            }
            else
                FriendHelper.removeBusyFriendAirship(temp);
        }

        if (temp2.Contains("u"))
        {
            if (city.airship_friend.Contains("accept"))
            {
                temp2 = city.airship_friend.Replace("accept", string.Empty);
                FriendHelper.removeBusyFriendAirship(temp2);

            }
            else
                FriendHelper.removeBusyFriendAirship(temp2);
        }
        
        // Clears the time and both friend fields before saveStationState, so the saved station
        // keeps none of this airship's data.
        city.airship_time = 0;
        city.airship_friend = string.Empty;
        city.airship_friend_resource = string.Empty;

        city.saveStationState();
        int level = Core.getLevel();
        int coinsValue = Functions.Round((int)(Core.getConstant("COEF_MONEY") * level * Mathf.Sqrt(level) * 27f), 1000);
        Core.addMoney(coinsValue, 2301);

        // Base OK handling runs last, after the station is saved and the money is added.
        base.OnOkBtnClicked();
    }

    public override void Activate()
    {
        ArrowController.ShowArrowOnRes(false);
        onActivated();
    }


    public override void Deactivate()
    {
        onDeactivated();
    }
}
