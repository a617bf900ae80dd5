/*
 * Asks the player to confirm one of three actions and carries it out on OK. It can free the friend
 * held by a city's airship, delete a friend, or, in bridge mode, just close. A setter must run
 * before the dialog is shown, since each one sets the title and message that DialogInit draws. The
 * flag set by setDeleteFriendParam takes precedence over the airship or bridge mode on OK.
 */
using System.Collections;
using UnityEngine;

public class UICancelAirshipDialog : UIDialog
{
    private enum TypeFriendClose
    {
        Airship = 0,
        Bridge = 1,
    }

    int dlgWidth = 413;
    int dlgHeight = 260;

    string mCoinsValue;

    public UITexture Friend;
    public Vector2 SellPicCoords;

    Station city;
    bool res;
    TypeFriendClose typeFriendClose;
    private bool isDeleteFriend;

    public UICancelAirshipDialog()
    {
    }

    void Start()
    {
        LoadTextures();
        Friend = UILoadTexture("GUI/buttons/friends/boy_on");

        height = dlgHeight;
        width = dlgWidth;
        typeDialog = 20;

        base.BasicStart();
        Construct();
    }

    string text;
    public void setParams(ArrayList _params)
    {
        // _params holds the city Station at index 0 and, at index 1, a bool that picks which of
        // the city's airship fields OK clears.
        city = (Station)_params[0];
        res = (bool)_params[1];
        typeFriendClose = TypeFriendClose.Airship;
        title = DialogBase._("addAirship");
        text = DialogBase._("CancelFriend");
    }

    public void setBridgeParams(ArrayList _params)
    {
        typeFriendClose = TypeFriendClose.Bridge;
        title = DialogBase._("addBridge");
        text = DialogBase._("CancelFriend");
    }
    string friendId;
    public void setDeleteFriendParam(ArrayList _params)
    {
        isDeleteFriend = true;
        title = DialogBase._("deleteFriendTitle");
        // _params[0] is formatted into the message, and _params[1] is the friend id later passed
        // to deleteFriend.
        text = string.Format(DialogBase._("deleteFriendMsg"), (string)_params[0]);
        friendId = (string)_params[1];
    }
    public override void DialogPreInit(int wnd)
    {
        // (1024 - 413) / 2 is 305 with integer division, and the frame is then shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect (SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8f, 8f, 8f, 8f, new Rect (8f, 8f, 16f, 16f), false);
        DrawWindowBorder(backWnd, new Rect (SellPicCoords.x + 40, 55, dlgWidth - 45, dlgHeight - 90), 8f, 8f, 8f, 8f);

        // The friend picture is centered vertically in the dialog height, then moved 10 down.
        GUIDrawTexture(new Rect (SellPicCoords.x - rect.xMin + 45, 
		                   (dlgHeight / 2) - (Friend.height / 2) + 10,
		                   Friend.width,
		                   Friend.height), 
		                   Friend);

        Rect sellLabel = new Rect ( SellPicCoords.x + Friend.width + 50, SellPicCoords.y + 85, 240, 100);
        GUILabel(sellLabel, text);
		
    }

    public override void OnOkBtnClicked()
    {
        if (isDeleteFriend)
        {
            MenuPanel.Instance.deleteFriend(friendId);
            Deactivate();
            return;
        }
        if (typeFriendClose == TypeFriendClose.Airship)
        {
            // The stored value may contain "accept" or "reject" along with the friend id. The word
            // is removed first, so "accept42" becomes "42". Then the friend is freed and the field
            // is reset to "0".
            if (res)
            {
                string _id = city.airship_friend_resource;
                ESDebug.Log(_id);
                if (city.airship_friend_resource.Contains("accept"))
                {
                    _id = city.airship_friend_resource.Replace("accept", "");
                    ESDebug.Log(_id);
                }

                if (city.airship_friend_resource.Contains("reject"))
                {
                    _id = city.airship_friend_resource.Replace("reject", "");
                }

                FriendHelper.removeBusyFriendAirship(_id);

                city.airship_friend_resource = "0";
            }
            else
            {
                string _id = city.airship_friend;
                if (city.airship_friend.Contains("accept"))
                {
                    _id = city.airship_friend.Replace("accept", "");
                }
                if (city.airship_friend.Contains("reject"))
                {
                    _id = city.airship_friend.Replace("reject", "");
                }
                FriendHelper.removeBusyFriendAirship(_id);
                city.airship_friend = "0";
            }
            
            // The city's state is saved after either field is reset.
            city.saveStationState();
            
        }
        else if(typeFriendClose == TypeFriendClose.Bridge)
        {
        }
		
        Deactivate();
    }

    /// <summary>
    /// Hides the resource arrow before the base activation runs.
    /// </summary>
    public override void Activate()
    {
        ArrowController.ShowArrowOnRes(false);
        base.onActivated();
    }

    public override void Deactivate()
    {
        onDeactivated();
    }
}
