/*
 * Lets the player share a captured screenshot to Facebook, Twitter or Vkontakte, or save it to
 * device storage, after turning its pixels into packed ARGB integers. Callers pass the pixels and
 * size through the public setters before Start, which sizes and builds the dialog and launches the
 * ScreenshotEncode coroutine. A button pressed before encoding ends only records its choice in
 * selectedValue. While that choice waits, OnGUI covers the screen with a loading notice, and when
 * isFinished turns true OnFinishedLoading replays the chosen handler. Each share path sends
 * colorInt with imgWidth and imgHeight and closes the dialog, or starts a login first when the
 * player is not connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIScreenshotDialog : UIDialog {

	#region Constants
	#endregion

	#region Private data fields

    /// <summary>
    /// Default size used when the daily bonus rows are shown; Start changes both before copying
    /// them into width and height.
    /// </summary>
    int dlgWidth = 455;
    int dlgHeight = 435;

    /// <summary>
    /// Button rectangles filled in DialogInit and passed to AddButton and GUIButton; btnRectSave
    /// also anchors the daily bonus labels.
    /// </summary>
    Rect btnRectSend;
    Rect btnRectSendTwitter;
    Rect btnRectSendVkontakte;
    Rect btnRectSave;
	#endregion
    public byte[] byteArray;
    /// <summary>
    /// Packed ARGB pixels, one int per pixel, vertically flipped from colors; rebuilt by
    /// ScreenshotEncode and handed unchanged to every share and save call.
    /// </summary>
    public int[] colorInt;
    public int imgWidth;
    public int imgHeight;
    /// <summary>
    /// Source pixels from SetColor32; these and imgWidth have to be set before Start, since
    /// ScreenshotEncode reads both at once.
    /// </summary>
    private Color32[] colors;
    private bool _isFinished = false;
    /// <summary>
    /// The setter calls OnFinishedLoading only on the change from false to true, so a pending
    /// choice is replayed once even if true is assigned again.
    /// </summary>
    private bool isFinished
    {
        get
        {
            return _isFinished;
        }
        set
        {
            bool isFinBefore = _isFinished;
            _isFinished = value;
            if (_isFinished == true && isFinBefore == false)
            {
                OnFinishedLoading();
            }

        }
    }
    private UIZoomButton sendToTwitter;
    private UIZoomButton sendToFacebook;
    private UIZoomButton sendToVkontakte;
    private UIZoomButton saveToPhotos;
    private int _selectedValue = 0;
    /// <summary>
    /// Pending choice: 0 none, 1 save, 2 Facebook, 3 Twitter, 4 Vkontakte. Click handlers assign it
    /// only while it is 0, so the first button pressed during encoding wins; the setter calls
    /// OnButtons when the value first leaves 0.
    /// </summary>
    private int selectedValue
    {
        get
        {
            return _selectedValue;
        }
        set
        {
            int prevValue = _selectedValue;
            _selectedValue = value;
            if (prevValue == 0 && _selectedValue > 0)
                OnButtons();
        }
    }

    /// <summary>
    /// Sets button target scales to Vector3.one while a choice is pending and to buttonZoom
    /// otherwise; the Vkontakte button exists only when DialogInit created it, hence the null
    /// check.
    /// </summary>
    private void OnButtons()
    {
        if (selectedValue > 0)
        {
            sendToFacebook.animationTargetScale = Vector3.one;
            sendToTwitter.animationTargetScale = Vector3.one;
            saveToPhotos.animationTargetScale = Vector3.one;
            if (sendToVkontakte != null)
                sendToVkontakte.animationTargetScale = Vector3.one;
        }
        else
        {
            sendToFacebook.animationTargetScale = buttonZoom;
            sendToTwitter.animationTargetScale = buttonZoom;
            saveToPhotos.animationTargetScale = buttonZoom;
            if (sendToVkontakte != null)
                sendToVkontakte.animationTargetScale = buttonZoom;
        }
    }

    /// <summary>
    /// Runs once encoding ends and calls the handler of the remembered button; since isFinished is
    /// now true, that handler does the real work instead of storing the choice again.
    /// </summary>
    private void OnFinishedLoading()
    {

        if (selectedValue == 1)
            OnPhotosButtonClicked();
        if (selectedValue == 2)
            OnFacebookButtonClicked();
        if (selectedValue == 3)
            OnTwitterButtonClicked();
        if (selectedValue == 4)
            OnVkontakteButtonClicked();
    }

	#region DialogWindowBase implementation

	private void Start()
	{
        // Width shrinks to 405 when no daily bonus info is shown; the height then comes from the
        // Vkontakte check alone, 500 to fit the extra button row or 435 otherwise.
        bool showDailyBonus = MainSocialController.DoDisplayDailyBonusInfo();
        if (!showDailyBonus)
        {
            dlgHeight = 355;
            dlgWidth = 405;
        }
        if (MainSocialController.ShouldUseVkontakte())
        {
            dlgHeight = 500;
        }
        else
        {
            dlgHeight = 435;
        }

		// Size and dialog type are set before BasicStart and Construct; encoding starts last, so
		// colors must already be set by then.
		LoadTextures();
        isNO = false;
        typeDialog = 36;
        height = dlgHeight;
        width = dlgWidth;
		BasicStart();
		title = _("screenshotTitle");
		Construct();
        StartCoroutine(ScreenshotEncode());
	}

    private void OnGUI()
    {
        // Draws only while a choice waits for encoding: a box 4 pixels larger than the screen on
        // every side blocks the view, and the loading label uses the menu skin, after which the
        // previous skin is restored.
        if (isFinished == false && selectedValue > 0)
        {
            GUI.Box(new Rect(-4, -4, Screen.width + 8, Screen.height + 8), string.Empty);

            GUISkin prevSkin = GUI.skin;
            GUI.skin = MenuPanel.Instance.skin;
            GUI.skin.label.normal.textColor = highlightColor;
            GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height * 0.5f - 25, 150, 50), _("screenShotLoading"));
            GUI.skin = prevSkin;
        }
    }

	public override void DialogPreInit(int wnd)
	{
        // Centers the frame on a 1024-wide layout: with dlgWidth 455, (1024 - 455) / 2 is 284 in
        // integer division, then shifted by left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	/// <summary>
	/// Draw dialog's interior.
	/// </summary>
	public override void DialogInit( int wnd )
    {
        bool showDailyBonus = MainSocialController.DoDisplayDailyBonusInfo();
        float btnY = 145;

		// Each button is 1.5 times btnGold1 wide and starts 0.75 of that width left of the middle,
		// so it is centered; rows sit 65 apart from y 145, which puts Save at 275, or at 340 when
		// the Vkontakte row is added.
		btnRectSend = new Rect((right - left) / 2 - btnGold1.width / 2 - btnGold1.width * 0.25f, btnY, btnGold1.width * 1.5f, btnGold1.height);
        AddButton("SendBtn", btnRectSend);

        btnY += 65;
        btnRectSendTwitter = new Rect((right - left) / 2 - btnGold1.width / 2 - btnGold1.width * 0.25f, btnY, btnGold1.width * 1.5f, btnGold1.height);
        AddButton("SendTwitterBtn", btnRectSendTwitter);

        if (MainSocialController.ShouldUseVkontakte())
        {
            btnY += 65;
            btnRectSendVkontakte = new Rect((right - left) / 2 - btnGold1.width / 2 - btnGold1.width * 0.25f, btnY, btnGold1.width * 1.5f, btnGold1.height);
            AddButton("SendVkontakteBtn", btnRectSendVkontakte);
        }

        btnY += 65;
        btnRectSave = new Rect((right - left) / 2 - btnGold1.width / 2 - btnGold1.width * 0.25f, btnY, btnGold1.width * 1.5f, btnGold1.height);
        AddButton("SaveBtn", btnRectSave);

        UITextStyle wordWrapStyle = new UITextStyle(labelStyle);
        wordWrapStyle.alignment = TextAnchor.MiddleCenter;

        GUILabel(new Rect((right - left) / 2 - btnGold1.width / 2 - btnGold1.width * 0.25f - 50, 40, 350, 100), _("publishOrSaveSceenshot"));
        // The returned buttons are kept so OnButtons can rescale them later.
        sendToFacebook = (UIZoomButton)GUIButton(btnRectSend, btnGold1, _("sendToFacebook"), OnFacebookButtonClicked);
        saveToPhotos = (UIZoomButton)GUIButton(btnRectSave, btnGold1, _("saveToPhotos"), OnPhotosButtonClicked);
        sendToTwitter = (UIZoomButton)GUIButton(btnRectSendTwitter, btnGold1, _("sendToTwitter"), OnTwitterButtonClicked);
        if (MainSocialController.ShouldUseVkontakte())
        {
            sendToVkontakte = (UIZoomButton)GUIButton(btnRectSendVkontakte, btnGold1, _("sendToVkontakte"), OnVkontakteButtonClicked);
        }

        // Bonus text, amount and coin icon are placed relative to btnRectSave, so they move down
        // with the Save button when the Vkontakte row is present.
        if (showDailyBonus)
        {
            GUILabel(new Rect(btnRectSave.x - 100, btnRectSave.y + 75, 450, 30), _("screenshotDailyInfo"), wordWrapStyle);
            GUILabel(new Rect(btnRectSave.x + (btnRectSave.width * 0.28f), btnRectSave.y + 125, 50, 30), "+" + MainSocialController.GetBonusForScreenshotPosting(), wordWrapStyle);
            GUIDrawTexture(new Rect(btnRectSave.x + (btnRectSave.width * 0.55f), btnRectSave.y + 120, coinsSilver.width, coinsSilver.height), coinsSilver);
        }
	}

    private void OnPhotosButtonClicked()
    {

        // In the editor this only logs and closes without saving.
        if (Application.isEditor)
        {
            ESDebug.Log("OnPhotosButtonClicked");
            Deactivate();
            return;
        }

        // Before encoding ends the click only records choice 1 and waits; OnFinishedLoading calls
        // this method again later.
        if (isFinished == false)
        {
            if (selectedValue == 0)
                selectedValue = 1;
            return;
        }

        OnSaveScreenshot();
        Deactivate();

    }

    private void OnFacebookButtonClicked()
    {

        // Records choice 2 for replay once encoding ends.
        if (isFinished == false)
        {
            if (selectedValue == 0)
                selectedValue = 2;
            return;
        }
        OnSendScreenshot();
    }

    private void OnVkontakteButtonClicked()
    {

        // Records choice 4 for replay once encoding ends.
        if (isFinished == false)
        {
            if (selectedValue == 0)
                selectedValue = 4;
            return;
        }
        OnSendScreenshotVkontakte();
    }
    
    private void OnTwitterButtonClicked()
    {
        // In the editor it sends OnPostedScreenshotInTwitter with "true" to the iOSConnector
        // object and closes without posting.
        if (Application.isEditor)
        {
            ESDebug.Log("OnPhotosButtonClicked");
            GameObject gameObj = GameObject.Find("iOSConnector");
            gameObj.SendMessage("OnPostedScreenshotInTwitter", "true", SendMessageOptions.DontRequireReceiver);
            Deactivate();
            return;
        }

        if (isFinished == false)
        {
            // Records choice 3 for replay once encoding ends.
            if (selectedValue == 0)
                selectedValue = 3;
            return;
        }

        OnSendScreenshotTwitter();
    }

    private void OnSendScreenshot()
    {
       
        // The guard is repeated here because these senders must do nothing until colorInt is
        // complete.
        if (isFinished == false)
        {
            return;
          
        }
          // When not logged in, the connect call gets the sharing bonus code and the dialog stays
          // open; otherwise the post gets the same joined message in three text arguments plus the
          // link alone, and the dialog closes.
          if (IsLoggedOnFacebook() == false)
        {
            ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            MainSocialController.PostScreenshotOnWall(_("fbNowIPlayingAndroid") + " " + _("fbLinkScreenshotAndroid"), _("fbNowIPlayingAndroid") + " " + _("fbLinkScreenshotAndroid"), _("fbLinkScreenshotAndroid"), _("fbNowIPlayingAndroid")+ " " + _("fbLinkScreenshotAndroid") , colorInt, imgWidth, imgHeight);
            Deactivate();
        }
    }

    private void OnSendScreenshotTwitter()
    {
        
        if (isFinished == false)
        {
            return;
        }
        // Outside the editor only: when not logged in, the Twitter connect starts with the bonus
        // code; otherwise the message and pixels are posted and the dialog closes.
        if (!Application.isEditor)
        {

            if (IsLoggedOnTwitter() == false)
            {
                ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
            }
            else
            {
                TwitterAndroid.postUpdateWithColorArray(_("twScreenshotMsgAndroid"), colorInt, imgWidth, imgHeight);

                Deactivate();
            }
        }
        

    }


    private void OnSendScreenshotVkontakte()
    {

        if (isFinished == false)
        {
            return;
        }
        // Same shape as the Twitter path, posting with the same message keys as the Facebook post.
        if (!Application.isEditor)
        {

            if (IsLoggedOnVkontakte() == false)
            {
                ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
            }
            else
            {
                MainSocialController.PostScreenshotOnWallVkontakte(_("fbNowIPlayingAndroid") + " " + _("fbLinkScreenshotAndroid"), _("fbNowIPlayingAndroid") + " " + _("fbLinkScreenshotAndroid"), _("fbLinkScreenshotAndroid"), _("fbNowIPlayingAndroid") + " " + _("fbLinkScreenshotAndroid"), colorInt, imgWidth, imgHeight);
                Deactivate();
            }
        }


    }

    private void OnSaveScreenshot()
    {


        if (isFinished == false)
        {
            return;
        }

        // Each save increments the stored screenshotPicIndex counter; the file name is the local
        // time as year-month-day-hour-minute-second plus .png, under DCIM in the folder
        // JavaConnector.GetPath returns, or under persistentDataPath when that is null or empty.
        if (!Application.isEditor)
        {
            string dcimFolder = string.Empty;
            dcimFolder = JavaConnector.GetPath();

            int screenshotPicCounter = PlayerPrefs.GetInt("screenshotPicIndex", 0);
            screenshotPicCounter++;
            PlayerPrefs.SetInt("screenshotPicIndex", screenshotPicCounter);
            string savePath = string.Empty;
            string curTime = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            if (string.IsNullOrEmpty(dcimFolder))
            {
                savePath = Application.persistentDataPath + "/" + curTime  + ".png";
            }
            else
            {
                savePath = dcimFolder + "/DCIM/" + curTime + ".png";
            }

            MainSocialController.SaveScreenshot(savePath, colorInt, imgWidth, imgHeight);
        }

    }

    /// <summary>
    /// Setters the opening code uses to pass the image data in before Start.
    /// </summary>
    public void SetBytes(byte[] bytesToSet)
    {
        byteArray = bytesToSet;
    }
    public void SetColorInt(int[] _colorInt)
    {
        colorInt = _colorInt;
    }
    public void SetWidth(int _imgWidth)
    {
        imgWidth = _imgWidth;
    }
    public void SetHeight(int _imgHeight)
    {
        imgHeight = _imgHeight;
    }

    public void SetColor32(Color32[] _colors)
    {
        colors = _colors;
    }

    /// <summary>
    /// Builds colorInt as a vertically flipped copy of colors. For index i at row r = i / imgWidth
    /// and column c = i % imgWidth, it reads the pixel mirrored within the row, r * imgWidth +
    /// (imgWidth - 1 - c), and writes it to colors.Length - 1 - i. The two mirrors cancel across
    /// columns, so with length imgWidth * imgHeight, output row k holds input row imgHeight - 1 -
    /// k. Example, width 3, height 2: i = 0 reads index 2 and writes index 5.
    /// </summary>
    IEnumerator ScreenshotEncode()
    {
        colorInt = new int[colors.Length];
        for (int i = 0; i < colors.Length; i++)
        {
            int forZeroHeight = i / imgWidth;
            // Yields one frame before every fourth row, at i = 0, 4 * imgWidth and so on,
            // spreading the work over frames.
            if (i % (4 * imgWidth) == 0)
            {
                yield return 0;
            }
            forZeroHeight = (forZeroHeight + 1) * imgWidth - ((i % imgWidth) + 1);
            // Packs alpha, red, green and blue from high byte to low; an alpha of 255 shifted left
            // 24 makes the int negative.
            colorInt[colors.Length - i - 1] = ((int)colors[forZeroHeight].a << 24 | (int)colors[forZeroHeight].r << 16 | (int)colors[forZeroHeight].g << 8 | (int)colors[forZeroHeight].b);
        }
        yield return 0;
        // Waits one more frame, then setting isFinished replays any pending button through
        // OnFinishedLoading.
        isFinished = true;
        yield break;
    }

	#endregion
}
