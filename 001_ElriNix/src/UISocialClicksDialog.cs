/*
 * Lists pending social requests as rows in a vertical scroll layout, each with accept and reject
 * buttons. Each request is a Hashtable with an id, a from entry holding a name, and a data JSON
 * string with an itemid. SetParameters supplies the list, and Start loads textures and builds the
 * scroller. DialogInit draws the frame, a custom scroll track and thumb, and the two arrow
 * buttons, then builds the rows through UpdatePeople. Accepting or rejecting removes the entry and
 * rebuilds every row, so row indices keep matching positions in people, while scroller events feed
 * RecalcPosForScroll to move the thumb and toggle the arrows.
 */
using System;
using System.Collections;
using UnityEngine;

public class UISocialClicksDialog : UIDialog
{
    private UITexture panel;
    private UITexture InviteClose;

    public Vector2 scrollPosition = Vector2.zero;

    /// <summary>
    /// The visible list height is dlgHeight - scrollOffset, 390 here, and the scroll track drawn in
    /// DialogInit is 6 taller at 396.
    /// </summary>
    private int dlgWidth = 630;
    private int dlgHeight = 480;
    private int scrollOffset = 90;
    /// <summary>
    /// verticalScale scales the 91-unit row panel, so together with indent each row occupies 91 *
    /// 0.8 + 10 = 82.8 units.
    /// </summary>
    private float verticalScale = 0.8f;
    private int indent = 10;
    /// <summary>
    /// Moves the framed panel and every row 50 units right of the dialog's left edge.
    /// </summary>
    private int shift_ = 50;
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
    /// <summary>
    /// Thumb y at the top and bottom of its track, set in DialogInit; the bottom value is the top
    /// plus 380.
    /// </summary>
    private float scroollMinYPos;
    private float scroollMaxYPos;
    /// <summary>
    /// Starts true so the first assignment of false in DialogInit passes the setter's change check
    /// and actually hides the track and thumb.
    /// </summary>
    private bool _neadShow_ScrollBar = true;

    /// <summary>
    /// Request records shown as rows; SetParameters may replace this with the caller's ArrayList,
    /// so removals in the click handlers change that same list.
    /// </summary>
    private ArrayList people = new ArrayList();
    private UIScrollableVerticalLayout scroller;

    public UISocialClicksDialog() {}

    /// <summary>
    /// Fills people with two fixed records shaped like real ones: an id of two parts joined by an
    /// underscore, application, to and from entries, a data JSON string with itemid and cnt_clicks,
    /// a message and a creation time. Only SetParameters calls it, and only when given an empty
    /// list.
    /// </summary>
    private void genTestPeople()
    {
        Hashtable h = new Hashtable();
        h["id"] = "135764293239281_100000000000001";
        Hashtable app = new Hashtable();
        Hashtable p1 = new Hashtable();
        Hashtable p2 = new Hashtable();
        app["name"] = "My Railway for Android";
        app["namespace"] = "railwaygame";
        app["id"] = "YOUR_FACEBOOK_APP_ID";
        h["application"] = app;
        p1["name"] = "John  Sample";
        p1["id"] = "100000000000001";
        h["to"] = p1;
        p2["name"] = "Jane  Sample";
        p2["id"] = "100000000000002";
        h["from"] = p2;
        h["data"] = "{\"itemid\":\"21\",\"cnt_clicks\":\"5\"}";
        h["message"] = "Learn how to make your Android apps social";
        h["created_time"] = "2012-11-07T16:17:49+0000";
       
        Hashtable h2 = new Hashtable();
        h2["id"] = "136230539859441_100000000000001";
        Hashtable app2 = new Hashtable();
        Hashtable pp1 = new Hashtable();
        Hashtable pp2 = new Hashtable();
        app2["name"] = "My Railway for Android";
        app2["namespace"] = "railwaygame";
        app2["id"] = "YOUR_FACEBOOK_APP_ID";
        h2["application"] = app2;
        pp1["name"] = "John  Sample";
        pp1["id"] = "100000000000001";
        h2["to"] = pp1;
        pp2["name"] = "Jane  Sample";
        pp2["id"] = "100000000000002";
        h2["from"] = pp2;
        h2["data"] = "{\"itemid\":\"1\",\"cnt_clicks\":\"5\"}";
        h2["message"] = "Learn how to make your Android apps social";
        h2["created_time"] = "2012-11-07T14:26:50+0000";

        people.Add(h);
        people.Add(h2);
    }

