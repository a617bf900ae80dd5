/*
 * Shows the closing screen of the tutorial: a character picture, two messages, an Okay button and
 * Facebook and Twitter share buttons that carry money and gold rewards. Awake loads textures,
 * sizes the dialog and registers the Okay button. DialogPreInit then draws the outer window and an
 * inner panel, and DialogInit draws the contents. Deactivate tells TaskController the dialog was
 * closed before running the base deactivation.
 */
using UnityEngine;

public class TutorialEndedDialog : Dialog
{
	private Texture GirlDone;
	private Rect btnRect;
	private int dlgWidth = 734;
    private int dlgHeight = 416;
	/// <summary>
	/// Set once the quest sound has played, so later DialogInit calls while the dialog stays active
	/// do not play it again.
	/// </summary>
	private bool soundPlayed = false;
	
	void Awake()
	{
		hasSpecificRegionForTouch = true;
		isNO = false;
		LoadTextures();
		LoadResources();
		width = dlgWidth;
    	height = dlgHeight;
		BasicStart();
		// The button's left edge sits at 48% of the dialog width, 734 * 0.48 = 352.32, and 360
		// pixels down. Its size comes from the silver button texture, scaled to 125% of the width
		// and 65% of the height.
		btnRect = new Rect((dlgWidth) * 0.48f , 360 , btnSilver2.width * 1.25f, btnSilver2.height * 0.65f);
		AddButton("OkayBtn", btnRect);
		title = Dialog._("tutorialEndedTitle");
	}
	
	private void LoadResources()
    {
    	GirlDone  = Core.loadTexture("GUI/girl/deta4ca00");
    }

	public override void DialogPreInit(int wnd)
	{
		// Centres the window on a 1024-wide layout and then shifts it back by left. With width 734
		// the offset is (1024 - 734) / 2 = 145, minus left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
       	// Inner panel behind the share section. It starts at x 210 and runs to 5 pixels short of
       	// the dialog's right edge (734 - 215 = 519 wide).
       	DrawWindowCenter(backWnd, new Rect(210, 265, dlgWidth - 215, 90), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f));
       	DrawWindowBorder(backWnd, new Rect(210, 265, dlgWidth - 215, 90), 8f, 8f, 8f, 8f);
	}

	public override void DialogInit(int wnd)
	{
		if(isActive && soundPlayed == false)
		{
			SoundManagerController.PlaySound(SoundType.onQuest);
			soundPlayed = true;
		}
		// Labels are centred on initialPosX. Their left edge is 470 - 440 / 2 = 250 and they are
		// 440 wide.
		int initialPosX = 470;
    	int windowWidth = 440;
    	
    	//label
    	GUI.DrawTexture(new Rect(20, 112, GirlDone.width, GirlDone.height), GirlDone);
	    GUI.Label(new Rect(initialPosX - windowWidth / 2, 35, windowWidth, 150), Dialog._("tutorialEndedMsg"));
	    GUI.Label(new Rect(initialPosX - windowWidth / 2, 165, windowWidth, 50), Dialog._("welcomeToTheBigWorld"));
	    GUIStyle buttonStyle = new GUIStyle();
        buttonStyle.normal.background = (Texture2D)btnSilver1;
        buttonStyle.hover.background = (Texture2D)btnSilver2;
        buttonStyle.alignment = TextAnchor.MiddleCenter;
	    if (GUI.Button(btnRect, Dialog._("Okay"), buttonStyle))
	    {
	       	OnOkBtnClicked();
	    }
	    
	    GUI.Label(new Rect(initialPosX - windowWidth / 2, 220, windowWidth, 50), Dialog._("share"));
	    // The reward amounts come from game constants and are truncated to int. Both share buttons
	    // receive the same pair.
	    int moneyAward = (int)Core.getConstant("TUTORIAL_SHARE_MONEY");
		int goldAward = (int)Core.getConstant("TUTORIAL_SHARE_GOLD");
	    AddFBButton(new Vector2(225, 310), moneyAward, goldAward);
	   	AddTWButton(new Vector2(495, 310), moneyAward, goldAward);
	}

	public override void Activate()
	{
		onActivated();
	}
	
	public override void Deactivate()
	{
		// TaskController is notified before onDeactivated runs.
		TaskController.OnTutorialEndedDialogClosed();
		onDeactivated();
	}
	
	/// <summary>
	/// These handler names match the "OkayBtn" id passed to AddButton in Awake. They pass btnRect
	/// by reference so TransformBtnRect can change it on hover.
	/// </summary>
	private void OkayBtnOnMouseEnter() {
		TransformBtnRect(ref btnRect, true);
	}
	
	private void OkayBtnOnMouseOut() {
		TransformBtnRect(ref btnRect, false);
	}
	
	protected override void OnShareFacebook()
	{
		// Localized post text, title, link and icon are passed with an empty fourth argument,
		// false and a caption. The trailing 7 is passed through unchanged.
		ShareFacebook((Dialog._("fbTutorialAndroid")), (Dialog._("gameNameAndroid")), (Dialog._("fbLinkAndroid")), string.Empty, Dialog._("fbIconLinkAndroid"), false, Dialog._("fbTutorialCaptionAndroid"), 7);
	}
	
	protected override void OnShareTwitter()
	{
		// The same trailing 7 is passed as in the Facebook share.
		ShareTwitter(Dialog._("twTutorialAndroid"), 7);
	}
}
