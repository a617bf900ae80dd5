/*
 * Shows one of four offer dialogs, chosen by OfferDialogType: a Twitter profile-background prompt,
 * an install-a-game offer, a friend-invitation confirmation and a panel for connecting Facebook,
 * Twitter and Vkontakte. Callers set the type with SetType and the key/value data with
 * SetParameters before Unity's Start runs, because Start reads both to size the window in
 * SetParametersInternal. DialogPreInit draws the frame and DialogInit hands off to one Draw method
 * per type. Update then keeps the social widgets in step with login state each frame.
 * postBonusCodeClickedTime is shared by the post handlers and DrawGUI, which shows a timed overlay
 * while it is nonzero.
 */
using System;
using System.Collections;

using UnityEngine;

/// <summary>
/// Frame drawing, GUI helpers, width, height, title and the isOK and isNO flags come from the base
/// classes; this class only chooses sizes and content per dialog type.
/// </summary>
public class UIOfferDialog : UIDialog
{
	
	private string MainText;
	private Texture Girl;
	private Vector2 GirlCoord;
    private Rect GirlRect;
	/// <summary>
	/// Default frame size in dialog units. SetParametersInternal overwrites both for each type it
	/// handles, and DialogPreInit centres the frame from them.
	/// </summary>
	private int dlgWidth = 450;
	private int dlgHeight = 380;
	/// <summary>
	/// A sixth of the girl texture's scaled width and height. They serve as the frame's top offset
	/// in DialogPreInit and as the origin of the girl image.
	/// </summary>
	private int offsetX;
	private int offsetY;
	private Rect btnRect;
	private Rect panelRect;
	private OfferDialogType dialogType;
	/// <summary>
	/// Offer data keyed by strings such as title, text, amount, appURL, iconURL, banner240 and
	/// banner480. The Hashtable indexer yields null for a missing key, and the presence checks
	/// throughout rely on that.
	/// </summary>
	private Hashtable parameters;
    /// <summary>
    /// Loader image drawn by DrawOfferGame while the icon downloads; Update spins it and
    /// LoadAppIcon hides it.
    /// </summary>
    private UISprite loaderSprite;
    /// <summary>
    /// Set true once a download returns a texture, which stops the loader spin in Update and keeps
    /// DrawOfferGame from drawing another loader.
    /// </summary>
    private bool isIconLoaded;
    /// <summary>
    /// Value of Core.getTime at the last bonus-code post click, or 0 when no post is in progress. A
    /// nonzero value blocks further posts and keeps the DrawGUI overlay up until DrawGUI resets it.
    /// </summary>
    private double postBonusCodeClickedTime;
    private UIStateButton FB_Button;
    /// <summary>
    /// Label3D returns an array of text instances, so showLabel3D shows or hides each group as one
    /// unit.
    /// </summary>
    private UITextInstance[] FB_ConnectedLabel;
    private UITextInstance[] FB_DisconnectedLabel;
        
    private UIStateButton TW_Button;
    private UITextInstance[] TW_ConnectedLabel;
    private UITextInstance[] TW_DisconnectedLabel;

    private UIStateButton VK_Button;
    private UITextInstance[] VK_ConnectedLabel;
    private UITextInstance[] VK_DisconnectedLabel;

    private UIZoomButton connect_FB;
    private UIZoomButton postFB_BonusCodeButton;
    private UITextInstance postFB_BonusCodeButtonLabel;
    private UITextInstance fb_ConnectLabel;
    private UITextInstance fb_RewardLabel;
    private UITextInstance fb_RewardCountLabel;
    private UISprite fb_CoinsReward;

    private UIZoomButton connect_TW;
    private UIZoomButton postTW_BonusCodeButton;
    private UITextInstance postTW_BonusCodeButtonLabel;
    private UITextInstance tw_ConnectLabel;
    private UITextInstance tw_RewardLabel;
    private UITextInstance tw_RewardCountLabel;
    private UISprite tw_CoinsReward;

    private UIZoomButton connect_VK;
    private UIZoomButton postVK_BonusCodeButton;
    private UITextInstance postVK_BonusCodeButtonLabel;
    private UITextInstance vk_ConnectLabel;
    private UITextInstance vk_RewardLabel;
    private UITextInstance vk_RewardCountLabel;
    private UISprite vk_CoinsReward;
    /// <summary>
    /// Must be called before Start, since SetParametersInternal branches on this value to size the
    /// window.
    /// </summary>
    public void SetType(OfferDialogType type) 
	{
		dialogType = type;
	}

    /// <summary>
    /// Order matters here. The girl texture and parameters must exist before SetParametersInternal
    /// reads their sizes and keys, and the sizes it sets must be in place before BasicStart and
    /// Construct run.
    /// </summary>
    private void Start()
    {
        LoadTextures();
		typeDialog = 351;
        
        // Loaded before SetParametersInternal because every size there is derived from Girl.width
        // and Girl.height.
        Girl = Core.loadTexture("GUI/girl/deta4ca02");
		SetParametersInternal();
		BasicStart();
		// Example: a girl texture 600 pixels high gives 600 * 0.9 / 3 - 18 = 162.
		posFonY     = Girl.height * .9f / 3 - 18f; 
		Construct();
    }

