/*
 * Collects a typed code in one of two modes: a bonus code once isNotInvite has been called, or
 * otherwise another player's invite code. When the server flags turn entry off (hideBonusCode for
 * bonus codes, or no useFriendCode for invites), the dialog instead grows, drops its No button,
 * and shows social text with Facebook and Twitter buttons in place of the text field. On OK, a
 * bonus code is checked against locally used codes, then a built-in table, then the server. An
 * invite code is sent as a friend invite unless it matches an existing or already invited friend.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIEnterBonusDialog : UIDialog
{

    public GUIStyle textFieldStyle;
    private String Text;
    private string stringToEdit = String.Empty;

    private bool _isNotInvite;
    private bool _loadBugUserInfo;
    private int dlgWidth = 430;
    private int dlgHeight = 240;
    /// <summary>
    /// Parallel arrays: a match at index i in builtInBonusCodes pays silverRewards[i] and
    /// goldRewards[i].
    /// </summary>
    private string[] builtInBonusCodes = new string[] { };
    private int[] silverRewards = new int[] { };
    private int[] goldRewards = new int[] { };

    void Start()
    {
        LoadTextures();
        typeDialog = 7;

        // This same flag test is repeated in DialogInit and DrawGUI, and all three must agree on
        // when the text field is hidden.
        if ((_isNotInvite && DataServerCS.hideBonusCode) || (!_isNotInvite && !DataServerCS.useFriendCode))
        {
            isNO = false;
            dlgWidth = 520;
            dlgHeight = 400;
        }

        height = dlgHeight;
        width = dlgWidth;

        BasicStart();

        // Bonus-code titles are set by isNotInvite; Start sets the texts only for invite mode.
        if (!_isNotInvite)
        {
            if (DataServerCS.useFriendCode)
            {
                title = _("InviteCode");
                Text = _("enterOtherPlayerBonusCode");
            }
            else
            {
                title = _("SocialFriendsTitle");
                Text = _("SocialFriendsText");
            }
        }

        Construct();
    }

    /// <summary>
    /// Must be called before Start runs, because Start reads _isNotInvite to size the window.
    /// </summary>
    public void isNotInvite()
    {
        _isNotInvite = true;
        if (DataServerCS.hideBonusCode)
        {
            title = _("SocialFriendsTitle");
            Text = _("SocialFriendsText");
        }
        else
        {
            title = _("BonusCode");
            Text = _("enterBonusCode");
        }
    }

    /// <summary>
    /// Makes OK look up a user by the raw entered text instead of applying a code.
    /// </summary>
    public void loadBugUserInfo()
    {
        _loadBugUserInfo = true;
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {
        DrawWindowCenter(backWnd, new Rect(45, 55, dlgWidth - 55, dlgHeight - 80), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, new Rect(45, 55, dlgWidth - 55, dlgHeight - 80), 8, 8, 8, 8);
        GUILabel(new Rect(45, 70, dlgWidth - 65, dlgHeight - 180), Text);

        if ((_isNotInvite && DataServerCS.hideBonusCode) || (!_isNotInvite && !DataServerCS.useFriendCode))
        {
            GUIButton(new Rect(dlgWidth / 2 - 70, dlgHeight - 100, FbBtn.width, FbBtn.height), FbBtn, OnGoToFacebook);
            GUIButton(new Rect(dlgWidth / 2 + 50, dlgHeight - 100, TwBtn.width, TwBtn.height), TwBtn, OnGoToTwitter);
        }
    }

    protected override void DrawGUI()
    {
        if ((_isNotInvite && DataServerCS.hideBonusCode) || (!_isNotInvite && !DataServerCS.useFriendCode))
        {
        }
        else
        {
            // Changes the shared GUI.skin text-field colour and font, not a local style. The entry
            // is capped at 10 characters.
            GUI.skin.textField.normal.textColor = Color.white;
            GUI.skin.textField.font = textFieldStyle.font;
            stringToEdit = GUI.TextField(new Rect(130, 160, 200, 30), stringToEdit, 10);
        }

        base.DrawGUI();
    }

    public override void OnOkBtnClicked()
    {
        base.OnOkBtnClicked();

        if (_loadBugUserInfo)
        {
            // Spawns a loading object that survives scene loads, then starts the lookup with the
            // unnormalized text.
            GameObject podgruzka = (GameObject)Instantiate(MenuPanel.Instance.podgruzka);
            DontDestroyOnLoad(podgruzka);
            MenuPanel.Instance.StartCoroutine(DataServerCS.getBugedUserInfo(stringToEdit));
            return;
        }

        // An entry that normalizes to empty is ignored.
        string formattedText = Functions.ToNumericBonusCode(stringToEdit);
        if (string.IsNullOrEmpty(formattedText))
        {
            return;
        }

        if (_isNotInvite)
        {
            // Codes already used are kept in PlayerPrefs as one comma-separated string.
            var usedBonusCodes = PlayerPrefs.GetString("usedBonusCodes", string.Empty);
            if (string.IsNullOrEmpty(formattedText) ||
                Array.IndexOf(usedBonusCodes.Split(','), formattedText) == -1)
            {
                var builtInCodeIdx = Array.IndexOf(builtInBonusCodes, formattedText);
                if (builtInCodeIdx != -1)
                {
                    Core.addMoney(silverRewards[builtInCodeIdx], 2100);
                    Core.addGold(goldRewards[builtInCodeIdx], 2100);
                    DialogController.ShowGetBonusCodeDialog(silverRewards[builtInCodeIdx], goldRewards[builtInCodeIdx]);
                }
                else
                {
                    MenuPanel.Instance.StartCoroutine(DataServerCS.setBonusCode(formattedText));
                }
            }
            else
            {
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("alreadyUsedCodeMsg"), "deta4ca03", Initializer.Localize("alreadyUsedCodeTitle"));
            }
        }
        else
        {
            // Entering the id of an existing friend or an already invited one does nothing; ids
            // carry a "u" prefix.
            ArrayList list = Core.GetFriends();
            for (int i = 0; i < list.Count; i++)
            {
                Hashtable temp = (Hashtable)list[i];
                if (("u" + formattedText) == temp["id"].ToString())
                    return;
            }

            ArrayList list2 = Core.invitedFriends;
            for (int i = 0; i < list2.Count; i++)
            {
                Hashtable temp = (Hashtable)list2[i];
                if (("u" + formattedText) == temp["id"].ToString())
                    return;
            }

            ArrayList statuses = new ArrayList();
            statuses.Add("u" + formattedText);
            statuses.Add("invite");
            // Coroutines run on MenuPanel.Instance rather than on this dialog.
            MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(statuses));
        }
    }

    private void OnGoToFacebook()
    {
    }

    /// <summary>
    /// Opens the studio's Twitter page in the browser.
    /// </summary>
    private void OnGoToTwitter()
    {
        Application.OpenURL("https://twitter.com/#!/ExampleStudio");
    }
}