    /// <summary>
    /// Keeps the thumb and arrow buttons in step with the scroller offset; called from every
    /// scroller event handler, after rows are rebuilt, and at the end of DialogInit.
    /// </summary>
    private void RecalcPosForScroll()
    {
        Vector3 pos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
        // Maps the scroll offset onto the thumb's track. The offset runs from 0 down to
        // -(contentSize.y - touchFrame.height). For example, with content 600, frame 390 and
        // offset -105, the ratio is 0.5 and the thumb sits halfway between the min and max
        // positions. If the content is no taller than the frame, the thumb stays at its top.
        float scrollSpan = this.scroller.contentSize.y - this.scroller.touchFrame.height;
        pos.y = scrollSpan > 0 ? scroollMinYPos - (scroollMinYPos- scroollMaxYPos)* this.scroller.scrollPosition.y / scrollSpan : scroollMinYPos;
        scrollButtonSprite.position = pos;
        // The top arrow ends up hidden exactly while the offset is at or above -5, within 5 units
        // of the top; the toggle runs only when the current state differs.
        if (arrowTopButton!= null)
        {
            if (arrowTopButton.hidden != (this.scroller.scrollPosition.y >= -5))
            {
                arrowTopButton.hidden = !arrowTopButton.hidden;
            }
        }

        // The bottom arrow ends up hidden while the offset is below -(content - frame) + 10,
        // within 10 units of the end. With content 600 and frame 390 it hides for offsets below
        // -200.
        if (arrowBottomButton != null)
        {
            if (arrowBottomButton.hidden != (this.scroller.scrollPosition.y < 
                -this.scroller.contentSize.y + this.scroller.touchFrame.height+10))
            {
                arrowBottomButton.hidden = ! arrowBottomButton.hidden;
            }
        }
    }
    /// <summary>
    /// Shows or hides the three track slices and the thumb together. The setter returns early on an
    /// unchanged value, and on a change it needs the sprites that DialogInit creates.
    /// </summary>
    public bool neadShow_ScrollBar
    {
        get
        {
            return _neadShow_ScrollBar;
        }
        set
        {
            if (_neadShow_ScrollBar != value)
            {
                _neadShow_ScrollBar = value;
            }
            else
            {
                return;
            }

            scrollBackgroundTopSprite.hidden = ! value;
            scrollBackgroundCenterSprite.hidden = ! value;
            scrollBackgroundBottomSprite.hidden =! value;
            scrollButtonSprite.hidden = !value;
        }
    }
    #region buttonClick
    /// <summary>
    /// Steps 355 units toward the top with animation; onArrowBottom steps the same distance toward
    /// the end. The int cast drops any fraction of the current offset.
    /// </summary>
    public void onArrowTop()
    {
        this.scroller.scrollTo((int)(this.scroller.scrollPosition.y + 355), true);
    }
    public void onArrowBottom()
    {
        this.scroller.scrollTo((int)(this.scroller.scrollPosition.y - 355), true);
    }

    #endregion
    /// <summary>
    /// Loads the textures used by the rows and the scroll bar, sets the base dialog properties
    /// before BasicStart, and creates the scroller; Construct is called only after all of these are
    /// set.
    /// </summary>
    private void Start()
    {
        LoadTextures();

        title = DialogBase._("socialClicksTitle");

        height = dlgHeight;
        width = dlgWidth;

        isNO = false;
        isOK = true;

        BasicStart();

        panel = UILoadTexture("GUI/panels/oo01o");
        InviteClose = UILoadTexture("InviteClose");
        arrowTop = UILoadTexture("GUI/buttons/arrowTop");
        arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
        scrollButton = UILoadTexture("GUI/buttons/00"); 
        scrollBackground = UILoadTexture("GUI/buttons/01");

        // The list area is 440 by 390 (630 - 190 wide, 480 - 90 high), offset 175 across and 70
        // down from the dialog origin, adjusted by left and top.
        scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
        scroller.position =  new Vector3(175+left,  -(70+top), -50);
        scroller.baseOffsetChild = new Vector2(left, top);
        scroller.baseMargin = new Vector4(10, 0, 10, 0);
        scroller.setSize(dlgWidth - 190, dlgHeight - scrollOffset);

        // Touch and scroll events redraw the thumb and show the track according to
        // scroller.needScrollbar; when scrolling ends the track is hidden again.
        scroller.onTouchBeganHandler = delegate() {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;
        };
        scroller.onTouchMovedHandler = delegate() {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;
        };
        scroller.onTouchEndedHandler = delegate() {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;
        };

        scroller.onEndedScrollingHandler = delegate() {
            RecalcPosForScroll();
            neadShow_ScrollBar = false;
        };

        scroller.onScrollingHandler = delegate() {
            RecalcPosForScroll();
            neadShow_ScrollBar = scroller.needScrollbar;

        };

        Construct();
    }

