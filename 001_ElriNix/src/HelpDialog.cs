/*
 * Shows a scrolling list of 17 localized question and answer pairs, some of them followed by a
 * picture. Awake fills parallel arrays and estimates the total content height, using the same line
 * arithmetic that DialogInit later uses for layout, then passes that height to a Scroll component.
 * Each GUI pass reads the scroll position from that component and draws the list inside a scroll
 * view. It also draws a thumb and up/down arrows that move the scroller. Deactivate stops the
 * scroller, and the next draw restarts it.
 */
using UnityEngine;

public class HelpDialog : Dialog
{
	private const int dlgWidth = 740;
	private const int dlgHeight = 500;
	
	/// <summary>
	/// Content height in pixels. It starts as a 500 placeholder, is replaced by Awake's estimate,
	/// and is then replaced by the measured height on each draw.
	/// </summary>
	private int totalLine = 500;

	private string[] tQuestion;
	private string[] tAnswer;
	private Texture[] pAnswer;
	private Rect[] RectAnswer;
	
	/// <summary>
	/// StringHeight is pixels per text line, and the two length fields are characters per line.
	/// Both lengths must be nonzero, because they are used in integer division.
	/// </summary>
	public int StringHeight;
	public int QuestStringLenght;
	public int AnswerStringLenght;
	
	//столбцы
	private Scroll scroller;
	public Texture arrowTop;
	public Texture arrowBottom;
	public Texture scrollButton;
	public Texture scrollBackground;
	public Vector2 scrollPosition = Vector2.zero;
	
