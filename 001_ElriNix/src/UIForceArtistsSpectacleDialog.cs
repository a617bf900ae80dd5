/*
 * Shows a countdown for a city's artist show, with an option to end it at once for gold. The
 * remaining time is 300 seconds minus the seconds since the "lastTimeSpectacle" value stored in
 * TaskData. DialogInit draws the panel, the timer and the progress sprite, and Update shrinks the
 * sprite and refreshes the label each second until time runs out and the dialog closes. Forcing
 * rewrites the stored time so the countdown reads zero, then starts the city's special transport.
 * SetCity has to be called before either button is used, since both read city.
 */
using UnityEngine;

public class UIForceArtistsSpectacleDialog:UIDialog {
    private UITexture        PanelPic;
    private Vector2          PanelPicCoords;
    private UITexture        ObjectBackPic;
    private UnityEngine.Texture ObjectPic;
    private string           Text_1;
    private string           mObjectName;

    /// <summary>
    /// Holds the last whole second shown, so Update redraws only when the integer value changes
    /// instead of every frame.
    /// </summary>
    private int              lastArtistTimerValue;

    private Station          city;

    int resfonWidth = 115;
    int resfonHeight = 115;

    private UISprite         progressSprite;
    private UITextInstance   timeLabel;

    /// <summary>
    /// Read once when the object is created. Screens 480 pixels wide or narrower get the larger
    /// text style for the timer and the small one for the name.
    /// </summary>
    private bool useBigFonts = Screen.width <= 480;

    int coinsPermomentValue = 1;
    int dlgWidth = 513;
    int dlgHeight = 400;

    void Start() {
        LoadTextures();
        width = dlgWidth; height = dlgHeight;
        typeDialog = 22;
        LoadResources();
        isOK = false;
        isNO = false;
        BasicStart();
        title = _("artistsSpactacle_Title");
        Construct();
    }

    public void SetCity(Station st) {
        city = st;
    }

    void LoadResources() {
        ObjectBackPic                               =  UILoadTexture("GUI/panels/resfon");
        PanelPic                                    = UILoadTexture("GUI/panels/oo01o");
        Text_1                                      =  _("artistsForceText");
        mObjectName                                 =  _("SpecialArtistsName");
        ObjectPic                                   = (Texture)Core.loadTexture("GUI/buttons/Sun");

        PanelPicCoords                              = new Vector2();
        // Depends on width and height already being set in Start. With 513 by 400 this gives x =
        // 171 - 10 = 161 and y ≈ 133.3, the anchor for the picture, name, timer and progress
        // sprite.
        PanelPicCoords.x                            = ((float)width / 3f) - 10f;
        PanelPicCoords.y                            = (float)height / 3;

    }

    public override void DialogPreInit(int wnd){
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4 );
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void Update() {
        base.Update();
        // Core.getTime is divided by 1000 so it can be compared in seconds with the stored value,
        // which must parse as a number. Example: a value stored 100 seconds ago leaves 200
        // seconds, so the sprite is filled to 200/300 of its height, about 71 of 107 pixels.
        double tempTime = 300d - ((Core.getTime() / 1000d) - double.Parse(TaskData.GetString("lastTimeSpectacle")));
        if (tempTime > 0) {

            if (lastArtistTimerValue != (int)tempTime) {
                lastArtistTimerValue = (int)tempTime;
                string timerLabel = Functions.TimeToShortString(lastArtistTimerValue);
                float fillingPercent = (float)(tempTime / 300d);
                progressSprite.resize(resfonWidth - 8, (resfonHeight - 8) * fillingPercent);
                GUILabel(timeLabel, timerLabel);
            }
        } else{
            // Once the countdown reaches zero or below, including right after DoForce, the dialog
            // closes itself.
            Deactivate();
        }

    }