    public override void DialogPreInit(int wnd)
    {
        // Centres the outer window on a 1024-unit-wide layout: (1024 - 630) / 2 = 197, less left.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    public override void DialogInit(int wnd)
    {        
        // The inner panel is 560 by 396, starting 50 in and 67 down; the scroll track below sits
        // inside its right edge.
        this.DrawWindowCenter(backWnd,
                              new Rect(shift_, 67, 
                                       dlgWidth - 70, 
                                       dlgHeight - scrollOffset + 6), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
        this.DrawWindowBorder(backWnd,
                              new Rect(shift_, 67,
                                       dlgWidth - 70,
                                       dlgHeight - scrollOffset + 6), 8f, 8f, 8f, 8f);

        // The track is drawn in three slices from the 29-wide scrollBackground texture. Rows 0 to
        // 12 form an 8-high top cap at y 67, and rows 12 to 16 are stretched to 380 high from y
        // 75. Rows 16 to 28 form the bottom cap at y 455, and all three slices sit at x 594, the
        // last 16 units of the panel.
        Rect r = new Rect(shift_ + dlgWidth-70-16, 67, 16, 8);
        Rect r2 = new Rect(shift_ + dlgWidth - 70 - 16, 75, 16, dlgHeight - scrollOffset + 6 -8-8);
        Rect r3 = new Rect(shift_ + dlgWidth - 70 - 16, 75 + dlgHeight - scrollOffset + 6 - 8 - 8, 16, 8);
        scrollBackgroundTopSprite = GraphicsDrawTexture(r, scrollBackground, new Rect(0,0,29,12));
        scrollBackgroundCenterSprite = GraphicsDrawTexture(r2, scrollBackground, new Rect(0, 12, 29, 4));
        scrollBackgroundBottomSprite = GraphicsDrawTexture(r3, scrollBackground, new Rect(0, 16, 29, 12));

        // The 16-high thumb starts at the track top, and its resting y becomes scroollMinYPos.
        // scroollMaxYPos adds 396 - 16 = 380 so the thumb's bottom meets the track end.
        r = new Rect(shift_ + dlgWidth - 70 - 16, 67, 16, 16);
        scrollButtonSprite = GUIDrawTexture(r, scrollButton);
        scroollMinYPos = scrollButtonSprite.position.y;
        scroollMaxYPos = scroollMinYPos+dlgHeight - scrollOffset + 6-16;

        scrollPosition.x = 50;
        // Arrow buttons are twice their texture's width and placed about a third of the way across
        // plus 45. The top one sits at y 42 above the panel and the bottom one at y 463 below it.
        arrowTopButton = GUIButton(new Rect((dlgWidth / 3 - arrowTop.width / 2) + 45, 42, arrowTop.width*2, arrowTop.height), arrowTop, onArrowTop);
        arrowBottomButton = GUIButton(new Rect((dlgWidth / 3 - arrowBottom.width / 2) + 45, dlgHeight - 20 + 3, arrowBottom.width * 2, arrowBottom.height), arrowBottom, onArrowBottom);
        // Rows are built only after the arrow buttons exist, since UpdatePeople's empty-list
        // branch hides them without a null check.
        UpdatePeople();
        
        RecalcPosForScroll();
        neadShow_ScrollBar = false;
    }

    #region unity
    private void Update()
    {
        base.Update();
    }
    #endregion

    #region delete
    /// <summary>
    /// The part of the id before the first underscore names the request; Split returns the whole id
    /// when there is no underscore. Accepting sends a response through a coroutine hosted on
    /// DataServerCS.Instance and deletes the notification. It then removes the entry and rebuilds,
    /// so later rows shift up with valid indices.
    /// </summary>
    public void onAcceptClicked(int i)
    {
        Hashtable data = (Hashtable)people[i];
        string[] arr = data["id"].ToString().Split('_');
        if (arr.Length > 0) 
        {
            DataServerCS.Instance.StartCoroutine(DataServerCS.begRespond(arr[0]));
            MainSocialController.DeleteFacebookNotification(arr[0]);
        }
        people.RemoveAt(i);
        UpdatePeople();
    }

    /// <summary>
    /// Reads the entry, removes it and rebuilds the rows, then deletes the notification; unlike
    /// accepting, no response is sent.
    /// </summary>
    public void onRejectClicked(int i)
    {
        Hashtable data = (Hashtable)people[i];
        people.RemoveAt(i);
        UpdatePeople();
        string[] arr = data["id"].ToString().Split('_');

        if (arr.Length > 0)
        {
            MainSocialController.DeleteFacebookNotification(arr[0]);
        }
    }
    #endregion

    #region local

    /// <summary>
    /// Rebuilds every row from people. It clears the scroller, adds children between beginUpdates
    /// and endUpdates, and recalculates the insets so the scroll limits match the new content. Only
    /// the first 30 entries get rows, and an empty list hides the scroller and both arrows instead.
    /// </summary>
    private void UpdatePeople()
    {

        scroller.clear(false, true);
        if (people.Count > 0)
        {
            
            UITextStyle tsP = new UITextStyle(UIDialog.labelStyle);
            tsP.alignment = TextAnchor.MiddleCenter;
            UITextStyle tsNumbers = new UITextStyle(UIDialog.smallStyle);
            tsNumbers.alignment = TextAnchor.MiddleCenter;

            UITextStyle tsW = new UITextStyle(UIDialog.labelStyle);
            tsW.alignment = TextAnchor.MiddleCenter;
            tsW.color = Color.white;

            UITextStyle tsNumbersW = new UITextStyle(UIDialog.smallStyle);
            tsNumbersW.alignment = TextAnchor.MiddleCenter;
            tsNumbersW.color = Color.white;

            scroller.hidden = false;
            scroller.beginUpdates();
            for (int i = 0; i < people.Count && i < 30; i++)
            {
                float panel_width_ = 91;
                float panel_height_ = 91;
                Hashtable p1 = (Hashtable)people[i];
              
                // The separator for row i sits at (i + 1) * 82.8 + 1, truncated to int; for i = 0
                // that is 83, just below the first row, which starts at 7.
                int start = (int)((i + 1) * (panel_height_ * 0.8f + indent) + 5 - 4);
                UISprite sep1 = GraphicsDrawTexture(new Rect((10 + shift_), start, (dlgWidth - 220), 1), backWnd,  new Rect(10, 0,10, 1));
                scroller.addChild(sep1);
                // A null entry still gets its separator but no content, leaving an empty slot.
                if (p1 == null)
                {
                    continue;
                }
                UISprite sp = null;

                // Row i's top is i * 82.8 + 7. The icon background and the panel overlay share one
                // rect about 72 by 73 whose left edge is 173 - 36.4 = 136.6.
                sp = GUIDrawTexture(new Rect(35 + shift_ + 88 - panel_width_ * verticalScale / 2,
                                                                            i * (panel_height_ * verticalScale + indent) + 7, 
                                                                            panel_width_ *0.79f, 
                                                                            panel_height_ * 0.8f ), 
                                                            FbBtn);
                
                if (sp != null)
                {
                    scroller.addChild(sp);
                }

                UISprite sp2 = GUIDrawTexture(new Rect(35 + shift_ + 88 - panel_width_ * verticalScale / 2,
                                                   i * (panel_height_ * verticalScale + indent) + 7,
                                                   panel_width_ * 0.79f,
                                                   panel_height_ * 0.8f),
                                      panel);
                scroller.addChild(sp2);
                // The 1-based row number is placed 20 units below the row top.
                UITextInstance txt18 = GUILabel(new Rect(20 +shift_+ 2, i * (panel_height_ * verticalScale + indent) + 27, 50, 30), (i + 1).ToString(), tsP);
                scroller.addChild(txt18);

                // Falls back to Unknown when from.name is missing or empty.
                string fromT = ((Hashtable)p1["from"])["name"] as string;
                if (string.IsNullOrEmpty(fromT))
                {
                    fromT = "Unknown";
                }
                UITextInstance txt1 = GUILabel(new Rect(30+shift_ + panel_width_ + 40, i * (panel_height_ * verticalScale + indent) + 7, 250, 30), fromT, tsP);
                scroller.addChild(txt1);

                // The data field is a JSON string; only when it decodes to an object does its
                // itemid pick the item label, and a non-numeric itemid counts as 1. Charge items
                // use itemForChargeName plus the charge id. Other items use itemName plus the
                // 1-based collection and item indices, so collection 0 and item 2 give
                // itemName1_3.
                string json = p1["data"].ToString();
                Hashtable data = JSON.JsonDecode(json) as Hashtable;
                UITextInstance txt1_1 = null;
                if (data != null) 
                {
                    int iD;
                    if (!Int32.TryParse(data["itemid"].ToString(), out iD))
                    {
                        iD = 1;
                    }
                    bool isItemForCharge = WishInfo.isItemForCharge(iD);
                    int id;
                    int cID;
                    int iID;
                    string itemName;
                    if (isItemForCharge)
                    {
                        id = WishInfo.getChargeForWish(iD);
                        itemName = DialogBase._("itemForChargeName" + id);
                    }
                    else
                    {
                        cID = WishInfo.getCollectionIdForWish(iD);
                        iID = WishInfo.getItemIdForWish(iD);
                        itemName = DialogBase._("itemName" + (cID + 1) + "_" + (iID + 1));
                    }
                    txt1_1 = GUILabel(new Rect(30 + shift_ + panel_width_ + 40, i * (panel_height_ * verticalScale + indent) + 37, 250, 30), 
                                               DialogBase._("socialClicksItem") + itemName, 
                                               tsNumbers);
                }
                if (txt1_1 != null)
                {
                    scroller.addChild(txt1_1);
                }

                UITextStyle ts2 = new UITextStyle(UIDialog.textStyle);
                ts2.color = DialogBase.labelColor;

                // d is a fresh variable each iteration, so each button's delegate keeps its own
                // row index; capturing i would share the one loop variable and every button would
                // see its final value.
                int d = 0;
                d = i;
                int xo = -70;
                int yo = -15;
                // Accept and reject buttons step down by panel.height * 0.79 per row, shifted by
                // xo and yo; the reject button uses InviteClose at its natural size.
                UIButton btnYes = GUIButton(new Rect((610 - (int)(UIDialog.btnGold1.width / 2)) + xo, (panel.height * 0.79f) * i + 55 + yo, (UIDialog.btnGold1.width * 0.85f), (UIDialog.btnGold1.height * 0.7f)), UIDialog.btnGold1, delegate() { onAcceptClicked(d); });


                UITextInstance txt3 = GUILabel(new Rect(545 + xo, (panel.height * 0.79f) * i + 60 + yo, 100, 30), DialogBase._("socialClicksAccept"), 
                    ts2);

                UIButton btnNo = GUIButton(new Rect((720 - (int)(btnGold1.width / 2)) + xo, (panel.height * 0.79f) * i + 20 + yo, InviteClose.width, InviteClose.height), InviteClose, delegate() { onRejectClicked(d); });

                scroller.addChild(txt3);

                scroller.addChild(btnYes);
                scroller.addChild(btnNo);
            }
            // Once rows are added, the thumb is repositioned and the track hidden until the next
            // touch or scroll event.
            scroller.endUpdates();
            scroller.calculateMinMaxInsets();
            RecalcPosForScroll();
            neadShow_ScrollBar = false;
        }
        else
        {
            scroller.hidden = true;
            arrowTopButton.hidden = true;
            arrowBottomButton.hidden = true;
            neadShow_ScrollBar = false; 
        }
    }
    #endregion 

    /// <summary>
    /// An empty list fills people with the two fixed records; any other list is used as is and
    /// shared with the caller. Rows reflect people only when UpdatePeople next runs.
    /// </summary>
    public void SetParameters(ArrayList par)
    {
        ESDebug.Log("SetParameters");
        if (par.Count == 0)
        {
            genTestPeople();
        }
        else
        {
            people = par;
        }
    }
}