	private void Awake()
	{
		isNO = false;
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		title = _("kakBtn");
		typeDialog = DialogTypes.Help;
	    BasicStart();		
	
		// All four arrays share the same index. Entries without a picture leave pAnswer null,
		// which skips the picture in both height loops; entry 15 has a rect but no picture.
		int _countQ = 17;
		tQuestion = new string[_countQ];
		tAnswer = new string[_countQ];
		pAnswer = new Texture[_countQ];
		RectAnswer = new Rect[_countQ];
		
		tQuestion[0] = _("firstQ");
		tAnswer[0] = _("firstAns");
		pAnswer[0]= (Texture)Resources.Load("GUI/help/help_01");
		RectAnswer[0] = new Rect(100, 0, 128, 128);
		
		tQuestion[1] = _("secondQ");
		tAnswer[1] = _("secondAns");
		
		tQuestion[2] = _("thirdQ");
		tAnswer[2] = _("thirdAns");
		pAnswer[2]= (Texture)Resources.Load("GUI/help/help_02");
		RectAnswer[2] = new Rect(80, 0, 128, 128);
		
		tQuestion[3] = _("fourthQ");
		tAnswer[3] = _("fourthAns");
		
		tQuestion[4] = _("fifthQ");
		tAnswer[4] = _("fifthAns");
		pAnswer[4]= (Texture)Resources.Load("GUI/buttons/menu/help_03");
		RectAnswer[4] = new Rect(100, 0, 128, 128);
		
		tQuestion[5] = _("sixthQ");	
		tAnswer[5] = _("sixthAns");	
		pAnswer[5]= (Texture)Resources.Load("GUI/help/help_05");
		RectAnswer[5] = new Rect(100, 0, 128, 128);
		
		tQuestion[6] = _("seventhQ");	
		tAnswer[6] = _("seventhAns");	
		pAnswer[6]= (Texture)Resources.Load("GUI/help/help_04");
		RectAnswer[6] = new Rect(100, 0, 128, 128);
		
		tQuestion[7] = _("eighthQ");	
		tAnswer[7] = _("eighthAns");	
		
		tQuestion[8] = _("ninthQ");		
		tAnswer[8] = _("ninthAns");
		pAnswer[8]= (Texture)Resources.Load("GUI/help/help_07");
		RectAnswer[8] = new Rect(100, 0, 128, 128);
		
		tQuestion[9] = _("tenthQ");		
		tAnswer[9] = _("tenthAns");
		pAnswer[9]= (Texture)Resources.Load("GUI/help/help_08");
		RectAnswer[9] = new Rect(100, 0, 128, 128);
		
		tQuestion[10] = _("eleventhQ");		
		tAnswer[10] = _("eleventhAnth");
		
		tQuestion[11] = _("twelfthQ");		
		tAnswer[11] = _("twelfthAns");
		pAnswer[11]= (Texture)Resources.Load("GUI/help/help_09");
		RectAnswer[11] = new Rect(100, 0, 128, 128);
		
		tQuestion[12] = _("thirteenthQ");		
		tAnswer[12] = _("thirteenthAns");
		
		tQuestion[13] = _("forteenthQ");		
		tAnswer[13] = _("fortennthAns");
		pAnswer[13]= (Texture)Resources.Load("GUI/help/help_10");
		RectAnswer[13] = new Rect(100, 0, 128, 128);		
		
		tQuestion[14] = _("fifteenthQ");		
		tAnswer[14] = _("fifteenthAns");
		pAnswer[14]= (Texture)Resources.Load("GUI/help/help-rename");
		RectAnswer[14] = new Rect(100, 0, 128, 128);

		tQuestion[15] = _("sixteenthQ");		
		tAnswer[15] = _("sixteenthAns");
		RectAnswer[15] = new Rect(100, 0, 128, 128);

		tQuestion[16] = _("seventeenthQ");		
		tAnswer[16] = _("seventeenthAns");
		pAnswer[16]= (Texture)Resources.Load("GUI/help/help-decorations");
		RectAnswer[16] = new Rect(100, 0, 128, 128);

		
		//подсчёт общей высоты
		int totalHeight = 10;
		
		int _dy = 0;
		float _tmp = 0;	
		for( int i = 0; i < tQuestion.Length; ++i )
		{		
			// The division is done on integers before the result is stored as a float. For
			// example, 95 characters at 40 per line give 2 + 1 = 3 lines, and an exact multiple
			// such as 80 also gives 3.
			_tmp = tQuestion[i].Length / QuestStringLenght + 1;
			_dy = (int)_tmp;		
			totalHeight += 5 + _dy * StringHeight;
			
			_tmp = tAnswer[i].Length / AnswerStringLenght + 1;
			_dy = (int)_tmp;		
			totalHeight += 5 + _dy * StringHeight;		
			
			if(pAnswer[i] != null)
			{				
				// A picture adds its own height. Every RectAnswer.y is 0, so this matches where
				// DialogInit places the picture.
				totalHeight += pAnswer[i].height;				
			}
			// A 25 px gap follows each entry, the same as in DialogInit.
			totalHeight += 25;
		}
		totalLine = totalHeight;
		scroller = this.gameObject.AddComponent<Scroll>();
		// The on-screen area is shifted by left and top and scaled by scaleForResolution. The
		// content rect stays unscaled and gets 1% extra height.
		scroller.SetTarget(new Rect((55 + left) * scaleForResolution, (64 + top) * scaleForResolution, 
			                        (dlgWidth - 76) * scaleForResolution, (dlgHeight - 100) * scaleForResolution),
			               new Rect(0,0, dlgWidth - 76, totalLine * 1.01f), false, true);
	}
	
