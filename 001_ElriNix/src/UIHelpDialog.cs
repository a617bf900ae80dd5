/*
 * Builds a scrollable help dialog that lists question and answer pairs with optional pictures, a
 * support code and a link button. Start fills parallel per-entry arrays and creates the scroll
 * layout with its touch handlers. DialogInit draws the frame and scroll track, then stacks every
 * label and picture into the scroller from top to bottom with a running y offset. It reads the
 * arrays and scroller that Start created, so it must run after Start. RecalcPosForScroll and the
 * neadShow_ScrollBar setter keep the thumb and arrow buttons in step with the scroll offset, using
 * sprites that only exist after DialogInit.
 */
using UnityEngine;


public class UIHelpDialog : UIDialog 
{

	/// <summary>
	/// Parallel arrays indexed by entry: question, answer, optional extra answer text, optional
	/// picture and its placement, where x is absolute and y is added to the running offset.
	/// </summary>
	private string[] tQuestion;
	private string[] tAnswer;
	private string[] tAnswerExt;
	private UITexture[] pAnswer;
	private Rect[] RectAnswer;
    private UIScrollableVerticalLayout scroller;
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
    /// Thumb y range on the track, set in DialogInit; the max is the min plus 384, which is track
    /// height 400 minus thumb height 16.
    /// </summary>
    private float scroollMinYPos;
    private float scroollMaxYPos;
    public Vector2 scrollPosition = Vector2.zero;
    
    private int dlgWidth = 740;
    private int dlgHeight = 500;
	
	private UIButton facebookBtn;
    
    public UIHelpDialog() 
    {
    }

    public delegate void SomeDelegate();

