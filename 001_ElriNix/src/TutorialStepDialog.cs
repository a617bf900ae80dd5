/*
 * Shows a tutorial step message chosen by a task name. SetTask stores the name, and each
 * DialogInit call turns it into a title and two info lines. The name "addStation" selects one
 * message set and "setTrain" another. Any other name leaves the texts as they were, which at first
 * are empty strings. DialogPreInit draws the outer window, and DialogInit draws the picture, the
 * title, a framed panel and the two info labels.
 */
using UnityEngine;

public class TutorialStepDialog : Dialog
{
	private Texture GirlDone;
	private Rect btnRect;
	
	int dlgWidth = 734;
    int dlgHeight = 416;
    
    /// <summary>
    /// Holds the value last passed to SetTask. DialogInit compares it on every call.
    /// </summary>
    string taskName = string.Empty;
    
    string TitleText = string.Empty;
    string InfoText = string.Empty;
    string InfoText2 = string.Empty;
    
    
	void Awake()
	{
		LoadTextures();
		LoadResources();
		width = dlgWidth;
    	height = dlgHeight;
		BasicStart();
		// The button sits at 734 * 0.43 ≈ 315.6 across and 340 down. It is sized from the silver
		// button texture at 125% width and 65% height.
		btnRect = new Rect((dlgWidth) * 0.43f , 340f , btnSilver2.width * 1.25f, btnSilver2.height * 0.65f);
	}
	
	private void LoadResources()
    {
    	GirlDone  = Core.loadTexture("GUI/girl/deta4ca03");
    }

	public override void DialogPreInit(int wnd)
	{
		Rect TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		int initialPosX = 480;
    	int windowWidth = 450;
    	GUI.DrawTexture(new Rect(20, 76, GirlDone.width, GirlDone.height), GirlDone);
    	
    	// Only the "addStation" case moves the title, 15 pixels to the left. The info labels are
    	// not shifted.
    	int xOffset = 0;
    	if(taskName == "addStation")
    	{
    		xOffset -= 15;
			TitleText = Dialog._("youDoingWell");
			InfoText = Dialog._("nowConstractNewRailForFurnitureMall");
			// A single space is used here, so the second info label draws blank for this step.
			InfoText2 = " ";
    	}
    	else if (taskName == "setTrain")
    	{
    		TitleText = Dialog._("wellDone");
			InfoText = Dialog._("fineDragTrain");
			InfoText2 = Dialog._("itCouldStartTranspGoods");
    	}
    	
	    // The left edge is 480 - 450 / 2 = 255, plus xOffset.
	    GUI.Label(new Rect(initialPosX - windowWidth / 2 + xOffset, 82, windowWidth, 50), TitleText);
	    DrawWindowCenter(backWnd, new Rect(initialPosX - windowWidth / 2, 140, windowWidth * 1f, 115), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f));
       	DrawWindowBorder(backWnd, new Rect(initialPosX - windowWidth / 2, 140, windowWidth * 1f, 115), 8f, 8f, 8f, 8f);
	    GUI.Label(new Rect(initialPosX - windowWidth / 2, 140, windowWidth, 120), InfoText);
	    // The second info line starts 90 pixels below the first, inside the same framed panel that
	    // begins at y 140.
	    GUI.Label(new Rect(initialPosX - windowWidth / 2, 230, windowWidth, 120), InfoText2);
	    
	    GUIStyle buttonStyle = new GUIStyle();
        buttonStyle.normal.background = (Texture2D)btnSilver1;
        buttonStyle.hover.background = (Texture2D)btnSilver2;
        buttonStyle.alignment = TextAnchor.MiddleCenter;
	}
    
    /// <summary>
    /// Call this before the dialog draws. The texts are chosen on each DialogInit from the stored
    /// name.
    /// </summary>
    public void SetTask(string task)
    {
    	taskName = task;
    }
    
    /// <summary>
    /// Closes the dialog through Deactivate.
    /// </summary>
    private void OnLongButtonClicked()
    {
    	Deactivate();
    }
    
    private void SkipBtnOnMouseEnter() {
		TransformBtnRect(ref btnRect, true);
	}
	
	private void SkipBtnOnMouseOut() {
		TransformBtnRect(ref btnRect, false);
	}
}
