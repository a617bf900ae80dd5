/*
 * Shows an information message beside a character picture in a framed panel, with optional modes
 * switched on by public calls before display. The modes are a countdown that swaps a silver button
 * for a working one, a taller ElriNix layout with an icon and a route to the gold money dialog, a
 * hammer purchase button, and a connectivity check. Start sizes the dialog and prepares the timer
 * button, DialogInit draws the panel, picture, label and a hidden loader, and Update drives the
 * timer and connectivity flow every frame. In that flow a coroutine uploads user info, then the
 * dialog closes and resumes a friend visit or invite if online, or shows a no-internet message.
 */
using System;
using System.Collections;
using UnityEngine;

public class UISpecialContractInfoDialog : UIDialog
{
    private Texture Girl;
    private UITexture GirlUI;
    private UISprite loaderSprite;
    private Rect GirlRect;
    private string girlTextureName;
    private bool drawTimer;
    private bool isElriNix;
    private bool isDeflatio;
    /// <summary>
    /// DrawTimer decrements before drawing, so the label shows 20 down to 1 and the working button
    /// appears on the 21st tick.
    /// </summary>
    private int timer = 21;

    private string timerText;
    private int dlgWidth = 560;
    private int dlgHeight = 339;

    private UIButton btn;
    private UITextInstance btnText;

    private string specContractInfo = string.Empty;
    /// <summary>
    /// Stays true until setUsrInfo's upload finishes; while it is true, Update spins the loader and
    /// hides the message.
    /// </summary>
    private bool isRequst = true;
    private bool firstCall = true;

    private UITextInstance[] timerTextSprite;

    private UITextInstance specContractInfoLabel;

    private bool isIntCon; 
    public UISpecialContractInfoDialog() { }
    Texture elriNixTex;

    private void Start()
    {
        this.LoadTextures();
        typeDialog = 86;
        this.keepOpenedOnTouchedOutside = true;
        width = dlgWidth;
        height = dlgHeight;
        isNO = false;
        this.BasicStart();
        // With a countdown the timer-time button is drawn at start; DrawTimer replaces it when the
        // count reaches zero.
        if (drawTimer)
        {
            DrawGoldButton(false);
        }
        // With no texture chosen the default picture name is used; DialogInit loads that name
        // through UILoadTexture and any other through Core.loadTexture.
        if (String.IsNullOrEmpty(girlTextureName))
        {
            setTexture("deta4ca03");
        }

        Construct();
    }
    public void setTitle(string _title)
    {
        title = _title;
    }
    public void setTexture(string textName)
    {
        girlTextureName = textName;
    }

    void InitBaseParams(string s)
    {
        this.title = DialogBase._("Info");
        specContractInfo = s;
    }

    /// <summary>
    /// From here on Update watches isIntCon and isRequst each frame.
    /// </summary>
    public void isInternetConection()
    {
        isIntCon = true;
        StartCoroutine(setUsrInfo());
    }

    bool isFriendVisit = false;
    public void visitFriend(string id)
    {
        isFriendVisit = true;
        friendId = id;
    }

    string friendId = string.Empty;

    bool isInviteInvoke = false;
    public void inviteDialog()
    {
        StartCoroutine(DataServerCS.getRandomUsers(true));
        isInviteInvoke = true;
    }

    public void ShowWithTimer()
    {
        this.isOK = false;
        drawTimer = true;
        this.keepOpenedOnTouchedOutside = true;
    }
    /// <summary>
    /// ShowElriNix and ShowDeflatio add 160 to dlgHeight, which Start copies into height, so they
    /// change the size only when called before Start.
    /// </summary>
    public void ShowElriNix()
    {
        isElriNix = true;
        dlgHeight += 160;
        elriNixTex = Core.loadTexture("GUI/icons/icon_elrinix2");
    }
    public void ShowDeflatio()
    {
        isDeflatio = true;
        dlgHeight += 160;
    }

