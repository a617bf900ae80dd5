/*
 * Greets the player at the start of the tutorial. Awake loads the picture, sizes the dialog, sets
 * the title and registers the Continue button. Deactivate marks the tutorial as started and then
 * notifies TaskController that the dialog closed.
 */
using UnityEngine;

public class WelcomeDialog : Dialog
{
	private Texture GirlDone;
	private Rect btnRect;
	
	int dlgWidth = 734;
    int dlgHeight = 416;
    
	void Awake()
	{
		hasSpecificRegionForTouch = true;
		isNO = false;
		LoadTextures();
		LoadResources();
		width = dlgWidth;
    	height = dlgHeight;
		BasicStart();
		// The button is placed at 734 * 0.48 ≈ 352.3 across and 350 down.
		btnRect = new Rect((dlgWidth) * 0.48f , 350 , btnSilver2.width * 1.25f, btnSilver2.height * 0.65f);
		AddButton("ContinueBtn", btnRect);
		title = Dialog._("welcomeTitle");
	}
	
	private void LoadResources()
    {
    	GirlDone  = Core.loadTexture("GUI/girl/deta4ca00");
    }

	public override void DialogPreInit(int wnd)
    {
		// Only stores the centred window rectangle, offset (1024 - 734) / 2 = 145 minus left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight - 4);
	}
   
    private void SetLabelStyle()
    {
    	// Changes the shared skin label style directly, setting centred alignment and the
    	// highlight text color.
    	GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		Color origColor = labelStyle.normal.textColor;
		labelStyle.normal.textColor = highlightColor;
    }
   
   public override void DialogInit(int wnd)
	{
    		
	}
	
	
	public void ContinueBtnOnMouseEnter() {
		TransformBtnRect(ref btnRect, true);
	}
	
	public void ContinueBtnOnMouseOut() {
		TransformBtnRect(ref btnRect, false);
	}
	
	public override void Deactivate()
	{
		onDeactivated();
		// The flag is set before the close callback, so code run by OnWelcomeDialogClosed already
		// sees it as true.
		TaskController.isTutorialStarted = true;
		TaskController.OnWelcomeDialogClosed();
	}
}
