/*
 * Shows a "not enough coins" notice with a character picture and a button that leads to the money
 * dialog. Awake loads the picture and derives the dialog size and the content offsets from its
 * dimensions. It then places the button and sets the default texts. setUpsInfo can switch the
 * message to gold or silver and set an amount. DialogInit then shows either the amount with a coin
 * icon, or only the message beside the picture when the amount is zero.
 */
using UnityEngine;
using System.Collections;

public class UpsDialog : Dialog
{
	string UpsText;
	Texture Girl;
	Vector2 GirlCoord;
	Rect GirlRect;
	/// <summary>
	/// True only when the picture loaded. DialogInit draws nothing while it is false.
	/// </summary>
	bool isLoaded;
	int offsetX = 0;
	int offsetY = 0;
   	private Rect btnRect;
   	
   	int dlgWidth = 484;
    int dlgHeight = 294;
    
    private bool isGold;
    private int coinsCount;
    
	void Awake()
	{
		LoadTextures();
		typeDialog = 23;
		if(LoadResources())
		{
			InitBaseParams();
			isLoaded = true;
			// The dialog grows by the picture size. For a 300x270 picture it becomes 784 wide and
			// 294 + 90 = 384 high.
			width = dlgWidth + Girl.width;
			height = dlgHeight + Girl.height/3;
		}
		isNO = false;
		// The offsets are fractions of the picture size. For a 300x270 picture, posFonY = 81,
		// offsetY = 45 and offsetX = 100.
		posFonY = Girl.height/3-9;
		offsetY = Girl.height/6;
		offsetX = Girl.width/3;
		BasicStart();
		// The button is centred horizontally, moved 15 to the right, and placed up from bottom by
		// half the rect height less 1.6 button heights, then raised by half of offsetY.
		btnRect = new Rect((right-left)/2 - btnGold1.width/2 + 15, bottom - ((rect.height)/2 - btnGold1.height*1.6f) - (offsetY/2), btnGold1.width, btnGold1.height);
		AddButton("GetMoneyBtn",btnRect);
		InitLayout();
		InitBaseParams();
	}
	
	private bool LoadResources()
    {
    	Girl  = Core.loadTexture("GUI/girl/deta4ca01");
    	if (Girl == null) {
            return false;
        }
		return true;
    }
    
	private void InitLayout()
	{
		GirlCoord = new Vector2();
		GirlCoord.x = -15 + offsetX;
		GirlCoord.y = -2 + offsetY;
		GirlRect = new Rect(GirlCoord.x, GirlCoord.y, Girl.width, Girl.height);
	}
	
	/// <summary>
	/// Sets the default title and message, resets coinsCount to 0 and plays the failure sound on
	/// every call.
	/// </summary>
	private	void InitBaseParams()
	{
		title = _("oops");
		UpsText = _("notEnoughCoins");
		coinsCount = 0;
		SoundManagerController.PlaySound(SoundType.onFail);
	}
	
	/// <summary>
	/// Expects a bool under "isGold" and an int under "coinsCount". Each is cast directly, so a
	/// missing key or a different type throws.
	/// </summary>
	private void setUpsInfo(Hashtable param)
	{
		isGold = (bool)param["isGold"];
		coinsCount = (int)param["coinsCount"];
		if(isGold)
			UpsText = _("notEnoughGold");
		else
			UpsText = _("notEnoughSilver");
		Debug.Log("isGold = " + isGold + " coinsCount = " + coinsCount);
	}
	
	public override void DialogPreInit(int wnd)
	{
		// The window is moved down by offsetY so the picture, which extends above it, stays within
		// the dialog.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth-2, dlgHeight + 8);
        DrawWindowCenter(TopDialogRealrect);
        DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		if(isLoaded)
		{
			GUIStyle buttonStyle = new GUIStyle();
        	buttonStyle.normal.background = (Texture2D)btnGold1;
        	buttonStyle.normal.textColor = labelColor;
        	buttonStyle.hover.background = (Texture2D)btnGold2;
        	buttonStyle.hover.textColor = labelColor;
        	buttonStyle.alignment = TextAnchor.MiddleCenter;
			DrawWindowCenter(backWnd, new Rect(120 + offsetX, 80 + offsetY, 368, 151.9f), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f));
       		DrawWindowBorder(backWnd, new Rect(120 + offsetX, 80 + offsetY, 368, 151.9f), 8f, 8f, 8f, 8f);
			GUI.DrawTexture (GirlRect, Girl);
			// A positive amount shows the message, the number and a coin icon. Zero, the value
			// InitBaseParams sets, shows only the message beside the picture.
			if(coinsCount > 0)
			{
				GUIStyle labelStyle = new GUIStyle();
				labelStyle.alignment = TextAnchor.MiddleRight;
				labelStyle.wordWrap = true;
				labelStyle.font = skin.label.font;
				labelStyle.normal.textColor = skin.label.normal.textColor;
        		GUI.Label (new Rect (120 + offsetX, 170, 368, 30), UpsText);
        		GUI.Label(new Rect(200, 215, 150, 30), coinsCount.ToString(), labelStyle);
        		if(isGold)
        		{
					GUI.DrawTexture(new Rect(400-40, 210, coinsGold.width, coinsGold.height), coinsGold);
				}else
				{
					GUI.DrawTexture(new Rect(400-40, 210, coinsSilver.width, coinsSilver.height), coinsSilver);
				}
        	}
			else
				GUI.Label (new Rect (GirlCoord.x - rect.xMin + offsetX + 110, GirlCoord.y - rect.yMin - 45 + offsetY, Girl.width*2, Girl.height), UpsText);
   			if (GUI.Button(btnRect, new GUIContent(_("getMoney"), "GetMoneyBtn"), buttonStyle))
   			{
   				OnGetMoneyClicked();
   			}
		}
	}

	/// <summary>
	/// Closes this dialog before opening the money dialog.
	/// </summary>
	private void OnGetMoneyClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		Deactivate();
		DialogController.ShowMoneyDialog();
	}

	private void GetMoneyBtnOnMouseEnter() {
		TransformBtnRect(ref btnRect, true);
	}
	
	private void GetMoneyBtnOnMouseOut() {
		TransformBtnRect(ref btnRect, false);
	}
}
