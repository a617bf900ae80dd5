/*
 * Shows the inventory as a four-column grid of item cells inside a vertical scroller, with its own
 * scrollbar and up and down arrows. Start loads the textures, sizes the window, creates the
 * scroller and hooks its touch and scroll events, then calls Construct. DialogInit draws the
 * panel, the scrollbar track and thumb and the shopkeeper. It then fills the scroller between
 * beginUpdates and endUpdates through setItems and createItem, adds the arrow buttons and places
 * the thumb. Each scroll event calls RecalcPosForScroll to move the thumb and toggle the arrows.
 * The bar is shown while touching or scrolling and hidden when scrolling ends.
 */
using System;
using System.Collections;
using UnityEngine;

using Object=UnityEngine.Object;

public class UIInventoryDialog : UIDialog
{
    public delegate void SomeDelegale();

    /// <summary>
    /// One grid cell: the item id, its slot index, its count, and the label instances that show the
    /// count.
    /// </summary>
    public class InventoryItem
    {
        public int id;
        public int pos;
        public int count;
        public UIZoomButton itemButton;
        public UITextInstance[] countLabel;
        public UITexture inventoryTex;
    }

    #region Local Variables

    private UITexture dieselTex;
    private UITexture ballastTex;
    private UITexture dinamiteTex;
    private UITexture heliumTex;
    private UITexture metallTex;
    private UITexture rockTex;
    private UITexture woodTex;

    private UITexture shopkeeperTex;

    private UIScrollableVerticalLayout scroller;

    #endregion

    #region Resources

    public UITexture arrowTop;
    public UITexture arrowBottom;
    public UITexture scrollButton;
    public UITexture scrollBackground;

    /// <summary>
    /// Number of columns; cell positions and rows come from dividing by it.
    /// </summary>
    private int countItemsInline = 4;

    private UIButton arrowTopButton;
    private UIButton arrowBottomButton;
    private UISprite scrollButtonSprite;
    private UISprite scrollBackgroundTopSprite;
    private UISprite scrollBackgroundCenterSprite;
    private UISprite scrollBackgroundBottomSprite;
    private UITextStyle collectCountElementStyle;
    

    public UIInventoryDialog.InventoryItem[] items;
    public int itemWidth = 125;
    public int itemHeigth = 125;

    /// <summary>
    /// Vertical range of the scrollbar thumb, measured in DialogInit once the thumb sprite exists.
    /// </summary>
    private float scrollMinYPos;
    private float scrollMaxYPos;
    public Vector2 scrollPosition = Vector2.zero;
    


    #endregion

    #region Sizes

    private int dlgWidth    = 720;
    private int dlgHeight   = 470;
    /// <summary>
    /// Starts true so that setting it to false in DialogInit gets past the setter's equality check
    /// and hides the bar.
    /// </summary>
    private bool _neadShow_ScrollBar = true;
    #endregion

    /// <summary>
    /// Places cell pos at column pos%4 and row pos/4. For example, pos 6 is column 2, row 1, at x
    /// 188+250=438 and y 3+125=128. Ids with no texture case fall back to the diesel texture. The
    /// picture and the labels are added to the scroller, so the scroller's update bracket must be
    /// open.
    /// </summary>
    public UIInventoryDialog.InventoryItem createItem(int pos, int id, int count)
    {
        UIInventoryDialog.InventoryItem item = new UIInventoryDialog.InventoryItem();
        item.pos = pos;
        item.id = id;
        item.count = count;

        Rect rect_of_item = new Rect(188 + pos % countItemsInline * itemWidth, 3 + pos/countItemsInline*itemHeigth, itemWidth, itemHeigth);
        switch (id)
        {
            case (int)Inventory.InventoryElement.Diesel:
                item.inventoryTex = dieselTex;
                break;
            case (int)Inventory.InventoryElement.Ballast:
                item.inventoryTex = ballastTex;
                break;
            case (int)Inventory.InventoryElement.Detonator:
                item.inventoryTex = dinamiteTex;
                break;
            case (int)Inventory.InventoryElement.Helium:
                item.inventoryTex = heliumTex;
                break;
            case (int)Inventory.InventoryElement.Alloy:
                item.inventoryTex = metallTex;
                break;
            case (int)Inventory.InventoryElement.Stone:
                item.inventoryTex = rockTex;
                break;
            case (int)Inventory.InventoryElement.Wood:
                item.inventoryTex = woodTex; 
                break;
            default:  
                item.inventoryTex = dieselTex; 
                break;			
        }
        // The count label fills the lower part of the cell, from 62 down, and stops 25 short of
        // the right edge.
        Rect itemTitlePos = new Rect(rect_of_item.x, rect_of_item.y + 62, rect_of_item.width - 25, rect_of_item.height - 62);

        string text_item = "x" + count;
        item.countLabel = Label3D(itemTitlePos, text_item, shadowColor, collectCountElementStyle);
        // The count is shown only when it is above 1; a single item shows no "x1".
        if (count > 1)
        {
            for (int n = 0; n < item.countLabel.Length; n++)
            {
                item.countLabel[n].hidden = false;
            }
        }
        else
        {
            for (int n = 0; n < item.countLabel.Length; n++)
            {
                item.countLabel[n].hidden = true;
            }
        }
        

        // The item picture is drawn into the cell rect and handed to the scroller.
        scroller.addChild(new UISprite[] { GUIDrawTexture(rect_of_item, item.inventoryTex) });
        // Labels are added after the picture, so they follow it in the scroller.
        scroller.addChild(item.countLabel);
        return item;
    }