	private void SetTestParameters()
	{
		Hashtable test = new Hashtable();
		test.Add("cost", "Free");
		test.Add("name", "name");
		test.Add("appURL", "https://market.android.com/details?id=com.greatcompany.superawesomegame");
		test.Add("iconURL", "http://offer.example/awesome.png");
		test.Add("description", "some Text");
		test.Add("amount", "5");
		test.Add("terms", "From Example Games, with love!");
		test.Add("windowTitle", "Your ticket to Big Business!");
		test.Add("buttonText", "Download");
		test.Add("banner240", "http://offer.example/images/banners/offer_enbanner240x106.png");
		test.Add("banner480", "http://offer.example/images/banners/offer_enbanner480x212.png");
	
		parameters = test;

	}
	/// <summary>
	/// Sets title, text, window size and rectangles per dialog type. The outer width adds the girl
	/// image's scaled width to dlgWidth, and the outer height adds a third of its scaled height to
	/// dlgHeight. Example: dlgWidth 550, dlgHeight 350 and a 400 by 600 texture give width 550 +
	/// 360 = 910 and height 350 + 180 = 530.
	/// </summary>
	private void SetParametersInternal()
	{
		// The int casts truncate: a 400 by 600 texture gives offsetX 60 and offsetY 90.
		offsetY = (int)(Girl.height * .9f / 6);
		offsetX = (int)(Girl.width * .9f / 6);
		
		if (dialogType == OfferDialogType.OfferTwitterBackground)
		{
			title       = DialogBase._("twitter");
			MainText    = DialogBase._("twitterOfferBackground");
			dlgWidth    = 550;
			dlgHeight   = 350;
			width = dlgWidth + (int)(Girl.width * .9f);
			height = dlgHeight + (int)(Girl.height * .9f / 3);
			
			// With offsetX 60 and offsetY 90, the text panel sits at 330, 145 with a size of 340
			// by 200, to the right of the girl image at 90, 140.
			panelRect = new Rect(270 + offsetX, 55 + offsetY, 340, 200);
		    GirlRect = new Rect(offsetX + 30, offsetY + 50, Girl.width * 0.9f, Girl.height * 0.9f); 
		}
		else if (dialogType == OfferDialogType.OfferInstallGame)
		{
			// With either banner key present, only dlgWidth and dlgHeight change here. Title,
			// width, height and panelRect keep their earlier values, and LoadAppIcon later centres
			// the banner inside width and height.
			if (parameters [@"banner480"] != null || parameters [@"banner240"] != null)
			{
				dlgHeight = 500;
				dlgWidth = 500;
			}
			else
			{
				title = (string)parameters [@"windowTitle"];
				dlgHeight = 310;
				dlgWidth = 580;
				width = dlgWidth + (int)(Girl.width * .9f);
				height = dlgHeight + (int)(Girl.height * .9f / 3);
				panelRect = new Rect(width*0.21f + 20f, height*0.2f, width*0.57f, height*0.55f);
			}
			isOK = false;
			isNO = false;
			// The download runs as a coroutine while the dialog is built. isIconLoaded stays false
			// until a texture arrives, so Update spins the loader in the meantime.
			StartCoroutine(LoadAppIcon());
		}
		else if (dialogType == OfferDialogType.OfferInviteSocialFriends)
		{
			title = (string)parameters[@"title"];
			dlgWidth = 450;
			dlgHeight = 190;
			width = dlgWidth + (int)(Girl.width * .9f);
			height = dlgHeight + (int)(Girl.height * .9f / 3);
			isNO = true;
		}
        else if (dialogType == OfferDialogType.OfferConnectToSocialNetworks)
        {
            title = (string) parameters[@"title"];
            float deltaYForVK = 0;
            dlgWidth = 480;
            dlgHeight = 430;

            // Adds 80 units of height for the extra Vkontakte row and moves the girl image down by
            // the same amount.
            if (MainSocialController.ShouldUseVkontakte())
            {
                deltaYForVK = 80;
                dlgHeight += (int) deltaYForVK;
            }

            isNO = false;

            Girl = Core.loadTexture("GUI/girl/deta4ca");
            // GirlRect uses offsetX and offsetY as computed from the first texture. The next two
            // lines recompute them from this texture, and DialogPreInit's frame uses the new
            // values.
            GirlRect = new Rect(offsetX, offsetY + deltaYForVK, Girl.width * 0.9f, Girl.height * 0.9f);
            offsetY = (int) (Girl.height * .9f / 6);
            offsetX = (int) (Girl.width * .9f / 6);
            width = dlgWidth + (int) (Girl.width*.9f);
            height = dlgHeight + (int) (Girl.height*.9f/3);
        }
	}
	/// <summary>
	/// Stores the reference, not a copy. It must be called before Start, because every type except
	/// OfferTwitterBackground indexes parameters during setup and would throw on null.
	/// </summary>
	public void SetParameters(Hashtable _parameters)
	{
		parameters = _parameters;
	}

    public override void DialogPreInit(int wnd)
    {
        // Centres the frame on a 1024-unit-wide layout. dlgWidth 480 gives (1024 - 480) / 2 = 272,
        // minus left. The frame is 2 units narrower and 8 units taller than dlgWidth and
        // dlgHeight.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth - 2, dlgHeight + 8);
		// The install offer draws its own frame in NewDialogLook or shows a banner instead, so the
		// default frame is skipped for it.
		if (dialogType != OfferDialogType.OfferInstallGame)
		{
        	DrawWindowCenter(TopDialogRealrect);
        	DrawWindowBorder(TopDialogRealrect);
		}
    }

	/// <summary>
	/// Hands off to one Draw method per dialog type; a type not listed draws nothing here.
	/// </summary>
	public override void DialogInit(int wnd)
	{
		if (dialogType == OfferDialogType.OfferTwitterBackground)
		{
				DrawOfferTwitterBackground();
		}
		else if (dialogType == OfferDialogType.OfferInstallGame)
		{
			DrawOfferGame();
		}
		else if (dialogType == OfferDialogType.OfferInviteSocialFriends)
		{
			DrawOfferFriendsInvitation();
		}
        else if (dialogType == OfferDialogType.OfferConnectToSocialNetworks)
        {
            DrawOfferSocialLogIn();
        }
	}

	private void DrawOfferFriendsInvitation() 
	{
		// The centred text is drawn only when the caller supplied text; the title was already set
		// by SetParametersInternal.
		if (parameters[@"text"] != null)
    	{
			UITextStyle textStyle11 = new UITextStyle(UIDialog.labelStyle);
			textStyle11.alignment = TextAnchor.MiddleCenter;

    		GUILabel(new Rect(width * 0.05f+125f, height * 0.3f + 25f, width * 0.55f, height * 0.15f), (string)parameters[@"text"], textStyle11);
    	}
	}

