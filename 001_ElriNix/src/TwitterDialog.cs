/*
 * Drives Twitter setup from three stacked buttons and a PIN text field. The buttons are Connect,
 * enter PIN and a test tweet. Each button looks up the scene object named "Twitter" and sends it a
 * message by name, with no receiver required. The text typed in the field is sent along with the
 * PIN request. The PIN and tweet buttons also close the dialog right after sending.
 */
using UnityEngine;

public class TwitterDialog : Dialog
{
	private Rect btnRectAuth;
	private Rect btnRectPin;
	private Rect btnRectTweet;
	/// <summary>
	/// Holds the text field contents between GUI calls. GUI.TextField returns the edited value,
	/// which is stored back here.
	/// </summary>
	private string stringToEdit = string.Empty;
	
	int dlgWidth = 384;
    int dlgHeight = 295;
    
	void Awake()
	{
		LoadTextures();
		typeDialog = DialogTypes.SOCIAL;
      	height = dlgHeight;
		width = dlgWidth;
		BasicStart();
		// The three buttons are spaced 80 pixels apart vertically, starting 60 above top. The PIN
		// button is moved 80 to the right to leave room for the text field on its left.
		btnRectAuth = new Rect((right-left)/2 - btnGold1.width/2, top - 60, btnGold1.width, btnGold1.height);
		btnRectPin = new Rect((right-left)/2 - btnGold1.width/2 + 80, btnRectAuth.y + 80, btnGold1.width, btnGold1.height);
		btnRectTweet = new Rect((right-left)/2 - btnGold1.width/2, btnRectPin.y + 80, btnGold1.width, btnGold1.height);
	}
	
	public override void DialogPreInit(int wnd)
	{
		Rect TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		GUIStyle buttonStyle = new GUIStyle();
	    buttonStyle.normal.background = (Texture2D)btnGold1;
    	buttonStyle.hover.background = (Texture2D)btnGold2;
    	buttonStyle.alignment = TextAnchor.MiddleCenter;
	    // The field is 140 wide and ends 20 pixels before the PIN button. It is capped at 25
	    // characters and is 60% of the button height.
	    stringToEdit = GUI.TextField (new Rect(btnRectPin.x - 160, btnRectPin.y + 10, 140, btnRectPin.height*0.6f), stringToEdit, 25);

	    if (GUI.Button(btnRectAuth, new GUIContent(Dialog._("Connect"), "AuthorizeBtn"), buttonStyle))
	    {
			OnAuthorizeButtonClicked();
	    }

		if (GUI.Button(btnRectPin, new GUIContent(Dialog._("enterPin"), "EnterPinBtn"), buttonStyle))
	    {
			OnPinButtonClicked();
	    	Deactivate();
	    }

	    if (GUI.Button(btnRectTweet, new GUIContent(Dialog._("testTweet"), "TweetBtn"), buttonStyle))
	    {
			OnTwitterButtonClicked();
	    	Deactivate();
	    }
	}
	
	private void OnAuthorizeButtonClicked()
	{
		GameObject tweeter = GameObject.Find("Twitter");
		// With SendMessageOptions.DontRequireReceiver, no error is raised if nothing on the object
		// handles "AuthorizeTwitter".
		tweeter.SendMessage("AuthorizeTwitter", SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnPinButtonClicked()
	{
		GameObject tweeter = GameObject.Find("Twitter");
		// Passes the current contents of the text field as the PIN argument.
		tweeter.SendMessage("CheckPIN",stringToEdit, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnTwitterButtonClicked()
	{
		GameObject tweeter = GameObject.Find("Twitter");
		// Both the method name and the tweet text are taken from localized strings.
		tweeter.SendMessage(Dialog._("PostTweet"),Dialog._("IPlaingRRNowSocialMsg"), SendMessageOptions.DontRequireReceiver);
	}
}
