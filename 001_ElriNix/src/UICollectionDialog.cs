/*
 * Builds and drives a scrollable collections dialog: a five-slot wish list with optional sharing
 * buttons sits on top, and below it there is one row per collection. Each row shows six items, two
 * charge-item slots, buy and want buttons and a charge button. Start loads textures, the scroller
 * and the user's "collection" and "collectionUsedTime" data before calling Construct. DialogInit
 * then builds the frame, the text styles, the wish list and the per-row arrays. Rows are drawn
 * lazily in two halves by checkVisibleCollections and DrawCollection. Every frame, Update runs the
 * charge animation, the cooldown timers and that lazy drawing. Charging either consumes one of
 * each charge item or costs gold, slides and fades five item sprites, and 1000 ms after the slide
 * ends it opens a congratulations dialog.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Row index i in every per-row array corresponds to key (i + 1) in the collection table, and there
/// are collection.Count - 1 rows.
/// </summary>
public class UICollectionDialog : UIDialog
{
    /// <summary>
    /// Vertical scroll container that owns every wish-list and row element; its scrollPosition.y is
    /// zero or negative, and more negative means scrolled further down.
    /// </summary>
    private UIScrollableVerticalLayout scroller;
    /// <summary>
    /// Only its x is written in the shown code (set to 50 in DialogInit); the scroller keeps its
    /// own separate position.
    /// </summary>
    public Vector2 scrollPosition = Vector2.zero;

    public UITexture arrowTop;

    public UITexture arrowBottom;

    public UITexture scrollButton;

    public UITexture scrollBackground;
    
    private UITexture closeTex;

    private UIButton arrowTopButton;

    private UIButton arrowBottomButton;

    private UISprite scrollButtonSprite;

    private UISprite scrollBackgroundTopSprite;

    private UISprite scrollBackgroundCenterSprite;

    private UISprite scrollBackgroundBottomSprite;

    private UITextStyle costStyle;

    private UITextStyle timeStyle;

    private UITextStyle nameElementStyle;

    private UITextStyle textStyleSmall;

    private UITextStyle collectNameStyle;

    private UITextStyle collectNameStyleBig;

    private UITextStyle collectCountElementStyle;

    /// <summary>
    /// Dialog size in the 1024-wide layout space that DialogPreInit centres in; scroller size,
    /// scrollbar track and arrow positions are all derived from these two values.
    /// </summary>
    private int dlgWidth = 990;

    private int dlgHeight = 540;

    /// <summary>
    /// Y of the scrollbar thumb at offset zero, captured in DialogInit from the thumb sprite plus
    /// top.
    /// </summary>
    private float scrollMinYPos;

    /// <summary>
    /// Thumb Y at full scroll, always scrollMinYPos + 450 with the default height (540 - 80 - 16 +
    /// 6).
    /// </summary>
    private float scrollMaxYPos;

    private UITexture CollectionPanelTex;

    private UITexture CollectionPanelFonTex;

    /// <summary>
    /// Progress-bar size; the initial values are overwritten in Start with the panel texture's
    /// width - 10 and height - 40.
    /// </summary>
    private int resProgressWidth = 106;

    private int resProgressHeight = 85;

    private UITexture itemForChargePanel;

    /// <summary>
    /// Vertical space reserved above the first collection row for the wish list; every row's Y adds
    /// it, and checkVisibleCollections subtracts it again.
    /// </summary>
    private int freeSpaceSize = 200;

    /// <summary>
    /// Evaluated once when the dialog is created, so screens 480 px wide or narrower use the larger
    /// text styles, the shortened item names and the scaled price labels.
    /// </summary>
    private bool useBigFonts = Screen.width <= 480;
    /// <summary>
    /// Maps "1", "2", ... to ArrayLists of item counts, six entries per collection; the last key
    /// gets no row, because all row loops stop at Count - 1.
    /// </summary>
    private Hashtable collection;

    private UITexture arrowRight;

    /// <summary>
    /// The following per-row arrays are sized Count - 1 in DialogInit and stay null per row until
    /// DrawCollection fills that row's half.
    /// </summary>
    private UITextInstance[] chargeLabels;

    private UISprite[] chargeCoins;

    private UIZoomButton[] chargeButtons;

    private UISprite[] progressSprite;

    /// <summary>
    /// Per row, a UISprite[6] of item pictures; it is non-null only once the top half has been
    /// drawn, which is how checkVisibleCollections knows the top half exists.
    /// </summary>
    private System.Object[] itemsSprites;

    /// <summary>
    /// Per row, a UITextInstance[6][] of count labels; it is non-null only once the bottom half has
    /// been drawn, and UpdateCharges skips rows where it is still null.
    /// </summary>
    private System.Object[] itemsCountsLabels;

    private UISprite[] topItemForCharge;

    private UISprite[] bottomItemForCharge;

    private UITextInstance[][] topItemsCountLabels;

    private UITextInstance[][] bottomItemsCountLabels;

    private UITextInstance[] timesUsingItemLabel;

    /// <summary>
    /// Per row, the millisecond timestamp when the row's sixth item was last used, loaded from
    /// "collectionUsedTime" key (i + 1); Update zeroes it once the cooldown has passed.
    /// </summary>
    private double[] timesLeftForItems;

    /// <summary>
    /// Cooldown length in milliseconds, computed in Start as the COLLECTION_USE_TIME constant in
    /// minutes times 60000.
    /// </summary>
    private int collectionUseTime;

    /// <summary>
    /// Core.getTime() value at the end of the slide animation; Update shows the congratulations
    /// dialog once more than 1000 ms have passed since then.
    /// </summary>
    private double createdTime;

    private bool isCreated;

    /// <summary>
    /// Set by setCollectionFocus; DialogInit then scrolls to focusedCollection instead of the
    /// stored lastCollectionId.
    /// </summary>
    private bool positionSeted;

    private int focusedCollection;

    /// <summary>
    /// One-based collection number being charged; row index is creatingCollection - 1.
    /// </summary>
    private int creatingCollection;

    /// <summary>
    /// True from a successful chargeCollection until the leftmost animated sprite reaches the end
    /// of its slide; while it is true, the sixth count of the charging row is shown one lower.
    /// </summary>
    private bool isCreating;

    //вишлист
    private UISprite[] animItemsSprites = new UISprite[5];

    /// <summary>
    /// The five wish-list slot arrays below are indexed by slot 0..4 and filled by createWishList
    /// and updateWishList; animItemsSprites above holds the five sliding sprites of the charge
    /// animation.
    /// </summary>
    private UITextInstance[] itemWishNameArray = new UITextInstance[5];

    private UITextInstance[] itemWishClickCounterArray = new UITextInstance[5];

    private UISprite[] wishItemsSprites = new UISprite[5];

    private UISprite[] fonSprite = new UISprite[5];

    /// <summary>
    /// Per-slot remove buttons; alpha 0 marks an empty slot, and deleteItemFromWishList ignores
    /// taps on slots beyond the list length.
    /// </summary>
    private UIZoomButton[] closeBtns = new UIZoomButton[5];

    /// <summary>
    /// Starts true so that the first assignment of false in DialogInit actually reaches the setter
    /// and hides the scrollbar sprites.
    /// </summary>
    private bool _neadShow_ScrollBar = true;

    private int leftWishShift = 66;

    public UICollectionDialog() : base()
    {
    }

    /// <summary>
    /// Moves the scrollbar thumb to match the scroller offset and toggles the two arrow buttons.
    /// The top arrow is hidden while scrollPosition.y is -5 or higher, that is, at or near the top.
    /// The bottom arrow is hidden once the offset is within 10 px of its lowest value,
    /// -contentSize.y + touchFrame.height.
    /// </summary>
    private void RecalcPosForScroll()
    {
        // A copy of the thumb position, so that only y changes before it is written back.
        Vector3 oldPossitionScrollObj = new Vector3(this.scrollButtonSprite.position.x, this.scrollButtonSprite.position.y, this.scrollButtonSprite.position.z);
        // Maps the scroller offset onto the thumb track: offset 0 puts the thumb at scrollMinYPos,
        // full offset (contentSize.y minus touchFrame.height) puts it at scrollMaxYPos. If content
        // is no taller than the frame the thumb stays at its top.
        float scrollSpan = this.scroller.contentSize.y - this.scroller.touchFrame.height;
        oldPossitionScrollObj.y = scrollSpan > 0 ? this.scrollMinYPos - (this.scrollMinYPos - this.scrollMaxYPos) * this.scroller.scrollPosition.y / scrollSpan : this.scrollMinYPos;
        this.scrollButtonSprite.position = oldPossitionScrollObj;
        if (this.arrowTopButton != null)
        {
            // The hidden flag is flipped only when it differs from the wanted state, so repeated
            // calls during scrolling don't reassign it.
            if (this.arrowTopButton.hidden != (this.scroller.scrollPosition.y >= -5))
            {
                this.arrowTopButton.hidden = !this.arrowTopButton.hidden;
            }
        }
        if (this.arrowBottomButton != null)
        {
            if (this.arrowBottomButton.hidden != (this.scroller.scrollPosition.y < -this.scroller.contentSize.y + this.scroller.touchFrame.height + 10f))
            {
                this.arrowBottomButton.hidden = !this.arrowBottomButton.hidden;
            }
        }
    }

    public delegate void SomeDelegale();

    /// <summary>
    /// Setter shows or hides the three track pieces and the thumb together; it returns early when
    /// the value is unchanged. The sprites it touches are created in DialogInit, so the first real
    /// change must come after that.
    /// </summary>
    public bool neadShow_ScrollBar
    {
        set
        {
            if (this._neadShow_ScrollBar == value)
            {
                return;
            }

            this._neadShow_ScrollBar = value;
            this.scrollBackgroundTopSprite.hidden = (!value);
            this.scrollBackgroundCenterSprite.hidden = (!value);
            this.scrollBackgroundBottomSprite.hidden = (!value);
            this.scrollButtonSprite.hidden = (!value);
        }
        get
        {
            return this._neadShow_ScrollBar;
        }
    }

    /// <summary>
    /// Scratch lists reused on every checkVisibleCollections call; this one holds the rows whose
    /// top half still has to be drawn, indexesFalse the rows whose bottom half does.
    /// </summary>
    ArrayList indexesTrue = new ArrayList();

    ArrayList indexesFalse = new ArrayList();
    
    /// <summary>
    /// Prepares everything that DialogInit and the row drawing read: textures, the cooldown length,
    /// the dialog size, the scroller with its scroll handlers, the collection table and the
    /// cooldown timestamps. It then calls Construct last.
    /// </summary>
    void Start()
    {
        isNO = false;

        LoadTextures();

        arrowTop = UILoadTexture("GUI/buttons/arrowTop");
        arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
        scrollButton = UILoadTexture("GUI/buttons/00");
        scrollBackground = UILoadTexture("GUI/buttons/01");
        closeTex = UILoadTexture("InviteClose.png");


        itemForChargePanel = UILoadTexture("oo01o");
        // Example: a COLLECTION_USE_TIME of 30 gives 30 * 60 * 1000 = 1,800,000 ms.
        collectionUseTime = (int)(Core.getConstant("COLLECTION_USE_TIME") * 60f * 1000);

        this.width = this.dlgWidth;
        this.height = this.dlgHeight;
        this.title = DialogBase._("Collections");
        this.typeDialog = 67;
        // BasicStart runs after width, height, title and typeDialog are set, so it sees the final
        // dialog values.
        this.BasicStart();

        CollectionPanelFonTex = UILoadTexture("resfon");
        CollectionPanelTex = UILoadTexture("formboost");

        // The progress bar fills the panel minus 10 px of width and 40 px of height; for a 120x130
        // panel this gives 110x90.
        this.resProgressWidth = CollectionPanelTex.width - 10;
        this.resProgressHeight = CollectionPanelTex.height - 40;
        this.arrowRight = UILoadTexture("arrow");
        this.scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
        // The scroller sits 50 px right of and 55 px below the dialog origin; its size is the
        // dialog minus 70 by 80, which is 920x460 by default.
        this.scroller.position = new Vector3(50 + this.left, -(55 + this.top), -50f);
        this.scroller.baseOffsetChild = new Vector2(this.left, this.top);
        this.scroller.baseMargin = new Vector4(10f, 0f, 50f, 0f);
        this.scroller.setSize(this.dlgWidth - 70, this.dlgHeight - 80);

        // While the list is touched or scrolling, the thumb follows and the bar is shown; when
        // scrolling ends, the bar is hidden again.
        UIScrollableVerticalLayout.onSomeHandler OnIt = delegate
        {
            this.RecalcPosForScroll();
            this.neadShow_ScrollBar = true;
        };
        UIScrollableVerticalLayout.onSomeHandler OnEnd = delegate
        {
            this.RecalcPosForScroll();
            this.neadShow_ScrollBar = false;
        };

        this.scroller.onTouchBeganHandler = OnIt;
        this.scroller.onTouchMovedHandler = OnIt;
        this.scroller.onTouchEndedHandler = OnIt;
        this.scroller.onEndedScrollingHandler = OnEnd;
        this.scroller.onScrollingHandler = OnIt;

        this.collection = (Hashtable)Core.getRealUserInfo()["collection"];

        DataServerCS.removeWishRepeat();

        // Both arrays have Count slots, but only slots 0..Count-2 are filled here and used by the
        // row loops.
        this.timesLeftForItems = new double[this.collection.Count];
        this.timesUsingItemLabel = new UITextInstance[this.collection.Count];
        Hashtable h_colection = (Hashtable)Core.getRealUserInfo()["collectionUsedTime"];
        for (int i = 1; i < this.collection.Count; i++)
        {
            this.timesLeftForItems[i - 1] = Convert.ToDouble((string)h_colection[i.ToString()]);
        }
        GetAllFacebookNotifications();
        // Construct comes after the collection and the timestamps are loaded, because DialogInit
        // sizes its arrays from collection.Count.
        Construct();
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the window in 1024-wide space: (1024 - 990) / 2 = 17, then subtracts left.
        this.TopDialogRealrect = new Rect((1024 - this.dlgWidth) / 2 - this.left, 10f, this.dlgWidth - 2, this.dlgHeight - 4);
        DrawWindowCenter(this.TopDialogRealrect);
        DrawWindowBorder(this.TopDialogRealrect);
    }

    //Вишлист - это то что там наверху есть. А чтобы нормально общаться с японцами, необходимо вот так называть, сейчас в игре называется ПОсылка
    private void createWishList()
    {
        // Builds the fixed wish-list part: a title, five slot backgrounds, each with an invisible
        // tap button for re-buying and a frame on top, then five remove buttons, and the share
        // buttons if social buttons are allowed. updateWishList then fills in the slot contents.
        // The slot rectangles start at leftWishShift and step by the panel width.
        string wishListTitle = DialogBase._("wishList");
        Rect wishListLabelPos = new Rect(65f, 25f, 740f, btnGold1.height * 0.8f);

        // nameElementStyle and collectNameStyle must already exist, which is why DialogInit builds
        // the styles before calling this method.
        var wishListLabel = GUILabel(wishListLabelPos, wishListTitle, (useBigFonts ? collectNameStyleBig : collectNameStyle));
        scroller.addChild(wishListLabel);

        for (int i = 0; i < 5; i++)
        {

            var rectSpriteFon = new Rect(leftWishShift + 10 + CollectionPanelTex.width * i, 75, CollectionPanelTex.width - 10, CollectionPanelTex.height - 20);
            this.fonSprite[i] = this.GUIDrawTexture(rectSpriteFon, this.CollectionPanelFonTex, 6);
            this.scroller.addChild(this.fonSprite[i]);

            int index = 0;
            // A for-loop variable is shared across iterations, so each lambda needs its own local
            // copy of the slot number to act on its own slot.
            index = i;

            var rectButton = new Rect(leftWishShift + 10 + CollectionPanelTex.width * i, 75, CollectionPanelTex.width - 3, CollectionPanelTex.height - 12);
            UIButton button = GUIButton(rectButton, "", () => rebuyItemFromWishList(index));
            this.scroller.addChild(button);

            var rect = new Rect(leftWishShift + 4 + CollectionPanelTex.width * i, 70, CollectionPanelTex.width, CollectionPanelTex.height);
            var sprite = this.GUIDrawTexture(rect, this.CollectionPanelTex);
            this.scroller.addChild(sprite);
        }

        for (int i = 0; i < 5; i++)
        {
            // Each remove button sits near the top-right corner of its slot: x = leftWishShift -
            // 19 + width * (slot + 1).
            var rectCloseBtn = new Rect(leftWishShift - 19 + CollectionPanelTex.width * (i + 1), 60, closeTex.width, closeTex.height);
            int index = 0;
            index = i;
            closeBtns[i] = (UIZoomButton)this.GUIButton(rectCloseBtn, closeTex, () => deleteItemFromWishList(index));
            // Created fully transparent; updateWishList makes the button opaque only for slots
            // that hold a wish.
            closeBtns[i].color = new Color(1, 1, 1, 0);
            this.scroller.addChild(closeBtns[i]);
        }


        if (canShowSocialButtons)
        {
            // Share buttons start right of the fifth slot at x offsets 111, 181 and 251 plus five
            // panel widths; the Vkontakte one is added only when
            // MainSocialController.ShouldUseVkontakte() is true.
            var rectButtonFb = new Rect(111 + CollectionPanelTex.width * 5, 110, FbBtn.width, FbBtn.height);
            UIButton buttonShareFb = this.GUIButton(rectButtonFb, FbBtn, () => OnShareFacebook());
            this.scroller.addChild(buttonShareFb);
            fbClicked = false;

            var rectButtonTwit = new Rect(181 + CollectionPanelTex.width * 5, 110, TwBtn.width, TwBtn.height);
            UIButton buttonShareTwit = this.GUIButton(rectButtonTwit, TwBtn, () => OnShareTwitter());
            this.scroller.addChild(buttonShareTwit);
            twClicked = false;

            if(MainSocialController.ShouldUseVkontakte())
            {
                var rectButtonVk = new Rect(251 + CollectionPanelTex.width * 5, 110, VkBtn.width, VkBtn.height);
                UIButton buttonShareVk = this.GUIButton(rectButtonVk, VkBtn, () => OnShareVkontakte());
                this.scroller.addChild(buttonShareVk);
                vkClicked = false;
            }

            // The frame behind the share buttons widens from 170 to 240 px to fit the third
            // button.
            int wndWidth = MainSocialController.ShouldUseVkontakte() ? 240 : 170;
            var PosWindow = new Rect(94 + CollectionPanelTex.width * 5, 80, wndWidth, 100);
            UISprite[] BackgroundCenter = this.DrawWindowCenter(backWnd, PosWindow, 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
            UISprite[] BackgroundBorder = this.DrawWindowBorder(backWnd, PosWindow, 8f, 8f, 8f, 8f);
            this.scroller.addChild(BackgroundCenter);
            this.scroller.addChild(BackgroundBorder);

            var shareLabelPos = new Rect(94 + CollectionPanelTex.width * 5, 80, 170, 30);
            UITextInstance shareLabel = this.GUILabel(shareLabelPos, DialogBase._("share"), (useBigFonts ? collectNameStyleBig : collectNameStyle));
            this.scroller.addChild(shareLabel);
        }

        updateWishList();
    }

    /// <summary>
    /// Despite its name, it picks wishes in round robin: the stored counter modulo the list size
    /// selects the wish, and the counter is stored again as that index + 1. Example: a stored 7
    /// with 3 wishes selects index 1 and stores 2. It returns string.Empty for an empty list and
    /// otherwise the localized "itemName{collection+1}_{item+1}" text.
    /// </summary>
    private string getRandomWishName()
    {
        ArrayList wishes = DataServerCS.getListOfWish();
        if (wishes.Count == 0)
        {
            return string.Empty;
        }

        int index = PlayerPrefs.GetInt("LastSharedWish", 0) % wishes.Count;
        PlayerPrefs.SetInt("LastSharedWish", index + 1);

        Hashtable h = (Hashtable)wishes[index];
        int collId = WishInfo.getCollectionIdForWish(Convert.ToInt32(h["type"].ToString()));
        int itemId = WishInfo.getItemIdForWish(Convert.ToInt32(h["type"].ToString()));
        return DialogBase._("itemName" + (collId + 1).ToString() + "_" + (itemId + 1).ToString());
    }

    /// <summary>
    /// With an empty wish list it shows a notification and stops. If not logged in, it only starts
    /// the Facebook connection with the sharing bonus code, and the post is not sent on this tap.
    /// Otherwise it posts the formatted wish text.
    /// </summary>
    protected override void OnShareFacebook()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        ArrayList wishes = DataServerCS.getListOfWish();
        if (wishes.Count == 0)
        {
            TaskBtnHandler.Instance.showNotification(DialogBase._("wishListEmpty"), false);
            return;
        }

        // Called before the login check, so the round-robin counter advances even when this tap
        // only connects.
        string wishName = getRandomWishName();

        if (!IsLoggedOnFacebook())
        {
            ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
        } else
        {
            ShareFacebook(
                String.Format(DialogBase._Social("wishInFacebook"), wishName),
                DialogBase._Social("gameName"),
                DialogBase._Social("fbLink"),
                String.Empty,
                DialogBase._Social("fbIconLink"),
                false,
                DialogBase._Social("fbWishCaption"),
                3);
        }
    }

    /// <summary>
    /// Unlike the other two share handlers, emptiness is detected from the returned name being
    /// string.Empty rather than by fetching the list first.
    /// </summary>
    protected override void OnShareTwitter()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        string wishName = getRandomWishName();
        if(wishName == string.Empty)
        {
            TaskBtnHandler.Instance.showNotification(DialogBase._("wishListEmpty"), false);
            return;
        }

        if (!IsLoggedOnTwitter())
        {
            ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            ShareTwitter(string.Format(DialogBase._Social("wishInTwitter"), wishName), 5);
        }
    }

    /// <summary>
    /// Same flow as OnShareFacebook; it posts with the "wishInFacebook", "fbLink", "fbIconLink" and
    /// "fbWishCaption" social text keys.
    /// </summary>
    protected override void OnShareVkontakte()
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        ArrayList wishes = DataServerCS.getListOfWish();
        if (wishes.Count == 0)
        {
            TaskBtnHandler.Instance.showNotification(DialogBase._("wishListEmpty"), false);
            return;
        }

        string wishName = getRandomWishName();

        if (!IsLoggedOnVkontakte())
        {
            ConnectVkontakte(MainSocialController.GetBonusCodeForSharing());
        }
        else
        {
            ShareVkontakte(
                String.Format(DialogBase._Social("wishInFacebook"), wishName),
                DialogBase._Social("gameName"),
                DialogBase._Social("fbLink"),
                String.Empty,
                DialogBase._Social("fbIconLink"),
                DialogBase._Social("fbWishCaption"),
                3);
        }
    }

    /// <summary>
    /// Refreshes the five wish slots from DataServerCS.getListOfWish() between beginUpdates and
    /// endUpdates. Filled slots get a picture, a name, an optional "n/5" counter, a full-colour
    /// background and a visible remove button. Slots from the list length up to 4 get "empty", a
    /// greyed background and a transparent remove button. The slot arrays hold five entries, so the
    /// list is expected to hold at most five wishes, and createWishList must have created fonSprite
    /// and closeBtns first.
    /// </summary>
    private void updateWishList()
    {
        this.scroller.beginUpdates();

        ArrayList listOfWish = DataServerCS.getListOfWish();
        // Declared outside the loop so that the second loop starts at the first empty slot; with 3
        // wishes, slots 3 and 4 are cleared.
        int i = 0;
        for (i = 0; i < listOfWish.Count; i++)
        {
            if (this.wishItemsSprites[i] != null)
            {
                // The old picture is removed and destroyed before a new one is drawn, so repeated
                // refreshes don't stack sprites.
                this.scroller.removeChild(this.wishItemsSprites[i]);
                this.wishItemsSprites[i].destroy();
            }
            Hashtable item = (Hashtable)listOfWish[i];
            int collectionForItem = Convert.ToInt32(item["type"].ToString());

            int numCollect = 0;
            int numItem = 0;
            int chargeId = 0;
            UITexture collTexture = null;
            string name = null;

            // A wish type either names a charge item or a (collection, item) pair; WishInfo
            // decodes which one it is.
            bool isItemForCharge = WishInfo.isItemForCharge(collectionForItem);
            if (!isItemForCharge)
            {
                numCollect = WishInfo.getCollectionIdForWish(Convert.ToInt32(item["type"].ToString()));
                numItem = WishInfo.getItemIdForWish(Convert.ToInt32(item["type"].ToString()));
                collTexture = UILoadTexture("colekcii" + numCollect + "_0" + (numItem + 1) + ".png");
                name = DialogBase._("itemName" + (numCollect + 1).ToString() + "_" + (numItem + 1).ToString());
                // With big fonts, collection index 2 item 5 and collection index 7 item 4
                // (zero-based) use their "_Short" name keys.
                if ((numCollect == 2) && (numItem == 5) && useBigFonts)
                {
                    name = DialogBase._("itemName" + (numCollect + 1).ToString() + "_" + (numItem + 1).ToString() + "_Short");
                }
                else if ((numCollect == 7) && (numItem == 4) && useBigFonts)
                {
                    name = DialogBase._("itemName" + (numCollect + 1).ToString() + "_" + (numItem + 1).ToString() + "_Short");
                }
            }
            else
            {
                chargeId = WishInfo.getChargeForWish(collectionForItem);
                name = DialogBase._("itemForChargeName" + chargeId);
                collTexture = UILoadTexture(Core.getStrConstant("itemTextureName" + chargeId.ToString()).ToString());
            }
            // The picture is centred on the slot at x = leftWishShift + 4 + width * (slot + 0.5),
            // and its centre is 20 px above y 140. Charge-item textures are drawn at half size, so
            // their offsets are a quarter of the texture size; a 100-px-wide charge texture is
            // drawn 50 px wide, 25 px left of the centre.
            var itemPictureRect = new Rect(leftWishShift + 4 + CollectionPanelTex.width * (i + 0.5f) - collTexture.width / (isItemForCharge ? 4 : 2), 140 - collTexture.height / (isItemForCharge ? 4 : 2) - 20, collTexture.width / (isItemForCharge ? 2 : 1), collTexture.height / (isItemForCharge ? 2 : 1));

            wishItemsSprites[i] = GUIDrawTexture(itemPictureRect, collTexture, 5);
            wishItemsSprites[i].color = new Color(1, 1, 1, 1);
            this.scroller.addChild(this.wishItemsSprites[i]);

            //название
            Rect rectLbl = new Rect(leftWishShift + 14 + CollectionPanelTex.width * i, 70, CollectionPanelTex.width, CollectionPanelTex.height);
            var itemlabelRect1 = new Rect(rectLbl.x, rectLbl.y + 10, 105, 50);
            // Name labels are created once per slot and then only get their text replaced.
            if (itemWishNameArray[i] == null)
            {
                itemWishNameArray[i] = GUILabel(itemlabelRect1, name, nameElementStyle);
                scroller.addChild(itemWishNameArray[i]);
            }
            else
            {
                GUILabel(itemWishNameArray[i], name);
            }

            //счетчик
            
            if (item.Contains("numresponded"))
            {
                // The counter shows how many responses out of five the wish has; the label is
                // created on first need and removed when the wish has no "numresponded" entry.
                int number = Convert.ToInt32(item["numresponded"].ToString());
                string wishClickCounter = string.Empty + number + "/5";

                Rect labelRectCounter = new Rect(rectLbl.x, rectLbl.y + 100, 105, 50);
                if(itemWishClickCounterArray[i] == null)
                {
                    itemWishClickCounterArray[i] = GUILabel(labelRectCounter, wishClickCounter, nameElementStyle);
                    scroller.addChild(itemWishClickCounterArray[i]);
                }else
                {
                    GUILabel(itemWishClickCounterArray[i], wishClickCounter);
                }
            }else
            {
                if (itemWishClickCounterArray[i] != null)
                {
                    scroller.removeChild(itemWishClickCounterArray[i]);
                    itemWishClickCounterArray[i].destroy();
                    itemWishClickCounterArray[i] = null;
                }
            }

            //посылка
            fonSprite[i].color = new Color(1, 1, 1, 1);
            // A filled slot makes its remove button fully opaque.
            closeBtns[i].color = new Color(1, 1, 1, 1);
        }

        for (int j = i; j < 5; j++)
        {
            //посылка
            if (this.wishItemsSprites[j] != null)
            {
                // Removes any picture left from a wish that is no longer in the list, and nulls
                // the slot so a later fill doesn't remove it twice.
                this.scroller.removeChild(this.wishItemsSprites[j]);
                this.wishItemsSprites[j].destroy();
                this.wishItemsSprites[j] = null;
            }
            // Empty slots get a slightly transparent grey tint so they read as unused.
            fonSprite[j].color = new Color(0.9f, 0.9f, 0.9f, 0.9f);
            if (this.itemWishNameArray[j] == null)
            {
                Rect rectLbl = new Rect(leftWishShift + 14 + CollectionPanelTex.width * j, 70, CollectionPanelTex.width, CollectionPanelTex.height);
                var itemlabelRect1 = new Rect(rectLbl.x, rectLbl.y + 10, 105, 50);
                this.itemWishNameArray[j] = this.GUILabel(itemlabelRect1, DialogBase._("empty"), nameElementStyle);
                this.scroller.addChild(this.itemWishNameArray[j]);
            }
            else
            {
                this.GUILabel(this.itemWishNameArray[j], DialogBase._("empty"));
            }

            if (itemWishClickCounterArray[j] != null)
            {
                scroller.removeChild(itemWishClickCounterArray[j]);
                itemWishClickCounterArray[j].destroy();
                itemWishClickCounterArray[j] = null;
            }
            closeBtns[j].color = new Color(1, 1, 1, 0);
        }

        this.scroller.endUpdates();
    }

    /// <summary>
    /// j is a slot index; the Count check makes taps on empty slots do nothing. The wish is deleted
    /// by its "type" id, and then the slots are redrawn.
    /// </summary>
    public void deleteItemFromWishList(int j)
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        ArrayList listOfWish = DataServerCS.getListOfWish();
        if (listOfWish.Count > j)
        {
            Hashtable item = (Hashtable)listOfWish[j];
            DataServerCS.deleteWish(Convert.ToInt32(item["type"].ToString()));
            this.updateWishList();
        }
    }

    /// <summary>
    /// Taps on a filled slot open the purchase dialog that matches the wish: charge items by charge
    /// id, regular items by collection and item index. Taps on empty slots do nothing.
    /// </summary>
    public void rebuyItemFromWishList(int j)
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        ArrayList listOfWish = DataServerCS.getListOfWish();
        if (listOfWish.Count > j)
        {
            Hashtable item = (Hashtable)listOfWish[j];
            int collectionAndItem = Convert.ToInt32(item["type"].ToString());
            if (WishInfo.isItemForCharge(collectionAndItem))
            {
                DialogController.ShowBuyCollectionItemForChargeDialog(WishInfo.getChargeForWish(collectionAndItem));
            }else
            {
                DialogController.ShowBuyCollectionItemDialog(WishInfo.getCollectionIdForWish(collectionAndItem), WishInfo.getItemIdForWish(collectionAndItem));
            }
        }
    }

    //добавляет предмет в список
    public void addItemToWishList(int i, int j)
    {
        // Stores a new wish whose type is the id WishInfo derives from collection row i and item
        // j, then redraws the slots.
        SoundManagerController.PlaySound(SoundType.onClick);
        Hashtable item = new Hashtable();
        item["type"] = WishInfo.getWishIDForCollection(i,j);
        DataServerCS.addWish(item);
        updateWishList();
    }

    /// <summary>
    /// Builds the parts that don't scroll: the background, the scrollbar track and the thumb. It
    /// then creates the text styles and the wish list, draws one separator per row and allocates
    /// the per-row arrays, which stay empty. After that come the arrow buttons and the initial
    /// scroll offset. checkVisibleCollections then draws the first visible rows.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        Rect backgroundSizePos = new Rect(50f, 52f, dlgWidth - 70, dlgHeight - 80 + 6);
        this.DrawWindowCenter(backWnd, backgroundSizePos, 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
        this.DrawWindowBorder(backWnd, backgroundSizePos, 8f, 8f, 8f, 8f);

        //1 линейчатая полосочка скроллбара
        var scrollBackgroundRectTopPos = new Rect(50 + dlgWidth - 70 - 16, 52, 16, 8);
        // The track has a top cap, a stretchable middle and a bottom cap, cut from the source
        // rectangles (0,0,29,12), (0,12,29,4) and (0,16,29,12) of the scrollBackground texture and
        // laid 16 px wide along the right edge.
        var scrollBackgroundRectCenterPos = new Rect(50 + dlgWidth - 70 - 16, 60, 16, dlgHeight - 80 + 6 - 8 - 8);
        var scrollBackgroundRectBottomPos = new Rect(50 + dlgWidth - 70 - 16, 60 + dlgHeight + 6 - 80 - 8 - 8, 16, 8);
        this.scrollBackgroundTopSprite = GraphicsDrawTexture(scrollBackgroundRectTopPos, scrollBackground, new Rect(0, 0, 29, 12));
        this.scrollBackgroundCenterSprite = GraphicsDrawTexture(scrollBackgroundRectCenterPos, scrollBackground, new Rect(0, 12, 29, 4));
        this.scrollBackgroundBottomSprite = GraphicsDrawTexture(scrollBackgroundRectBottomPos, scrollBackground, new Rect(0, 16, 29, 12));

        //2 линейчатое колёсико скроллбара
        var scrollButtonRect = new Rect(50 + dlgWidth - 70 - 16, 55 + top - 3, 16, 16);
        this.scrollButtonSprite = GUIDrawTexture(scrollButtonRect, scrollButton);
        // The thumb travels 450 px with the default height: dlgHeight - 80 minus its 16 px size
        // plus 6.
        this.scrollMinYPos = this.scrollButtonSprite.position.y + top;
        this.scrollMaxYPos = this.scrollMinYPos + dlgHeight - 80f - 16f + 6;
        this.scrollPosition.x = 50f;

        this.scroller.beginUpdates();
        this.costStyle = new UITextStyle(this.useBigFonts ? textStyle : smallStyle);
        this.costStyle.color = labelColor;
        this.costStyle.alignment = TextAnchor.MiddleRight;
        this.timeStyle = new UITextStyle(this.useBigFonts ? textStyle : smallStyle);
        this.timeStyle.color = labelColor;
        this.timeStyle.alignment = TextAnchor.MiddleCenter;
        this.nameElementStyle = new UITextStyle(this.useBigFonts ? textStyle : smallStyle);
        this.nameElementStyle.color = labelColor;
        this.nameElementStyle.alignment = TextAnchor.UpperCenter;
        // textStyleSmall inverts the useBigFonts choice, picking smallStyle when big fonts are on.
        this.textStyleSmall = new UITextStyle(this.useBigFonts ? smallStyle : textStyle);
        this.textStyleSmall.color = labelColor;
        this.textStyleSmall.alignment = TextAnchor.MiddleCenter;
        this.collectNameStyle = new UITextStyle(labelStyle);
        this.collectNameStyle.alignment = TextAnchor.UpperCenter;
        this.collectNameStyle.color = highlightColor;
        this.collectNameStyleBig = new UITextStyle(titleStyle);
        this.collectNameStyleBig.alignment = TextAnchor.UpperCenter;
        this.collectNameStyleBig.color = highlightColor;
        this.collectCountElementStyle = new UITextStyle(labelStyle);
        this.collectCountElementStyle.alignment = TextAnchor.MiddleRight;
        // Must follow the style setup, because createWishList and updateWishList read
        // collectNameStyle and nameElementStyle.
        createWishList();
        for (int i = 0; i < this.collection.Count - 1; i++)
        {
            // Row pitch is panel height + 102. With a 120 px panel, the pitch is 222, so row 0's
            // separator is at y = 230 + 200 = 430 and row 1's is at 652.
            var rect = new Rect(58, 230 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.dlgWidth - 95, 2);
            var sprite = this.GraphicsDrawTexture(rect, backWnd, new Rect(10, 0, 10, 1));
            this.scroller.addChild(sprite);
        }
        // These arrays get one slot per row, and DrawCollection fills them later; until then a
        // null slot means that row half has not been drawn.
        this.chargeLabels = new UITextInstance[this.collection.Count - 1];
        this.chargeCoins = new UISprite[this.collection.Count - 1];
        this.chargeButtons = new UIZoomButton[this.collection.Count - 1];
        this.itemsSprites = new System.Object[this.collection.Count - 1];
        this.itemsCountsLabels = new System.Object[this.collection.Count - 1];
        this.topItemForCharge = new UISprite[this.collection.Count - 1];
        this.bottomItemForCharge = new UISprite[this.collection.Count - 1];
        this.bottomItemsCountLabels = new UITextInstance[this.collection.Count - 1][];
        this.topItemsCountLabels = new UITextInstance[this.collection.Count - 1][];
        this.progressSprite = new UISprite[this.collection.Count - 1];



        this.scroller.endUpdates();
        // Recomputed after the separators are added, so the scroll limits cover every row even
        // before the rows' contents exist.
        this.scroller.calculateMinMaxInsets();

        // The arrow buttons are not added to the scroller, so they stay fixed while the list
        // scrolls.
        this.arrowTopButton = this.GUIButton(new Rect(this.dlgWidth / 2 - this.arrowTop.width / 2, 29, this.arrowTop.width * 2, this.arrowTop.height), this.arrowTop, new UIDialog.ButtonHandler(this.onArrowTop));
        this.arrowBottomButton = this.GUIButton(new Rect(this.dlgWidth / 2 - this.arrowBottom.width / 2, 526, this.arrowBottom.width * 2, this.arrowBottom.height), this.arrowBottom, new UIDialog.ButtonHandler(this.onArrowBottom));

        this.RecalcPosForScroll();
        // Runs after RecalcPosForScroll so that the bar starts hidden until the user scrolls.
        this.neadShow_ScrollBar = false;
        if (!this.positionSeted)
        {
            int collNum = Convert.ToInt32((string)Core.getRealUserInfo()["lastCollectionId"]);
            // Values outside 1..Count-2 fall back to 1. The stored id is then reset to "1", so the
            // remembered row is used for only one opening.
            if (collNum < 1 || collNum > this.collection.Count - 2)
            {
                collNum = 1;
            }
            // Puts the target row near the top: with a 222 px pitch and row 3, y = -(222 * 3 -
            // 225) = -441.
            this.scroller.scrollPosition = new Vector2(this.scroller.scrollPosition.x, -((CollectionPanelTex.height + 102) * collNum - 225));
            Core.getRealUserInfo()["lastCollectionId"] = "1";
        }
        else
        {
            this.scroller.scrollPosition = new Vector2(this.scroller.scrollPosition.x, -((CollectionPanelTex.height + 102) * this.focusedCollection - 225));
        }

        checkVisibleCollections();
        fbClicked = false;
        twClicked = false;
        vkClicked = false;
    }

    /// <summary>
    /// Draws one half of row i into the scroller. The top half holds the title, six item frames
    /// with tap buttons and greyed pictures for items with a zero count, the upper charge slot, the
    /// progress sprite and the arrow. The bottom half holds the count labels, the lower charge
    /// slot, buy and want buttons for items 1-5, the charge button and the timer label. The row
    /// reads the counts from collection key i + 1 and the charge item ids from the constants
    /// "collection{i+1}Item1" and "collection{i+1}Item2".
    /// </summary>
    private void DrawCollection(int i, bool top)
    {
        // Drawing a bottom half first draws the top half if it is missing. UpdateCharges relies on
        // this, because it tints topItemForCharge for every row that has count labels.
        if (!top && this.itemsSprites[i] == null)
        {
            DrawCollection(i, true);
        }
        // i is copied into rowIndex so the button lambdas keep this row's index.
        int rowIndex = 0;
        rowIndex = i;
        UISprite[] sprites = null;
        UITextInstance[][] instanceArrays = null;

        ArrayList count = (ArrayList)this.collection[(i + 1).ToString()];

        // Item1 feeds the upper charge slot and item2 the lower one; each slot is lit when the
        // user owns at least one of that charge item.
        int item2 = Convert.ToInt32(Core.getConstant("collection" + (i + 1).ToString() + "Item2").ToString());
        int item1 = Convert.ToInt32(Core.getConstant("collection" + (i + 1).ToString() + "Item1").ToString());
        int countItemForCharge1 = DataServerCS.getCountItemForChargeCollection(item1);
        int countItemForCharge2 = DataServerCS.getCountItemForChargeCollection(item2);
        if (top)
        {
            var topChargeRect = new Rect(740, 75 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, itemForChargePanel.width * 0.6f, itemForChargePanel.height * 0.6f);
            var topChargeFon = this.GUIDrawTexture(new Rect(topChargeRect.x + 4, topChargeRect.y + 4, topChargeRect.width - 8, topChargeRect.height - 8), this.CollectionPanelFonTex, 6);
            this.scroller.addChild(topChargeFon);

            var topChargePanel = this.GUIDrawTexture(topChargeRect, this.itemForChargePanel, 6);
            this.scroller.addChild(topChargePanel);

            int itemNumber = 0;
            itemNumber = item1;
            UIButton topChargeButton = this.GUIButton(topChargeRect, string.Empty, () => buyItemForCharge(itemNumber));
            this.scroller.addChild(topChargeButton);

            string callTexture = Core.getStrConstant("itemTextureName" + item1).ToString();
            UITexture chargeTexture = UILoadTexture(callTexture);

            float xCenter = topChargeRect.x + topChargeRect.width / 2;
            float yCenter = topChargeRect.y + topChargeRect.height / 2;
            float callScale = 1;
            // The larger texture side is scaled to the slot height minus 8. Example: a 60 px slot
            // gives a 52 px target, so a 104x80 texture gets scale 0.5 and is drawn 52x40, centred
            // on the slot.
            if (chargeTexture.width > chargeTexture.height)
            {
                callScale = (topChargeRect.height - 8) / chargeTexture.width;
            }
            else
            {
                callScale = (topChargeRect.height - 8) / chargeTexture.height;
            }
            float callWidth = chargeTexture.width * callScale;
            float callHeight = chargeTexture.height * callScale;

            topItemForCharge[i] = this.GUIDrawTexture(new Rect(xCenter - callWidth / 2, yCenter - callHeight / 2, callWidth, callHeight), chargeTexture, 5);
            this.scroller.addChild(topItemForCharge[i]);
            if (countItemForCharge1 > 0)
            {
                topItemForCharge[i].color = new Color(1, 1, 1, 1);
            }else
            {
                topItemForCharge[i].color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
            }
            // The "xN" owned count goes in the lower right part of the slot, starting 40% across
            // and 54% down.
            this.topItemsCountLabels[i] = Label3D(new Rect(topChargeRect.x + topChargeRect.width * 40 / 100, topChargeRect.y + topChargeRect.height * 54 / 100, topChargeRect.width / 2, topChargeRect.height / 2), "x" + countItemForCharge1, shadowColor, highlightColor, textStyle);
            this.scroller.addChild(topItemsCountLabels[i]);

            sprites = new UISprite[6];
            Rect collectionNameRect = new Rect(105, 25 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, 740, btnGold1.height * 0.8f);
            UITextInstance collectionNameLabel = this.GUILabel(collectionNameRect, DialogBase._("collectionName" + (i + 1)), useBigFonts ? collectNameStyleBig : collectNameStyle);
            this.scroller.addChild(collectionNameLabel);

            for (int j = 0; j < 6; j++)
            {
                // The sixth item is pushed 130 px further right than the first five, which keeps
                // the space between them clear for the arrow at x 693 and the charge slots at x
                // 740.
                var itemFonRect = new Rect(80 + this.CollectionPanelTex.width * j + (j < 5 ? 0 : 130), 75 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.CollectionPanelTex.width - 10, this.CollectionPanelTex.height - 20);
                var itemFon = this.GUIDrawTexture(itemFonRect, this.CollectionPanelFonTex, 6);
                this.scroller.addChild(itemFon);
                int itemIndex = 0;
                itemIndex = j;
                // rowIndex and itemIndex are per-iteration copies, so each tap opens buyItem for
                // its own cell.
                UIButton button = this.GUIButton(itemFonRect, string.Empty, () => buyItem(rowIndex, itemIndex));
                this.scroller.addChild(button);

                var itemFrameRect = new Rect(74 + this.CollectionPanelTex.width * j + (j < 5 ? 0 : 130), 70 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.CollectionPanelTex.width, this.CollectionPanelTex.height);
                var itemFrame = this.GUIDrawTexture(itemFrameRect, this.CollectionPanelTex);
                this.scroller.addChild(itemFrame);
                int countItem = Convert.ToInt32(count[j]);
                // While this row's charge is animating, the freshly created sixth item is hidden
                // from the count until Update finishes the slide and calls UpdateCountAndItems.
                if (this.isCreating && j == 5 && this.creatingCollection - 1 == i)
                {
                    countItem--;
                }
                UITexture itemTexture = UILoadTexture("colekcii" + i + "_0" + (j + 1) + ".png");
                Rect itemPictureRect = new Rect(74 + this.CollectionPanelTex.width * (j + 0.5f) + (j < 5 ? 0 : 130) - itemTexture.width / 2, 140 + (this.CollectionPanelTex.height + 102) * i - itemTexture.height / 2 - 20 + freeSpaceSize, itemTexture.width, itemTexture.height);
                UISprite itemSprite = this.GUIDrawTexture(itemPictureRect, itemTexture, 5);
                itemSprite.color = ((countItem == 0) ? new Color(0.3f, 0.3f, 0.3f, 0.3f) : new Color(1, 1, 1, 1));
                this.scroller.addChild(itemSprite);
                sprites[j] = itemSprite;
            }

            // Created with zero height; Update resizes it each frame to the remaining share of the
            // cooldown.
            this.progressSprite[i] = this.GUIDrawTexture(new Rect(210 + this.CollectionPanelTex.width * 5, 82 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.resProgressWidth, 0), resProgress, 1);
            this.scroller.addChild(this.progressSprite[i]);
        }
        else
        {
            instanceArrays = new UITextInstance[6][];
        }

        for (int k = 0; k < 6; k++)
        {
            Rect frameRect = new Rect(74 + this.CollectionPanelTex.width * k + (k < 5 ? 0 : 130), 70 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.CollectionPanelTex.width, this.CollectionPanelTex.height);
            if (!top)
            {
                int countItem = Convert.ToInt32(count[k]);
                if (this.isCreating && k == 5 && this.creatingCollection - 1 == i)
                {
                    countItem--;
                }
                // Label3D returns several stacked text instances; the first five are added here,
                // and UpdateCountAndItems rewrites the same five.
                UITextInstance[] labels = this.Label3D(new Rect(frameRect.x + 14, frameRect.y + 68, 95, 30), "x" + countItem, shadowColor, highlightColor, collectCountElementStyle);
                for (int l = 0; l < 5; l++)
                {
                    this.scroller.addChild(labels[l]);
                }
                instanceArrays[k] = labels;
            }
            else
            {
                Rect nameLabelPos = new Rect(frameRect.x + 10, frameRect.y + 10, 105, 50);

                //куча баловства с укорачиванием название под разные языки, можно доп пару строк в текст и ха смысловых строчки
                string itemName = DialogBase._("itemName" + (i + 1).ToString() + "_" + (k + 1).ToString());

                // The same "_Short" name rule as in updateWishList, so the grid and the wish list
                // show matching names.
                if (( i == 2) && (k == 5) && useBigFonts)
                {
                    itemName = DialogBase._("itemName" + (i + 1).ToString() + "_" + (k + 1).ToString() + "_Short");
                }
                else if ((i == 7) && (k == 4) && useBigFonts)
                {
                    itemName = DialogBase._("itemName" + (i + 1).ToString() + "_" + (k + 1).ToString() + "_Short");
                }

                UITextInstance nameLabel = this.GUILabel(nameLabelPos, itemName, nameElementStyle);
                this.scroller.addChild(nameLabel);
            }
        }
        if (!top)
        {
            // The lower charge slot sits 60 px below the upper one and uses the same
            // fit-and-centre scaling.
            Rect bottomChargeRect = new Rect(740, 135 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, itemForChargePanel.width * 0.6f, itemForChargePanel.height * 0.6f);
            var bottomChargeFon = this.GUIDrawTexture(new Rect(bottomChargeRect.x + 4, bottomChargeRect.y + 4, bottomChargeRect.width - 8, bottomChargeRect.height - 8), this.CollectionPanelFonTex, 6);
            this.scroller.addChild(bottomChargeFon);
            UISprite bottomChargePanel = this.GUIDrawTexture(bottomChargeRect, this.itemForChargePanel, 6);
            this.scroller.addChild(bottomChargePanel);
            int itemNumber = 0;
            itemNumber = item2;
            UIButton bottomChargeButton = this.GUIButton(bottomChargeRect, string.Empty, () => buyItemForCharge(itemNumber));
            this.scroller.addChild(bottomChargeButton);

            string callTexture = Core.getStrConstant("itemTextureName" + item2).ToString();
            UITexture chargeTexture = UILoadTexture(callTexture);

            float xCenter = bottomChargeRect.x + bottomChargeRect.width / 2;
            float yCenter = bottomChargeRect.y + bottomChargeRect.height / 2;
            float callScale = 1;
            if (chargeTexture.width > chargeTexture.height)
            {
                callScale = (bottomChargeRect.height - 8) / chargeTexture.width;
            }else
            {
                callScale = (bottomChargeRect.height - 8) / chargeTexture.height;
            }
            float callWidth = chargeTexture.width * callScale;
            float callHeight = chargeTexture.height * callScale;

            bottomItemForCharge[i] = this.GUIDrawTexture(new Rect(xCenter - callWidth/2, yCenter - callHeight/2, callWidth, callHeight), chargeTexture, 5);
            this.scroller.addChild(bottomItemForCharge[i]);
            if (countItemForCharge2 > 0)
            {
                bottomItemForCharge[i].color = new Color(1, 1, 1, 1);
            }else
            {
                bottomItemForCharge[i].color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
            }
            this.bottomItemsCountLabels[i] = Label3D(new Rect(bottomChargeRect.x + bottomChargeRect.width * 40 / 100, bottomChargeRect.y + bottomChargeRect.height * 54 / 100, bottomChargeRect.width / 2, bottomChargeRect.height / 2), "x" + countItemForCharge2, shadowColor, highlightColor, textStyle);
            this.scroller.addChild(bottomItemsCountLabels[i]);

            for (int k = 0; k < 5; k++)
            {
                var frameRect = new Rect(74 + this.CollectionPanelTex.width * k, 70 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.CollectionPanelTex.width, this.CollectionPanelTex.height);

                // Each of the first five items gets a buy button, and below it a want button of
                // the same size that adds the item to the wish list; the sixth item is obtained by
                // charging.
                Rect buttonPosition = new Rect(76 + this.CollectionPanelTex.width * k, 165 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, btnGold1.width * 0.71f, btnGold1.height * 0.5f);
                int index = 0;
                index = k;
                UIZoomButton buyButton = (UIZoomButton)this.GUIButton(buttonPosition, btnGold1, () => buyItem(rowIndex, index));
                buyButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
                this.scroller.addChild(buyButton);

                UIZoomButton wantButton = (UIZoomButton)this.GUIButton(new Rect(buttonPosition.x, buttonPosition.y + buttonPosition.height, buttonPosition.width, buttonPosition.height), btnGold1, () => addItemToWishList(rowIndex, index));
                wantButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
                this.scroller.addChild(wantButton);
                UITextInstance wantLabel = this.GUILabel(new Rect(buttonPosition.x, buttonPosition.y + buttonPosition.height, buttonPosition.width, buttonPosition.height), DialogBase._("wantCollectionItem"), nameElementStyle);
                this.scroller.addChild(wantLabel);

                UITextInstance priceLabel;
                if (this.useBigFonts)
                {
                    if (Screen.height == 320)
                    {
                        // The price is (int)(itemCost{row}_{item} * Core.deflatio). The label's x
                        // shift and width depend on useBigFonts and on a 320-px-high screen, and
                        // with big fonts it is also scaled to 0.8.
                        priceLabel = this.GUILabel(new Rect(buttonPosition.x - 50 + buttonPosition.width * 0.3f, buttonPosition.y, buttonPosition.width + 20, buttonPosition.height), DialogBase._("buy") + " " + ((int)(Core.getConstant("itemCost" + (i + 1).ToString() + "_" + (k + 1).ToString()) * Core.deflatio)).ToString(), this.costStyle);
                    }
                    else
                    {
                        priceLabel = this.GUILabel(new Rect(buttonPosition.x - 30 + buttonPosition.width * 0.3f, buttonPosition.y, buttonPosition.width, buttonPosition.height), DialogBase._("buy") + " " + ((int)(Core.getConstant("itemCost" + (i + 1).ToString() + "_" + (k + 1).ToString()) * Core.deflatio)).ToString(), this.costStyle);
                    }
                    priceLabel.scale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                else if (Screen.height == 320)
                {
                    priceLabel = this.GUILabel(new Rect(buttonPosition.x - 50, buttonPosition.y, buttonPosition.width + 20, buttonPosition.height), DialogBase._("buy") + " " + ((int)(Core.getConstant("itemCost" + (i + 1).ToString() + "_" + (k + 1).ToString()) * Core.deflatio)).ToString(), this.costStyle);
                }
                else
                {
                    priceLabel = this.GUILabel(new Rect(buttonPosition.x - 30, buttonPosition.y, buttonPosition.width, buttonPosition.height), DialogBase._("buy") + " " + ((int)(Core.getConstant("itemCost" + (i + 1).ToString() + "_" + (k + 1).ToString()) * Core.deflatio)).ToString(), this.costStyle);

                }
                this.scroller.addChild(priceLabel);
                var coinSprite = this.GUIDrawTexture(new Rect(frameRect.x + 100, frameRect.y + 95, UIDialog.coinsGold.width * 0.6f, UIDialog.coinsGold.height * 0.6f), UIDialog.coinsGold);
                this.scroller.addChild(coinSprite);


            }
            Rect chargeButtonPosition = new Rect(126 + this.CollectionPanelTex.width * 5 + 80, 195 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, btnGold1.width * 0.71f, btnGold1.height * 0.5f);
            // The button passes rowIndex + 1 because chargeCollection takes a one-based collection
            // number.
            UIZoomButton chargeButton = (UIZoomButton)this.GUIButton(chargeButtonPosition, btnGold1, () => chargeCollection(rowIndex + 1));
            chargeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
            this.chargeButtons[i] = chargeButton;
            UITextInstance chargeLabel;
            if (this.useBigFonts)
            {
                if (Screen.height == 320)
                {
                    chargeLabel = this.GUILabel(new Rect(chargeButtonPosition.x - 30 + chargeButtonPosition.width * 0.15f, chargeButtonPosition.y, chargeButtonPosition.width * 1.2f, chargeButtonPosition.height), this.getChargeString(), this.costStyle);
                }
                else
                {
                    chargeLabel = this.GUILabel(new Rect(chargeButtonPosition.x - 30 + chargeButtonPosition.width * 0.15f, chargeButtonPosition.y, chargeButtonPosition.width * 1.2f, chargeButtonPosition.height), this.getChargeString(), this.costStyle);

                }
                chargeLabel.scale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else if (Screen.height == 320)
            {
                chargeLabel = this.GUILabel(new Rect(chargeButtonPosition.x - 30, chargeButtonPosition.y, chargeButtonPosition.width, chargeButtonPosition.height), this.getChargeString(), this.costStyle);
            }
            else
            {
                chargeLabel = this.GUILabel(new Rect(chargeButtonPosition.x - 20, chargeButtonPosition.y, chargeButtonPosition.width, chargeButtonPosition.height), this.getChargeString(), this.costStyle);
            }
            this.chargeLabels[i] = chargeLabel;
            var chargeCoin = this.GUIDrawTexture(new Rect(chargeButtonPosition.x + 100, -95 + chargeButtonPosition.y + 95, UIDialog.coinsGold.width * 0.6f, UIDialog.coinsGold.height * 0.6f), UIDialog.coinsGold);
            this.chargeCoins[i] = chargeCoin;
            this.scroller.addChild(chargeButton);
            this.scroller.addChild(chargeLabel);
            this.scroller.addChild(chargeCoin);
            // Only the first five counts decide whether charging is offered; the sixth item is its
            // output.
            bool hasAllItems = true;
            for (int j = 0; j < 5; j++)
            {
                if (Convert.ToInt32(count[j]) == 0)
                {
                    hasAllItems = false;
                }
            }
            // The charge row has three states: hidden without all five items; the bare "charge"
            // label with no coin when both charge items are owned, since they pay for it;
            // otherwise the gold price with a coin. UpdateCharges repeats the same rule.
            if (!hasAllItems)
            {
                this.scroller.showChild(this.chargeButtons[i], false);
                this.scroller.showChild(this.chargeLabels[i], false);
                this.scroller.showChild(this.chargeCoins[i], false);
            }
            else if(countItemForCharge1 > 0 && countItemForCharge2 > 0)
            {
                this.scroller.showChild(this.chargeButtons[i], true);
                this.scroller.showChild(this.chargeLabels[i], true);
                this.scroller.showChild(this.chargeCoins[i], false);
                this.chargeLabels[i] = GUILabel(this.chargeLabels[i], DialogBase._("charge"));
            }
            else
            {
                this.scroller.showChild(this.chargeButtons[i], true);
                this.scroller.showChild(this.chargeLabels[i], true);
                this.scroller.showChild(this.chargeCoins[i], true);
                this.chargeLabels[i] = GUILabel(this.chargeLabels[i], this.getChargeString());
            }

            // The cooldown countdown sits 50 px above the charge button and starts empty; Update
            // writes the remaining time into it.
            var timerLabelPos = new Rect(chargeButtonPosition.x, chargeButtonPosition.y - 50, chargeButtonPosition.width, chargeButtonPosition.height);
            UITextInstance timerLabel = this.GUILabel(timerLabelPos, string.Empty, this.timeStyle);
            this.timesUsingItemLabel[i] = timerLabel;
            this.scroller.addChild(timerLabel);
        }
        if (top)
        {
            // Storing the arrays last marks the half as drawn, which stops checkVisibleCollections
            // from asking for it again.
            this.itemsSprites[i] = sprites;
            this.scroller.addChild(this.GUIDrawTexture(new Rect(693, 120 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.arrowRight.width, this.arrowRight.height), this.arrowRight));
        }
        else
        {
            this.itemsCountsLabels[i] = instanceArrays;
        }
    }

    /// <summary>
    /// Joins the localized "charge" text and CHARGE_COLLECTION_COST * Core.deflatio. On 320-px-high
    /// screens the separating space is dropped when the text is long: more than 7 characters with
    /// big fonts, 7 or more without. With a 50 cost and an 8-character label, the result is the
    /// label followed directly by 50.
    /// </summary>
    private string getChargeString()
    {
        if (useBigFonts)
        {
            if (Screen.height == 320)
            {
                if (DialogBase._("charge").Length > 7)
                    return DialogBase._("charge") + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
                else
                    return DialogBase._("charge") + " " + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
            }
            else
            {
                return DialogBase._("charge") + " " + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
            }
        }
        else
        {
            if (Screen.height == 320)
            {
                if (DialogBase._("charge").Length >= 7)
                    return DialogBase._("charge") + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
                else
                    return DialogBase._("charge") + " " + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
            }
            else
            {
                return DialogBase._("charge") + " " + (Core.getConstant("CHARGE_COLLECTION_COST") * Core.deflatio).ToString();
            }
        }

    }

    /// <summary>
    /// Re-reads the owned charge-item counts for every row whose bottom half exists and updates
    /// their tints, their "xN" labels and the three-state charge button. It then re-lays out the
    /// scroller. chargeCollection, onPopUp and Activate call it after the data may have changed.
    /// </summary>
    private void UpdateCharges()
    {
        for (int i = 0; i < this.collection.Count - 1; i++)
        {
            if (this.itemsCountsLabels[i] == null)
            {
                continue;
            }
            int item2 = Convert.ToInt32(Core.getConstant("collection" + (i + 1).ToString() + "Item2").ToString());

            int item1 = Convert.ToInt32(Core.getConstant("collection" + (i + 1).ToString() + "Item1").ToString());
            int countItemForCharge1 = DataServerCS.getCountItemForChargeCollection(item1);
            int countItemForCharge2 = DataServerCS.getCountItemForChargeCollection(item2);
            if(countItemForCharge1 > 0)
            {
                this.topItemForCharge[i].color = new Color(1, 1, 1, 1);
            }else
            {
                this.topItemForCharge[i].color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
            }
            if (countItemForCharge2 > 0)
            {
                this.bottomItemForCharge[i].color = new Color(1, 1, 1, 1);
            }
            else
            {
                this.bottomItemForCharge[i].color = new Color(0.3f, 0.3f, 0.3f, 0.3f);
            }

            Rect topChargeRect = new Rect(740, 75 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.itemForChargePanel.width * 0.6f, this.
           itemForChargePanel.height * 0.6f);
            if (this.topItemsCountLabels[i] == null)
            {
                this.topItemsCountLabels[i] = this.Label3D(new Rect(topChargeRect.x + topChargeRect.width * 40 / 100, topChargeRect.y + topChargeRect.height * 54 / 100, topChargeRect.width / 2, topChargeRect.height / 2), "x" + countItemForCharge1, shadowColor, highlightColor, textStyle);
            }else
            {
                // This Label3D overload takes the existing instances and only replaces their text.
                this.topItemsCountLabels[i] = this.Label3D(this.topItemsCountLabels[i], "x" + countItemForCharge1);
            }
            
            Rect bottomChargeRect = new Rect(740, 135 + (this.CollectionPanelTex.height + 102) * i + freeSpaceSize, this.itemForChargePanel.width * 0.6f, this.itemForChargePanel.height * 0.6f);
            if (this.bottomItemsCountLabels[i] == null)
            {
                this.bottomItemsCountLabels[i] = this.Label3D(new Rect(bottomChargeRect.x + bottomChargeRect.width * 40 / 100, bottomChargeRect.y + bottomChargeRect.height * 54 / 100, bottomChargeRect.width / 2, bottomChargeRect.height / 2), "x" + countItemForCharge2, shadowColor, highlightColor, textStyle);

            }
            else
            {
                this.bottomItemsCountLabels[i] = this.Label3D(this.bottomItemsCountLabels[i], "x" + countItemForCharge2);

            }
            ArrayList itemCounts = (ArrayList)this.collection[(i + 1).ToString()];
            bool hasAllItems = true;
            for (int j = 0; j < 5; j++)
            {
                if (Convert.ToInt32(itemCounts[j]) == 0)
                {
                    hasAllItems = false;
                }
            }
            if (hasAllItems)
            {
                if (countItemForCharge1 > 0 && countItemForCharge2 > 0)
                {
                    this.scroller.showChild(this.chargeButtons[i], true);
                    this.scroller.showChild(this.chargeLabels[i], true);
                    this.scroller.showChild(this.chargeCoins[i], false);
                    this.chargeLabels[i] = this.GUILabel(this.chargeLabels[i], DialogBase._("charge"));
                }
                else
                {
                    this.scroller.showChild(this.chargeButtons[i], true);
                    this.scroller.showChild(this.chargeLabels[i], true);
                    this.scroller.showChild(this.chargeCoins[i], true);
                    this.chargeLabels[i] = this.GUILabel(this.chargeLabels[i], this.getChargeString());
                }
            }
            else
            {
                this.scroller.showChild(this.chargeButtons[i], false);
                this.scroller.showChild(this.chargeLabels[i], false);
                this.scroller.showChild(this.chargeCoins[i], false);
            }
        }
        this.scroller.realLayout();
    }

    /// <summary>
    /// Re-applies the item counts to the rows already drawn: the count labels of bottom halves and
    /// the picture tints of top halves. It applies the same one-lower rule to the charging row's
    /// sixth item while isCreating is set.
    /// </summary>
    private void UpdateCountAndItems()
    {
        for (int i = 0; i < this.collection.Count - 1; i++)
        {
            ArrayList itemCounts = (ArrayList)this.collection[(i + 1).ToString()];
            if (this.itemsCountsLabels[i] != null)
            {
                UITextInstance[][] countLabels = this.itemsCountsLabels[i] as UITextInstance[][];
                for (int j = 0; j < 6; j++)
                {
                    int countItem = Convert.ToInt32(itemCounts[j]);
                    if (j == 5 && this.isCreating && i == this.creatingCollection - 1)
                    {
                        countItem--;
                    }
                    for (int k = 0; k < 5; k++)
                    {
                        this.GUILabel(countLabels[j][k], "x" + countItem);
                    }
                }
            }
            if (this.itemsSprites[i] != null)
            {
                UISprite[] sprites = this.itemsSprites[i] as UISprite[];
                for (int l = 0; l < 6; l++)
                {
                    int countItem = Convert.ToInt32(itemCounts[l]);
                    if (l == 5 && this.isCreating && i == this.creatingCollection - 1)
                    {
                        countItem--;
                    }
                    sprites[l].color = ((countItem == 0) ? new Color(0.3f, 0.3f, 0.3f, 0.3f) : new Color(1, 1, 1, 1));
                }
            }
        }
    }
    
    /// <summary>
    /// Runs each frame in three stages: the charge slide animation, the delayed congratulations
    /// dialog, and the per-row cooldown timers and progress bars. Then checkVisibleCollections
    /// draws any newly visible rows, and last the base update runs.
    /// </summary>
    public override void Update()
    {

        if (this.isCreating)
        {
            // End x of the slide: five and a half panel widths plus 50, which is 743 for a 126 px
            // panel.
            float lastPosition = this.CollectionPanelTex.width * 5.5f + 50;
            for (int i = 4; i >= 0; i--)
            {
                // Each frame adds deltaTime * 50 plus a term that rises from 0 towards 10 as x
                // approaches lastPosition; that term is per frame, not scaled by time. Example: at
                // x 371.5 with a 743 end, it adds 5 px plus 50 * deltaTime. The anchor OffsetX
                // gets the same step so that layout and position agree.
                this.animItemsSprites[i].position = new Vector3(this.animItemsSprites[i].position.x + UnityEngine.Time.deltaTime * 50 + (1 - (lastPosition - this.animItemsSprites[i].position.x) / lastPosition) * 10 * 1, this.animItemsSprites[i].position.y, this.animItemsSprites[i].position.z);
                UIAnchorInfo pos = this.animItemsSprites[i].anchorInfo;
                
                pos.OffsetX += UnityEngine.Time.deltaTime * 50 + (1 - (lastPosition - pos.OffsetX) / lastPosition) * 10 * 1;
                this.animItemsSprites[i].anchorInfo = pos;
                // All four colour channels drop by 0.3 per second, so the sprites darken and fade
                // while they slide.
                this.animItemsSprites[i].color = new Color(this.animItemsSprites[i].color.r - UnityEngine.Time.deltaTime * 0.3f, this.animItemsSprites[i].color.g - UnityEngine.Time.deltaTime * 0.3f, this.animItemsSprites[i].color.b - UnityEngine.Time.deltaTime * 0.3f, this.animItemsSprites[i].color.a - UnityEngine.Time.deltaTime * 0.3f);
                if (this.animItemsSprites[i].position.x > lastPosition)
                {
                    pos.OffsetX = lastPosition;
                    this.animItemsSprites[i].anchorInfo = pos;
                    this.animItemsSprites[i].color = new Color(0, 0, 0, 0);
                    this.animItemsSprites[i].hidden = true;
                    // Sprite 0 starts furthest left and is the last to arrive, so its arrival ends
                    // the animation. The new sixth-item count becomes visible, and fireworks fire
                    // at the end x level with the charged row.
                    if (i == 0)
                    {
                        this.createdTime = Core.getTime();
                        this.isCreated = true;
                        this.isCreating = false;
                        this.UpdateCountAndItems();
                        ParticleController.createFireWork(new Vector2(lastPosition + this.CollectionPanelTex.width * 0.5f, this.creatingCollection * (this.CollectionPanelTex.height + 102) + this.scroller.scrollPosition.y + this.CollectionPanelTex.height * 0.5f), FireWorkType.bigBang);
                        SoundManagerController.PlaySound(SoundType.onTreasure);
                    }
                }
            }
        }
        // Both values come from Core.getTime(), the same clock the millisecond cooldown uses, so
        // the dialog opens about one second after the slide ends.
        if (this.isCreated && Core.getTime() - this.createdTime > 1000.0)
        {
            this.isCreated = false;
            DialogController.ShowCongratulationsCollectionCollectedDialog(this.creatingCollection, true);
        }
        for (int i = 0; i < this.collection.Count - 1; i++)
        {
            // A row is cooling down while less than collectionUseTime has passed since its
            // timestamp; a zero timestamp is normally far in the past.
            if (Core.getTime() - this.timesLeftForItems[i] < this.collectionUseTime)
            {
                float time = (float)(this.collectionUseTime - (Core.getTime() - this.timesLeftForItems[i])) / 1000f;
                this.GUILabel(this.timesUsingItemLabel[i], Functions.TimeToShortString((int)time));
                if (this.progressSprite[i] != null)
                {
                    // The percentage of the cooldown left: remaining seconds * 1000 * 100 / total
                    // ms. Example: 900 s left of 1,800,000 ms gives 50, so with a 90 px bar the
                    // height is 45.
                    int percentProgress = (int)(time * 100000 / collectionUseTime);
                    int height = this.resProgressHeight * percentProgress / 100;
                    // The bar is resized only when the whole-pixel height changes.
                    if ((int)this.progressSprite[i].height != height)
                    {
                        this.progressSprite[i].resize(this.resProgressWidth, height);
                    }
                }
            }
            else if (this.timesLeftForItems[i] != 0.0)
            {
                // Zeroing the timestamp makes this branch run once per expiry and clear the label
                // only once.
                this.timesLeftForItems[i] = 0.0;
                this.GUILabel(this.timesUsingItemLabel[i], string.Empty);
            }
        }
        this.checkVisibleCollections();
        base.Update();
    }

    public override void ForceUpdate()
    {
        // Called from outside to redraw only the wish slots; createWishList must already have run.
        updateWishList();
    }

    /// <summary>
    /// Works out which rows are near the viewport and draws any missing halves. The top-half window
    /// starts at round((-scrollY - 100 - freeSpaceSize) / pitch) and the bottom-half window 100 px
    /// further down, each clamped at 0, covering three rows. Example: scrollY -441 and pitch 222
    /// give top halves for rows 1-3 and bottom halves for rows 0-2. Drawn halves stay in the
    /// scroller, so each half is drawn once.
    /// </summary>
    private void checkVisibleCollections()
    {
        indexesTrue.Clear();
        indexesFalse.Clear();

        int topInd = Mathf.RoundToInt((-this.scroller.scrollPosition.y - 100 - freeSpaceSize) / (this.CollectionPanelTex.height + 102));
        if (topInd < 0)
        {
            topInd = 0;
        }

        for (int i = 0; i < 3; i++)
        {
            // Rows at or past Count - 1 have no data row and are skipped.
            if (i + topInd < this.collection.Count - 1 && this.itemsSprites[i + topInd] == null)
            {
                indexesTrue.Add(i + topInd);
            }
        }

        topInd = Mathf.RoundToInt((-this.scroller.scrollPosition.y - 200 - freeSpaceSize) / (this.CollectionPanelTex.height + 102));
        if (topInd < 0)
        {
            topInd = 0;
        }
        for (int i = 0; i < 3; i++)
        {
            if (i + topInd < this.collection.Count - 1 && itemsCountsLabels[i + topInd] == null)
            {
                indexesFalse.Add(i + topInd);
            }
        }

        // The scroller update bracket opens only when something is drawn, so frames with nothing
        // new skip the relayout.
        if (indexesTrue.Count != 0 || indexesFalse.Count != 0)
        {
            this.scroller.beginUpdates();

            // Top halves are drawn before bottom halves, matching the rule that a row's bottom
            // half needs its top half.
            for (int i = 0; i < indexesTrue.Count; i++)
            {
                this.DrawCollection((int)indexesTrue[i], true);
            }

            for (int i = 0; i < indexesFalse.Count; i++)
            {
                this.DrawCollection((int)indexesFalse[i], false);
            }

            this.scroller.endUpdates();
        }
    }

    private void buyItemForCharge(int id)
    {
        DialogController.ShowBuyCollectionItemForChargeDialog(id);
    }
    
    /// <summary>
    /// Items 0-4 open the purchase dialog. For the sixth item, an info dialog opens, and its second
    /// argument is true only when the cooldown has passed and at least one sixth item is owned.
    /// </summary>
    private void buyItem(int colId, int itemId)
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        if (itemId < 5)
        {
            DialogController.ShowBuyCollectionItemDialog(colId, itemId);
            return;
        }

        ArrayList itemCounts = (ArrayList)this.collection[(colId + 1).ToString()];
        // The cooldown is recomputed from the constant here rather than read from
        // collectionUseTime.
        if (Core.getTime() - this.timesLeftForItems[colId] < Core.getConstant("COLLECTION_USE_TIME") * 60f * 1000f)
        {
            DialogController.ShowCollectionInfoDialog(colId, false);
        }
        else if (Convert.ToInt32(itemCounts[5]) == 0)
        {
            DialogController.ShowCollectionInfoDialog(colId, false);
        }
        else
        {
            DialogController.ShowCollectionInfoDialog(colId, true);
        }
    }

    /// <summary>
    /// Accepts one-based collection numbers from 1 to 19 and ignores others. The values are read
    /// only in DialogInit, so a call affects the opening scroll only when it comes before
    /// DialogInit.
    /// </summary>
    public void setCollectionFocus(int t)
    {
        if (t < 1 || t > 19)
        {
            return;
        }
        this.positionSeted = true;
        this.focusedCollection = t;
    }
    
    /// <summary>
    /// Charges the one-based collection _collectionNumber. If both charge items are owned, one of
    /// each is consumed; otherwise CHARGE_COLLECTION_COST gold is deducted with reason code 1500 +
    /// 10 * number, so collection 3 gives 1530. If the deduction fails, nothing else happens. On
    /// success it creates the item and refreshes the row. Then it starts the slide animation that
    /// Update completes.
    /// </summary>
    private void chargeCollection(int _collectionNumber)
    {
        SoundManagerController.PlaySound(SoundType.onClick);

        int item2 = Convert.ToInt32(Core.getConstant("collection" + (_collectionNumber).ToString() + "Item2").ToString());

        int item1 = Convert.ToInt32(Core.getConstant("collection" + (_collectionNumber).ToString() + "Item1").ToString());
        int countItemForCharge1 = DataServerCS.getCountItemForChargeCollection(item1);
        int countItemForCharge2 = DataServerCS.getCountItemForChargeCollection(item2);
        if(countItemForCharge1 > 0 && countItemForCharge2 > 0)
        {
            DataServerCS.deleteItemForChargeCollection(item2);
            DataServerCS.deleteItemForChargeCollection(item1);
        }else
        {
            if (!Core.addGold(-(int)Core.getConstant("CHARGE_COLLECTION_COST"), 1500 + 10 * _collectionNumber))
                return;
        }

        SoundManagerController.PlaySound(SoundType.onCharge);
        this.creatingCollection = _collectionNumber;
        this.SetCustomArrow(false);
        // isCreating is set before UpdateCountAndItems runs, so the refresh already hides the new
        // sixth item until the animation ends.
        this.isCreating = true;
        DataServerCS.createNewItem(_collectionNumber);
        // Refreshes the charge slots right away so that consumed charge items and the button state
        // update before the animation.
        this.UpdateCharges();
        this.UpdateCountAndItems();
        this.scroller.beginUpdates();
        for (int i = 0; i < 5; i++)
        {
            if (this.animItemsSprites[i] != null)
            {
                // Sprites from a previous charge are removed and destroyed before five new ones
                // are placed over the first five items of the charged row.
                this.scroller.removeChild(this.animItemsSprites[i]);
                this.animItemsSprites[i].destroy();
            }
            UITexture tex = UILoadTexture("colekcii" + (this.creatingCollection - 1) + "_0" + (i + 1) + ".png");
            // Unlike the grid pictures, this x includes this.left.
            Rect rect = new Rect(this.left + 74 + this.CollectionPanelTex.width * (i + 0.5f) - tex.width / 2, 140 + (this.CollectionPanelTex.height + 102) * (this.creatingCollection - 1) - tex.height / 2 - 20 + freeSpaceSize, tex.width, tex.height);
            this.animItemsSprites[i] = this.GUIDrawTexture(rect, tex, -2);
            this.animItemsSprites[i].hidden = false;
            this.animItemsSprites[i].color = new Color(1, 1, 1, 1);
            this.scroller.addChild(this.animItemsSprites[i]);
        }
        this.scroller.endUpdates();

        TaskSignalReceiver.OnCollectionCharged();
    }

    /// <summary>
    /// Scrolls to the current offset plus one row pitch plus freeSpaceSize; from -441 with a 222
    /// pitch, the target is -441 + 222 + 200 = -19.
    /// </summary>
    public void onArrowTop()
    {
        this.scroller.scrollTo((int)(this.scroller.scrollPosition.y + (this.CollectionPanelTex.height + 102) + this.freeSpaceSize),true);
    }

    public void onArrowBottom()
    {
        // Scrolls to the current offset minus one row pitch plus freeSpaceSize; from -441 with a
        // 222 pitch, the target is -441 - 222 + 200 = -463.
        this.scroller.scrollTo((int)(this.scroller.scrollPosition.y - (this.CollectionPanelTex.height + 102) + this.freeSpaceSize), true);
    }
    
    private void OnWindowClicked()
    {
    }

    /// <summary>
    /// When the dialog comes back on top, it refreshes the charge state and the counts and reloads
    /// the cooldown timestamps with the same key-to-slot mapping as Start. The null check skips
    /// this when Start has not yet loaded the collection.
    /// </summary>
    public override void onPopUp()
    {
        if(collection != null)
        {
            this.UpdateCharges();
            this.UpdateCountAndItems();
            Hashtable h_colection = (Hashtable)Core.getRealUserInfo()["collectionUsedTime"];
            for (int i = 1; i < this.collection.Count; i++)
            {
                this.timesLeftForItems[i - 1] = Convert.ToDouble((string)h_colection[i.ToString()]);
            }
        }
        base.onPopUp();
    }

    private bool _is_resumed;

    /// <summary>
    /// The first activation only sets the flag; later activations refresh the charges and counts
    /// before onActivated.
    /// </summary>
    public override void Activate()
    {
        if(_is_resumed)
        {
            UpdateCharges();
            UpdateCountAndItems();
        }else
        {
            _is_resumed = true;
        }
        onActivated();
    }

    public override void Deactivate()
    {
        this.onDeactivated();
    }
}