    private void RecalcPosForScroll()
    {
        Vector3 scrollPos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
        // Maps the scroll offset onto the thumb's range between scrollMinYPos and scrollMaxYPos.
        // Content no taller than the frame leaves the thumb at its top.
        float scrollSpan = scroller.contentSize.y - scroller.touchFrame.height;
        scrollPos.y = scrollSpan > 0 ? scrollMinYPos - (scrollMinYPos - scrollMaxYPos) * scroller.scrollPosition.y / scrollSpan : scrollMinYPos;
        scrollButtonSprite.position = scrollPos;
        if (arrowTopButton != null)
        {
            // The top arrow is hidden while the scroll offset is at or above -5, near the start.
            // It is flipped only when that state changes.
            if (this.arrowTopButton.hidden != scroller.scrollPosition.y >= -5f)
            {
                this.arrowTopButton.hidden = !this.arrowTopButton.hidden;
            }
        }
        if (arrowBottomButton != null)
        {
            // The bottom arrow is hidden within 10 units of the end. For example, with content
            // 1625 tall and a 390 frame it hides below -1225.
            if (this.arrowBottomButton.hidden != scroller.scrollPosition.y < (-scroller.contentSize.y + scroller.touchFrame.height + 10f))
            {
                this.arrowBottomButton.hidden = !this.arrowBottomButton.hidden;
            }
        }
    }
    /// <summary>
    /// Setting the same value does nothing. Otherwise it shows or hides the three track pieces and
    /// the thumb, which DialogInit must already have created.
    /// </summary>
    public bool neadShow_ScrollBar
    {
        get
        {
            return this._neadShow_ScrollBar;
        }
        set
        {
            if (this._neadShow_ScrollBar == value)
            {
                return;
            }
            this._neadShow_ScrollBar = value;
            this.scrollBackgroundTopSprite.hidden = !value;
            this.scrollBackgroundCenterSprite.hidden = !value;
            this.scrollBackgroundBottomSprite.hidden = !value;
            this.scrollButtonSprite.hidden = !value;
        }
    }

    // Use this for initialization
    void Start()
    {
		isNO = false;
		
        base.LoadTextures();
		
        shopkeeperTex = UILoadTexture("shopkeeper.png");
        dieselTex = UILoadTexture("diesel_on.png");
        ballastTex = UILoadTexture("balast_on.png");
        dinamiteTex = UILoadTexture("diesel_on.png");
        heliumTex = UILoadTexture("Helium_on.png");
        metallTex = UILoadTexture("diesel_on.png");
        rockTex = UILoadTexture("diesel_on.png");
        woodTex = UILoadTexture("diesel_on.png");
        arrowTop = UILoadTexture("GUI/buttons/arrowTop");
        arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
        scrollButton = UILoadTexture("GUI/buttons/00");
        scrollBackground = UILoadTexture("GUI/buttons/01");

        width = dlgWidth;
        height = dlgHeight;
        title = "Inventory";
        typeDialog = DialogTypes.STORE_PROPERTY;
        this.BasicStart();

        // Placed at x 175 plus the left offset, to the right of the shopkeeper. Its size is
        // 525x390.
        scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
        scroller.position = new Vector3(50 + left + 125, -(55 + top), -50);
        scroller.baseOffsetChild = new Vector2(left, top);
        scroller.baseMargin = new Vector4(10, 0, -50, 0);
        scroller.setSize((float)(dlgWidth - 70 - 125), (float)(dlgHeight - 80));
		
        // Touch and scroll events move the thumb and show the bar; the end-of-scrolling handler
        // moves it and then hides the bar.
        UIScrollableVerticalLayout.onSomeHandler onAction = delegate()
        {
		    RecalcPosForScroll();
		    neadShow_ScrollBar = true;
		    return;
	    };
	    UIScrollableVerticalLayout.onSomeHandler onActionevent = delegate()
        {
		    RecalcPosForScroll();
		    neadShow_ScrollBar = false;
		    return;
        };
        scroller.onTouchBeganHandler = onAction;
        scroller.onTouchMovedHandler = onAction;
        scroller.onTouchEndedHandler = onAction;
        scroller.onEndedScrollingHandler = onActionevent;
        scroller.onScrollingHandler = onAction;

        this.Construct();
    }