    /// <summary>
    /// Runs every frame but counts only on the first frame of each new whole second, returning
    /// while Time.time and the previous frame's time share an integer part. Frames at 3.98 and 4.01
    /// give 3 and 4, so the timer drops once.
    /// </summary>
    private void DrawTimer()
    {
        if (!this.drawTimer)
        {
            return;
        }
        
        if ((int)Time.time == (int)(Time.time - Time.deltaTime))
        {
            return;
        }
        timer--;
        timerText = timer.ToString();
        textStyle.alignment = TextAnchor.UpperRight;
        if (timer > 0)
        {
            // The first tick creates the 3D label; later ticks reuse its instances and only change
            // the text.
            if (timerTextSprite == null)
            {
                timerTextSprite = this.Label3D(new Rect(440, 280 +(isElriNix?165:0), 50, 50), timerText, shadowColor, highlightColor, textStyle, 0, -2);
            }
            else
            {
                timerTextSprite = this.Label3D(timerTextSprite, timerText);
            }
        }
        else
        {
            // At zero the label is removed, the working button drawn, and counting stops for good.
            this.DestroyTimeText();
            this.DrawGoldButton(true);
            this.drawTimer = false;
            return;
        }
    }

    /// <summary>
    /// Destroys any existing button and caption first, so repeated calls never stack buttons. False
    /// gives the countdown button: a silver one whose click does nothing, or for ElriNix a bank
    /// button that calls OnOkBtnClicked and opens the gold money dialog. True gives a gold button
    /// calling OnOkBtnClicked, or for ElriNix closes this dialog and opens the gold money dialog
    /// with no button.
    /// </summary>
    private void DrawGoldButton(bool value)
    {
        // The button row moves down 165 in the ElriNix layout.
        Rect rectOk = new Rect(260, 270+(isElriNix?165:0), 180, 50);
        if (btn != null)
        {
            btn.destroy();
            btn = null;
        }
        if (btnText != null) 
        {
            btnText.destroy();
            btnText = null;
        }
        if (value)
        {
            if (!isElriNix)
            {
                btnText = this.GUILabel(rectOk, DialogBase._("ChangeIdDialogTextButton"), new UITextStyle(labelStyle) { color = new Color(0.23f, 0.13f, 0.15f, 1.0f) });
                btn = this.GUIButton(rectOk, Config.instance.btnGold1, () =>
                {
                    OnOkBtnClicked();
                });
            }
            else
            {
                Deactivate();
                DialogController.ShowElriNixGoldMoneyDialog();
            }
        }
        else
        {
            if (!isElriNix)
            {
                btnText = this.GUILabel(rectOk, DialogBase._("ChangeIdDialogTextButton"), new UITextStyle(labelStyle) { color = new Color(0.23f, 0.13f, 0.15f, 1.0f)} );
                btn = this.GUIButton(rectOk, Config.instance.btnSilver1, () =>
                {
                    return;
                }, CloseDialogBtn);
            }
            else
            {
                btnText = this.GUILabel(rectOk, DialogBase._("elriNixInfoGoToBank"), new UITextStyle(labelStyle) { color = new Color(0.23f, 0.13f, 0.15f, 1.0f)} );
                btn = this.GUIButton(rectOk, Config.instance.btnGold1, () =>
                {
                    OnOkBtnClicked();
                    DialogController.ShowElriNixGoldMoneyDialog();
                }, CloseDialogBtn);
            }
        }
    }

    private void DestroyTimeText()
    {
        if (timerTextSprite != null)
        {
            foreach (UITextInstance txt in timerTextSprite)
            {
                txt.destroy();
            }
            timerTextSprite = null;
        }
    }

