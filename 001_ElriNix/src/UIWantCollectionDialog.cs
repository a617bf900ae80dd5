/*
 * Shows a scrollable panel in a 920x550 dialog, with its own scroll thumb and up and down arrow
 * buttons. Start loads the textures and creates a UIScrollableVerticalLayout, hooking its touch
 * and scroll events to RecalcPosForScroll. It then reads the user's collection and its used times.
 * DialogInit draws the panel and the track sprites, records the thumb's vertical range, builds the
 * text styles inside a begin/end update pair and creates the arrow buttons. RecalcPosForScroll
 * positions the thumb and toggles the arrows from the scroller state. The track shows while
 * scrolling and hides when scrolling ends, so the handlers depend on sprites that DialogInit
 * creates.
 */
using System.Collections;
using UnityEngine;

public class UIWantCollectionDialog : UIDialog
{
  int dlgWidth = 920;
  int dlgHeight = 550;

  UIScrollableVerticalLayout scroller;

  public UnityEngine.Vector2 scrollPosition = Vector2.zero;

  bool useBigFonts = Screen.width <= 480;

  public UITexture arrowTop;
  public UITexture arrowBottom;
  public UITexture scrollButton;
  public UITexture scrollBackground;

  UIButton arrowTopButton;
  UIButton arrowBottomButton;

  UISprite scrollButtonSprite;

  UISprite scrollBackgroundTopSprite;
  UISprite scrollBackgroundCenterSprite;
  UISprite scrollBackgroundBottomSprite;

  UITextStyle costStyle;
  UITextStyle timeStyle;
  UITextStyle nameElementStyle;
  UITextStyle textStyleSmall;
  UITextStyle collectNameStyle;
  UITextStyle collectNameStyleBig;
  UITextStyle collectCountElementStyle;

  float scrollMinYPos;
  float scrollMaxYPos;

  bool _neadShow_ScrollBar = true;

