/*
 * Shows an information text beside a character picture. When started through isInternetConection,
 * it also serves as a wait screen while the user's info is saved to the server. The setUsrInfo
 * coroutine sends the JSON-encoded user info and clears isRequst once the save finishes, and
 * DialogInit shows a loader until then. On the first GUI pass after that, the dialog either closes
 * and continues with the friend visit or invite set up by visitFriend or inviteDialog, or swaps in
 * a no-internet message.
 */
using System.Collections;
using UnityEngine;

public class SpecialContractInfoDialog : Dialog
{
    Texture Girl;
    Rect GirlRect; 
    
    string specContractInfo = string.Empty;
    bool isRequst = true;
    int dlgWidth=520;
    int dlgHeight=339;

    bool isIntCon = false;
    bool isFriendVisit = false;
    bool isInviteInvoke = false;
    string friendId = string.Empty;
   
    void Awake() 
    {     
        Dialog.LoadTextures();
        typeDialog=86;
        width=dlgWidth;
        height=dlgHeight;
        isNO=false;
        BasicStart();
        
        setTexture("deta4ca03");
   }
    
    public void setTitle(string _title)
    {
        title = _title;
    }
    
    public void setTexture(string textName)
    {
        Girl = Core.loadTexture("GUI/girl/" + textName);
        // The negative x makes the picture overhang the dialog's left edge by 40 pixels.
        GirlRect = new Rect(-40, 12, Girl.width, Girl.height);
    }
    
    void InitBaseParams(string s)
    {
        title = _("Info");
        specContractInfo = s;
    }
    
    public void isInternetConection()
    {
        isIntCon = true;
        StartCoroutine ( setUsrInfo() );
    }
    
    public void visitFriend(string id)
    {
        isFriendVisit = true;
        // Only records the target; the visit itself happens in DialogInit once the save started by
        // isInternetConection has finished, so this must be called before then.
        friendId = id;
    }
    
    public void inviteDialog()
    {
        StartCoroutine( DataServerCS.getRandomUsers(true) );
        // The random-users request runs at the same time as any save; the invite itself waits
        // until DialogInit sees that the save has finished.
        isInviteInvoke = true;
    }


    
    private IEnumerator setUsrInfo()
    {
        string userInfoStr = JSON.JsonEncode(Core.getUserInfo());
        yield return StartCoroutine( DataServerCS.setFullUserInfo(userInfoStr) );
        isRequst = false;
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024-dlgWidth)/2 - left,10,dlgWidth-2,dlgHeight+8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }
    
    public override void DialogInit(int wnd)
    {
       DrawWindowCenter(backWnd, 	new Rect(150, 60, 345, 260.4f),
                                8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16));

        DrawWindowBorder(backWnd, 	new Rect(150, 60, 345, 260.4f),
                                8f, 8f, 8f, 8f);

        if( Event.current.type == EventType.Repaint )
        {
            // Unity's Graphics.DrawTexture is meant to be called inside OnGUI code only during
            // repaint events, hence the check.
            Graphics.DrawTexture(GirlRect, Girl);
        }
       
        GUI.Label(new Rect(170, 60, 300, 250), specContractInfo);
         if (isIntCon)
         {  
            if (isRequst)
            {
                DrawLoader(new Vector2(330-loader.width/2, 250-loader.height/2));
            }
            else
            {
                if(Core.isInternetConnection)
                {
                    Deactivate();
                    Core.refreshUserInfoInGame();
                    // If both flags are set, the friend visit wins over the invite.
                    if (isFriendVisit)
                    {
                        MenuPanel.Instance.VisitFriend(friendId);
                    }
                    else if (isInviteInvoke)
                    {
                        MenuPanel.Instance.onInviteClicked();
                    }
                }
                else
                {
                    // isRequst stays false, so this branch runs again on every GUI pass while the
                    // connection is down, and the dialog stays open showing the message.
                    title = Initializer.Localize("noInternetTitle");
                    specContractInfo = Initializer.Localize("noInternetMsg");
                }
            }
        }   
    }
    
}
