/*
 * A confirmation dialog that, on OK, releases a friend from a station's airship slot or closes one
 * slot of a bridge build button. setParams selects the airship case with a station and a flag, and
 * setBridgeParams selects the bridge case with a button and a slot number. The mode from whichever
 * setter ran last decides what OnOkBtnClicked does, and it always deactivates afterwards.
 * DialogPreInit and DialogInit only draw the frame, the friend picture and a fixed text.
 */
using UnityEngine;
using System.Collections;

public class CancelAirshipDialog : Dialog
{
    ////ui
    private int dlgWidth = 413;
    private int dlgHeight = 260;

    string mCoinsValue;
    
    public Texture Friend = null;
    public Vector2 SellPicCoords;

    Station city;
    /// <summary>
    /// True makes OK clear airship_friend_resource, and false makes it clear airship_friend.
    /// </summary>
    bool res;

    private enum TypeFriendClose
    {
        Airship = 0,
        Bridge
    }

    private TypeFriendClose typeFriendClose;

    private BridgeBuildButton bridge;
    /// <summary>
    /// 1 closes res, 2 closes the builder and 3 closes the keeper. Any other value closes nothing,
    /// but the dialog still deactivates.
    /// </summary>
    private int typeBridgeRes;
	
	public 	CancelAirshipDialog() {}

    void Awake()
    {
        LoadTextures();
        height = dlgHeight;
        width = dlgWidth;
        typeDialog = 20;						//transport dialog
        BasicStart();
        // setBridgeParams replaces this title with the bridge one.
        title = _("addAirship");
    }

    public void setParams(ArrayList _params)
    {
        city = (Station)_params[0];
        res = (bool)_params[1];
        typeFriendClose = TypeFriendClose.Airship;
        title = _("addAirship");
    }
    public void setBridgeParams(ArrayList _params)
    {
        bridge = (BridgeBuildButton)_params[0];
        typeBridgeRes = (int)_params[1];
        typeFriendClose = TypeFriendClose.Bridge;

        title = _("addBridge");
    }
    
    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);

        //background
        DrawWindowCenter(TopDialogRealrect);
        
        DrawWindowBorder(TopDialogRealrect);
    }
	
    public override void DialogInit(int wnd)
    {        
        DrawWindowCenter(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth-45, dlgHeight-90),
                8, 8, 8, 8, new Rect(8, 8, 16, 16));

        DrawWindowBorder(backWnd, new Rect(SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90),
                8, 8, 8, 8);

        // Centers the picture vertically within dlgHeight using integer division. For example, 260
        // / 2 = 130, minus half the picture height, plus 10.
        GUI.DrawTexture(new Rect(SellPicCoords.x - rect.xMin + 45, dlgHeight/2 - Friend.height/2 + 10, Friend.width, Friend.height), Friend);

        Rect cf = new Rect(SellPicCoords.x + Friend.width + 50, SellPicCoords.y + 85, 240, 100);
        Rect cg = new Rect(SellPicCoords.x + Friend.width + 170, cf.yMax + 15, coinsGold.width, coinsGold.height);

        GUI.Label(cf, _("CancelFriend"));
    }
    
    public override void OnOkBtnClicked()
    {
        if (typeFriendClose == TypeFriendClose.Airship)
        {
            // Before the friend id is passed to removeBusyFriendAirship, the word "accept" or
            // "reject" is removed from the stored value.
            if (res)
            {
                string temp = city.airship_friend_resource;
                UnityEngine.Debug.Log(temp);
                if (city.airship_friend_resource.Contains("accept"))
                {
                    temp = city.airship_friend_resource.Replace("accept", string.Empty);
                    UnityEngine.Debug.Log(temp);
                }

                if (city.airship_friend_resource.Contains("reject"))
                {
                    temp = city.airship_friend_resource.Replace("reject", string.Empty); 
                }

                FriendHelper.removeBusyFriendAirship(temp);

                // The field is reset to "0" after release, and saveStationState then stores the
                // station's changed state.
                city.airship_friend_resource = "0";
            }
            else
            {
                string temp = city.airship_friend;

                if (city.airship_friend.Contains("accept"))
                {
                    temp = city.airship_friend.Replace("accept", string.Empty);
                }

                if (city.airship_friend.Contains("reject"))
                {
                    temp = city.airship_friend.Replace("reject", string.Empty);
                }

                FriendHelper.removeBusyFriendAirship(temp);
                city.airship_friend = "0";
            }

            city.saveStationState();
        }
        else if (typeFriendClose == TypeFriendClose.Bridge)
        {
            switch (typeBridgeRes)
            {
                case 1:
                    bridge.closeRes();
                    break;
                case 2:
                    bridge.closeBuilder();
                    break;
                case 3:
                    bridge.closeKeeper();
                    break;
            }
        }

        Deactivate();
    }
        
    public override void Activate()
    {
        // Hides the resource arrow before the base activation runs.
        ArrowController.ShowArrowOnRes(false);

        base.onActivated();
    }

    public override void Deactivate()
    {
        base.onDeactivated();
    }
}