    #region Draw

    public override void DialogPreInit(int wnd)
    {
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2 , dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

    #endregion

    #region Draw

    public override void DialogInit(int wnd)
    {		
        // Background panel under the grid, 525 wide and 396 tall.
        Rect BackRect = new Rect(50 + 125, 52,  dlgWidth - 70-125, dlgHeight - 80+6);
        DrawWindowCenter(backWnd, BackRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16));
        DrawWindowBorder(backWnd, BackRect, 8, 8, 8, 8);

        // The track at x 684, 16 wide, is built from an 8-high top cap, a 380-high middle ending
        // at y 440, and an 8-high bottom cap. They take texture rows 0–12, 12–16 and 16–28.
        Rect scrollBarTopRect = new Rect(50 + dlgWidth - 70 - 16, 52, 16, 8);
        Rect scrollBarCenterRect = new Rect(50 + dlgWidth - 70 - 16, 52 + 8, 16, dlgHeight - 80 + 6 - 8 - 8);
        Rect scrollBarBottomRect = new Rect(50 + dlgWidth - 70 - 16, 52 + 8 + dlgHeight + 6 - 80 - 8 - 8, 16, 8);
        scrollBackgroundTopSprite = GraphicsDrawTexture(scrollBarTopRect, scrollBackground, new Rect(0, 0, 29, 12));
        scrollBackgroundCenterSprite = GraphicsDrawTexture(scrollBarCenterRect, scrollBackground, new Rect(0, 12, 29, 4));
        scrollBackgroundBottomSprite = GraphicsDrawTexture(scrollBarBottomRect, scrollBackground, new Rect(0, 16, 29, 12));

        Rect scrollButtonRect = new Rect(50 + dlgWidth - 70 - 16, 55+top-3, 16, 16);
        scrollButtonSprite = GUIDrawTexture(scrollButtonRect, scrollButton);
        // The thumb can travel 380 units, from its drawn position plus top down to that plus
        // 470-80-16+6.
        scrollMinYPos = scrollButtonSprite.position.y + this.top;
        scrollMaxYPos = scrollButtonSprite.position.y + this.top + dlgHeight - 80 - 16 + 6;

        this.scrollPosition.x =50;
		
		// The shopkeeper sits at the bottom-left, with its lower edge 1 unit above the window
		// height.
		GUIDrawTexture(new Rect(0, ((float)(dlgHeight - shopkeeperTex.height) - 1), (float)shopkeeperTex.width, (float)shopkeeperTex.height), shopkeeperTex);
        scroller.beginUpdates();

        // The style must exist before setItems, because createItem passes it to every count label.
        collectCountElementStyle = new UITextStyle(UIDialog.labelStyle);
        collectCountElementStyle.alignment = TextAnchor.MiddleRight;


        setItems();

        scroller.endUpdates();

        // Runs after endUpdates so the limits use the full content.
        scroller.calculateMinMaxInsets();

        // Both arrows are drawn twice their texture width, near x 412 minus half the width: the
        // top one at y 29 and the bottom one at y 447.
        arrowTopButton = GUIButton(new Rect(dlgWidth / 2 - arrowTop.width/2+52 , 29 , arrowTop.width * 2, arrowTop.height), arrowTop, new ButtonHandler(onArrowTop));
        arrowBottomButton = GUIButton(new Rect(dlgWidth / 2 - arrowBottom.width/2+52, dlgHeight - 25 + 2, arrowBottom.width * 2, arrowBottom.height), arrowBottom, new ButtonHandler(onArrowBottom));
		
        // Sets the thumb and arrow states for the starting offset, then hides the bar until the
        // first touch.
        RecalcPosForScroll();
        neadShow_ScrollBar = false;
    }

    public void setParams(Hashtable param)
    {
    }

    public void setItems()
    {
        // Fills 52 cells, or 13 rows. The id cycles through 1–7 and the count alternates 1 and 2;
        // e.g. cnt 9 gives id 3 with count 2.
        items = new UIInventoryDialog.InventoryItem[52];
        for (int cnt = 0; cnt < 52; cnt++)
        {
            int item = cnt % 7 + 1;
            int count = cnt % 2 + 1;
            items[cnt] = createItem(cnt, item, count);

        }
    }

    #endregion

    #region Event Handlers

    public void onArrowTop()
    {
        // Each arrow scrolls by two rows (250 units); up adds to the offset and down subtracts.
        scroller.scrollTo((int)(scroller.scrollPosition.y + 2*itemHeigth), true);
    }

    public void onArrowBottom()
    {
        scroller.scrollTo((int)(scroller.scrollPosition.y - 2*itemHeigth), true);
    }

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
		onDeactivated();
	}
	
    #endregion
}