    private void RecalcPosForScroll()
    {
        Vector3 pos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
        // Maps scroll offset onto the thumb track: offset 0 puts the thumb at scroollMinYPos,
        // offset equal to contentSize.y minus touchFrame.height puts it at scroollMaxYPos. When
        // content is no taller than the frame the thumb stays at its top.
        float scrollSpan = scroller.contentSize.y - scroller.touchFrame.height;
        // The offset runs from 0 down to minus the span, so with min Y, span 1000 and offset -500
        // this gives Y + 384 * -0.5 = Y - 192.
        pos.y = scrollSpan > 0 ? scroollMinYPos - (scroollMinYPos - scroollMaxYPos) * scroller.scrollPosition.y / scrollSpan : scroollMinYPos;
        scrollButtonSprite.position = pos;

        if (arrowTopButton != null)
        {
            // Offset near 0 means the top is shown; the top arrow hides within 5 units of it, and
            // hidden is flipped only when it disagrees.
            if (arrowTopButton.hidden != (scroller.scrollPosition.y >= -5))
                arrowTopButton.hidden = !arrowTopButton.hidden;
        }
        if (arrowBottomButton != null)
        {
            // The bottom arrow hides once the offset is within 10 units of its lowest value, minus
            // contentSize plus the frame height.
            if (arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height + 10))
                arrowBottomButton.hidden = !arrowBottomButton.hidden;
        }
    }

    private bool _neadShow_ScrollBar = true;
    public bool neadShow_ScrollBar
    {
        get
        {
            return _neadShow_ScrollBar;
        }
        set
        {
            // The early return means only real changes touch the sprites; the field starts true,
            // so the first false in DialogInit hides them.
            if (_neadShow_ScrollBar == value) return;
            _neadShow_ScrollBar = value;

            scrollBackgroundTopSprite.hidden = !value;
            scrollBackgroundCenterSprite.hidden = !value;
            scrollBackgroundBottomSprite.hidden = !value;
            scrollButtonSprite.hidden = !value;


        }
    }

	private void Start() 
	{
        isNO = false;
		LoadTextures();

        arrowTop = UILoadTexture("GUI/buttons/arrowTop");
        arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
        scrollButton = UILoadTexture("GUI/buttons/00");
        scrollBackground = UILoadTexture("GUI/buttons/01");

		width = dlgWidth;
		height = dlgHeight;

		title = _("kakBtn");

        typeDialog = DialogTypes.Help;

		BasicStart();
		
		// Entries without a picture leave pAnswer null and are laid out as text only; only the
		// last entry sets tAnswerExt.
		int countQA = 15;
		tQuestion = new string[countQA];
		tAnswer = new string[countQA];
		tAnswerExt = new string[countQA];
		pAnswer = new UITexture[countQA];
		RectAnswer = new Rect[countQA];
		
		tQuestion[0] = _("helpQ1");
		tAnswer[0] = _("helpA1");
		pAnswer[0] = UILoadTexture("GUI/help/help_01");
		RectAnswer[0] = new Rect(100, 0, 128, 128);
		
		tQuestion[1] = _("helpQ2");
		tAnswer[1] = _("helpA2");
			
		tQuestion[2] = _("helpQ3");
		tAnswer[2] = _("helpA3");
		pAnswer[2] = UILoadTexture("GUI/help/help_02");
		RectAnswer[2] = new Rect(80, 0, 128, 128);
		
		tQuestion[3] = _("helpQ4");
		tAnswer[3] = _("helpA4");
	
		tQuestion[4] = _("helpQ5");
		tAnswer[4] = _("helpA5");
		pAnswer[4] = UILoadTexture("GUI/buttons/menu/help_03");
		RectAnswer[4] = new Rect(100, 0, 128, 128);		
		
		tQuestion[5] = _("helpQ6");
		tAnswer[5] = _("helpA6");
		pAnswer[5] = UILoadTexture("GUI/help/help_05");
		RectAnswer[5] = new Rect(100, 0, 128, 128);

		tQuestion[6] = _("helpQ7");
		tAnswer[6] = _("helpA7");
		pAnswer[6] = UILoadTexture("GUI/help/help_04");
		RectAnswer[6] = new Rect(100, 0, 128, 128);
		
		tQuestion[7] = _("helpQ8");
		tAnswer[7] = _("helpA8");		
		
		tQuestion[8] = _("helpQ9");
		tAnswer[8] = _("helpA9");
		pAnswer[8] = UILoadTexture("GUI/help/help_07");
		RectAnswer[8] = new Rect(100, 0, 128, 128);
		
		tQuestion[9] = _("helpQ10");
		tAnswer[9] = _("helpA10");
		pAnswer[9] = UILoadTexture("GUI/help/help_08");
		RectAnswer[9] = new Rect(100, 0, 128, 128);

		tQuestion[10] = _("helpQ11");
		tAnswer[10] = _("helpA11");
	
		tQuestion[11] = _("helpQ12");
		tAnswer[11] = _("helpA12");
		pAnswer[11] = UILoadTexture("GUI/help/help_09");
		RectAnswer[11] = new Rect(100, 0, 128, 128);
		
		tQuestion[12] = _("helpQ13");
		tAnswer[12] = _("helpA13");
		
		tQuestion[13] = _("helpQ14");
		tAnswer[13] = _("helpA14");
		pAnswer[13] = UILoadTexture("GUI/help/help_10");
		RectAnswer[13] = new Rect(100, 0, 128, 128);
		
		tQuestion[14] = _("helpQ15");
		tAnswer[14] = _("helpA15");
		tAnswerExt[14] = _("helpA15ext");
		RectAnswer[14] = new Rect(100, 0, 128, 128);
		
		#region scroller
        scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);

        // The scroller sits in the same 664 by 400 area that DialogInit draws as its background,
        // shifted by the dialog's left and top.
        scroller.position = new Vector3(55 + left, -(64 + top), -50);
        scroller.baseOffsetChild = new Vector2(left, top);
        scroller.baseMargin = new Vector4(10, 0, 50, 0);
        scroller.setSize(dlgWidth - 76, dlgHeight - 100);

        // Any touch or scrolling shows the bar and re-syncs the thumb.
        UIScrollableVerticalLayout.onSomeHandler onScrollDone = () =>
        {
            RecalcPosForScroll();
            neadShow_ScrollBar = true;
        };
        // When scrolling finishes the thumb is re-synced once more and the bar is hidden again.
        UIScrollableVerticalLayout.onSomeHandler onScrollEnd = () =>
        {
            RecalcPosForScroll();

            neadShow_ScrollBar = false;
        };

        scroller.onTouchBeganHandler = onScrollDone;
        scroller.onTouchMovedHandler = onScrollDone;
        scroller.onTouchEndedHandler = onScrollDone;
        scroller.onEndedScrollingHandler = onScrollEnd;
        scroller.onScrollingHandler = onScrollDone;

		#endregion
		
		Construct();
	}

    public override void DialogPreInit(int wnd)
    {
        // Centers the window across 1024 units: (1024 - 740) / 2 = 142, minus left to undo the
        // dialog's own offset.
        TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);


        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
    }

	public override void DialogInit(int wnd) 
	{
		Rect backWndRect = new Rect(55, 64, dlgWidth - 76, dlgHeight - 100);
		DrawWindowCenter(backWnd, backWndRect, 8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16), false);
		DrawWindowBorder(backWnd, backWndRect, 8f, 8f, 8f, 8f);

        // The track hugs the right edge of the 664-wide area at x 703, split into an 8-tall cap, a
        // 384-tall middle and an 8-tall cap that ends at y 464.
        Rect rectScrollBgTop = new Rect(55 + dlgWidth - 76 - 16, 64, 16, 8);
        Rect rectScrollBgCenter = new Rect(55 + dlgWidth - 76 - 16, 64 + 8, 16, dlgHeight - 100 - 8 - 8);
        Rect rectScrollBgBottom = new Rect(55 + dlgWidth - 76 - 16, 64 + 8 + dlgHeight - 100 - 8 - 8, 16, 8);

        // The three slices come from the top, middle and bottom bands of scrollBackground, so the
        // middle stretches while the caps keep their shape.
        scrollBackgroundTopSprite = GraphicsDrawTexture(rectScrollBgTop, scrollBackground, new Rect(0, 0, 29, 12));
        scrollBackgroundCenterSprite = GraphicsDrawTexture(rectScrollBgCenter, scrollBackground, new Rect(0, 12, 29, 4));
        scrollBackgroundBottomSprite = GraphicsDrawTexture(rectScrollBgBottom, scrollBackground, new Rect(0, 16, 29, 12));

        Rect rectScrollButton = new Rect(55 + dlgWidth - 76 - 16, 64, 16, 16);
        scrollButtonSprite = GUIDrawTexture(rectScrollButton,   scrollButton);

        // The thumb's starting position becomes the top end of its range for RecalcPosForScroll.
        scroollMinYPos = scrollButtonSprite.position.y;
        scroollMaxYPos = scroollMinYPos + dlgHeight - 100 - 16;

        scrollPosition.x = 50;

        UITextStyle st = new UITextStyle(labelStyle) { alignment = TextAnchor.UpperLeft };

        // Running y for the next child; each label adds its measured height, so long translated
        // text pushes later entries down.
        int ytop = 10;

        // All children are added between beginUpdates and endUpdates, and calculateMinMaxInsets
        // follows once the content is complete.
        scroller.beginUpdates();

        UITextInstance HelpText1 = GUILabel(new Rect(70, ytop, 600, 600), _("YoursupportID"), st);
        ytop += (int)HelpText1.height;
        st.color = new Color(1f, 0.92156863f, 0.9019608f);
        UITextInstance HelpText1_1 = GUILabel(new Rect(90, ytop, 600, 600), MainSocialController.GetBonusCodeForSharing(), st);
        ytop += (int)HelpText1_1.height;

        scroller.addChild(HelpText1);
        scroller.addChild(HelpText1_1);

        ytop += 25;

		for (int i = 0; i < tQuestion.Length; i++) 
		{
			st.color = highlightColor;
			UITextInstance HelpText_Q = GUILabel(new Rect(70, ytop, 600, 600), tQuestion[i], st);
            scroller.addChild(HelpText_Q);
            // Gaps are 5 units inside an entry and 25 between entries.
            ytop += 5 + (int)HelpText_Q.height;

			st.color = new Color(1f, 0.92156863f, 0.9019608f);
			UITextInstance HelpText_A = GUILabel(new Rect(90, ytop, 600, 600), tAnswer[i], st);
            scroller.addChild(HelpText_A);
            ytop += 5 + (int)HelpText_A.height;

			if (tAnswerExt[i] != null) 
			{
				UITextInstance HelpText_AExt = GUILabel(new Rect(90, ytop, 600, 600), tAnswerExt[i], st);
                scroller.addChild(HelpText_AExt);
                ytop += 5 + (int)HelpText_AExt.height;
            }

			if (pAnswer[i] != null) 
			{
				// A picture is placed at its entry's x with its own y added to the running offset,
				// at the texture's full size, and the next item starts below its bottom edge.
				Rect r = new Rect(RectAnswer[i].x, RectAnswer[i].y + ytop, pAnswer[i].width, pAnswer[i].height);
                UISprite AnswerImg = GUIDrawTexture(r, pAnswer[i]);
                scroller.addChild(AnswerImg);
                ytop = (int)r.yMax;
            }

			ytop += 25;
		}

		// The button goes last, under the final entry, and scrolls with the content.
		facebookBtn = GUIButton(new Rect(360, ytop, FbBtn.width, FbBtn.height), FbBtn,
			()=>
		    {
		    string url = "http://www.facebook.com/MyRailwayAndroid";
		    Application.OpenURL(url);
		    });
        scroller.addChild(facebookBtn);


        scroller.endUpdates();
        scroller.calculateMinMaxInsets();

        // The arrow buttons are not added to the scroller, so they stay fixed above and below it
        // at y 36 and 470, with their hit width doubled.
        arrowTopButton = GUIButton(new Rect(370 - arrowTop.width / 2, 36, arrowTop.width * 2, arrowTop.height), arrowTop, onArrowTop) as UIButton;
        arrowBottomButton = GUIButton(new Rect(370 - arrowBottom.width / 2, 470, arrowBottom.width * 2, arrowBottom.height), arrowBottom, onArrowBottom) as UIButton;

        // Syncs the thumb and arrows to the starting offset, then hides the bar until the first
        // touch.
        RecalcPosForScroll();
        neadShow_ScrollBar = false;
    }
    public void onArrowTop()
    {
        // Moves 355 units toward the top, less than the 400-unit frame, so some of the old view
        // stays on screen.
        scroller.scrollTo((int)(scroller.scrollPosition.y + 355), true);
    }
    public void onArrowBottom()
    {
        // Moves 355 units toward the end, the reverse of onArrowTop.
        scroller.scrollTo((int)(scroller.scrollPosition.y - 355), true);
    }

	private void OnWindowClicked() 
	{
	}

	public override void Activate() {
		// Activation and deactivation only forward to the base hooks.
		onActivated();
	}

	public override void Deactivate() {
		onDeactivated();
	}
}
