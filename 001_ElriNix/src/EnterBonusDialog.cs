/*
 * Lets the player type a code of up to ten characters and acts on it when OK is pressed. By
 * default the input is taken as another player's id and sent to the server as an invite, unless
 * that id already belongs to a friend. After isNotInvite, the input is treated as a bonus code
 * instead. Bonus codes are checked against a comma-separated list of used codes kept in
 * PlayerPrefs. Built-in codes grant their rewards directly, other codes go to the server, and in
 * both cases the code is added to the used list.
 */
using System;
using System.Collections;

using UnityEngine;

public class EnterBonusDialog : Dialog {
	private string Text;
	private bool _isNotIvite = false;
	/// <summary>
	/// These three arrays line up by index, so the code at index 2 grants 3000 silver and 3 gold.
	/// </summary>
	private string[] builtInBonusCodes = {"5258", "9210", "2587", "0289"};
	private int[] silverRewards = {1000, 2000, 3000, 5000};
	private int[] goldRewards = {1, 2, 3, 5}; 
	private string stringToEdit = string.Empty;
	private int dlgWidth = 430;
	private int dlgHeight = 240;

	public EnterBonusDialog() {
	}

	void Awake(){
		LoadTextures();
		typeDialog = 7;
		
		height = dlgHeight;
		width = dlgWidth;
		
		BasicStart();
		title = _("BonusCode");
		Text = _("enterOtherPlayerBonusCode");
	}
	
	/// <summary>
	/// Switches the dialog to bonus-code mode; it has to be called before OK is pressed.
	/// </summary>
	public void isNotInvite(){
		Text = _("enterBonusCode");
		_isNotIvite = true;
	}
	
	public override void DialogPreInit(int wnd){
		TopDialogRealrect = new Rect((1024-dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight+8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd){
		DrawWindowCenter(backWnd, new Rect(45, 55, dlgWidth-55, dlgHeight-80),8, 8, 8, 8, new Rect(8,8,16,16), false);
		DrawWindowBorder(backWnd, new Rect(45, 55, dlgWidth-55, dlgHeight-80),8, 8, 8, 8);
		
		GUIStyle fsButtonStyle = new GUIStyle();
		fsButtonStyle.normal.background = (Texture2D)btnGold1;
		fsButtonStyle.hover.background = (Texture2D)btnGold2;
		fsButtonStyle.alignment = TextAnchor.MiddleCenter;
		
		GUI.Label(new Rect(40, 70, dlgWidth-55, 80), Text);
		
		stringToEdit = GUI.TextField(new Rect(130, 160, 200, 30), stringToEdit, 10);
	}
	
	public override void OnOkBtnClicked ()
	{
		base.OnOkBtnClicked();
        // The typed text goes through Functions.ToNumericBonusCode before any comparison.
        string s = Functions.ToNumericBonusCode(stringToEdit);
        if (_isNotIvite)
        {
            string usedCodes = PlayerPrefs.GetString("usedBonusCodes", String.Empty);
            // A code already in the used list only shows the already-used message and grants
            // nothing.
            if (Array.IndexOf(usedCodes.Split(new Char[] { ',' }), s) == -1)
            {
                int indexInBuiltInHashmap = Array.IndexOf(builtInBonusCodes, s);
                if (indexInBuiltInHashmap != -1)
                {
                    DialogController.ShowGetBonusCodeDialog(silverRewards[indexInBuiltInHashmap], goldRewards[indexInBuiltInHashmap]);
                }
                else
                {
                    MenuPanel.Instance.StartCoroutine(DataServerCS.setBonusCode(s));
                }
                // The comma is added only when the list already holds a code, so entries join as
                // "1111,2222" with no leading comma.
                if (usedCodes.Length > 0)
                {
                    usedCodes += ",";
                }
                usedCodes += s;
                PlayerPrefs.SetString("usedBonusCodes", usedCodes);
            }
            else
            {
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("alreadyUsedCodeMsg"), "deta4ca03",
                    Initializer.Localize("alreadyUsedCodeTitle"), false, false, false, null);
            }
        }
        else
        {
            ArrayList friends = Core.GetFriends();
            for (int i = 0; i < friends.Count; i++)
            {
                Hashtable friend = (Hashtable)friends[i];
                // An id that matches an existing friend ends the method without sending anything.
                if (s == friend["id"].ToString())
                {
                    return;
                }
            }
            
            ArrayList arList = new ArrayList();
            // The id is sent with a "u" prefix, together with the status "invite".
            arList.Add("u" + s);
            arList.Add("invite");

            MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(arList));
            
        }
	}
}