    /// <summary>
    /// Encodes the user info as JSON and waits for the server upload before clearing isRequst.
    /// </summary>
    private IEnumerator setUsrInfo()
    {
        string userInfoStr = JSON.JsonEncode(Core.getUserInfo());
        yield return StartCoroutine(DataServerCS.setFullUserInfo(userInfoStr, false));
        isRequst = false;
    }

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void Update()
    {
        DrawTimer();

        base.Update();

        if (isIntCon)
        {
            if (isRequst)
            {
                loaderSprite.hidden = false;
                // Turns the loader 540 degrees per second; the centred origin set in DialogInit
                // keeps it spinning in place.
                Vector3 rot = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540 * Time.deltaTime);
                loaderSprite.eulerAngles = rot;
                specContractInfoLabel.hidden = true;
            }
            else
            {
                loaderSprite.hidden = true;
                specContractInfoLabel.hidden = false;
                // Rechecks the connection every frame once the upload is done; when online the
                // dialog closes, and a pending friend visit takes precedence over the invite.
                Core.internetConnection();


                if (Core.isInternetConnection)
                {
                    Deactivate();
                    Core.refreshUserInfoInGame();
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
                    // When offline the title and label switch to the localized no-internet texts,
                    // repeated every frame.
                    title = Initializer.Localize("noInternetTitle");
                    setTitleText_Base(title);
                    specContractInfo = Initializer.Localize("noInternetMsg");
                    GUILabel(specContractInfoLabel, specContractInfo);
                }

            }
        }
    }
#region buttonsClicks
    bool isBuyHammer = false;
    public void buyHammer()
    {
        isBuyHammer = true;
    }
#endregion
    /// <summary>
    /// Draw action
    /// </summary>
    /// <param name="wnd"></param>
    public override void DialogInit(int wnd)
    {
        // The panel grows by 165 in the ElriNix layout to fit the icon at y 430 and the taller
        // label.
        DrawWindowCenter(backWnd,
            new Rect(180, 60, 345, 260.4f + (isElriNix?165:0)), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
        DrawWindowBorder(backWnd,
            new Rect(180, 60, 345, 260.4f + (isElriNix?165:0)), 8f, 8f, 8f, 8f);
            
            
        // The default picture moves 160 lower in the ElriNix layout; other pictures come from
        // Core.loadTexture, and the deta4ca02vamp one is shifted 50 left and 12 down.
        if (girlTextureName!="deta4ca03") {
            Girl = Core.loadTexture("GUI/girl/" + girlTextureName);
            if (girlTextureName == "deta4ca02vamp") {
                GirlRect = new Rect(0 - 50, 12, Girl.width, Girl.height);
            } else {
                GirlRect = new Rect(0, 4, Girl.width, Girl.height);
            }
            this.GUIDrawTexture(GirlRect, Girl);
        } else {
            GirlUI = UILoadTexture("GUI/girl/" + girlTextureName);
            GirlRect = new Rect(0, 4 + (isElriNix?160:0), GirlUI.width, GirlUI.height);
            this.GUIDrawTexture(GirlRect, GirlUI);
        }

        if (this.isBuyHammer)
        {
            GUIButton(new Rect(230, 215, 250, 70), Config.instance.btnGold1,
                        DialogBase._("FoolsSaleHammersButton"), OnGetHammerClicked);
        }

        if (isElriNix)
        {
            this.GUIDrawTexture(new Rect(200, 430, 48, 48), elriNixTex, 1);
            specContractInfoLabel = this.GUILabel(new Rect(200, 60, 300, 375), specContractInfo);
        }
        else
        {
            // The label shrinks to 140 high when the hammer button is shown at y 215, keeping the
            // text above it.
            specContractInfoLabel = this.GUILabel(new Rect(200, 65, 300, isBuyHammer?140:250), specContractInfo);
        }



        loaderSprite = this.GUIDrawTexture(new Rect(370 - Config.instance.loader.width / 2, 220 - Config.instance.loader.height / 2, Config.instance.loader.width, Config.instance.loader.height), Config.instance.loader);
        loaderSprite.hidden = true;
        loaderSprite.gameObjectOriginInCenter = true;
        loaderSprite.updateVertPositions();
    }

    public void OnGetHammerClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowHammerDialog();
        Deactivate();
    }

    /// <summary>
    /// Extra callback for the countdown-time buttons, which must be UIZoomButton. While counting,
    /// the zoom target stays at scale one so the button does not enlarge; afterwards it uses
    /// buttonZoom.
    /// </summary>
    protected void CloseDialogBtn(UIButton button)
    {
        if (this.drawTimer)
        {
            ((UIZoomButton)button).animationTargetScale = Vector3.one;
            return;
        }
        ((UIZoomButton)button).animationTargetScale = this.buttonZoom;
    }
}