	public override void DialogInit(int wnd){

        #region styles
        UITextStyle leftButtonTextStyle = new UITextStyle(buttonStyle);
        leftButtonTextStyle.alignment = TextAnchor.MiddleRight;
        UITextStyle labelDialogTextStyle = new UITextStyle(labelStyle);
        labelDialogTextStyle.alignment = TextAnchor.MiddleCenter;
        UITextStyle rightButtonTextStyle = new UITextStyle(buttonStyle);
        rightButtonTextStyle.alignment = TextAnchor.MiddleCenter;
        UITextStyle textStyleLeftUpper = new UITextStyle(labelStyle);
        textStyleLeftUpper.alignment = TextAnchor.UpperLeft;
        #endregion
        Rect textRect = new Rect(50, 20, dlgWidth - 100, 140);
        GUILabel(textRect, Text_1);
        DrawWindowCenter(backWnd, new Rect(70, 130  , dlgWidth - 100, dlgHeight - 180), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(70, 130  , dlgWidth - 100, dlgHeight - 180), 8, 8, 8, 8);

        GUIDrawTexture(new Rect(PanelPicCoords.x    + 60, PanelPicCoords.y + 30 - 30 + 20, resfonWidth, resfonHeight), ObjectBackPic, 1);
        GUIDrawTexture(new Rect(PanelPicCoords.x    + 60 - 5, PanelPicCoords.y + 30 - 4 - 30 + 20, resfonWidth * 1.1f, resfonHeight * 1.1f), PanelPic);
        GUIDrawTexture(new Rect(PanelPicCoords.x + 55 + resfonWidth * 1.1f *0.5f - ObjectPic.width * 0.5f, PanelPicCoords.y + 26 - 30 + 20 + resfonHeight * 1.1f *0.5f - ObjectPic.height * 0.5f, ObjectPic.width, ObjectPic.height), ObjectPic, 0);
                                                   		
        // Names longer than 8 characters, and any name on a small screen, use the small style so
        // they fit the 99-pixel-wide label.
        GUILabel(new Rect(PanelPicCoords.x + 60 + 8, PanelPicCoords.y + 30 - 30 + 20 - 35, resfonWidth - 16, resfonHeight), mObjectName, new UITextStyle(useBigFonts || mObjectName.Length > 8 ? smallStyle : textStyle) {color = labelColor}, -1);
        double tempTime = 300d - ((Core.getTime() / 1000d) - double.Parse(TaskData.GetString("lastTimeSpectacle")));
        lastArtistTimerValue = (int)tempTime;
        string timerLabel = Functions.TimeToShortString(lastArtistTimerValue);
        float timePosY = useBigFonts ? 35 : 32;
        timeLabel = GUILabel(new Rect(PanelPicCoords.x + 60, PanelPicCoords.y + 30 - 30 + 20 + 80 - timePosY, resfonWidth, resfonHeight), timerLabel, new UITextStyle(useBigFonts ? textStyle : smallStyle) {color = labelColor}, -1); 
        

        // Drawn last so it overlays the backdrop. Update resizes this sprite and writes into
        // timeLabel, and both exist only after this method has run.
        progressSprite = GUIDrawTexture(new Rect(PanelPicCoords.x    + 60 + 4, PanelPicCoords.y + 20 + 30 - 30 + 4, resfonWidth - 8, resfonHeight - 8),resProgress, 1);
        Rect LeftButtonTextRect         = new Rect(130, 280, 280, 50);
        UIZoomButton rightButton        = (UIZoomButton) GUIButton(new Rect(90, 280, 380, 50),btnGold1, onForceButton);
        GUILabel(new Rect(60, 280, 380, 50), _("forceContract"), rightButtonTextStyle);
        rightButton.animationTargetScale       = new Vector3(1.1f, 1.1f, 1.1f);

        GUILabel(LeftButtonTextRect, coinsPermomentValue.ToString(), leftButtonTextStyle);
        GUIDrawTexture(new Rect(415, 282, coinsGold.width, coinsGold.height), coinsGold);

        UIZoomButton swhToCity = (UIZoomButton)GUIButton(new Rect(90, 330, 380, 50), btnSilver1, delegate {
            OnOkBtnClicked();
            DialogController.ShowCityDialog(city.idOnClient);
        });
        GUILabel(new Rect(85, 330, 380, 50), _("waiting"), rightButtonTextStyle);
        swhToCity.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
    }
    void onForceButton() {
        SoundManagerController.PlaySound((SoundType.onClick));
        // Nothing happens if the gold charge does not succeed. On success the show is forced and
        // the dialog is closed.
        if (Core.addGold(-1, 2404)){
			DoForce();
			Deactivate();
		}
    }
    void DoForce() {
        // Storing the current time minus 300 seconds makes the remaining time exactly zero, so the
        // countdown ends on the next Update.
        TaskData.SetString("lastTimeSpectacle", ((Core.getTime() / 1000d) - 300d).ToString());
        city.StartSpecialTransportation();

    }
    void GoToCity() {
    }

    public override void Activate(){
        ArrowController.ShowArrowOnRes(false);
        onActivated();
    }
    public override void Deactivate() {
        onDeactivated();
    }
    void OpenCity() {
        OnOkBtnClicked();
        DialogController.ShowCityDialog(city.idOnClient);
    }
}