    /// <summary>
    /// Draws the normal dialog first. While a bonus-code post is in progress, it then adds a
    /// full-screen overlay with a status line. The time since the click, divided by 1000, picks the
    /// phase: below 3 shows the posting message, from 3 up to 4 shows OK, and after that the
    /// timestamp is reset to 0, which removes the overlay and lets the post buttons work again.
    /// </summary>
    override protected void DrawGUI()
    {
        base.DrawGUI();

        if (postBonusCodeClickedTime != 0)
        {
            Matrix4x4 mtx = GUI.matrix;
            // The identity matrix lets the box use raw screen pixels, and the -4 origin with +8
            // size covers the edges completely. The saved matrix and skin are restored at the end
            // so that later GUI drawing keeps its own scaling.
            GUI.matrix = Matrix4x4.identity;
            GUI.Box(new Rect(-4, -4, Screen.width + 8, Screen.height + 8), string.Empty);

            GUISkin originalSkin = GUI.skin;
            GUI.skin = MenuPanel.Instance.skin;

            GUI.skin.label.normal.textColor = DialogBase.highlightColor;

            if ((Core.getTime() - postBonusCodeClickedTime) / 1000 < 3)
            {
                GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height * 0.5f - 25, 150, 50), DialogBase._("bonusCodePosting"));
            }
            else if ((Core.getTime() - postBonusCodeClickedTime) / 1000 < 4)
            {
                GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height * 0.5f - 25, 150, 50), "OK");
            }
            else
            {
                postBonusCodeClickedTime = 0;
            }

            GUI.skin = originalSkin;

            GUI.matrix = mtx;
        }
    }

    /// <summary>
    /// Builds each widget of the connect panel once. Each network gets a logo state button, a gold
    /// connect button with its label and reward line, a post-bonus-code button with its label, and
    /// connected and not-connected labels. Both variants of a row share one place, and Update hides
    /// the set that does not match the login state. The Vkontakte row is added only when
    /// MainSocialController.ShouldUseVkontakte is true; otherwise its fields stay null.
    /// </summary>
    private void DrawOfferSocialLogIn()
    {
        UITextStyle buttonTextStyle = new UITextStyle(UIDialog.buttonStyle);
        buttonTextStyle.alignment = TextAnchor.MiddleCenter;

        UITextStyle buttonTextStyle_1 = new UITextStyle(UIDialog.buttonStyle);
        buttonTextStyle.alignment = TextAnchor.MiddleLeft;

        UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
        labelStyle.alignment = TextAnchor.MiddleCenter;

        UITextStyle labelStyle_1 = new UITextStyle(UIDialog.labelStyle);
        labelStyle_1.alignment = TextAnchor.MiddleLeft;

        // body
        GUIDrawTexture(GirlRect, Girl);
        // body

        if (parameters[@"text"] != null)
        {
            UITextStyle labelStyle12 = new UITextStyle(labelStyle);
            labelStyle12.alignment = TextAnchor.MiddleCenter;

            // With the Vkontakte row present, the text moves up 40 units to make room.
            float textOffsetForVK = MainSocialController.ShouldUseVkontakte() ? 40 : 0;

            GUILabel(new Rect(width*0.05f + 180f, height*0.3f - 30f - textOffsetForVK, width*0.42f  + 45f, height*0.15f), (string)parameters[@"text"], labelStyle12);
        }

        // English places the reward count and coin 40 units further left than other locales: the
        // count's x is 305 + 130 - 10 = 425 in English and 465 otherwise.
        bool isLocaleEnglish = Initializer.locale == "en";
        // reward label offset
        float rewardLabelOffset = isLocaleEnglish ? -10 : 30;

        // buttons positions
        float x = 130;
        // Facebook rows move up by 20 units without Vkontakte and by 5 with it. For example, the
        // Facebook logo sits at y 300 or 315.
        float deltaYForVK = 20f;
        
        if (MainSocialController.ShouldUseVkontakte())
        {
            deltaYForVK = 5f;
        }
        
        // Logos start 68 units right of x, at 198. The Twitter row stays at 415 in both layouts.
        // The Vkontakte rect is taken from deltaYForVK before it changes below, so when used it
        // sits at 505.
        Rect FB_rect = new Rect(x + 68, 320 - deltaYForVK, FbBtn.width, FbBtn.height);
        Rect TW_rect = new Rect(x + 68, 415, TwBtn.width, TwBtn.height);
        Rect VK_rect = new Rect(x + 68, 510 - deltaYForVK, TwBtn.width, TwBtn.height);

        // Twitter
        TW_Button = (UIStateButton)GUIStateButton(TW_rect, new UITexture[2] { TwBtn, TwBtn_gray }, null, null);
        // Tapping the logo starts the same connect flow as the gold connect button.
        TW_Button.onTouchUpInside += sender => OnConnectTwitter();

        float yPostTwitterOffset = 20;
        
        postTW_BonusCodeButton = (UIZoomButton)GUIButton(new Rect(271, 405 + yPostTwitterOffset, 300, 40),
                                                                     UIDialog.btnGold1, OnPostTW_BonusCode);
        postTW_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
        // Russian text starts 35 units further right inside the post button.
        postTW_BonusCodeButtonLabel = GUILabel(
            new Rect(280 + (Initializer.locale == "ru" ? 35 : 0), 405 + yPostTwitterOffset, 300, 40),
            DialogBase._("postTwitterBonusCode"), buttonTextStyle);

        connect_TW = (UIZoomButton)GUIButton(new Rect(277, 407, 280, 45), UIDialog.btnGold1, OnConnectTwitter);
        connect_TW.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
        tw_ConnectLabel = GUILabel(new Rect(135 + x, 395 + yPostTwitterOffset, 300, 30), DialogBase._("twConnectShort"), buttonTextStyle_1);
        tw_RewardLabel = GUILabel(new Rect(165 + x, 430 + yPostTwitterOffset + 15, 100, 30), DialogBase._("bonusTutor"), labelStyle_1);
        // The reward shown is the server value times Core.deflatio, truncated by the int cast; for
        // example, 25 times 1.5 gives +37.
        tw_RewardCountLabel = GUILabel(new Rect(305 + x + rewardLabelOffset, 429 + yPostTwitterOffset + 15, 100, 30),
                                       "+" + ((int) (DataServerCS.GetTwitterReward()*Core.deflatio)).ToString(), labelStyle_1);
        tw_CoinsReward = GUIDrawTexture(new Rect(337 + x + rewardLabelOffset, 423 + yPostTwitterOffset + 15, coinsGold.width, coinsGold.height), coinsGold);

        // The connected and not-connected labels share one rect; Update shows one and hides the
        // other.
        TW_ConnectedLabel = Label3D(new Rect((43 + x), 438, 110, 30), DialogBase._("connected"),
                                    DialogBase.shadowColor, smallStyle);
        TW_DisconnectedLabel = Label3D(new Rect(43 + x, 438, 110, 30),
                                       DialogBase._("notConnected"), DialogBase.shadowColor, smallStyle);
        // Twitter

        // Facebook
        FB_Button = (UIStateButton)GUIStateButton(FB_rect, new UITexture[2] { FbBtn, FbBtn_gray }, null, null);
        FB_Button.onTouchUpInside += sender => OnConnectFacebook();
        
        postFB_BonusCodeButton = (UIZoomButton)GUIButton(new Rect(271, 335 - deltaYForVK, 300, 40),
                                                                    UIDialog.btnGold1, OnPostFB_BonusCode);
        postFB_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        postFB_BonusCodeButtonLabel = GUILabel(new Rect(280 + (Initializer.locale == "ru" ? 35 : 0), 335 - deltaYForVK, 300, 40),
                     DialogBase._("postFaceBookBonusCode"), buttonTextStyle);

        connect_FB = (UIZoomButton)GUIButton(new Rect(277, 315 - deltaYForVK, 280, 45), UIDialog.btnGold1, OnConnectFacebook);
        connect_FB.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        fb_ConnectLabel = GUILabel(new Rect(135 + x, 320 - deltaYForVK, 300, 30), DialogBase._("fbConnectShort"), buttonTextStyle_1);

        fb_RewardLabel = GUILabel(new Rect(165 + x, 370 - deltaYForVK, 100, 30), DialogBase._("bonusTutor"), labelStyle_1);
        fb_RewardCountLabel = GUILabel(new Rect(305 + x + rewardLabelOffset, 369 - deltaYForVK, 100, 30),
                                       "+" + ((int)(DataServerCS.GetFacebookReward() * Core.deflatio)).ToString(), labelStyle_1);
        fb_CoinsReward = GUIDrawTexture(new Rect(337 + x + rewardLabelOffset, 363 - deltaYForVK, coinsGold.width, coinsGold.height),
                     coinsGold);

        FB_ConnectedLabel = Label3D(new Rect(43 + x, 340 - deltaYForVK, 110, 30), DialogBase._("connected"),
                                    DialogBase.shadowColor, smallStyle);
        FB_DisconnectedLabel = Label3D(new Rect(43 + x, 345 - deltaYForVK, 110, 30),
                                       DialogBase._("notConnected"), DialogBase.shadowColor, smallStyle);
        // Facebook

        if (!MainSocialController.ShouldUseVkontakte())
        {
            return;
        }

        // Reset to a base shift of 180 for the Vkontakte row, which puts its post button at y 520
        // and its connect button at 505.
        deltaYForVK = 20f;
        deltaYForVK += 160f;

        // Vkontakte
        VK_Button = (UIStateButton)GUIStateButton(VK_rect, new UITexture[2] {VkBtn, VkBtn_gray}, null, null);
        VK_Button.onTouchUpInside += sender => OnConnectVkontakte();

        postVK_BonusCodeButton = (UIZoomButton)GUIButton(new Rect(271, 340 + deltaYForVK, 300, 40),
                                                                    UIDialog.btnGold1, OnPostVK_BonusCode);
        postVK_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        postVK_BonusCodeButtonLabel = GUILabel(new Rect(280 + (Initializer.locale == "ru" ? 35 : 0), 335 + deltaYForVK, 300, 40),
                     DialogBase._("postVkontakteBonusCode"), buttonTextStyle);

        connect_VK = (UIZoomButton)GUIButton(new Rect(277, 325 + deltaYForVK, 280, 45), UIDialog.btnGold1, OnConnectVkontakte);
        connect_VK.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

		vk_ConnectLabel = GUILabel(new Rect(135 + x, 330 + deltaYForVK, 300, 30), DialogBase._("vkConnectShort"), buttonTextStyle_1);

        vk_RewardLabel = GUILabel(new Rect(165 + x, 370 + deltaYForVK, 100, 30), DialogBase._("bonusTutor"), labelStyle_1);
        vk_RewardCountLabel = GUILabel(new Rect(305 + x + rewardLabelOffset, 369 + deltaYForVK, 100, 30),
                                       "+" + ((int)(DataServerCS.GetVkontakteReward() * Core.deflatio)).ToString(), labelStyle_1);
        vk_CoinsReward = GUIDrawTexture(new Rect(337 + x + rewardLabelOffset, 363 + deltaYForVK, coinsGold.width, coinsGold.height),
                     coinsGold);

        VK_ConnectedLabel = Label3D(new Rect(43 + x, 340 + deltaYForVK, 110, 30), DialogBase._("connected"),
                                    DialogBase.shadowColor, smallStyle);
        VK_DisconnectedLabel = Label3D(new Rect(43 + x, 345 + deltaYForVK, 110, 30),
                                       DialogBase._("notConnected"), DialogBase.shadowColor, smallStyle);
        // Vkontakte
    }

    /// <summary>
    /// When already logged in, this only plays the click sound. Otherwise it refreshes the
    /// connectivity flag with Core.internetConnection before reading Core.isInternetConnection. It
    /// then either starts the Twitter connection with the current sharing bonus code or shows the
    /// no-internet dialog.
    /// </summary>
    private void OnConnectTwitter()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        if (!IsLoggedOnTwitter())
        {
            Core.internetConnection();

            if (Core.isInternetConnection)
            {
                ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
            }
            else
            {
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"),
                                                                               "deta4ca03", Initializer.Localize("noInternetTitle"));
            }
        }
    }

    /// <summary>
    /// Same flow as OnConnectTwitter, for Facebook.
    /// </summary>
    private void OnConnectFacebook()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        if (!IsLoggedOnFacebook())
        {
            Core.internetConnection();

            if (Core.isInternetConnection)
            {
                ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
            }
            else
            {
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"),
                                                               "deta4ca03", Initializer.Localize("noInternetTitle"));
            }
        }
    }

    /// <summary>
    /// Same flow as OnConnectTwitter, for Vkontakte.
    /// </summary>
    private void OnConnectVkontakte()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        if (!IsLoggedOnVkontakte())
        {
            Core.internetConnection();

            if (Core.isInternetConnection)
            {
                ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
            }
            else
            {
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"),
                                                               "deta4ca03", Initializer.Localize("noInternetTitle"));
            }
        }
    }

    /// <summary>
    /// For the connect panel, this mirrors each network's login state onto its widgets every frame.
    /// When logged in, the state button goes to 0, the connected label and post button show, and
    /// the connect button and reward line hide. When logged out, the reverse applies, with state 1.
    /// Widget accesses are null-checked because the widgets exist only after DrawOfferSocialLogIn,
    /// and the Vkontakte ones stay null when that network is off.
    /// </summary>
    public override void Update()
	{
		base.Update();

        if (dialogType == OfferDialogType.OfferConnectToSocialNetworks)
        {
            if (IsLoggedOnFacebook())
            {
                if (FB_Button != null)
                {
                    FB_Button.state = 0;
                }

                if (FB_ConnectedLabel != null)
                {
                    showLabel3D(FB_ConnectedLabel, true);
                }

                if (TW_DisconnectedLabel != null)
                {
                    showLabel3D(FB_DisconnectedLabel, false);
                }

                if (postFB_BonusCodeButton != null)
                {
                    postFB_BonusCodeButton.hidden = false;
                }

                if (postFB_BonusCodeButtonLabel != null)
                {
                    postFB_BonusCodeButtonLabel.hidden = false;
                }

                if (fb_ConnectLabel != null)
                {
                    fb_ConnectLabel.hidden = true;
                }

                if (fb_RewardLabel != null)
                {
                    fb_RewardLabel.hidden = true;
                }

                if (fb_RewardCountLabel != null)
                {
                    fb_RewardCountLabel.hidden = true;
                }

                if (fb_CoinsReward != null)
                {
                    fb_CoinsReward.hidden = true;
                }

                if (connect_FB != null)
                {
                    connect_FB.hidden = true;
                }
            }
            else
            {
                if (FB_Button != null)
                {
                    FB_Button.state = 1;
                }

                if (FB_ConnectedLabel != null)
                {
                    showLabel3D(FB_ConnectedLabel, false);
                }

                if (FB_DisconnectedLabel != null)
                {
                    showLabel3D(FB_DisconnectedLabel, true);
                }

                if (postFB_BonusCodeButton != null)
                {
                    postFB_BonusCodeButton.hidden = true;
                }

                if (postFB_BonusCodeButtonLabel != null)
                {
                    postFB_BonusCodeButtonLabel.hidden = true;
                }

                if (fb_ConnectLabel != null)
                {
                    fb_ConnectLabel.hidden = false;
                }

                if (fb_RewardLabel != null)
                {
                    fb_RewardLabel.hidden = false;
                }

                if (fb_RewardCountLabel != null)
                {
                    fb_RewardCountLabel.hidden = false;
                }

                if (fb_CoinsReward != null)
                {
                    fb_CoinsReward.hidden = false;
                }

                if (connect_FB != null)
                {
                    connect_FB.hidden = false;
                }
            }

            if (IsLoggedOnTwitter())
            {
                if (TW_Button != null)
                {
                    TW_Button.state = 0;
                }

                if (TW_ConnectedLabel != null)
                {
                    showLabel3D(TW_ConnectedLabel, true);
                }

                if (TW_DisconnectedLabel != null)
                {
                    showLabel3D(TW_DisconnectedLabel, false);
                }

                if (postTW_BonusCodeButton != null)
                {
                    postTW_BonusCodeButton.hidden = false;
                }

                if (postTW_BonusCodeButtonLabel != null)
                {
                    postTW_BonusCodeButtonLabel.hidden = false;
                }

                if (tw_ConnectLabel != null)
                {
                    tw_ConnectLabel.hidden = true;
                }

                if (tw_RewardLabel != null)
                {
                    tw_RewardLabel.hidden = true;
                }

                if (tw_RewardCountLabel != null)
                {
                    tw_RewardCountLabel.hidden = true;
                }

                if (tw_CoinsReward != null)
                {
                    tw_CoinsReward.hidden = true;
                }

                if (connect_TW != null)
                {
                    connect_TW.hidden = true;
                }
            }
            else
            {
                if (TW_Button != null)
                {
                    TW_Button.state = 1;
                }

                if (TW_ConnectedLabel != null)
                {
                    showLabel3D(TW_ConnectedLabel, false);
                }

                if (TW_DisconnectedLabel != null)
                {
                    showLabel3D(TW_DisconnectedLabel, true);
                }

                if (postTW_BonusCodeButton != null)
                {
                    postTW_BonusCodeButton.hidden = true;
                }

                if (postTW_BonusCodeButtonLabel != null)
                {
                    postTW_BonusCodeButtonLabel.hidden = true;
                }

                if (tw_ConnectLabel != null)
                {
                    tw_ConnectLabel.hidden = false;
                }

                if (tw_RewardLabel != null)
                {
                    tw_RewardLabel.hidden = false;
                }

                if (tw_RewardCountLabel != null)
                {
                    tw_RewardCountLabel.hidden = false;
                }

                if (tw_CoinsReward != null)
                {
                    tw_CoinsReward.hidden = false;
                }

                if (connect_TW != null)
                {
                    connect_TW.hidden = false;
                }
            }

            if (IsLoggedOnVkontakte())
            {
                if (VK_Button != null)
                {
                    VK_Button.state = 0;
                }

                if (VK_ConnectedLabel != null)
                {
                    showLabel3D(VK_ConnectedLabel, true);
                }

                if (VK_DisconnectedLabel != null)
                {
                    showLabel3D(VK_DisconnectedLabel, false);
                }

                if (postVK_BonusCodeButton != null)
                {
                    postVK_BonusCodeButton.hidden = false;
                }

                if (postVK_BonusCodeButtonLabel != null)
                {
                    postVK_BonusCodeButtonLabel.hidden = false;
                }

                if (vk_ConnectLabel != null)
                {
                    vk_ConnectLabel.hidden = true;
                }

                if (vk_RewardLabel != null)
                {
                    vk_RewardLabel.hidden = true;
                }

                if (vk_RewardCountLabel != null)
                {
                    vk_RewardCountLabel.hidden = true;
                }

                if (vk_CoinsReward != null)
                {
                    vk_CoinsReward.hidden = true;
                }

                if (connect_VK != null)
                {
                    connect_VK.hidden = true;
                }
            }
            else
            {
                if (VK_Button != null)
                {
                    VK_Button.state = 1;
                }

                if (VK_ConnectedLabel != null)
                {
                    showLabel3D(VK_ConnectedLabel, false);
                }

                if (VK_DisconnectedLabel != null)
                {
                    showLabel3D(VK_DisconnectedLabel, true);
                }

                if (postVK_BonusCodeButton != null)
                {
                    postVK_BonusCodeButton.hidden = true;
                }

                if (postVK_BonusCodeButtonLabel != null)
                {
                    postVK_BonusCodeButtonLabel.hidden = true;
                }

                if (vk_ConnectLabel != null)
                {
                    vk_ConnectLabel.hidden = false;
                }

                if (vk_RewardLabel != null)
                {
                    vk_RewardLabel.hidden = false;
                }

                if (vk_RewardCountLabel != null)
                {
                    vk_RewardCountLabel.hidden = false;
                }

                if (vk_CoinsReward != null)
                {
                    vk_CoinsReward.hidden = false;
                }

                if (connect_VK != null)
                {
                    connect_VK.hidden = false;
                }
            }

        }
        else if (dialogType == OfferDialogType.OfferInstallGame && !isIconLoaded && loaderSprite != null)
        {
            // Spins the install offer's loader until a texture has loaded. The z angle drops by
            // 540 degrees per second, so at 60 frames per second each frame turns it 9 degrees.
            var currentAngle = loaderSprite.eulerAngles;
            var newAngle = new Vector3(currentAngle.x, currentAngle.y, currentAngle.z - 540f * Time.deltaTime);
            loaderSprite.eulerAngles = newAngle;
        }
	}

	/// <summary>
	/// Draws an OK and a cancel image button, 70 units apart, placed from the frame's width and
	/// height. OK runs OnBtnClicked, which closes the dialog, opens the offer and grants the
	/// reward; cancel only plays the click sound and closes the dialog.
	/// </summary>
	private void ChangeOkButton()
	{
		UITexture regularBtn  = new UITexture( Core.loadTexture("GUI/offerDialog/ok_new"));
		UITexture cloudsBtn = new UITexture( Core.loadTexture("GUI/offerDialog/cancel_new") );
		
		GUIButton(new Rect(TopDialogRealrect.width+15f, TopDialogRealrect.height+5f, regularBtn.width, regularBtn.height), regularBtn, OnBtnClicked);
		GUIButton(new Rect(TopDialogRealrect.width+85f, TopDialogRealrect.height+5f, cloudsBtn.width, cloudsBtn.height), cloudsBtn, delegate()
		{ 
			SoundManagerController.PlaySound(SoundType.onClick);
			Deactivate();
		});
	}

	/// <summary>
	/// Draws the install offer's own frame from a single panel texture over TopDialogRealrect as
	/// set in DialogPreInit, which skipped the default frame for this type.
	/// </summary>
	private void NewDialogLook() 
	{
		
		UITexture panel = new UITexture( Core.loadTexture("GUI/offerDialog/dialogsheet_green") );
		
		DrawWindowCenter(panel, TopDialogRealrect, 14f, 25f, 14f, 25f, new Rect(32f, 47f, 184f, 175f), true);
		DrawWindowBorder(panel, TopDialogRealrect, 25f, 35f, 25f, 30f);
	}

	/// <summary>
	/// When no banner key is present, this lays out the text offer: the frame, OK and cancel
	/// buttons, an inner panel, the girl image, the terms, the coin amount and, until LoadAppIcon
	/// finishes, a loader near where the icon appears.
	/// </summary>
	private void DrawOfferGame() 
	{
	
		if (parameters[@"banner480"] != null || parameters[@"banner240"] != null)
    	{
			DrawOfferGameBanner();
    	}
		else
		{
		NewDialogLook();
		
		
		ChangeOkButton();

		// This local texture hides the Girl field inside this method.
		UITexture Girl = UILoadTexture("GUI/girl/deta4ca00");

		UITextStyle textStyle11 = new UITextStyle(labelStyle);
		textStyle11.alignment = TextAnchor.MiddleLeft;
		textStyle11.scale = 1.1f;


		UITextStyle textStyle1 = new UITextStyle(labelStyle);
		textStyle1.scale = 1.3f;
				
		UITextStyle textStyle = new UITextStyle(label3DStyle);
		textStyle.color = Color.white;
		
			Rect       buttonRect = new Rect(310,115, 380,200);
			DrawWindowCenter(backWnd, buttonRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        	DrawWindowBorder(backWnd, buttonRect, 8, 8, 8, 8);
		    

		// body
		GUIDrawTexture(new Rect(
			TopDialogRealrect.x,
			TopDialogRealrect.y + 14f,
			Girl.width - 30,
			Girl.height - 30), Girl);
      	// body	
		
		if (parameters[@"terms"] != null)
		{
			Label3D(new Rect(width*0.45f + 50f, height*0.37f - 28f, width*0.32f, height*0.3f), (string)parameters[@"terms"], DialogBase.shadowColor, new Color(0.90234375f, 0.8671875f, 0.62109375f), textStyle11);
		}
		// The amount line is skipped when amount is missing or is the text 0. Convert.ToInt32
		// throws if the text is not an integer.
		if(parameters[@"amount"] != null && parameters[@"amount"].ToString() != "0")
		{
				
				
				Label3D(new Rect(width*0.45f - 365f, height*0.37f + 85f, width*0.9f, height*0.15f), "x" + Convert.ToInt32(parameters[@"amount"]).ToString(), DialogBase.shadowColor, new Color(1.0f, 0.8f, 0.3f), textStyle1);
			    GUIDrawTexture(new Rect(width*0.45f - 60f, height*0.37f + 95f, coinsGold.width + 4f, coinsGold.height + 4f), coinsGold);
		}

        if (!isIconLoaded)
        {
            // Setting gameObjectOriginInCenter and updating the vertices lets Update rotate the
            // loader about its centre.
            loaderSprite = GUIDrawTexture(new Rect(width * 0.45f - 20f, height * 0.37f, loader.width, loader.height), loader);

            loaderSprite.gameObjectOriginInCenter = true;
		    loaderSprite.updateVertPositions();
        }
		}
	}
	/// <summary>
	/// Picks banner480 on screens at least 800 pixels wide and banner240 on narrower ones, and only
	/// when that key is present. It downloads the banner with WWW and, when a texture arrives,
	/// marks the icon as loaded, hides the loader and draws the texture.
	/// </summary>
	private IEnumerator DrawOfferGameBanner()
	{

		string url = string.Empty;

		if ((parameters[@"banner480"] != null && Screen.width >= 800) || (parameters[@"banner240"] != null && Screen.width < 800))
		{
			if (Screen.width >= 800)
			{
				url = (string)parameters[@"banner480"];
			}
			else
			{
				url = (string)parameters[@"banner240"];
			}

			WWW www = new WWW(url);
			yield return www;
			if (www != null && www.texture != null)
			{
                isIconLoaded = true;

                if (loaderSprite != null)
                {
                    loaderSprite.hidden = true;
                }

				// The rect starts one full texture width left of the screen centre and one full
				// texture height above it.
				GUIDrawTexture(new Rect(Screen.width/2 - www.texture.width, Screen.height/2 - www.texture.height, www.texture.width, www.texture.height), www.texture);

			}
		}
	}
	/// <summary>
	/// Closes the dialog through OnOkBtnClicked, then opens appURL if present and grants amount as
	/// gold. int.Parse throws on text that is not an integer, so amount must hold digits. An amount
	/// of 0 is passed to Core.addGold as 0.
	/// </summary>
	private void OnBtnClicked()
	{
		OnOkBtnClicked();
		
		if (parameters[@"appURL"] != null)
		{
			Application.OpenURL((string)parameters[@"appURL"]);
		}
		
		if (parameters[@"amount"] != null)
		{
            Core.addGold(int.Parse(parameters[@"amount"].ToString()),StatType.OfferWindowReward);
		}
	}

	/// <summary>
	/// Draws the girl, an inner panel at panelRect from SetParametersInternal, MainText inside it,
	/// and a reward line with a silver coin.
	/// </summary>
	private void DrawOfferTwitterBackground()
	{
		// body
		GUIDrawTexture(GirlRect, Girl);
        
		DrawWindowCenter(backWnd, panelRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, panelRect, 8, 8, 8, 8);
        
		// The text is inset 5% on each side: a 340 by 200 panel gives a text area starting 17 and
		// 10 units in, sized 306 by 180.
		GUILabel(new Rect (panelRect.x + panelRect.width*0.05f, panelRect.y + panelRect.height*0.05f, panelRect.width*0.9f, panelRect.height*0.9f), MainText );

		UITextStyle textStyle = new UITextStyle(UIDialog.labelStyle);
		textStyle.alignment = TextAnchor.MiddleLeft;
		
		GUILabel(new Rect (320, 326, 100, 30), DialogBase._("bonusTutor"), textStyle);
		
		// Unlike the connect panel's rewards, this value is shown as returned, without
		// Core.deflatio.
		string bonus =  MainSocialController.GetBonusForTwitterBackground().ToString();
		
		GUILabel(new Rect (480, 325, 100, 30), "+" + bonus, textStyle);
		GUIDrawTexture( new Rect(570, 320, coinsSilver.width, coinsSilver.height), coinsSilver);
	}
	
	
	public override void OnNoBtnClicked()
	{
		base.OnNoBtnClicked();
	}
	
    /// <summary>
    /// Plays the click sound, performs the action for the current type and closes the dialog. The
    /// install offer only closes here; OnBtnClicked adds the URL and the gold.
    /// </summary>
    public override void OnOkBtnClicked()
    {
		SoundManagerController.PlaySound(SoundType.onClick);
		if (dialogType == OfferDialogType.OfferTwitterBackground)
		{
			TwitterAndroid.UpdateProfileBackgroundImage();
			Deactivate();
		}
		else if (dialogType == OfferDialogType.OfferInstallGame)
		{
			Deactivate();
		}
		else if (dialogType == OfferDialogType.OfferInviteSocialFriends)
		{
			// as yields null when friends is missing or is not an ArrayList, and that null is
			// passed on as the message argument. Only facebook and twitter send a message; any
			// other social value just closes the dialog. If no object named SocialController
			// exists, nothing is sent.
			ArrayList idfriends = parameters["friends"] as ArrayList;
			
			string social = (string)parameters["social"];
			
			if (social == "facebook")
			{
				GameObject socialController = GameObject.Find("SocialController");
			
				if (socialController != null)
				{
					socialController.SendMessage("PostFacebookInvitesToFriends", idfriends);
				}
			}
			else if (social == "twitter")
			{
				GameObject socialController = GameObject.Find("SocialController");
			
				if (socialController != null)
				{
					socialController.SendMessage("PostTwitterInvitesToFriends", idfriends);
				}
			}
			Deactivate();
		}
        else if (dialogType == OfferDialogType.OfferConnectToSocialNetworks)
        {
            Deactivate();
        }
    }

	/// <summary>
	/// Downloads a banner, or the iconURL image when neither banner key is set. When a texture
	/// arrives, it marks the icon loaded, hides the loader and draws the image; a download with no
	/// texture leaves the loader spinning. A banner also gets a button over its lower middle that
	/// runs OnBtnClicked.
	/// </summary>
	IEnumerator LoadAppIcon()
	{
		string url = string.Empty;
		
		if (parameters[@"banner480"] != null || parameters[@"banner240"] != null)
		{
			// banner480 is used on screens at least 800 wide when it is present, and also whenever
			// banner240 is missing; otherwise banner240 is used. Example: a 640-wide screen with
			// both keys gets banner240, but with only banner480 it still gets banner480.
			if ((Screen.width >= 800 && parameters[@"banner480"] != null) || parameters[@"banner240"] == null)
			{
				url = (string)parameters[@"banner480"];
			}
			else
			{
				url = (string)parameters[@"banner240"];
			}
			WWW www = new WWW(url);
			yield return www;
			if (www != null && www.texture != null)
			{
                isIconLoaded = true;

                if (loaderSprite != null)
                {
                    loaderSprite.hidden = true;
                }

                // The texture's pixel size is divided by GetScale to get dialog units, then
                // centred within width and height. For width 1000, a 480-wide texture and scale 1,
                // x is (1000 - 480) / 2 = 260.
                float scale = GetScale();
				float btnWidth = 180f;
				float btnHeight = 60f;
				// The button is 180 by 60, halved to 90 by 30 when the screen is narrower than 800
				// pixels, then divided by scale.
				if (Screen.width < 800)
				{
					btnWidth /= 2f;
					btnHeight /= 2f;
				}
				Rect picRect = new Rect((width - www.texture.width / scale) / 2f, (height - www.texture.height / scale) / 2f, 
				                        www.texture.width / scale, www.texture.height / scale);
				GUIDrawTexture(picRect, www.texture);
				// The button's top sits 1.1 button heights above the picture's bottom edge,
				// leaving a tenth of a button height below it, and it is centred horizontally on
				// the picture.
				GUIButton(new Rect(picRect.x + picRect.width / 2f - btnWidth / scale / 2f, picRect.y + picRect.height - btnHeight / scale*1.1f, btnWidth / scale, btnHeight / scale), string.Empty, OnBtnClicked);
			}
		}
		else
		{
			// Without banner keys, the small app icon from iconURL is fetched instead.
			url = (string)parameters[@"iconURL"];
			WWW www = new WWW(url);
			yield return www;
			if (www != null && www.texture != null)
			{
                isIconLoaded = true;

                if (loaderSprite != null)
                {
                    loaderSprite.hidden = true;
                }

				// The icon is drawn at 56 by 56 units, slightly up and left of where DrawOfferGame
				// placed the loader.
				GUIDrawTexture(new Rect(width*0.45f - 40f, height*0.37f - 20f, 56f, 56f), www.texture);
			}
		}
	}

    /// <summary>
    /// Sets hidden on each instance of a Label3D result. A null array is ignored, but a null
    /// element would throw.
    /// </summary>
    private void showLabel3D(UITextInstance[] label3D, bool show)
    {
        if (label3D != null)
        {
            for (int i = 0; i < label3D.Length; i++)
            {
                label3D[i].hidden = !show;
            }
        }
    }

    /// <summary>
    /// Ignored while a previous post's overlay is still running. After a fresh connectivity check,
    /// it stamps the click time, which starts DrawGUI's overlay, then logs in to Facebook with a
    /// message. The message is the fbNowIPlaying text, plus the fbNowIPlayingMyId format filled
    /// with the bonus code when one exists; a null or empty code adds nothing.
    /// </summary>
    private void OnPostFB_BonusCode()
    {
        if (postBonusCodeClickedTime != 0)
        {
            return;
        }

        Core.internetConnection();

        if (!Core.isInternetConnection)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
            return;
        }

        postBonusCodeClickedTime = Core.getTime();

        string bonuscode = MainSocialController.GetBonusCodeForSharing();

         MainSocialController.LoginFacebookWithMessage(
            DialogBase._Social("fbNowIPlaying") + (string.IsNullOrEmpty(bonuscode)
                                                       ? string.Empty
                                                       : string.Format(DialogBase._("fbNowIPlayingMyId"), bonuscode)),
            DialogBase._Social("gameName"), DialogBase._Social("fbLink"),
            DialogBase._Social("fbGameDescription"),
            DialogBase._Social("fbIconLink"), DialogBase._Social("fbNowIPlayingCaption"));
    }

    /// <summary>
    /// Same guard, connectivity check and overlay timing as the Facebook post. It shares through
    /// MainSocialController.ShareTwitter with the BONUS_CODE post type, appending the
    /// twNowIPlayingMyId text only for a non-empty bonus code.
    /// </summary>
    private void OnPostTW_BonusCode()
    {
        if (postBonusCodeClickedTime != 0)
        {
            return;
        }

        Core.internetConnection();

        if (!Core.isInternetConnection)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
            return;
        }

        postBonusCodeClickedTime = Core.getTime();

        string bonuscode = MainSocialController.GetBonusCodeForSharing();

        MainSocialController.ShareTwitter(
            DialogBase._Social("twNowIPlaying") + (string.IsNullOrEmpty(bonuscode) ? string.Empty : string.Format(DialogBase._("twNowIPlayingMyId"), bonuscode)),
            SocialPostTypes.BONUS_CODE);

    }

    /// <summary>
    /// Same guard and overlay timing as the other post handlers, for Vkontakte. The link,
    /// description, icon and caption texts reuse the Facebook keys.
    /// </summary>
    private void OnPostVK_BonusCode()
    {
        if (postBonusCodeClickedTime != 0)
        {
            return;
        }

        if (!Core.isInternetConnection)
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
            return;
        }

        postBonusCodeClickedTime = Core.getTime();

        string bonuscode = MainSocialController.GetBonusCodeForSharing();

        MainSocialController.OnLoginVkontakteWithMessage(
            DialogBase._Social("vkNowIPlaying") + (string.IsNullOrEmpty(bonuscode) ? string.Empty : string.Format(DialogBase._("vkNowIPlayingMyId"), bonuscode)),
            DialogBase._Social("gameName"), DialogBase._Social("fbLink"),
            DialogBase._Social("fbGameDescription"),
            DialogBase._Social("fbIconLink"), DialogBase._Social("fbNowIPlayingCaption"));

    }

    /// <summary>
    /// Resets the zoom target scale to 1. The cast throws InvalidCastException for any button that
    /// is not a UIZoomButton.
    /// </summary>
    protected void BtnOnMouseEnter(UIButton button)
    {
        ((UIZoomButton)button).animationTargetScale = Vector3.one;
    }
}
