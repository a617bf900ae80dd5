/*
 * Shows a reward notice for visiting a friend: two localized lines, the reward amount with a plus
 * sign, and a silver coin icon. Awake builds the texts once from localization and a game constant,
 * sizes the dialog and computes the picture rectangle. DialogPreInit draws the window and
 * DialogInit draws the labels and the icon.
 */
using UnityEngine;

public class VisitFriendDialog : Dialog
{
	private string VisitText_1;
	private string VisitText_2;
	private string mCoinsValue;
	
	/// <summary>
	/// Girl is not loaded here. It must be assigned before Awake, which reads its width and height.
	/// </summary>
	public Texture Girl;
	public Vector2 GirlCoord;
	private Rect GirlRect;
	
	int dlgWidth = 513;
    int dlgHeight = 360;

	void Awake()
	{
		LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = DialogTypes.VISIT_REWARD;
		Localize();
		BasicStart();
		// The rectangle is made relative to the dialog by subtracting the dialog's top-left corner
		// from GirlCoord.
		GirlRect = new Rect(GirlCoord.x - rect.xMin, GirlCoord.y - rect.yMin, Girl.width, Girl.height);
	}
	
	private void Localize()
	{
		VisitText_1 = _("forVisitingFriend");
		VisitText_2 = _("youReceive");
		// The amount is read once in Awake, so later changes to the constant are not reflected
		// while this instance exists.
		mCoinsValue = "+" + Core.getConstant("RECEIVE_FOR_VISITING_FRIEND").ToString();
	}

	public override void DialogPreInit(int wnd)
	{
		Rect TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight - 4);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
    	
		GUI.Label(new Rect(270, 100, 200, 100), VisitText_1);
    	GUI.Label(new Rect(270, 130, 200, 100), VisitText_2);
    	
    	Rect labelMoney = new Rect(285, 235, 100, 50);
    	GUI.Label(labelMoney, mCoinsValue);
    	
    	Rect coinIco = new Rect(375, 240, coinsSilver.width, coinsSilver.height);
    	GUI.DrawTexture(coinIco, coinsSilver);

	}
	
    /// <summary>
    /// A simple holder that pairs a button rectangle with its content.
    /// </summary>
    public class ButtonElement
    {
        public Rect BtnRect;
        public GUIContent BtnContent;

		public ButtonElement(){}
    }
	
	public override void Activate()
	{
		onActivated();
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
}