  void RecalcPosForScroll()
  {
    // Only y is changed below; x and z are kept from the thumb's current position.
    Vector3 posScroll = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
    // Maps the scroll offset onto the thumb track: 0 puts the thumb at scrollMinYPos, and an
    // offset equal to content height minus frame height puts it at scrollMaxYPos. Content no
    // taller than the frame leaves the thumb at its top.
    float scrollSpan = scroller.contentSize.y-scroller.touchFrame.height;
    posScroll.y = scrollSpan > 0 ? scrollMinYPos - ((scrollMinYPos-scrollMaxYPos)*(scroller.scrollPosition.y/scrollSpan)) : scrollMinYPos;
    scrollButtonSprite.position = posScroll;

    // The scroll position is 0 at the top and grows negative going down; the top arrow hides
    // within 5 units of the top and is toggled only when its state must change.
    if(arrowTopButton != null)
    if(arrowTopButton.hidden != (scroller.scrollPosition.y >= -5.0f))
    {
      arrowTopButton.hidden = !arrowTopButton.hidden;
    }

    // The bottom arrow hides within 10 units of the end; with content 1000 tall in a 470 frame, it
    // hides once the position drops below -520.
    if(arrowBottomButton != null)
    if(arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height + 10.0f))
    {
      arrowBottomButton.hidden = !arrowBottomButton.hidden;
    }
  }

  /// <summary>
  /// Returns early when the value is unchanged; otherwise shows or hides the three track slices and
  /// the thumb together.
  /// </summary>
  public bool neadShow_ScrollBar
  {
    get
    {
      return _neadShow_ScrollBar;
    }
    set
    {
      if(_neadShow_ScrollBar == value)
      {
        return;
      }

      _neadShow_ScrollBar = value;
      scrollBackgroundTopSprite.hidden    = !value;
      scrollBackgroundCenterSprite.hidden = !value;
      scrollBackgroundBottomSprite.hidden = !value;
      scrollButtonSprite.hidden = !value;
    }
  }

  public delegate void SomeDelegale();

  private void Start()
  {
    isNO = false;

    LoadTextures();

    arrowTop        = UILoadTexture("GUI/buttons/arrowTop");
    arrowBottom     = UILoadTexture("GUI/buttons/arrowDown");
    scrollButton    = UILoadTexture("GUI/buttons/00");
    scrollBackground= UILoadTexture("GUI/buttons/01");

    width  = dlgWidth;
    height = dlgHeight;

    title = "Want  bigly Collection";

    typeDialog = 67;

    BasicStart();
    
    CollectionPanelTex = UILoadTexture("formboost");

    scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
    scroller.position = new Vector3(50 + left, -(55 + top), -50);
    scroller.baseOffsetChild = new Vector2(left, top);
    scroller.baseMargin = new Vector4(10, 0, 50, 0);
    scroller.setSize(dlgWidth - 70, dlgHeight - 80);

    // Touch and scroll events show the track, and only onEndedScrollingHandler hides it, so
    // lifting a finger leaves the track visible until scrolling stops.
    UIScrollableVerticalLayout.onSomeHandler RecalcPosForScrollHere = delegate
    {
      RecalcPosForScroll();
      neadShow_ScrollBar = true;
    };

    UIScrollableVerticalLayout.onSomeHandler RecalcPosForScrollHere_End = delegate
    {
      RecalcPosForScroll();
      neadShow_ScrollBar = false;
    };
    
    scroller.onTouchBeganHandler    = RecalcPosForScrollHere;
    scroller.onTouchMovedHandler    = RecalcPosForScrollHere;
    scroller.onTouchEndedHandler    = RecalcPosForScrollHere;
    scroller.onEndedScrollingHandler= RecalcPosForScrollHere_End;
    scroller.onScrollingHandler     = RecalcPosForScrollHere;
    
    collection = (Hashtable)Core.getRealUserInfo()["collection"];
    
    // Sized by the collection's entry count; slots that the loop below does not fill stay 0.
    timesLeftForItems = new double[collection.Count];

    Hashtable useTimes = (Hashtable)Core.getRealUserInfo()["collectionUsedTime"];

    // Reads used-time keys "1" up to Count-1 into slots 0 up to Count-2, so with 4 entries keys
    // "1".."3" fill slots 0..2; a null string converts to 0, and non-numeric text throws
    // FormatException.
    for (int i = 1; i < collection.Count; i++)
    {
      timesLeftForItems[i-1] = System.Convert.ToDouble((string)useTimes[i.ToString()]);
    }

    Construct();
  }

  public override void DialogPreInit(int wnd)
  {
    // (1024 - 920) / 2 = 52, minus left, centres the frame.
    TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);

    DrawWindowCenter(TopDialogRealrect);
    DrawWindowBorder(TopDialogRealrect);
  }

  public override void DialogInit(int wnd)
  {
    Rect rectPanel = new Rect(50,
                              52, 
                              dlgWidth - 70, 
                              dlgHeight - 80 + 6);

    DrawWindowCenter(backWnd, rectPanel, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
    DrawWindowBorder(backWnd, rectPanel, 8, 8, 8, 8);

    // The track takes the rightmost 16 units of the 850-wide panel at x 884: an 8-tall top cap at
    // y 52, a centre from 60 that is 460 tall, and an 8-tall bottom cap at 520.
    Rect scrollBackRect = new Rect(50 + dlgWidth - 70 - 16,
                                   52,
                                   16,
                                   8);

    Rect scrollBackCenterRect = new Rect(50 + dlgWidth - 70 - 16,
                                         60,
                                         16,
                                         dlgHeight - 80 + 6 - 8 - 8);

    Rect scrollBackBottomRect = new Rect(50 + dlgWidth - 70 - 16,
                                         60 + dlgHeight + 6 - 80 - 8 - 8,
                                         16,
                                         8);

    // Cuts the track texture into a top slice (rows 0-12), a stretched 4-row centre and a bottom
    // slice (rows 16-28).
    scrollBackgroundTopSprite    = GraphicsDrawTexture(scrollBackRect, scrollBackground, new Rect(0, 0, 29, 12), 0, 0, 0, 0);
    scrollBackgroundCenterSprite = GraphicsDrawTexture(scrollBackCenterRect, scrollBackground, new Rect(0, 12, 29, 4), 0, 0, 0, 0);
    scrollBackgroundBottomSprite = GraphicsDrawTexture(scrollBackBottomRect, scrollBackground, new Rect(0, 16, 29, 12), 0, 0, 0, 0);

    Rect scrollRect = new Rect(50 + dlgWidth - 70 - 16,
                               55 + top - 3,
                               16,
                               16);
    
    scrollButtonSprite = GUIDrawTexture(scrollRect, scrollButton);

    // The thumb travels 550 - 80 - 16 + 6 = 460 units from its starting y, offset by top to match
    // scroller coordinates.
    scrollMinYPos = scrollButtonSprite.position.y + top;
    scrollMaxYPos = scrollMinYPos + dlgHeight - 80 - 16 + 6;

    scrollPosition.x = 50;
    scroller.beginUpdates();

    // useBigFonts (screen width 480 or less) picks textStyle over smallStyle; textStyleSmall uses
    // the opposite choice.
    costStyle = new UITextStyle(useBigFonts ? textStyle : smallStyle);
    costStyle.color = labelColor;
    costStyle.alignment = TextAnchor.MiddleRight;

    timeStyle = new UITextStyle(useBigFonts ? textStyle : smallStyle);
    timeStyle.color = labelColor;
    timeStyle.alignment = TextAnchor.MiddleCenter;

    nameElementStyle = new UITextStyle(useBigFonts ? textStyle : smallStyle);
    nameElementStyle.color = labelColor;
    nameElementStyle.alignment = TextAnchor.UpperCenter;

    textStyleSmall = new UITextStyle(useBigFonts ? smallStyle : textStyle);
    textStyleSmall.color = labelColor;
    textStyleSmall.alignment = TextAnchor.MiddleCenter;

    collectNameStyle = new UITextStyle(labelStyle);
    collectNameStyle.alignment = TextAnchor.UpperCenter;
    collectNameStyle.color = highlightColor;

    collectNameStyleBig = new UITextStyle(titleStyle);
    collectNameStyleBig.alignment = TextAnchor.UpperCenter;
    collectNameStyleBig.color = highlightColor;

    collectCountElementStyle = new UITextStyle(labelStyle);
    collectCountElementStyle.alignment = TextAnchor.MiddleRight;

    scroller.endUpdates();
    // Recomputed after endUpdates so the scroll limits reflect the content.
    scroller.calculateMinMaxInsets();

    // Each arrow's hit rect is twice its texture's width.
    arrowTopButton    = GUIButton(new Rect(dlgWidth / 2 - arrowTop.width/2, 29,    arrowTop.width*2,    arrowTop.height), arrowTop,    onArrowTop);
    arrowBottomButton = GUIButton(new Rect(dlgWidth / 2 - arrowBottom.width/2, 526, arrowBottom.width*2, arrowBottom.height), arrowBottom, onArrowBottom);

    // Runs after the arrows exist so they start with the right hidden state.
    RecalcPosForScroll();

    // The field starts true, so this change actually hides the sprites drawn above.
    neadShow_ScrollBar = false;
  }

  UITexture CollectionPanelTex;
  
  Hashtable collection = new Hashtable();
  
  UITextInstance [] chargeLabels;
  UISprite [] chargeCoins;
  UIZoomButton [] chargeButtons;
  UISprite [] progressSprite;
  
  object [] itemsSprites;
  object [] itemsCountsLabels;
  
  double [] timesLeftForItems;

  public void setParams(Hashtable param)
  {
    int tempo = 0;

    tempo++;
  }

  public void onArrowTop()
  {
    // Moves one panel height plus 102 toward the top (toward 0); with a 200-tall panel at -600 it
    // scrolls to -298.
    scroller.scrollTo((int)(scroller.scrollPosition.y + (CollectionPanelTex.height + 102)), true);
  }

  public void onArrowBottom()
  {
    // Moves the same step toward the bottom (more negative).
    scroller.scrollTo((int)(scroller.scrollPosition.y - (CollectionPanelTex.height + 102)), true);
  }

  /// <summary>
  /// Calls onActivated directly rather than base.Activate.
  /// </summary>
  public override void Activate()
  {
    onActivated ();
  }

  public override void Deactivate()
  {
    onDeactivated();
  }
}
