/*
 * Shows a friends dialog with five tabs: sent invites, a community list of random users, incoming
 * requests, and Twitter and Facebook friend pickers, all sharing one scrollable list. Start loads
 * textures and builds the scroller. DialogInit creates every button and label once; after that the
 * tab handlers only toggle hidden flags, set state and call UpdatePeople, which points people at
 * one of Core's lists and has UpdateScrollerData rebuild every row. Update calls RefreshDialog
 * each frame so the dialog reacts to profile validity, social logins, connectivity and pending
 * server calls. On the social tabs, coroutines download avatar pictures into a pool of at most
 * seven recycled sprites, and ProceedDownloading moves that pool along as the list scrolls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UIInviteDialog : UIDialog
{
	const float panelwidth = 91;
	/// <summary>
	/// Row height before scaling. Each list row advances panelheight * verticalScale + indent = 91
	/// * 0.8 + 4 = 76.8 units, and every row layout below repeats this formula.
	/// </summary>
	const float panelheight = 91;

    /// <summary>
    /// Size of the avatar download window: ProceedDownloading visits MAX_LOADED_IMAGES + 1 = 6
    /// rows, starting at the first row it computes from the scroll offset.
    /// </summary>
    private const int MAX_LOADED_IMAGES = 5;
	
    /// <summary>
    /// The declared order fixes the ints that setTab accepts: 0 Invites, 1 Community, 2 Requests, 3
    /// InviteFacebook, 4 InviteTwitter.
    /// </summary>
    public enum TabState {Invites, Community, Requests, InviteFacebook, InviteTwitter}
    /// <summary>
    /// Chooses which Core list UpdatePeople shows. DialogInit and the first RefreshDialog give only
    /// Requests its own selected look, so every other value first appears with the Community tab
    /// highlighted.
    /// </summary>
    public TabState state = TabState.Community;
	
    /// <summary>
    /// Frame pieces drawn around the list area in DialogInit. RefreshDialog hides them while the
    /// player has no valid profile and shows them again on the first frame with a valid one.
    /// </summary>
    UISprite[] InternalFrameSprites_Part1;
    UISprite[] InternalFrameSprites_Part2;
	
    /// <summary>
    /// True only while RefreshDialog runs. Tab handlers check it and skip their click sound while
    /// it is set.
    /// </summary>
    bool internalUpdate = false;
	
    UITexture inviteCloseTexture;

    UIStateButton TwitterInviteButton;
    UIStateButton FacebookInviteButton;
    UIButton RequestsButton;
    UIButton RequestsButtonOn;
    UIButton InvitesButton;
    UIButton InvitesButtonOn;
    UIButton CommunityButton;
    UIButton CommunityButtonOn;
    /// <summary>
    /// Each tab label exists four times: SS copies in black, placed 3 units right and down as a
    /// shadow, and TS copies in the highlight color, each in an active and an inactive style.
    /// Handlers show one style pair and hide the other.
    /// </summary>
    UITextInstance InvitesButtonLabel_activeSS;
    UITextInstance InvitesButtonLabel_activeTS;
    UITextInstance InvitesButtonLabel_inactiveSS;
    UITextInstance InvitesButtonLabel_inactiveTS;
    UITextInstance CommunityButtonLabel_activeSS;
    UITextInstance CommunityButtonLabel_activeTS;
    UITextInstance CommunityButtonLabel_inactiveSS;
    UITextInstance CommunityButtonLabel_inactiveTS;
    UITextInstance RequestsButtonLabel_activeSS;
    UITextInstance RequestsButtonLabel_activeTS;
    UITextInstance RequestsButtonLabel_inactiveSS;
    UITextInstance RequestsButtonLabel_inactiveTS;
    UITextInstance FacebookInviteButtonLabel_activeSS;
    UITextInstance FacebookInviteButtonLabel_activeTS;
    UITextInstance FacebookInviteButtonLabel_inactiveSS;
    UITextInstance FacebookInviteButtonLabel_inactiveTS;
    UITextInstance TwitterInviteButtonLabel_activeSS;
    UITextInstance TwitterInviteButtonLabel_activeTS;
    UITextInstance TwitterInviteButtonLabel_inactiveSS;
    UITextInstance TwitterInviteButtonLabel_inactiveTS;
    UITextInstance noInternetMsgLabel;
    /// <summary>
    /// Shown together with goToProfileButton when Core.isValidUserName rejects the current user
    /// name. In that case RefreshDialog hides every tab control.
    /// </summary>
    UITextInstance noProfileLabel;
    UIButton goToProfileButton;
    UITextInstance goToProfileButtonLabel;
    UISprite loaderSprite;

    /// <summary>
    /// Gold button at the bottom of the Invites tab. Its click opens the bonus code dialog.
    /// </summary>
    UIButton InviteAddButton;
    UISprite InviteAddButtonSprite;
    UITextInstance InviteAddButtonLabel;

    /// <summary>
    /// Bottom button of the Community tab. It buys a new batch of random users, and its label shows
    /// the current price.
    /// </summary>
    UIButton CommunityRefreshButton;
    UISprite CommunityRefreshButtonSprite;
    UITextInstance CommunityRefreshButtonLabel;
    UISprite CommunityRefreshButtonCoinsSprite;

    /// <summary>
    /// The Twitter and Facebook action buttons share btnConnectSocialRect. Their labels read either
    /// the connect text or the invite text, depending on login state.
    /// </summary>
    UIButton ConnectSocialTWButton;
    UITextInstance ConnectSocialTWButtonLabel;
    UIButton ConnectSocialFBButton;
    UITextInstance ConnectSocialFBButtonLabel;

    UITexture panel;
    UITexture Requests;
    UITexture invites;
    UITexture Community;
    UITexture twitterInvite;
    UITexture twitterInvitePic;
    UITexture facebookInvite;
    UITexture facebookInvitePic;
    /// <summary>
    /// Placeholder pictures for social rows, shown until a downloaded avatar replaces them.
    /// </summary>
    Texture TwBtnCustom;
    Texture FbBtnCustom;
	
    /// <summary>
    /// The On textures mark the selected tab. Invites, Community and Requests each have a normal
    /// button and an On button at nearly the same spot, and the handlers show only one of the pair.
    /// </summary>
    UITexture RequestsOn;
    UITexture invitesOn;
    UITexture CommunityOn;
    UITexture twitterInviteOn;
    UITexture twitterInviteOnPic;
    UITexture facebookInviteOn;
    UITexture facebookInviteOnPic;
	
    UITexture girlAva;
    UITexture boyAva;
    UITexture avatar_nobody;
    UITexture InviteRefresh;
    UITexture InviteAdd;

    /// <summary>
    /// Bottom button rects, computed in Start once btnGold1 can be measured.
    /// </summary>
    Rect btnInviteAddRect;
    Rect btnCommunityRefreshRect;
    Rect btnNoProfileRect;
    Rect btnConnectSocialRect;

    UIScrollableVerticalLayout scroller;
    /// <summary>
    /// True while a server call started here is running, either through requestFeedback or through
    /// the Community refresh. It blocks another paid refresh and makes RefreshDialog spin the
    /// loader.
    /// </summary>
    bool isRequst = false;
	
    /// <summary>
    /// Extra coins added to GET_RANDOM_USER_COST for the next Community refresh. It grows by 2 per
    /// paid refresh and is kept in PlayerPrefs between sessions.
    /// </summary>
    int increaseRefreshCost = 0;

    /// <summary>
    /// Dialog size in pixels. Most rects below derive from it; for example, the list area is
    /// dlgWidth - 190 by dlgHeight - 155, which is 425 by 415.
    /// </summary>
    int dlgWidth = 615;
    int dlgHeight = 570;
    float verticalScale = 0.8f;
    int indent = 4;

    /// <summary>
    /// Holds a reference to one of Core's ArrayLists, not a copy. Removing an entry from that Core
    /// list, as inPeopleBtnClicked does for invites, therefore also removes it here.
    /// </summary>
    ArrayList people = new ArrayList();

    /// <summary>
    /// Pool of avatar sprites for the social tabs. CreateSprite caps it at seven entries, and
    /// DownloadImage recycles entries by binding them to another row index.
    /// </summary>
    private List<AvatarImage> sprites = new List<AvatarImage>();

    /// <summary>
    /// Default means the sprite shows a placeholder texture; Downloaded means it shows a picture
    /// fetched from the network.
    /// </summary>
    private enum ImageState { Default, Downloaded }

    /// <summary>
    /// Links one pooled sprite to the list row it currently shows. i is that row index, state
    /// records whether a download was started for the row, and picState records which kind of
    /// texture the sprite carries. The sprite reference is set only in the constructor.
    /// </summary>
    private class AvatarImage
    {
        private int mI;
        private UISprite mSprite;
        private ImageState mState;
        private ImageState mPicState;

        public AvatarImage(int _i, UISprite _sprite, ImageState _state, ImageState _picState)
        {
            this.mI = _i;
            this.mSprite = _sprite;
            this.mState = _state;
            this.mPicState = _picState;
        }

        /// <summary>
        /// Rebinds the entry to another row without touching the sprite. PlaceSpriteOnIndex calls
        /// it last, after the sprite has been moved.
        /// </summary>
        public void SetParams(int _i, ImageState _state, ImageState _picState)
        {
            this.mI = _i;
            this.mState = _state;
            this.mPicState = _picState;
        }

        public int i { get { return mI; } }
        public UISprite sprite { get { return mSprite; } }
        public ImageState state { get { return mState; } }
        public ImageState picState { get { return mPicState; } set { mPicState = value; } }
    }

    public UIInviteDialog()
    {
    }

    /// <summary>
    /// Maps the scroller offset onto the scrollbar thumb and shows or hides the arrow buttons.
    /// scrollPosition.y is near 0 at the top and becomes negative as the content moves down, which
    /// is what both arrow tests below assume.
    /// </summary>
    private void RecalcPosForScroll()
    {
        Vector3 v3 = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
        // How far the content can scroll. When it is zero or negative, the content fits and the
        // thumb stays at scroollMinYPos.
        float scrollSpan = this.scroller.contentSize.y - this.scroller.touchFrame.height;
        // Example: content 1000 and frame 415 give scrollSpan 585. At y = -292.5 the formula gives
        // scroollMinYPos + 405 * (-0.5), because scroollMaxYPos - scroollMinYPos is 405, so the
        // thumb sits 202.5 lower in value than its resting place.
        v3.y = scrollSpan > 0 ? scroollMinYPos - (scroollMinYPos - scroollMaxYPos) * this.scroller.scrollPosition.y / scrollSpan : scroollMinYPos;
        scrollButtonSprite.position = v3;
        if(arrowTopButton!=null)
		{
			// After this step the top arrow is hidden exactly when scrollPosition.y >= -5, that
			// is, within 5 units of the top. hidden is flipped only when it disagrees with that
			// test.
			if(arrowTopButton.hidden != (this.scroller.scrollPosition.y>=(-5)))
				arrowTopButton.hidden=!arrowTopButton.hidden;
		}
			
		if(arrowBottomButton!=null)
		{			
			// The bottom arrow ends up hidden when y is below -(contentSize.y - frame height) +
			// 10. With content 1000 and frame 415, that means below -575, within 10 units of the
			// end.
			if(arrowBottomButton.hidden != (this.scroller.scrollPosition.y<(-this.scroller.contentSize.y+this.scroller.touchFrame.height + 10)))
				arrowBottomButton.hidden=!arrowBottomButton.hidden;
		}
    }
	
    private bool _neadShow_ScrollBar = true;
    /// <summary>
    /// Shows or hides the four scrollbar sprites together. The setter returns early when the value
    /// is unchanged, and otherwise it dereferences sprites that only DialogInit creates.
    /// </summary>
    public bool neadShow_ScrollBar
    {
        get
        { return _neadShow_ScrollBar; }
        set
        {
            if (_neadShow_ScrollBar == value)
                return;

            _neadShow_ScrollBar = value;
            scrollBackgroundTopSprite.hidden = !value;
            scrollBackgroundCenterSprite.hidden = !value;
            scrollBackgroundBottomSprite.hidden = !value;
            scrollButtonSprite.hidden = !value;
        }
    }

    public Vector2 scrollPosition = Vector2.zero;

    /// <summary>
    /// Each arrow press scrolls by 355 units with animation. Adding moves toward the top, because
    /// offsets are negative further down.
    /// </summary>
    public void onArrowTop()
    {
        scroller.scrollTo((int)(this.scroller.scrollPosition.y + 355), true);
    }

    public void onArrowBottom()
    {
        scroller.scrollTo((int)(this.scroller.scrollPosition.y - 355), true);
    }

    public UITexture arrowTop;
    public UITexture arrowBottom;
    public UITexture scrollButton;
    public UITexture scrollBackground;

    private UIButton arrowTopButton;
    private UIButton arrowBottomButton;

    private UISprite scrollButtonSprite;

    private UISprite scrollBackgroundTopSprite;
    private UISprite scrollBackgroundCenterSprite;
    private UISprite scrollBackgroundBottomSprite;

    private float scroollMinYPos;
    private float scroollMaxYPos;

    private bool lastFbState;
    private bool lastTwState;

    private List<int> facebookSelectedIndexes;
    private List<int> twitterSelectedIndexes;

    /// <summary>
    /// Sets every sprite in src to the requested visibility. A null array is ignored, which covers
    /// the frame arrays before DialogInit fills them.
    /// </summary>
    private void showArrayOfSprites(UISprite[] src, bool show)
    {
        if (src != null)
        {
            for (int i = 0; i < src.Length; i++)
            {
                src[i].hidden = !show;
            }
        }
    }

    public void setFirstTimeUse(bool _itsFirstTimeUse)
    {
    }

    /// <summary>
    /// Unboxes the argument as int and casts it to TabState. An int outside 0..4 yields a value
    /// that no case in UpdatePeople matches, so people would stay as it was.
    /// </summary>
    public void setTab(object __tabState)
    {
        TabState tState = (TabState) ((int)__tabState);

        state = tState;
    }

    /// <summary>
    /// Centered styles for row buttons and user names, built once in Start and passed to every row
    /// builder.
    /// </summary>
    UITextStyle mTextStyleForButton;
    UITextStyle mTextStyleForUserName;
    /// <summary>
    /// Loads the tab, avatar, panel and scrollbar textures, fixes the dialog size, creates the
    /// scroller with its touch handlers, and prepares the selection lists and row text styles.
    /// width and height are assigned before base.BasicStart, and base.Construct runs last, after
    /// the scroller exists.
    /// </summary>
    void Start()
    {
        title = DialogBase._("topWeekly");

        invites = base.UILoadTexture("GUI/buttons/friends/1");
        Community = base.UILoadTexture("GUI/buttons/friends/2");
        Requests = base.UILoadTexture("GUI/buttons/friends/3");
        twitterInvite = base.UILoadTexture("GUI/buttons/friends/2");
        // The social tab buttons show the gray icon in state 0 and the colored icon in state 1.
        twitterInvitePic = UIDialog.TwBtn_gray;
        facebookInvite = base.UILoadTexture("GUI/buttons/friends/2");
        facebookInvitePic = UIDialog.FbBtn_gray;

        invitesOn = base.UILoadTexture("GUI/buttons/friends/1-on");
        CommunityOn = base.UILoadTexture("GUI/buttons/friends/2-on");
        RequestsOn = base.UILoadTexture("GUI/buttons/friends/3-on");
        twitterInviteOn = base.UILoadTexture("GUI/buttons/friends/2-on");
        twitterInviteOnPic = UIDialog.TwBtn;
        facebookInviteOn = base.UILoadTexture("GUI/buttons/friends/2-on");
        facebookInviteOnPic = UIDialog.FbBtn;

        inviteCloseTexture = base.UILoadTexture("InviteClose");
        panel = base.UILoadTexture("GUI/panels/oo01o");

        girlAva = base.UILoadTexture("GUI/panels/avatar_girl");
        boyAva = base.UILoadTexture("GUI/panels/avatar_boy");
        avatar_nobody = base.UILoadTexture("GUI/panels/avatar_nobody");
        InviteRefresh = base.UILoadTexture("GUI/buttons/menu/InviteRefresh");
        InviteAdd = base.UILoadTexture("GUI/buttons/menu/InviteAdd");

        TwBtnCustom = Core.loadTexture("GUI/icons/Twitter_custom_icon");
        FbBtnCustom = Core.loadTexture("GUI/icons/Facebook_custom_icon");
        LoadTextures();
        typeDialog = 65;

        // Storing the login states now lets RefreshDialog detect a later change from logged out to
        // logged in.
        lastFbState = IsLoggedOnFacebook();
        lastTwState = IsLoggedOnTwitter();
        base.height = dlgHeight;
        base.width = dlgWidth;
        isNO = false;
        base.BasicStart();

        this.arrowTop = base.UILoadTexture("GUI/buttons/arrowTop");
        this.arrowBottom = base.UILoadTexture("GUI/buttons/arrowDown");
        this.scrollButton = base.UILoadTexture("GUI/buttons/00");
        this.scrollBackground = base.UILoadTexture("GUI/buttons/01");

        // btnInviteAddRect is centered at 12/20 of the width. With dlgWidth 615 that is x = 369 -
        // btnGold1.width / 2, at y = 570 - 55 = 515. The refresh and connect rects share that
        // origin but are 60 wider.
        btnInviteAddRect = new Rect((12 * dlgWidth / 20) - (btnGold1.width / 2), dlgHeight - 55, btnGold1.width, btnGold1.height);
        btnCommunityRefreshRect = new Rect((dlgWidth * 12 / 20) - (btnGold1.width / 2), dlgHeight - 55, btnGold1.width + 60, btnGold1.height);
        btnConnectSocialRect = new Rect((dlgWidth * 12 / 20) - (btnGold1.width / 2), dlgHeight - 55, btnGold1.width + 60, btnGold1.height);
        btnNoProfileRect = new Rect((dlgWidth / 2) - 60, (dlgHeight/2) + 20, btnGold1.width + 20, btnGold1.height);

        // The list sits 175 units in and 70 down from the dialog's top-left corner, sized 425 by
        // 415, inside the frame that DialogInit draws at (175, 67).
        this.scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
        this.scroller.position = new Vector3(175 + left, -(70 + top), -50);
        this.scroller.baseOffsetChild = new Vector2(left, this.top);
        this.scroller.baseMargin = new Vector4(10, 0, 0, 0);
        this.scroller.setSize(dlgWidth - 190, dlgHeight - 155);
        

        // Touch start only syncs the thumb and arrows, and shows the scrollbar if the content
        // needs one.
        UIScrollableVerticalLayout.onSomeHandler onTouchBeganHandler = delegate {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;
        };

        // When momentum scrolling stops, the scrollbar is hidden and the avatar download window is
        // moved to the new position.
        UIScrollableVerticalLayout.onSomeHandler onEndedScrollingHandler = delegate {
            RecalcPosForScroll();
            neadShow_ScrollBar = false;

            ProceedDownloading();
        };

        // Shared by the moved, ended and scrolling events. Each event resyncs the bar and asks
        // ProceedDownloading to fetch pictures for newly reached rows.
        UIScrollableVerticalLayout.onSomeHandler onTouchUpHandler = delegate {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;

            ProceedDownloading();
        };

        scroller.onTouchBeganHandler = onTouchBeganHandler;
        scroller.onTouchMovedHandler = onTouchUpHandler;
        scroller.onTouchEndedHandler = onTouchUpHandler;
        scroller.onEndedScrollingHandler = onEndedScrollingHandler;
        scroller.onScrollingHandler = onTouchUpHandler;

        // Checkbox selections for the social tabs, holding row indexes. UpdateScrollerData clears
        // the list for the active social tab on each rebuild.
        facebookSelectedIndexes = new List<int>();
        twitterSelectedIndexes = new List<int>();
		
		mTextStyleForButton = new UITextStyle(buttonStyle);
		mTextStyleForButton.alignment = TextAnchor.MiddleCenter;
		
		// User names use labelStyle centered in the highlight color; row buttons use buttonStyle
		// centered.
		mTextStyleForUserName = new UITextStyle(labelStyle);
		mTextStyleForUserName.alignment = TextAnchor.MiddleCenter;
		mTextStyleForUserName.color = DialogBase.highlightColor;
		
        base.Construct();
    }

    public override void DialogPreInit(int wnd)
    {
        // Centers the outer window on a 1024-wide layout: x = (1024 - 615) / 2 - left = 204 - left
        // with integer division, 10 units from the top, 8 taller than the dialog.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        base.DrawWindowCenter(TopDialogRealrect);
        base.DrawWindowBorder(TopDialogRealrect);
    }

    /// <summary>
    /// Points people at the Core list for the current tab, retitles the dialog and rebuilds all
    /// rows. A state outside the listed cases leaves people and the title unchanged, but the
    /// rebuild still runs.
    /// </summary>
    public void UpdatePeople()
    {
        switch (state)
        {
            case TabState.Invites:
                base.setTitleText_Base(DialogBase._("Invites"));
                people = Core.invitedFriends;
                break;

            case TabState.Community:
                base.setTitleText_Base(DialogBase._("Community"));
                people = Core.posibleInvitedFriends;
                break;

            case TabState.Requests:
                base.setTitleText_Base(DialogBase._("Requests"));
                people = Core.invitesFriends;
                break;

            case TabState.InviteTwitter:
                base.setTitleText_Base(DialogBase._("twitter"));
                people = Core.possibleTwitterFriends;
                break;

            case TabState.InviteFacebook:
                base.setTitleText_Base(DialogBase._("facebook"));
                people = Core.possibleFacebookFriends;
                break;
        }
        UpdateScrollerData();
    }

    private void GetIncreaseRefreshCostValue()
    {
        // Restores the extra refresh price while less than 8.64e7 Core.getTime units have passed
        // since SetIncreaseRefreshCostValue saved it; after that it resets to 0. With no saved
        // time, PlayerPrefs.GetFloat returns 0, so the elapsed value is Core.getTime itself.
        if (Core.getTime() - PlayerPrefs.GetFloat("increaseRefreshCostTime") < 8.64e7)
        {
            // Inside the window but without a saved value, increaseRefreshCost keeps whatever it
            // already holds.
            if (PlayerPrefs.HasKey("increaseRefreshCostValue"))
            {
                increaseRefreshCost = PlayerPrefs.GetInt("increaseRefreshCostValue");
            }
        }
        else
        {
            increaseRefreshCost = 0;
        }
    }

    /// <summary>
    /// Saves the price increase together with the current time, which restarts the window that
    /// GetIncreaseRefreshCostValue checks.
    /// </summary>
    private void SetIncreaseRefreshCostValue()
    {
        PlayerPrefs.SetFloat("increaseRefreshCostTime", (float)Core.getTime());
        PlayerPrefs.SetInt("increaseRefreshCostValue", increaseRefreshCost);
    }

    /// <summary>
    /// Builds every control once: the list frame, the scrollbar pieces, the arrow buttons, the five
    /// tabs with their label sets, the bottom action buttons, the loader, and the no-internet and
    /// no-profile messages. It reads textures and the scroller that Start created, so it must come
    /// after Start. It restores the refresh price first so the refresh label shows it, and it ends
    /// with RefreshDialog so the first frame already has the right controls.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        GetIncreaseRefreshCostValue();

        // The list frame is 425 by 421 at (175, 67): the list height 415 plus 6.
        InternalFrameSprites_Part1 = base.DrawWindowCenter(UIDialog.backWnd, new Rect(175, 67, dlgWidth - 190, dlgHeight - 155 + 6), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        InternalFrameSprites_Part2 = base.DrawWindowBorder(UIDialog.backWnd, new Rect(175, 67, dlgWidth - 190, dlgHeight - 155 + 6), 8, 8, 8, 8);

        // The scrollbar column sits at the list's right edge, x = 175 + 615 - 190 - 16 = 584. The
        // 421-high track is split into an 8-high top cap, a 405-high middle starting at y 75, and
        // an 8-high bottom cap at y 75 + 405 = 480.
        Rect scrollTopRect = new Rect(175 + dlgWidth - 190 - 16, 67, 16, 8);
        Rect scrollCenterRect = new Rect(175 + dlgWidth - 190 - 16, 75, 16, dlgHeight - 155 + 6 - 8 - 8);
        Rect scrollBottomRect = new Rect(175 + dlgWidth - 190 - 16, 75 + dlgHeight - 155 + 6 - 8 - 8, 16, 8);

        // Source rects slice the track texture: rows 0 to 12 form the top cap, rows 12 to 16 are
        // stretched for the middle, and rows 16 to 28 form the bottom cap.
        scrollBackgroundTopSprite = base.GraphicsDrawTexture(scrollTopRect, scrollBackground, new Rect(0, 0, 29, 12), 0, 0, 0, 0);
        scrollBackgroundCenterSprite = base.GraphicsDrawTexture(scrollCenterRect, scrollBackground, new Rect(0, 12, 29, 4), 0, 0, 0, 0);
        scrollBackgroundBottomSprite = base.GraphicsDrawTexture(scrollBottomRect, scrollBackground, new Rect(0, 16, 29, 12), 0, 0, 0, 0);

        Rect scrollButtonRect = new Rect(175 + dlgWidth - 190 - 16, 67, 16, 16);
        scrollButtonSprite = base.GUIDrawTexture(scrollButtonRect, scrollButton);
        // The thumb's travel. Its starting y becomes scroollMinYPos, and scroollMaxYPos lies 405
        // further (421 track minus the 16-high thumb). RecalcPosForScroll interpolates between the
        // two.
        scroollMinYPos = scrollButtonSprite.position.y;
        scroollMaxYPos = scroollMinYPos + dlgHeight - 155f + 6f - 16f;
        scrollPosition.x = 50;

        // Arrow buttons sit above and below the list, at y 41 and 570 - 85 + 3 = 488, shifted 70
        // right of center and twice their texture width.
        arrowTopButton = base.GUIButton(new Rect(dlgWidth / 2 - arrowTop.width / 2 + 70, 41, arrowTop.width * 2, arrowTop.height), arrowTop, onArrowTop);
        arrowBottomButton = base.GUIButton(new Rect(dlgWidth / 2 - arrowBottom.width / 2 + 70, dlgHeight - 85 + 3, arrowBottom.width * 2, arrowBottom.height), arrowBottom, onArrowBottom);

        // Active labels use labelStyle and inactive ones use textStyle. Both get a
        // highlight-colored text variant and a black shadow variant.
        UITextStyle activeTextStyle = new UITextStyle(labelStyle);
        activeTextStyle.alignment = TextAnchor.MiddleCenter;
        activeTextStyle.color = DialogBase.highlightColor;

        UITextStyle inactiveTextStyle = new UITextStyle(textStyle);
        inactiveTextStyle.alignment = TextAnchor.MiddleCenter;
        inactiveTextStyle.color = DialogBase.highlightColor;

        UITextStyle activeShadowStyle = new UITextStyle(labelStyle);
        activeShadowStyle.alignment = TextAnchor.MiddleCenter;
        activeShadowStyle.color = new Color(0, 0, 0);

        UITextStyle inactiveShadowStyle = new UITextStyle(textStyle);
        inactiveShadowStyle.alignment = TextAnchor.MiddleCenter;
        inactiveShadowStyle.color = new Color(0, 0, 0);

        // Each tab's shadow copies are offset 3 units from the text copies: (103, 133) against
        // (100, 130). Community and Requests repeat this 100 and 200 units lower.
        InvitesButtonLabel_activeSS = base.GUILabel(new Rect(103 - invites.width, 133 - invites.height / 2, invites.width * 2, invites.height), DialogBase._("invites"), activeShadowStyle, -1);
        InvitesButtonLabel_activeTS = base.GUILabel(new Rect(100 - invites.width, 130 - invites.height / 2, invites.width * 2, invites.height), DialogBase._("invites"), activeTextStyle, -1);
        // Active labels start hidden, so every tab shows its inactive pair until a tab is
        // selected.
        InvitesButtonLabel_activeTS.hidden = true;
        InvitesButtonLabel_activeSS.hidden = true;
        InvitesButtonLabel_inactiveSS = base.GUILabel(new Rect(103 - invites.width, 133 - invites.height / 2, invites.width * 2, invites.height), DialogBase._("invites"), inactiveShadowStyle, -1);
        InvitesButtonLabel_inactiveTS = base.GUILabel(new Rect(100 - invites.width, 130 - invites.height / 2, invites.width * 2, invites.height), DialogBase._("invites"), inactiveTextStyle, -1);

        CommunityButtonLabel_activeSS = base.GUILabel(new Rect(103 - Community.width, 233 - Community.height / 2, Community.width * 2, Community.height), DialogBase._("community"), activeShadowStyle, -1);
        CommunityButtonLabel_activeTS = base.GUILabel(new Rect(100 - Community.width, 230 - Community.height / 2, Community.width * 2, Community.height), DialogBase._("community"), activeTextStyle, -1);
        CommunityButtonLabel_activeSS.hidden = true;
        CommunityButtonLabel_activeTS.hidden = true;
        CommunityButtonLabel_inactiveSS = base.GUILabel(new Rect(103 - Community.width, 233 - Community.height / 2, Community.width * 2, Community.height), DialogBase._("community"), inactiveShadowStyle, -1);
        CommunityButtonLabel_inactiveTS = base.GUILabel(new Rect(100 - Community.width, 230 - Community.height / 2, Community.width * 2, Community.height), DialogBase._("community"), inactiveTextStyle, -1);

        RequestsButtonLabel_activeSS = base.GUILabel(new Rect(103 - Requests.width, 333 - Requests.height / 2, Requests.width * 2, Requests.height), DialogBase._("requests"), activeShadowStyle, -1);
        RequestsButtonLabel_activeTS = base.GUILabel(new Rect(100 - Requests.width, 330 - Requests.height / 2, Requests.width * 2, Requests.height), DialogBase._("requests"), activeTextStyle, -1);
        RequestsButtonLabel_activeSS.hidden = true;
        RequestsButtonLabel_activeTS.hidden = true;
        RequestsButtonLabel_inactiveSS = base.GUILabel(new Rect(103 - Requests.width, 333 - Requests.height / 2, Requests.width * 2, Requests.height), DialogBase._("requests"), inactiveShadowStyle, -1);
        RequestsButtonLabel_inactiveTS = base.GUILabel(new Rect(100 - Requests.width, 330 - Requests.height / 2, Requests.width * 2, Requests.height), DialogBase._("requests"), inactiveTextStyle, -1);

        // Twitter and Facebook tabs are two-state buttons rather than button pairs. State 1 means
        // selected and shows the colored icon.
        TwitterInviteButton = (UIStateButton)base.GUIStateButton(new Rect(108 - twitterInviteOn.width / 2 + 7, 420 - twitterInviteOn.height / 2 + 10, twitterInviteOn.width, twitterInviteOn.height), new UITexture[] {
            twitterInvitePic, twitterInviteOnPic}, null, null, new Vector2(twitterInviteOn.width * 0.75f, twitterInviteOn.height * 0.7f), true);
        TwitterInviteButtonLabel_activeSS = base.GUILabel(new Rect(133 - twitterInvite.width, 433 - twitterInvite.height / 2, twitterInvite.width * 1.5f, twitterInvite.height), DialogBase._("twitterInvite"), activeShadowStyle, -1);
        TwitterInviteButtonLabel_activeTS = base.GUILabel(new Rect(130 - twitterInvite.width, 430 - twitterInvite.height / 2, twitterInvite.width * 1.5f, twitterInvite.height), DialogBase._("twitterInvite"), activeTextStyle, -1);
        TwitterInviteButtonLabel_activeSS.hidden = true;
        TwitterInviteButtonLabel_activeTS.hidden = true;
        TwitterInviteButtonLabel_inactiveSS = base.GUILabel(new Rect(133 - twitterInvite.width, 433 - twitterInvite.height / 2, twitterInvite.width * 1.5f, twitterInvite.height), DialogBase._("twitterInvite"), inactiveShadowStyle, -1);
        TwitterInviteButtonLabel_inactiveTS = base.GUILabel(new Rect(130 - twitterInvite.width, 430 - twitterInvite.height / 2, twitterInvite.width * 1.5f, twitterInvite.height), DialogBase._("twitterInvite"), inactiveTextStyle, -1);

        FacebookInviteButton = (UIStateButton)base.GUIStateButton(new Rect(108 - facebookInviteOn.width / 2 + 7, 520 - facebookInviteOn.height / 2 + 10, facebookInviteOn.width, facebookInviteOn.height), new UITexture[] {
            facebookInvitePic, facebookInviteOnPic}, null, null, new Vector2(facebookInviteOn.width * 0.75f, facebookInviteOn.height * 0.7f), true);
        FacebookInviteButtonLabel_activeSS = base.GUILabel(new Rect(133 - facebookInvite.width, 533 - facebookInvite.height / 2, facebookInvite.width * 1.5f, facebookInvite.height), DialogBase._("facebookInvite"), activeShadowStyle, -1);
        FacebookInviteButtonLabel_activeTS = base.GUILabel(new Rect(130 - facebookInvite.width, 530 - facebookInvite.height / 2, facebookInvite.width * 1.5f, facebookInvite.height), DialogBase._("facebookInvite"), activeTextStyle, -1);
        FacebookInviteButtonLabel_activeSS.hidden = true;
        FacebookInviteButtonLabel_activeTS.hidden = true;
        FacebookInviteButtonLabel_inactiveSS = base.GUILabel(new Rect(133 - facebookInvite.width, 533 - facebookInvite.height / 2, facebookInvite.width * 1.5f, facebookInvite.height), DialogBase._("facebookInvite"), inactiveShadowStyle, -1);
        FacebookInviteButtonLabel_inactiveTS = base.GUILabel(new Rect(130 - facebookInvite.width, 530 - facebookInvite.height / 2, facebookInvite.width * 1.5f, facebookInvite.height), DialogBase._("facebookInvite"), inactiveTextStyle, -1);

        // Selecting Invites resets every label to inactive, swaps this tab to its On picture and
        // the other two back, shows the invite-add group, hides the refresh group, and drops both
        // social tabs to state 0 before switching state and rebuilding the rows.
        InvitesButton = base.GUIButton(new Rect(115 - invitesOn.width / 2, 120 - invitesOn.height / 2, invites.width - 25, invites.height - 25), invites, () =>
        {
            LabelsInactive();
            InvitesButton.hidden = true;
            InvitesButtonOn.hidden = false;
            CommunityButton.hidden = false;
            CommunityButtonOn.hidden = true;
            RequestsButton.hidden = false;
            RequestsButtonOn.hidden = true;
            InvitesButtonLabel_activeSS.hidden = false;
            InvitesButtonLabel_activeTS.hidden = false;
            InvitesButtonLabel_inactiveSS.hidden = true;
            InvitesButtonLabel_inactiveTS.hidden = true;
            InviteAddButton.hidden = false;
            InviteAddButtonSprite.hidden = false;
            InviteAddButtonLabel.hidden = false;
            CommunityRefreshButton.hidden = true;
            CommunityRefreshButtonSprite.hidden = true;
            CommunityRefreshButtonLabel.hidden = true;
            CommunityRefreshButtonCoinsSprite.hidden = true;
            TwitterInviteButton.state = 0;
            FacebookInviteButton.state = 0;
            if (!internalUpdate)
            {
                SoundManagerController.PlaySound(SoundType.onClick);
            }
            state = TabState.Invites;
            UpdatePeople();
        }, BtnOnMouseEnter);

        // The On buttons have empty handlers, so pressing the already selected tab does nothing.
        InvitesButtonOn = base.GUIButton(new Rect(112.5f - invitesOn.width / 2, 115 - invitesOn.height / 2, invitesOn.width - 10, invitesOn.height - 10), invitesOn, () => { }, BtnOnMouseEnter);

        // Same pattern as Invites, but the refresh controls are shown only after UpdatePeople has
        // rebuilt the rows.
        CommunityButton = base.GUIButton(new Rect(115 - CommunityOn.width / 2, 220 - CommunityOn.height / 2, Community.width - 25, Community.height - 25), Community, () =>
        {
            LabelsInactive();
            InvitesButton.hidden = false;
            InvitesButtonOn.hidden = true;
            CommunityButton.hidden = true;
            CommunityButtonOn.hidden = false;
            RequestsButton.hidden = false;
            RequestsButtonOn.hidden = true;
            CommunityButtonLabel_activeSS.hidden = false;
            CommunityButtonLabel_activeTS.hidden = false;
            CommunityButtonLabel_inactiveSS.hidden = true;
            CommunityButtonLabel_inactiveTS.hidden = true;
            InviteAddButton.hidden = true;
            InviteAddButtonSprite.hidden = true;
            InviteAddButtonLabel.hidden = true;
            TwitterInviteButton.state = 0;
            FacebookInviteButton.state = 0;
            if (!internalUpdate)
            {
                SoundManagerController.PlaySound(SoundType.onClick);
            }
            state = TabState.Community;
            UpdatePeople();
            CommunityRefreshButton.hidden = false;
            CommunityRefreshButtonSprite.hidden = false;
            CommunityRefreshButtonLabel.hidden = false;
            CommunityRefreshButtonCoinsSprite.hidden = false;
        }, BtnOnMouseEnter);

        CommunityButtonOn = base.GUIButton(new Rect(112.5f - CommunityOn.width / 2, 215 - CommunityOn.height / 2, CommunityOn.width - 10, CommunityOn.height - 10), CommunityOn, () => { }, BtnOnMouseEnter);

        // Selecting Requests hides both bottom action groups, since request rows carry their own
        // accept and reject buttons.
        RequestsButton = base.GUIButton(new Rect(115 - RequestsOn.width / 2, 320 - RequestsOn.height / 2, Requests.width - 25, Requests.height - 25), Requests, () =>
        {
            LabelsInactive();
            InvitesButton.hidden = false;
            InvitesButtonOn.hidden = true;
            CommunityButton.hidden = false;
            CommunityButtonOn.hidden = true;
            RequestsButton.hidden = true;
            RequestsButtonOn.hidden = false;
            InviteAddButton.hidden = true;
            InviteAddButtonSprite.hidden = true;
            InviteAddButtonLabel.hidden = true;
            CommunityRefreshButton.hidden = true;
            CommunityRefreshButtonSprite.hidden = true;
            CommunityRefreshButtonLabel.hidden = true;
            CommunityRefreshButtonCoinsSprite.hidden = true;
            RequestsButtonLabel_activeSS.hidden = false;
            RequestsButtonLabel_activeTS.hidden = false;
            RequestsButtonLabel_inactiveSS.hidden = true;
            RequestsButtonLabel_inactiveTS.hidden = true;
            TwitterInviteButton.state = 0;
            FacebookInviteButton.state = 0;
            if (!internalUpdate)
            {
                SoundManagerController.PlaySound(SoundType.onClick);
            }
            state = TabState.Requests;
            UpdatePeople();
        }, BtnOnMouseEnter);

        RequestsButtonOn = base.GUIButton(new Rect(112.5f - RequestsOn.width / 2, 315 - RequestsOn.height / 2, RequestsOn.width - 10, RequestsOn.height - 10), RequestsOn, () => { }, BtnOnMouseEnter);

        // State 0 re-registers the Twitter tab for touches, restores its inactive labels and hides
        // its connect button. State 1 removes the tab from the touchables so it cannot be pressed
        // while selected, shows its active labels and connect button, deselects the other tabs,
        // sets the Facebook tab to 0 and loads the Twitter list.
        TwitterInviteButton.onStateChange += delegate(UIStateButton sender, int buttonState) {
            ESDebug.Log("TwitterInviteButton.onStateChange state = " + state + "\n");
            if (buttonState == 0)
            {
                TwitterInviteButton.manager.addToTouchables(TwitterInviteButton);
                TwitterInviteButtonLabel_activeSS.hidden = true;
                TwitterInviteButtonLabel_activeTS.hidden = true;
                TwitterInviteButtonLabel_inactiveSS.hidden = false;
                TwitterInviteButtonLabel_inactiveTS.hidden = false;
                ConnectSocialTWButton.hidden = true;
                ConnectSocialTWButtonLabel.hidden = true;
            }
            else if (buttonState == 1)
            {
                TwitterInviteButton.manager.removeFromTouchables(TwitterInviteButton);
                LabelsInactive();
                TwitterInviteButtonLabel_activeSS.hidden = false;
                TwitterInviteButtonLabel_activeTS.hidden = false;
                TwitterInviteButtonLabel_inactiveSS.hidden = true;
                TwitterInviteButtonLabel_inactiveTS.hidden = true;
                InviteAddButton.hidden = true;
                InviteAddButtonSprite.hidden = true;
                InviteAddButtonLabel.hidden = true;
                InvitesButton.hidden = false;
                InvitesButtonOn.hidden = true;
                CommunityButton.hidden = false;
                CommunityButtonOn.hidden = true;
                CommunityRefreshButtonCoinsSprite.hidden = true;
                RequestsButton.hidden = false;
                RequestsButtonOn.hidden = true;
                CommunityRefreshButtonSprite.hidden = true;
                CommunityRefreshButton.hidden = true;
                FacebookInviteButton.state = 0;
                ConnectSocialTWButton.hidden = false;
                ConnectSocialTWButtonLabel.hidden = false;
                // The action label reflects the login state at the moment the tab opens.
                // RefreshDialog switches it to the invite text if a login completes later.
                if (IsLoggedOnTwitter())
                {
                    ConnectSocialTWButtonLabel.text = DialogBase._("invite");
                }
                else
                {
                    ConnectSocialTWButtonLabel.text = DialogBase._("twConnect");
                }
                if (!internalUpdate)
                {
                    SoundManagerController.PlaySound(SoundType.onClick);
                }
                state = TabState.InviteTwitter;
                UpdatePeople();
            }
        };

        // Mirrors the Twitter handler for Facebook: state 1 takes the tab out of the touchables,
        // shows its connect button with the label chosen by login state, and resets the Twitter
        // tab to 0.
        FacebookInviteButton.onStateChange += delegate(UIStateButton sender, int buttonState) {
            ESDebug.Log("FacebookInviteButton.onStateChange state = " + state + "\n");
            if (buttonState == 0)
            {
                FacebookInviteButton.manager.addToTouchables(FacebookInviteButton);
                FacebookInviteButtonLabel_activeSS.hidden = true;
                FacebookInviteButtonLabel_activeTS.hidden = true;
                FacebookInviteButtonLabel_inactiveSS.hidden = false;
                FacebookInviteButtonLabel_inactiveTS.hidden = false;
                ConnectSocialFBButton.hidden = true;
                ConnectSocialFBButtonLabel.hidden = true;
            }
            else if (buttonState == 1)
            {
                FacebookInviteButton.manager.removeFromTouchables(FacebookInviteButton);
                LabelsInactive();
                FacebookInviteButtonLabel_activeSS.hidden = false;
                FacebookInviteButtonLabel_activeTS.hidden = false;
                FacebookInviteButtonLabel_inactiveSS.hidden = true;
                FacebookInviteButtonLabel_inactiveTS.hidden = true;
                ConnectSocialFBButton.hidden = false;
                ConnectSocialFBButtonLabel.hidden = false;
                if (IsLoggedOnFacebook())
                {
                    ConnectSocialFBButtonLabel.text = DialogBase._("invite");
                }
                else
                {
                    ConnectSocialFBButtonLabel.text = DialogBase._("fbConnect");
                }
                InviteAddButton.hidden = true;
                InviteAddButtonSprite.hidden = true;
                InviteAddButtonLabel.hidden = true;
                CommunityRefreshButtonSprite.hidden = true;
                CommunityRefreshButton.hidden = true;
                InvitesButton.hidden = false;
                InvitesButtonOn.hidden = true;
                CommunityButton.hidden = false;
                CommunityButtonOn.hidden = true;
                CommunityRefreshButtonCoinsSprite.hidden = true;
                RequestsButton.hidden = false;
                RequestsButtonOn.hidden = true;
                TwitterInviteButton.state = 0;
                if (!internalUpdate)
                {
                    SoundManagerController.PlaySound(SoundType.onClick);
                }
                state = TabState.InviteFacebook;
                UpdatePeople();
            }
        };

        // All bottom action controls start hidden. Tab handlers and RefreshDialog show the group
        // that belongs to the current tab.
        InviteAddButton = base.GUIButton(btnInviteAddRect, UIDialog.btnGold1, OnInviteAddClicked);
        InviteAddButtonSprite = base.GUIDrawTexture(new Rect(btnInviteAddRect.x - InviteAdd.width / 4, btnInviteAddRect.y + (btnInviteAddRect.height - InviteAdd.height) / 2 - 3, InviteAdd.width, InviteAdd.height), InviteAdd);
        InviteAddButtonLabel = base.GUILabel(new Rect(btnInviteAddRect.x + 10, btnInviteAddRect.y - 2, btnInviteAddRect.width, btnInviteAddRect.height), DialogBase._("invite"), buttonStyle);
        InviteAddButton.hidden = true;
        InviteAddButtonSprite.hidden = true;
        InviteAddButtonLabel.hidden = true;

        CommunityRefreshButton = base.GUIButton(btnCommunityRefreshRect, UIDialog.btnGold1, OnCommunityRefreshClicked);
        CommunityRefreshButtonSprite = base.GUIDrawTexture(new Rect(btnCommunityRefreshRect.x - InviteRefresh.width / 4 - 8, btnCommunityRefreshRect.y + (btnCommunityRefreshRect.height - InviteRefresh.height) / 2 - 3, InviteRefresh.width, InviteRefresh.height), InviteRefresh);
        UITextStyle refreshLabelStyle = new UITextStyle(buttonStyle);
        refreshLabelStyle.alignment = TextAnchor.MiddleCenter;
        // Price on the refresh label: (GET_RANDOM_USER_COST + increaseRefreshCost) *
        // Core.deflatio, truncated to int. With a cost of 10, an increase of 4 and deflatio 1.5,
        // it reads 21.
        CommunityRefreshButtonLabel = base.GUILabel(new Rect(btnCommunityRefreshRect.x + 35, btnCommunityRefreshRect.y - 2, btnCommunityRefreshRect.width - 52, btnCommunityRefreshRect.height), DialogBase._("refresh") + " " + ((int)(((int)Core.getConstant("GET_RANDOM_USER_COST") + this.increaseRefreshCost) * Core.deflatio)).ToString(), refreshLabelStyle);
        CommunityRefreshButtonCoinsSprite = base.GUIDrawTexture(new Rect(btnCommunityRefreshRect.x + 4 + 207.59999f, btnCommunityRefreshRect.y + (btnCommunityRefreshRect.height - UIDialog.coinsGold.height) / 2 - 3, UIDialog.coinsGold.width, UIDialog.coinsGold.height), UIDialog.coinsGold);
        CommunityRefreshButton.hidden = true;
        CommunityRefreshButtonSprite.hidden = true;
        CommunityRefreshButtonLabel.hidden = true;
        CommunityRefreshButtonCoinsSprite.hidden = true;

        ConnectSocialTWButton = base.GUIButton(btnConnectSocialRect, UIDialog.btnGold1, OnConnectSocialTWClicked);
        // Label text stays empty until a social tab sets it to the connect or invite text.
        ConnectSocialTWButtonLabel = base.GUILabel(new Rect(btnConnectSocialRect.x + 3.5f, btnConnectSocialRect.y, btnConnectSocialRect.width - 15, btnConnectSocialRect.height), string.Empty, buttonStyle, -1);
        ConnectSocialTWButton.hidden = true;
        ConnectSocialTWButtonLabel.hidden = true;

        ConnectSocialFBButton = base.GUIButton(btnConnectSocialRect, UIDialog.btnGold1, OnConnectSocialFBClicked);
        ConnectSocialFBButtonLabel = base.GUILabel(new Rect(btnConnectSocialRect.x - 4, btnConnectSocialRect.y - 2, btnConnectSocialRect.width, btnConnectSocialRect.height), string.Empty, buttonStyle, -1);
        ConnectSocialFBButton.hidden = true;
        ConnectSocialFBButtonLabel.hidden = true;

        // The loader is centered on (380, 250), with its origin moved to its center so
        // RefreshDialog can rotate it in place.
        loaderSprite = base.GUIDrawTexture(new Rect(380 - UIDialog.loader.width / 2, 250 - UIDialog.loader.height / 2, UIDialog.loader.width, UIDialog.loader.height), UIDialog.loader);
        loaderSprite.hidden = true;
        loaderSprite.gameObjectOriginInCenter = true;
        loaderSprite.updateVertPositions();

        noInternetMsgLabel = base.GUILabel(new Rect(175, 70, dlgWidth - 190, dlgHeight - 155), DialogBase._("noInternetMsg"));
        noInternetMsgLabel.hidden = true;

        noProfileLabel = base.GUILabel(new Rect(20, 120, dlgWidth, 200), DialogBase._("noProfile"));
        noProfileLabel.hidden = true;

        // Opens the profile dialog, where the player can set the name that Core.isValidUserName
        // requires.
        goToProfileButton = base.GUIButton(btnNoProfileRect, UIDialog.btnGold1, () =>
        {
            SoundManagerController.PlaySound(SoundType.onClick);
            DialogController.ShowProfileDialog();
        });
        goToProfileButton.hidden = true;
        goToProfileButtonLabel = base.GUILabel(btnNoProfileRect, DialogBase._("goToProfile"), buttonStyle);
        goToProfileButtonLabel.hidden = true;

        // If state is already Requests, that tab's selected look is applied now. Any other state
        // keeps the default look, which the first RefreshDialog turns into a highlighted Community
        // tab.
        if (state == TabState.Requests)
        {
            InvitesButton.hidden = false;
            InvitesButtonOn.hidden = true;
            CommunityButton.hidden = false;
            CommunityButtonOn.hidden = true;
            RequestsButton.hidden = true;
            RequestsButtonOn.hidden = false;
            RequestsButtonLabel_activeSS.hidden = false;
            RequestsButtonLabel_activeTS.hidden = false;
            RequestsButtonLabel_inactiveSS.hidden = true;
            RequestsButtonLabel_inactiveTS.hidden = true;
        }

        RefreshDialog();
    }

    /// <summary>
    /// Linear search of the pool for the entry bound to a row index. Returns null when no pooled
    /// sprite shows that row.
    /// </summary>
    private AvatarImage GetAvatarImageByIndex(int index)
    {
        foreach (AvatarImage av in sprites)
        {
            if (av.i == index)
            {
                return av;
            }
        }
        return null;
    }

	/// <summary>
	/// Last offset ProceedDownloading acted on. Changes of 3 units or less are ignored.
	/// </summary>
	private float previousScrollPos = 0;
	
    /// <summary>
    /// Reapplies the centered crop to a pooled sprite that already shows a downloaded picture on
    /// the Facebook tab. A null main texture aborts, and square textures are left as they are.
    /// changeAnyway makes PlaceSpriteOnIndex rewrite the frame even though picState does not
    /// change.
    /// </summary>
    private void UpdateSpriteOnIndex(AvatarImage prevImg)
    {
        if (prevImg.picState == ImageState.Downloaded && state == TabState.InviteFacebook)
        {
            Texture newMainTexture = ((UISpriteManager)prevImg.sprite.manager).GetMainTexture();
            if (newMainTexture == null) return;

            if (newMainTexture.height > newMainTexture.width || newMainTexture.width > newMainTexture.height)
            {
                PlaceSpriteOnIndex(prevImg.i, prevImg.i, prevImg.state, newMainTexture, prevImg.picState, true);
            }
        }
    }

    /// <summary>
    /// Overload with changeAnyway false, so the texture is replaced only when picState changes.
    /// </summary>
    private void PlaceSpriteOnIndex(int prevI, int newI, ImageState newState, 
        Texture newTexture, ImageState picState) 
    {
        PlaceSpriteOnIndex(prevI, newI, newState, newTexture, picState, false);
    }

    /// <summary>
    /// Moves the pooled sprite bound to prevI onto row newI and, when the texture kind changes or
    /// changeAnyway is set, gives it newTexture. A negative index, or no entry for prevI, makes it
    /// do nothing. The y position and the anchor's OffsetY are both set between beginUpdates and
    /// endUpdates, and SetParams runs last, so until then the entry still answers to prevI.
    /// </summary>
    private void PlaceSpriteOnIndex(int prevI, int newI, ImageState newState, 
        Texture newTexture, ImageState picState, bool changeAnyway) 
    {
        if (newI < 0 || prevI < 0) return;

        AvatarImage prevImg = GetAvatarImageByIndex(prevI);
        if (prevImg == null) return;
        
        Vector2 oldContainerPos = GetAvatarCoords(newI);
        
        scroller.beginUpdates();

        if (prevImg.picState != picState || changeAnyway)
        {
            if (picState == ImageState.Downloaded && state == TabState.InviteFacebook) {
                //image has goes to set in to UV map wiht keeping original aspect ratio
                if (newTexture.height > newTexture.width) {
                    // A 100x150 texture gives texSize 100, offset (150 - 100) / 2 = 25, then 25 /
                    // 100 = 0.25, and frame 100 / 150 ≈ 0.667, so the frame rect is (0, 0.25, 1,
                    // 0.667).
                    float texSize = newTexture.width;
                    float offset = (newTexture.height - texSize)/2;
                    offset /= texSize;
                    float frameSize = texSize / newTexture.height;
                    ((UISpriteManager)prevImg.sprite.manager).UpdateTextureWithFrame(prevImg.sprite, newTexture, new Rect(
                        0, offset, 1, frameSize));
                } else if (newTexture.width > newTexture.height) {
                    // A 150x100 texture gives the same numbers on the x axis instead: (0.25, 0,
                    // 0.667, 1).
                    float texSize = newTexture.height;
                    float offset = (newTexture.width - texSize)/2;
                    offset /= texSize;
                    float frameSize = texSize / newTexture.width;
                    ((UISpriteManager)prevImg.sprite.manager).UpdateTextureWithFrame(prevImg.sprite, newTexture, new Rect(
                        offset, 0, frameSize, 1));
                } else {
                    ((UISpriteManager)prevImg.sprite.manager).UpdateTextureWithFrame(prevImg.sprite, newTexture, new Rect(
                        0, 0, 1, 1));
                }
            } else  {
                ((UISpriteManager)prevImg.sprite.manager).UpdateTextureWithFrame(prevImg.sprite, newTexture, new Rect(
                    0, 0, 1, 1));
            }
        }

        var oldPos = prevImg.sprite.position;
        // Rows are placed at -GetAvatarCoords(newI).y, and placeholders sit 4 units lower. For
        // newI 0 that is -(1 * 76.8 + 5) = -81.8, or -85.8 for a Default picture.
        float offY = -oldContainerPos.y + (picState == ImageState.Default ? -4 : 0);
        prevImg.sprite.position = new Vector3(oldPos.x, offY, oldPos.z);
        UIAnchorInfo anchorInfo = prevImg.sprite.anchorInfo;
        anchorInfo.OffsetY = offY;
        prevImg.sprite.anchorInfo = anchorInfo;
        scroller.updateChild(prevImg.sprite);
        scroller.endUpdates();

        prevImg.SetParams(newI, newState, picState);
    }

    /// <summary>
    /// Starts picture downloads for rows near the visible area once the offset has moved more than
    /// 3 units. The first row is floor((-scrollPosition.y + 10) / 80); at scrollPosition.y = -250
    /// that is floor(260 / 80) = 3, so rows 3 to 8 are visited, capped at people.Count. Rows
    /// without a pooled sprite get a DownloadImage coroutine on MenuPanel.Instance, but only on the
    /// social tabs; rows that already have one only get their crop refreshed.
    /// </summary>
    private void ProceedDownloading()
    {
        if (Math.Abs(this.scroller.scrollPosition.y - previousScrollPos) > 3)
        {
            float currentScrollPosition = -1 * this.scroller.scrollPosition.y + this.START_SCROLL_OFFSET;
            previousScrollPos = currentScrollPosition;

            int startIndex = (int)Math.Floor(currentScrollPosition / ITEM_RANGE);
            bool isTwitter = state == TabState.InviteTwitter;
            for (int i = startIndex; i < startIndex + MAX_LOADED_IMAGES + 1 && i < people.Count; i++)
            {
                AvatarImage img = GetAvatarImageByIndex(i);
                
                if (img == null)
                {
                    if (state == TabState.InviteTwitter)
                    {
                        string pictureUrl = string.Empty;

                        // On Twitter, the picture address comes from TwitterAndroid's info for the
                        // row's screen name, looked up again on every download.
                        Hashtable possibleFriend = (Hashtable)people[i];

                        Hashtable userInfo = TwitterAndroid.GetUserInfoByScreenName((string)possibleFriend["name"]);
                        pictureUrl = (string)userInfo["userPic"];

                        MenuPanel.Instance.StartCoroutine(DownloadImage(pictureUrl, i, isTwitter));
                    }
                    else if (state == TabState.InviteFacebook)
                    {
                        string pictureUrl = string.Empty;

                        // Facebook rows read the id from Core.possibleFacebookFriends, the list
                        // people refers to on this tab, and build the small-picture address from
                        // it.
                        string facebookID = (string)((Hashtable)Core.possibleFacebookFriends[i])["id"];
                        pictureUrl = "http://graph.facebook.com/" + facebookID + "/picture?type=small";

                        MenuPanel.Instance.StartCoroutine(DownloadImage(pictureUrl, i, isTwitter));
                    }
                }
                else
                {
                    // Only rows after startIndex and inside the window are refreshed; the row at
                    // startIndex itself is skipped.
                    bool isInSpriteBounds = (i > startIndex && i < startIndex + MAX_LOADED_IMAGES + 1); 
                    if (isInSpriteBounds)
					{
                        UpdateSpriteOnIndex(img);
					}
                }
            }
        }
    }

    /// <summary>
    /// Destroys every pooled avatar sprite and empties the pool. UpdateScrollerData calls it right
    /// after clearing the scroller, before rows are rebuilt.
    /// </summary>
    private void ResetSprites()
    {
        for(int i=0;i<sprites.Count;i++)
        {
            if (sprites[i].sprite != null) {
                sprites[i].sprite.destroy();
            }
        }
        sprites.Clear();
    }

    /// <summary>
    /// Adds a placeholder sprite for row i while the pool holds fewer than seven entries. Later
    /// rows get no sprite here and are served by recycling in DownloadImage. The sprite's y is i *
    /// 76.8 + 10 and its depth is i + 2. It is added both to the pool and to the scroller.
    /// </summary>
    private void CreateSprite(bool isTwitter, int i)
    {
        if (sprites.Count >= 7)
            return;

        int zIndex = i + 2;
        UISprite picture = base.GUIDrawTexture(
            new Rect(187.055f, i * (panelheight * verticalScale + indent) + 8 + 2, avatar_nobody.width, avatar_nobody.height),
            isTwitter ? TwBtnCustom : FbBtnCustom,
            zIndex
            );

        ESDebug.Log("i = " + i);
        AvatarImage newImg = new AvatarImage(i, picture, ImageState.Default, ImageState.Default);

        sprites.Add(newImg);

        scroller.beginUpdates();
        scroller.addChild(picture);
        scroller.endUpdates();
    }

    /// <summary>
    /// Row pitch and top margin that ProceedDownloading uses to turn a scroll offset into a first
    /// row index.
    /// </summary>
    private float ITEM_RANGE = 80;
    private float START_SCROLL_OFFSET = 10;

    private IEnumerator DownloadImage(string url, int i, bool isTwitter)
    {
        int prevIndex = -1;
        AvatarImage img = GetAvatarImageByIndex(i);
        
        if (img != null)
        {
            if (img.state == ImageState.Downloaded)
            {
                yield break;
            }

            PlaceSpriteOnIndex(prevIndex, i, ImageState.Downloaded, 
                isTwitter ? TwBtnCustom : FbBtnCustom, ImageState.Default);
        } else
        {
            // Picks the sprite to recycle for this row.
            prevIndex = GetFarestIndex(i);
            if (prevIndex == -1)
            {
                ESDebug.Log("Unable to get prevIndex");
                yield break;
            }
            PlaceSpriteOnIndex(prevIndex, i, ImageState.Downloaded, 
                isTwitter ? TwBtnCustom : FbBtnCustom, ImageState.Default);
        }

        // Yielding the WWW object suspends the coroutine until the request finishes.
        WWW www = new WWW(url);
        yield return www;

        if (www.texture != null)
        {
            // The response is loaded into a new RGB24 texture and the request is disposed right
            // away. The placement uses picState Downloaded, which takes the crop branch on the
            // Facebook tab.
            Texture2D mTexture = new Texture2D(256,256, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(mTexture);
            www.Dispose(); www = null;

            PlaceSpriteOnIndex(i, i, ImageState.Downloaded, mTexture, ImageState.Downloaded);
        }
    }

    /// <summary>
    /// Returns the row index of the pooled sprite farthest from i; because of &gt;=, ties go to the
    /// later pool entry. With sprites on rows 0 to 6 and i = 9, the distances run from 9 down to 3
    /// and row 0 is chosen. An empty pool returns 0.
    /// </summary>
    private int GetFarestIndex(int i)
    {
        int maxDestance = 0;
        int index = 0;
        foreach (AvatarImage av in sprites)
        {
            int destance = Math.Abs(av.i - i);
            if (destance >= maxDestance)
            {
                maxDestance = destance;

                index = av.i;
            }
        }
        return index;
    }

    /// <summary>
    /// Position used when moving pooled sprites. The index is shifted by one, so row 0 gives y = 1
    /// * 76.8 + 10 - 5 = 81.8.
    /// </summary>
    private Vector2 GetAvatarCoords(int i)
    {
        i++;
        return new Vector2(187.055f, i * (panelheight * verticalScale + indent) + 10 - 5) ;
    }

    /// <summary>
    /// Rect for a fixed avatar in row i: y = i * 76.8 + 10, so row 2 starts at 163.6.
    /// </summary>
    private Rect GetAvatarRect(int i)
    {
        return new Rect(187.055f, i * (panelheight * verticalScale + indent) + 10, avatar_nobody.width, avatar_nobody.height);
    }

    /// <summary>
    /// Rebuilds the whole list from people. Inside one beginUpdates/endUpdates pair, each row gets
    /// a separator (except the last row), an avatar, the avatar frame and the tab-specific
    /// controls. It then recomputes scroll limits and the thumb and hides the scrollbar. On the
    /// social tabs it first clears that tab's checkbox selections. An empty list hides the scroller
    /// and both arrows instead.
    /// </summary>
    public void UpdateScrollerData()
	{
		scroller.clear(false,true);
        ResetSprites();

        if (people.Count > 0)
        {
            scroller.hidden = false;
            scroller.beginUpdates();
            if (state == TabState.InviteTwitter) {
                twitterSelectedIndexes.Clear();
            } else if (state == TabState.InviteFacebook) {
                facebookSelectedIndexes.Clear();
            }
			
            for (int i = 0; i < people.Count; i++)
            {
                Hashtable userInfo = (Hashtable)people[i];
                string pictureUrl = string.Empty;
                string fullName = string.Empty;

                if (state == TabState.InviteTwitter)
                {
                    if (userInfo["name"] != null)
                    {
                        string name = (string)userInfo["name"];

                        // Each Twitter row asks TwitterAndroid for the full name and picture
                        // address of its screen name. A row without a name keeps both empty.
                        Hashtable twUserInfo = TwitterAndroid.GetUserInfoByScreenName(name);
                        fullName = (string)twUserInfo["fullName"];
                        pictureUrl = (string)twUserInfo["userPic"];
                    }
                }
                else if (state == TabState.InviteFacebook)
                {
                    string facebookID = (string)((Hashtable)Core.possibleFacebookFriends[i])["id"];
                    pictureUrl = "http://graph.facebook.com/" + facebookID + "/picture?type=small";
                }

                if (i < people.Count - 1)
                {
                    // Separator below row i at (i + 1) * 76.8 + 5, truncated to int; for i = 0
                    // that is 81.
                    int y = (int)((i + 1) * (panelheight * verticalScale + indent) + 5);

                    UISprite line = base.GraphicsDrawTexture(new Rect(183, y, dlgWidth - 190 - 23, 1), UIDialog.backWnd, new Rect(10, 0, 10, 1), 0, 0, 0, 0);

                    scroller.addChild(line);
                }

                UISprite avater = null;
                // An avatar value of 0, 1 or 2 selects the nobody, boy or girl picture. Any other
                // value leaves the row with no avatar sprite. Rows without the key get a pooled
                // placeholder on the social tabs and the nobody picture elsewhere.
                if (userInfo["avatar"] != null)
                {
                    if (Convert.ToInt32(userInfo["avatar"]) == 0)
                    {
                        avater = base.GUIDrawTexture(GetAvatarRect(i), avatar_nobody);
                    }
                    else if (Convert.ToInt32(userInfo["avatar"]) == 1)
                    {
                        avater = base.GUIDrawTexture(GetAvatarRect(i), boyAva);
                    }
                    else if (Convert.ToInt32(userInfo["avatar"]) == 2)
                    {
                        avater = base.GUIDrawTexture(GetAvatarRect(i), girlAva);
                    }
                } else if (state == TabState.InviteTwitter)
                {
                    CreateSprite(true, i);
                }
                else if (state == TabState.InviteFacebook)
                {
                    CreateSprite(false, i);
                }
                else 
                {
                    avater = base.GUIDrawTexture(GetAvatarRect(i), avatar_nobody);
                }

                if (avater != null)
                    scroller.addChild(avater);

                // Downloads start only for the first seven rows, the same count as CreateSprite's
                // pool. ProceedDownloading handles later rows while scrolling.
                if (state == TabState.InviteTwitter && i < 7)
                {
                    MenuPanel.Instance.StartCoroutine(this.DownloadImage(pictureUrl, i, true));
                }
                else if (state == TabState.InviteFacebook && i < 7)
                {
                    MenuPanel.Instance.StartCoroutine(this.DownloadImage(pictureUrl, i, false));
                }

                // Avatar frame, 71.89 units square, drawn at y = i * 76.8 + 7 around the avatar.
                UISprite avatarBg = base.GUIDrawTexture(new Rect(184.055f, i * (panelheight * verticalScale + indent) + 7, 71.89f, 71.89f), panel);
                scroller.addChild(avatarBg);				

                if (state == TabState.Invites)
                {
                    UpdateScrollerInvites(i, userInfo, mTextStyleForUserName, mTextStyleForButton);
                }
                else if (state == TabState.Community)
                {
                    UpdateScrollerCommunity(i, userInfo, mTextStyleForUserName, mTextStyleForButton);
                }
                else if (state == TabState.Requests)
                {
                    ESDebug.Log("userInfo" + JSON.JsonEncode(userInfo));
                    // A request from another platform code is rejected on the server at once and
                    // gets no row controls. requestFeedback then calls UpdatePeople, which
                    // rebuilds the list again when the call returns.
                    if (userInfo["platform"].ToString() != DataServerCS.GetPlatformCode())
                    {
                        ArrayList param = new ArrayList();
                        param.Add(userInfo["id"].ToString());
                        param.Add("reject");

                        MenuPanel.Instance.StartCoroutine(requestFeedback(param));
                    }
                    else
                    {
                        UpdateScrollerRequests(i, userInfo, mTextStyleForUserName, mTextStyleForButton);
                    }
                }
                else if (state == TabState.InviteFacebook)
                {
                    UpdateScrollerInviteFacebook(i, userInfo, mTextStyleForUserName, mTextStyleForButton);
                }
                else if (state == TabState.InviteTwitter)
                {
                    UpdateScrollerInviteTwitter(i, userInfo, mTextStyleForUserName, mTextStyleForButton,
                        fullName);
                }
            }
            scroller.endUpdates();

            // Scroll limits are computed only after every child has been added.
            scroller.calculateMinMaxInsets();

            RecalcPosForScroll();
            neadShow_ScrollBar = false;
        }
        else
        {
            scroller.hidden = true;
            this.arrowTopButton.hidden = true;
            this.arrowBottomButton.hidden = true;
            neadShow_ScrollBar = false;
        }
    }

    public override void Update()
    {
        // RefreshDialog runs every frame, after the base update.
        base.Update();
        RefreshDialog();
    }

    /// <summary>
    /// Adds the user name, a gold Cancel button and a close icon to an Invites row. Both buttons
    /// call inPeopleBtnClicked with the row index, which cancels the invite. A missing or empty
    /// name is replaced by the id minus its first character, passed through
    /// Functions.ToReadableBonusCode.
    /// </summary>
    private void UpdateScrollerInvites(int i, Hashtable userInfo, UITextStyle textStyleForUserName, UITextStyle textStyleForButton)
    {    
        string userName = (string)userInfo["name"];
        int iButton = i;
        if (string.IsNullOrEmpty(userName))
        {
            userName = Functions.ToReadableBonusCode(userInfo["id"].ToString().Substring(1));
        }
        UITextInstance userLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 15, 95 * 3, 20), userName, textStyleForUserName);

        UIButton cancelInvite = base.GUIButton(new Rect(420 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 22 + 18, btnGold1.width * 1f, btnGold1.height * 0.7f), UIDialog.btnGold1, () =>
        {
            inPeopleBtnClicked(iButton);
        });
        (cancelInvite as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        UIButton cancelInvite2 = base.GUIButton(new Rect(522, i * (panelheight * verticalScale + indent) + 9, inviteCloseTexture.width, inviteCloseTexture.height), inviteCloseTexture, () =>
        {
            inPeopleBtnClicked(iButton);
        });

        UITextInstance cancelInviteLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 31 + 18, 95 * 3, 20), DialogBase._("Cancel"), textStyleForButton);

        scroller.addChild(userLabel);
        scroller.addChild(cancelInvite2);
        scroller.addChild(cancelInvite);
        scroller.addChild(cancelInviteLabel);
    }

    /// <summary>
    /// Adds an invite button, its label and the user name to a Community row. The fallback name
    /// here comes from the userid key, not id.
    /// </summary>
    private void UpdateScrollerCommunity(int i, Hashtable userInfo, UITextStyle textStyleForUserName, UITextStyle textStyleForButton)
    {
        int iButton = i;
        UIButton inviteFriend = base.GUIButton(new Rect(420 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 22 + 18, btnGold1.width * 1f, btnGold1.height * 0.7f), UIDialog.btnGold1, () => {
            inPeopleBtnClicked(iButton);
        });
        (inviteFriend as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        string userName = (string)userInfo["name"];
        if (string.IsNullOrEmpty(userName))
        {
            userName = Functions.ToReadableBonusCode(userInfo["userid"].ToString().Substring(1));
        }
        UITextInstance userLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 15, 95 * 3, 20), userName, textStyleForUserName);

        UITextInstance inviteFriendLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 31 + 18, 95 * 3, 20), DialogBase._("invite"), textStyleForButton);

        scroller.addChild(inviteFriend);
        scroller.addChild(inviteFriendLabel);
        scroller.addChild(userLabel);
    }

    /// <summary>
    /// Adds the name, a gold accept button and a close icon to a Requests row. The gold button
    /// calls inPeopleBtnClicked with f true, which accepts; the close icon passes f false, which
    /// rejects.
    /// </summary>
    private void UpdateScrollerRequests(int i, Hashtable userInfo, UITextStyle textStyleForUserName, UITextStyle textStyleForButton)
    {
        int iButton = i;
        string userName = (string)userInfo["name"];
        if (string.IsNullOrEmpty(userName))
        {
            userName = Functions.ToReadableBonusCode(userInfo["id"].ToString().Substring(1));
        }
        UITextInstance userLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 15, 95 * 3, 20), userName, textStyleForUserName);

        UIButton acceptFriend = base.GUIButton(new Rect(420 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 22 + 18, btnGold1.width * 1f, btnGold1.height * 0.7f), UIDialog.btnGold1, () =>
        {
            inPeopleBtnClicked(iButton);
        });
        (acceptFriend as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

        UIButton deleteFriend = base.GUIButton(new Rect(522, i * (panelheight * verticalScale + indent) + 9, inviteCloseTexture.width, inviteCloseTexture.height), inviteCloseTexture, () =>
        {
            inPeopleBtnClicked(iButton, false);
        });

        UITextInstance deleteFriendLabel = base.GUILabel(new Rect(360 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 31 + 18, 95 * 3, 20), DialogBase._("accept"), textStyleForButton);

        scroller.addChild(userLabel);
        scroller.addChild(deleteFriendLabel);
        scroller.addChild(acceptFriend);
        scroller.addChild(deleteFriend);
    }

    private void UpdateScrollerInviteTwitter(int i, Hashtable userInfo, UITextStyle textStyleForUserName, UITextStyle textStyleForButton, string fullName)
    {
        // The checkbox keeps twitterSelectedIndexes in step with its state. The Contains checks
        // keep each index stored at most once, and an index absent from the list is ignored on
        // uncheck.
        UIStateButton markTwitterUser = (UIStateButton)base.GUIStateButton(new Rect(530, i * (panelheight * verticalScale + indent) + 20, checkboxChecked.width, checkboxChecked.height), new UITexture[] {
            checkboxUnchecked, checkboxChecked}, null, null);
        markTwitterUser.onStateChange += delegate(UIStateButton sender, int buttonState) {
            if (buttonState == 0) // unchecked
            {
                if (twitterSelectedIndexes.Contains(i)) {
                    twitterSelectedIndexes.Remove(i);
                }
            } else if (buttonState == 1) { // checked
                if (!twitterSelectedIndexes.Contains(i)) {
                    twitterSelectedIndexes.Add(i);
                }
            }
        };

        string name = (string)userInfo["name"];
        // With a full name F and screen name n, the label reads "F (n) " and moves 8 units down;
        // without a full name it shows n at the base height.
        string fullNameStr = string.IsNullOrEmpty(fullName) ? name : fullName + " ("+name+") ";
        float height = string.IsNullOrEmpty(fullName) ? 0 : 8;

        UITextInstance userLabel = base.GUILabel(new Rect(340 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 30 + height, 125 * 2.4f, 20), fullNameStr, textStyleForUserName);

        scroller.addChild(markTwitterUser);
        scroller.addChild(userLabel);
    }

    private void UpdateScrollerInviteFacebook(int i, Hashtable userInfo, UITextStyle textStyleForUserName, UITextStyle textStyleForButton)
    {
        // Same checkbox logic as the Twitter rows, but it fills facebookSelectedIndexes.
        UIStateButton markFacebookUser = (UIStateButton)base.GUIStateButton(new Rect(530, i * (panelheight * verticalScale + indent) + 20, checkboxChecked.width, checkboxChecked.height), new UITexture[] {
            checkboxUnchecked, checkboxChecked}, null, null);
        markFacebookUser.onStateChange += delegate(UIStateButton sender, int buttonState) {
            if (buttonState == 0) // unchecked
            {
                if (facebookSelectedIndexes.Contains(i)) {
                    facebookSelectedIndexes.Remove(i);
                }
            } else if (buttonState == 1) { // checked
                if (!facebookSelectedIndexes.Contains(i)) {
                    facebookSelectedIndexes.Add(i);
                }
            }
        };

        string userName = (string)userInfo["name"];
        // The name is passed through Functions.RemoveUnsupportedCharacters. If the result is
        // empty, only the checkbox is added to the row.
        userName = Functions.RemoveUnsupportedCharacters(userName);

        if (!string.IsNullOrEmpty(userName))
        {
            UITextInstance userLabel = base.GUILabel(new Rect(340 - btnGold1.width / 2, i * (panelheight * verticalScale + indent) + 30, 125 * 2.4f, 20), userName, textStyleForUserName);
            scroller.addChild(userLabel);
        }

        scroller.addChild(markFacebookUser);
    }

    /// <summary>
    /// Per-frame state sync. With an invalid user name, it hides every tab, label, frame and scroll
    /// control and shows only the profile prompt. Otherwise it reloads the list after a social
    /// login, sets the initial tab visuals once, and while online spins the loader during server
    /// calls or reloads an empty Community list. internalUpdate is set for the whole call.
    /// </summary>
    private void RefreshDialog()
    {
        internalUpdate = true;
		
        if (!Core.isValidUserName(Core.getUserName()))
        {
            noProfileLabel.hidden = false;
            goToProfileButton.hidden = false;
            goToProfileButtonLabel.hidden = false;
            
            scroller.hidden = true;
            InviteAddButton.hidden = true;
            InviteAddButtonSprite.hidden = true;
            InviteAddButtonLabel.hidden = true;
            CommunityRefreshButton.hidden = true;
            CommunityRefreshButtonSprite.hidden = true;
            CommunityRefreshButtonLabel.hidden = true;
            CommunityRefreshButtonCoinsSprite.hidden = true;
            InvitesButton.hidden = true;
            InvitesButtonOn.hidden = true;	
            CommunityButton.hidden = true;
            CommunityButtonOn.hidden = true;	
            RequestsButton.hidden = true;
            RequestsButtonOn.hidden = true;	
            TwitterInviteButton.hidden = true;
            FacebookInviteButton.hidden = true;
            InvitesButtonLabel_activeSS.hidden = true;
            InvitesButtonLabel_activeTS.hidden = true;
            InvitesButtonLabel_inactiveSS.hidden = true;
            InvitesButtonLabel_inactiveTS.hidden = true;
            CommunityButtonLabel_activeSS.hidden = true;
            CommunityButtonLabel_activeTS.hidden = true;
            CommunityButtonLabel_inactiveSS.hidden = true;
            CommunityButtonLabel_inactiveTS.hidden = true;
            RequestsButtonLabel_activeSS.hidden = true;
            RequestsButtonLabel_activeTS.hidden = true;
            RequestsButtonLabel_inactiveSS.hidden = true;
            RequestsButtonLabel_inactiveTS.hidden = true;
            TwitterInviteButtonLabel_activeSS.hidden = true;
            TwitterInviteButtonLabel_activeTS.hidden = true;
            TwitterInviteButtonLabel_inactiveSS.hidden = true;
            TwitterInviteButtonLabel_inactiveTS.hidden = true;
            FacebookInviteButtonLabel_activeSS.hidden = true;
            FacebookInviteButtonLabel_activeTS.hidden = true;
            FacebookInviteButtonLabel_inactiveSS.hidden = true;
            FacebookInviteButtonLabel_inactiveTS.hidden = true;
            showArrayOfSprites(InternalFrameSprites_Part1, false);
            showArrayOfSprites(InternalFrameSprites_Part2, false);
            neadShow_ScrollBar = false;
            arrowTopButton.hidden = true;
            arrowBottomButton.hidden = true;
        }
        else
        {
            noProfileLabel.hidden = true;
            goToProfileButton.hidden = true;
            goToProfileButtonLabel.hidden = true;
            // Only a change from logged out to logged in triggers a reload and switches the
            // connect label to the invite text. A logout only updates the stored state.
            if (lastFbState != IsLoggedOnFacebook() && !lastFbState) {
                ConnectSocialFBButtonLabel.text = DialogBase._("invite");
                UpdatePeople();
            }
            lastFbState = IsLoggedOnFacebook();
            if (lastTwState != IsLoggedOnTwitter() && !lastTwState) {
                ConnectSocialTWButtonLabel.text = DialogBase._("invite");
                UpdatePeople();
            }
            lastTwState = IsLoggedOnTwitter();
            // Runs on the first frame with a valid profile. It shows the tabs and the Community
            // refresh group, then marks Requests as selected when that is the current state, or
            // Community otherwise, without changing state.
            if (onceSetStateComunity)
            {
                onceSetStateComunity = false;

                scroller.hidden = false;
                InviteAddButton.hidden = true;
                InviteAddButtonSprite.hidden = true;
                InviteAddButtonLabel.hidden = true;
                CommunityRefreshButton.hidden = false;
                CommunityRefreshButtonSprite.hidden = false;
                CommunityRefreshButtonLabel.hidden = false;
                CommunityRefreshButtonCoinsSprite.hidden = false;
                ConnectSocialFBButton.hidden = true;
                ConnectSocialFBButtonLabel.hidden = true;
                ConnectSocialTWButton.hidden = true;
                ConnectSocialTWButtonLabel.hidden = true;
                RequestsButton.hidden = false;
                InvitesButton.hidden = false;
                CommunityButton.hidden = false;
                FacebookInviteButton.hidden = false;
                TwitterInviteButton.hidden = false;	
                InvitesButtonLabel_activeSS.hidden = true;
                InvitesButtonLabel_activeTS.hidden = true;
                InvitesButtonLabel_inactiveSS.hidden = false;
                InvitesButtonLabel_inactiveTS.hidden = false;
                CommunityButtonLabel_activeSS.hidden = true;
                CommunityButtonLabel_activeTS.hidden = true;
                CommunityButtonLabel_inactiveSS.hidden = false;
                CommunityButtonLabel_inactiveTS.hidden = false;
                RequestsButtonLabel_activeSS.hidden = true;
                RequestsButtonLabel_activeTS.hidden = true;
                RequestsButtonLabel_inactiveSS.hidden = false;
                RequestsButtonLabel_inactiveTS.hidden = false;
                TwitterInviteButtonLabel_activeSS.hidden = true;
                TwitterInviteButtonLabel_activeTS.hidden = true;
                TwitterInviteButtonLabel_inactiveSS.hidden = false;
                TwitterInviteButtonLabel_inactiveTS.hidden = false;
                FacebookInviteButtonLabel_activeSS.hidden = true;
                FacebookInviteButtonLabel_activeTS.hidden = true;
                FacebookInviteButtonLabel_inactiveSS.hidden = false;
                FacebookInviteButtonLabel_inactiveTS.hidden = false;
				
                if (state == TabState.Requests)
                {
                    InvitesButton.hidden = false;
                    InvitesButtonOn.hidden = true;
                    CommunityButton.hidden = false;
                    CommunityButtonOn.hidden = true;
                    RequestsButton.hidden = true;
                    RequestsButtonOn.hidden = false;
                    RequestsButtonLabel_activeSS.hidden = false;
                    RequestsButtonLabel_activeTS.hidden = false;
                    RequestsButtonLabel_inactiveSS.hidden = true;
                    RequestsButtonLabel_inactiveTS.hidden = true;
                    UpdatePeople();
                }
                else
                {
                    InvitesButton.hidden = false;
                    InvitesButtonOn.hidden = true;
                    CommunityButton.hidden = true;
                    CommunityButtonOn.hidden = false;
                    RequestsButton.hidden = false;
                    RequestsButtonOn.hidden = true;
                    CommunityButtonLabel_activeSS.hidden = false;
                    CommunityButtonLabel_activeTS.hidden = false;
                    CommunityButtonLabel_inactiveSS.hidden = true;
                    CommunityButtonLabel_inactiveTS.hidden = true;
                }
				
                showArrayOfSprites(InternalFrameSprites_Part1, true);
                showArrayOfSprites(InternalFrameSprites_Part2, true);
            }

            // Core.internetConnection is called before Core.isInternetConnection is read each
            // frame.
            Core.internetConnection();

            if (Core.isInternetConnection)
            {
                // An empty Community list with no request in flight calls UpdatePeople, so the
                // list is rebuilt every frame until entries arrive. While a request runs, the
                // loader turns instead.
                if (people.Count == 0 && state == TabState.Community)
                {
                    if (isRequst)
                    {
                        loaderSprite.hidden = false;
                        // The loader's z angle drops by 540 * Time.deltaTime, a steady 540 degrees
                        // per second regardless of frame rate.
                        Vector3 v3 = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540 * Time.deltaTime);
						loaderSprite.eulerAngles = v3;
                        noInternetMsgLabel.hidden = true;
                    }
                    else
                    {
                        loaderSprite.hidden = true;
                        UpdatePeople();
                    }
                }
                else if (state == TabState.Requests)
                {
                    if (isRequst)
                    {
                        loaderSprite.hidden = false;
                        Vector3 v3 = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540 * Time.deltaTime);
                        
						loaderSprite.eulerAngles  = v3;
						noInternetMsgLabel.hidden = true;

                        // On Requests, the list is hidden while the accept or reject call runs.
                        scroller.hidden = true;
                    }
                    else
                    {
                        loaderSprite.hidden = true;
                    }
				}
            }
            else
            {
                noInternetMsgLabel.hidden = true;
                
                loaderSprite.hidden = true;
            }
        }
        internalUpdate = false;
    }

    /// <summary>
    /// Cleared after the first RefreshDialog pass with a valid profile, so the initial tab setup
    /// runs once.
    /// </summary>
    bool onceSetStateComunity = true;
	
    private void inPeopleBtnClicked(int i)
    {
        // Row buttons without an explicit flag act as accept or invite.
        inPeopleBtnClicked(i, true);
    }

    /// <summary>
    /// Runs the row action for the current tab on row i: cancel an invite, invite a community user,
    /// accept or reject a request, or post a social invitation. f matters only on the Requests tab.
    /// Every case except the two social ones rebuilds the list afterwards.
    /// </summary>
    private void inPeopleBtnClicked(int i, bool f)
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        ArrayList param = new ArrayList();

        bool isUpdatePeople = true;

        switch (state)
        {
            case TabState.Invites:
                // The cancel call is started and the entry is removed from Core.invitedFriends
                // right away. Because people refers to that list, the rebuild below drops the row.
                param.Add((string)((Hashtable)Core.invitedFriends[i])["id"]);
                param.Add("cancel");
                MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(param));
                Core.invitedFriends.RemoveAt(i);

                break;

            case TabState.Community:
                // The chosen user is removed from the posibleInvitedFriends array saved under
                // oldFriendList, the trimmed array is handed to Core, and the JSON is written
                // back. The invite is sent only if the id is not already among Core.GetFriends.
                Hashtable item = (Hashtable)people[i];
                object userId = item["userid"];
                string friendId = userId.ToString();
                string oldFriendList = PlayerPrefs.GetString("oldFriendList");
                if (!string.IsNullOrEmpty(oldFriendList))
                {
                    Hashtable oldListHT = (Hashtable)JSON.JsonDecode(oldFriendList);
                    ArrayList posibleInvitedFriends = (ArrayList)oldListHT["posibleInvitedFriends"];
                    // Scanning backwards means RemoveAt never shifts an entry that has yet to be
                    // checked, so every duplicate of the id is removed.
                    for (int j = posibleInvitedFriends.Count - 1; j >= 0; j--)
                    {
                        string id = ((Hashtable)posibleInvitedFriends[j])["userid"].ToString();
                        if (id == friendId)
                        {
                            posibleInvitedFriends.RemoveAt(j);
                        }
                    }
                    Core.setPossibleInvitedFriends(posibleInvitedFriends);
                    string newFriendsList = JSON.JsonEncode(oldListHT);
                    PlayerPrefs.SetString("oldFriendList", newFriendsList);
                }

                bool isAlreadyInFriends = false;
                ArrayList friends = Core.GetFriends();
                if (friends != null)
                {
                    for (int j = 0; j < friends.Count; j++)
                    {
                        string id = ((Hashtable)friends[j])["id"].ToString();
                        if (id == friendId)
                        {
                            isAlreadyInFriends = true;
                            break;
                        }
                    }
                }

                if (!isAlreadyInFriends)
                {
                    param.Add(friendId);
                    param.Add("invite");
                    MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(param));
                }
                break;

            case TabState.Requests:
                param.Add((string)((Hashtable)Core.invitesFriends[i])["id"]);
                if(f) param.Add("accept");
                else param.Add("reject");
                // requestFeedback sets isRequst, which shows the loader, and rebuilds the list
                // itself when the server call returns.
                MenuPanel.Instance.StartCoroutine(requestFeedback(param));

                break;

            case TabState.InviteFacebook:
                string name = (string)((Hashtable)Core.possibleFacebookFriends[i])["name"];
                string id1 = (string)((Hashtable)Core.possibleFacebookFriends[i])["id"];
                // The Facebook invite text fills the fbLetsPlay template with the friend's name
                // and the sharing bonus code. No rebuild follows, so the row stays.
                string message = string.Format(DialogBase._Social("fbLetsPlay"), name, MainSocialController.GetBonusCodeForSharing());
                MainSocialController.PostMessageToFriendFacebook(id1, message, DialogBase._Social("gameName"), DialogBase._Social("fbLink"), string.Empty, DialogBase._Social("fbIconLink"), DialogBase._Social("fbLetsPlayCaption"));
                isUpdatePeople = false;

                break;

            case TabState.InviteTwitter:
                string name2 = (string)((Hashtable)Core.possibleTwitterFriends[i])["name"];
                // The Twitter invitation uses the screen name both in the text and as the
                // recipient.
                string message1 = string.Format(DialogBase._Social("twLetsPlay"), name2, MainSocialController.GetBonusCodeForSharing());
                MainSocialController.TwitterPostInvitation(message1, name2);
                isUpdatePeople = false;

                break;
        }
        if (isUpdatePeople)
        {
            UpdatePeople();
        }
    }
    
    /// <summary>
    /// Sets isRequst, waits for the friend-status call, resets friends and messages on MenuPanel,
    /// calls FogOfWar.Instance.extClouds, clears the flag and rebuilds the list. Meanwhile
    /// RefreshDialog reads isRequst to show the loader.
    /// </summary>
    public IEnumerator requestFeedback(ArrayList param)
    {
		isRequst = true;
        yield return MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(param));

        MenuPanel.Instance.ResetFriends();
        MenuPanel.Instance.ResetMessages();
        FogOfWar.Instance.extClouds();

        isRequst = false;

        UpdatePeople();
    }

    public override void onPopUp()
    {
        // Reloads the current tab whenever the dialog pops up again.
        UpdatePeople();
    }

    private void OnInviteAddClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        DialogController.ShowBonusCodeDialog(false);
    }

    /// <summary>
    /// Facebook action button. Offline, it shows the no-internet dialog. Not logged in, it calls
    /// ConnectFacebook with the sharing bonus code. Logged in with no friends loaded, it calls
    /// LoginFacebookWithMessage with the now-playing text. Otherwise it requires at least one
    /// ticked checkbox and opens the invite offer dialog with the chosen friends.
    /// </summary>
    private void OnConnectSocialFBClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        Core.internetConnection();

        if (Core.isInternetConnection)
        {
            if (IsLoggedOnFacebook())
            {
                if (Core.possibleFacebookFriends.Count == 0)
                {
                    MainSocialController.LoginFacebookWithMessage(DialogBase._Social("fbNowIPlaying") + string.Format(DialogBase._("fbNowIPlayingMyId"), MainSocialController.GetBonusCodeForSharing()), DialogBase._Social("gameName"), DialogBase._Social("fbLink"), DialogBase._Social("fbGameDescription"), DialogBase._Social("fbIconLink"), DialogBase._Social("fbLetsPlayCaption"));
                }
                else
                {
                    if (facebookSelectedIndexes.Count == 0)
                    {
                        if (Core.possibleFacebookFriends.Count > 0) {
                            DialogController.ShowSpecialContractInfoDialog(DialogBase._("SelectedFriendsToInvite"));
                        } else {
                            DialogController.ShowSpecialContractInfoDialog(string.Format(DialogBase._("NoFriendsToSelect"), DialogBase._("facebook")));
                        }
                        return;
                    }

                    ArrayList selectedFriends = new ArrayList();

                    // Indexes outside the current friend list are skipped, so the friends array
                    // holds only valid entries, each with name and id.
                    foreach (int id in facebookSelectedIndexes) {
                        if (id >= 0 && id < Core.possibleFacebookFriends.Count) {
                            string name = (string)(Core.possibleFacebookFriends[id] as Hashtable)["name"];
                            string userid = (string)(Core.possibleFacebookFriends[id] as Hashtable)["id"];

                            Hashtable friendInfo = new Hashtable();
                            friendInfo["name"] = name;
                            friendInfo["id"] = userid;

                            selectedFriends.Add(friendInfo);
                        }
                    }

                    Hashtable data = new Hashtable();
                    data["title"] = DialogBase._("facebookInvite");
                    data["social"] = "facebook";
                    data["text"] = DialogBase._("inviteFriendsFacebook");
                    data["friends"] = selectedFriends;
                    // show pop up
                    DialogController.ShowOfferDialog(OfferDialogType.OfferInviteSocialFriends, data);
                }
            }
            else
            {
                ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
            }
        }
        else
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
        }
    }

    /// <summary>
    /// Twitter action button, following the same order of checks as the Facebook one. With no
    /// friends loaded, it shares the now-playing text through MainSocialController.ShareTwitter
    /// instead of logging in.
    /// </summary>
    private void OnConnectSocialTWClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        Core.internetConnection();
        if (Core.isInternetConnection)
        {
            if (IsLoggedOnTwitter())
            {
                if (Core.possibleTwitterFriends.Count == 0)
                {
                    MainSocialController.ShareTwitter(DialogBase._Social("twNowIPlaying") + string.Format(DialogBase._("twNowIPlayingMyId"), MainSocialController.GetBonusCodeForSharing()), 10);
                }
                else
                {
                    if (twitterSelectedIndexes.Count == 0)
					{
                        if (Core.possibleTwitterFriends.Count > 0) {
                            DialogController.ShowSpecialContractInfoDialog(DialogBase._("SelectedFriendsToInvite"));
                        } else {
                            DialogController.ShowSpecialContractInfoDialog(string.Format(DialogBase._("NoFriendsToSelect"), DialogBase._("twitter")));
                        }
                        return;
                    }

                    ArrayList selectedFriends = new ArrayList();

                    foreach (int id in twitterSelectedIndexes) {
                        if (id >= 0 && id < Core.possibleTwitterFriends.Count) {
                            string name = (string)(Core.possibleTwitterFriends[id] as Hashtable)["name"];

                            Hashtable friendInfo = new Hashtable();
                            // Twitter entries carry the screen name under the id key.
                            friendInfo["id"] = name;

                            selectedFriends.Add(friendInfo);
                        }
                    }

                    Hashtable data = new Hashtable();
                    data["title"] = DialogBase._("twitterInvite");
                    data["social"] = "twitter";
                    data["text"] = DialogBase._("inviteFriendsTwitter");
                    data["friends"] = selectedFriends;
                    // show pop up
                    DialogController.ShowOfferDialog(OfferDialogType.OfferInviteSocialFriends, data);

                }
            }
            else
            {
                ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
            }
        }
        else
        {
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
        }
    }

    /// <summary>
    /// Charges GET_RANDOM_USER_COST + increaseRefreshCost coins by passing a negative amount to
    /// Core.addGold, and continues only if that returns true. It then empties the list, raises the
    /// next price by 2, starts setUsrInfo, relabels the button and saves the increase. With a base
    /// cost of 10, the first three refreshes within the saved window cost 10, 12 and 14.
    /// </summary>
    private void OnCommunityRefreshClicked()
    {
        if (!isRequst)
        {
            SoundManagerController.PlaySound(SoundType.onClick);
            if (Core.addGold(-((int)Core.getConstant("GET_RANDOM_USER_COST") + increaseRefreshCost), 1104))
            {
                isRequst = true;
                // A new empty ArrayList detaches people from Core's list. The rebuild shows no
                // rows and the loader spins until isRequst clears; then RefreshDialog's
                // empty-Community branch calls UpdatePeople, which points people back at Core's
                // list.
                this.people = new ArrayList();
                increaseRefreshCost += 2;
                UpdateScrollerData();
                MenuPanel.Instance.StartCoroutine(setUsrInfo());
                CommunityRefreshButtonLabel = base.GUILabel(CommunityRefreshButtonLabel, DialogBase._("refresh") + " " + ((int)(((int)Core.getConstant("GET_RANDOM_USER_COST") + this.increaseRefreshCost) * Core.deflatio)).ToString());
                SetIncreaseRefreshCostValue();
            }
        }
    }

    /// <summary>
    /// Waits for DataServerCS.getRandomUsers, then checks connectivity again. When offline, it adds
    /// GET_RANDOM_USER_COST back through Core.addGold and shows the no-internet dialog. isRequst is
    /// cleared either way.
    /// </summary>
    private IEnumerator setUsrInfo()
    {
        yield return MenuPanel.Instance.StartCoroutine(DataServerCS.getRandomUsers(false));
        Core.internetConnection();
        if (!Core.isInternetConnection) {
            Core.addGold((int)Core.getConstant("GET_RANDOM_USER_COST"), 1104);
            DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle")); 
        }
        isRequst = false;
    }

    public override void OnOkBtnClicked()
    {
        // Messages are reset before the base class handles the button.
        MenuPanel.Instance.ResetMessages();
        base.OnOkBtnClicked();
    }

    public override void OnNoBtnClicked()
    {
        MenuPanel.Instance.ResetMessages();
        base.OnNoBtnClicked();
    }

    public override void Activate()
    {
        // onActivated runs first, then the social friend lists are asked to update.
        onActivated();

        MainSocialController.UpdateSocialFriends();
    }

    /// <summary>
    /// Resets the zoom target to normal size; the row buttons set 1.1 when they are built.
    /// </summary>
    protected void BtnOnMouseEnter(UIButton button)
    {
        (button as UIZoomButton).animationTargetScale = Vector3.one;
    }

    /// <summary>
    /// Shows the inactive label pair and hides the active pair on all five tabs. Each tab handler
    /// calls it first and then switches its own labels to active.
    /// </summary>
    void LabelsInactive()
    {
        RequestsButtonLabel_activeSS.hidden = true;
        RequestsButtonLabel_activeTS.hidden = true;
        RequestsButtonLabel_inactiveSS.hidden = false;
        RequestsButtonLabel_inactiveTS.hidden = false;

        InvitesButtonLabel_activeSS.hidden = true;
        InvitesButtonLabel_activeTS.hidden = true;
        InvitesButtonLabel_inactiveSS.hidden = false;
        InvitesButtonLabel_inactiveTS.hidden = false;
        CommunityButtonLabel_activeSS.hidden = true;
        CommunityButtonLabel_activeTS.hidden = true;
        CommunityButtonLabel_inactiveSS.hidden = false;
        CommunityButtonLabel_inactiveTS.hidden = false;

        TwitterInviteButtonLabel_activeSS.hidden = true;
        TwitterInviteButtonLabel_activeTS.hidden = true;
        TwitterInviteButtonLabel_inactiveSS.hidden = false;
        TwitterInviteButtonLabel_inactiveTS.hidden = false;

        FacebookInviteButtonLabel_activeSS.hidden = true;
        FacebookInviteButtonLabel_activeTS.hidden = true;
        FacebookInviteButtonLabel_inactiveSS.hidden = false;
        FacebookInviteButtonLabel_inactiveTS.hidden = false;
    }
}