	public override void DialogPreInit( int wnd )
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left,
									 10,
									 dlgWidth - 2,
									 dlgHeight - 4);	
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		Rect scrollView = new Rect(55, 64, dlgWidth - 76, dlgHeight - 100);
		DrawWindowCenter( backWnd, scrollView, 8, 8, 8, 8, new Rect(8,8,16,16) , false);
		DrawWindowBorder( backWnd, scrollView, 8, 8, 8, 8 );

		// Movement is re-enabled on every pass, so drawing again after Deactivate turns the
		// scroller back on.
		scroller.ActivateMove();
		scrollPosition = scroller.GetScrollPosition();
		// The horizontal offset is pinned at 50 whatever the scroller returns.
		scrollPosition.x = 50;
		
		GUI.BeginScrollView(scrollView, scrollPosition, new Rect(0, 0, dlgWidth - 76, totalLine));		
		
		//стили
		GUIStyle style = new GUIStyle();		
		style.alignment = TextAnchor.MiddleLeft;
		style.wordWrap = true;
		style.font = skin.label.font;

		int _y = 10;
		int _dy = 0;
		float _tmp = 0;	
		for( int i = 0; i < tQuestion.Length; ++i )
		{	
			//контент		
			_tmp = tQuestion[i].Length / QuestStringLenght + 1;
			_dy = (int)_tmp;		
			
			style.normal.textColor = highlightColor;
			GUI.Label(new Rect(30, _y, 600, _dy * StringHeight), tQuestion[i], style);
			_y += 5 + _dy * StringHeight;
			
			_tmp = tAnswer[i].Length / AnswerStringLenght + 1;
			_dy = (int)_tmp;
			
			style.normal.textColor = new Color(1, 0.92156863f, 0.9019608f);
			
			GUI.Label(new Rect(50, _y, 600, _dy * StringHeight), tAnswer[i], style);
			_y += 5 + _dy * StringHeight;
			if(pAnswer[i] != null)
			{				
				// The picture's x comes from RectAnswer and its y is just below the answer; _y
				// then jumps to the picture's bottom edge.
				Rect r = new Rect(RectAnswer[i].x, RectAnswer[i].y + _y, pAnswer[i].width, pAnswer[i].height);				
				GUI.DrawTexture(r, pAnswer[i]);
				_y = (int)r.yMax;
			}		
			_y += 25;
		}
		// The measured height replaces the estimate for later BeginScrollView calls. The scroller
		// keeps the height it was given in Awake.
		totalLine = _y;
		
		GUI.EndScrollView();
		
		// The thumb is drawn only while the controller position is nonzero and the pointer is
		// inside the view. Its top maps the relative y onto the track: with a thumb 60 high,
		// scaled to 42, the track range is 400 - 42 = 358, so 0.5 gives 64 + 179 = 243.
		if(GUIMouseHandler.GetControllerPosition() != Vector2.zero && scrollView.Contains(GetLocalMousePosition()))
		{
			GUI.DrawTexture(new Rect(dlgWidth - 38, (scroller.GetRelativePosition().y) *
		                    (scrollView.height - scrollButton.height * 0.7f) + scrollView.top, 
		                    scrollButton.width * 0.7f, scrollButton.height * 0.7f), scrollButton);
			GUI.skin.verticalScrollbar.normal.background = (Texture2D)scrollBackground;
		}
		else
		{
			// Outside the view, the scrollbar background is cleared.
			GUI.skin.verticalScrollbar.normal.background = null;
		}
		if(!scroller.itsTopPos())
		{
			GUI.DrawTexture(new Rect(dlgWidth/2 - arrowTop.width/2, 36, arrowTop.width * 2, arrowTop.height), arrowTop);
			if(GUI.Button(new Rect(dlgWidth/2 - arrowTop.width/2, 36, arrowTop.width * 2, arrowTop.height),string.Empty))
			{
				// A step of 355 against a visible height of 500 - 100 = 400 keeps a 45 px overlap
				// between pages.
				scroller.OffsetBy(new Vector2(0, -355));
			}
		}
		if(!scroller.itsBottomPos())
		{
			// The bottom arrow sits at y 470, near the lower edge of the 500-high dialog, and
			// shows only when the scroller is not already at the bottom.
			GUI.DrawTexture(new Rect(dlgWidth/2 - arrowBottom.width/2, 470, arrowBottom.width * 2, arrowBottom.height), arrowBottom);
			if(GUI.Button(new Rect(dlgWidth/2 - arrowBottom.width/2, 470, arrowBottom.width * 2, arrowBottom.height),string.Empty))
			{
				scroller.OffsetBy(new Vector2(0, 355));
			}
		}
	}
			
	private void OnWindowClicked()
	{
	}
	
	public override void Activate()
	{
		onActivated();
	}
	
	public override void Deactivate()
	{
		// Stops scroller movement before the base deactivation runs.
		scroller.DeactivateMove();
		onDeactivated();
	}	
}
