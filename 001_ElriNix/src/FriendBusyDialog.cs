/*
 * Tells the player that a friend is busy and offers a button that closes this dialog and opens the
 * money dialog. The window is sized from the girl texture: its width grows by the texture's full
 * width and its height by a third of the texture's height. The offsets that place the frame, the
 * picture and the button are also fractions of that size. Activate reloads the title and text and
 * replays the fail sound each time the dialog is shown.
 */
using UnityEngine;

public class FriendBusyDialog : Dialog 
{
	private const int dlgWidth = 484;
	private const int dlgHeight = 294;
	
	private string UpsText;							//текст		
	
	private Texture Girl;								//картинка девушки + смещение + позиция
	private Vector2 GirlCoord;	
	private Rect GirlRect;
	
	/// <summary>
	/// Set only when the texture loaded; DialogInit draws its content only while this is true.
	/// </summary>
	private bool isLoaded = false;
	
	private int offsetX;
	private int offsetY;
	private Rect btnRect;
	
	private void Awake()
	{		
		LoadTextures();
		typeDialog = 23;
		if(LoadResources())
		{
			InitBaseParams();
			isLoaded = true;
			// For example, a 300x240 texture gives width 484 + 300 = 784 and height 294 + 80 =
			// 374.
			width = dlgWidth + Girl.width;
			height = dlgHeight + Girl.height / 3;
		}
		isNO = false;
		// With the same 300x240 texture, posFonY is 80 - 9 = 71, offsetY is 240 / 6 = 40 and
		// offsetX is 300 / 3 = 100.
		posFonY = Girl.height / 3 - 9;
		offsetY = Girl.height / 6;
		offsetX = Girl.width / 3;
		BasicStart();	
		// The button is centred between left and right and raised by half of offsetY. It is
		// computed after BasicStart because it reads right, left, bottom and rect.
		btnRect = new Rect((right - left) / 2f - btnGold1.width / 2,
						   bottom - (rect.height / 2 - btnGold1.height*1.6f) - offsetY/2,
						   btnGold1.width,
						   btnGold1.height);
		AddButton("GetMoneyBtn", btnRect);
		// InitLayout has to run after offsetX and offsetY are set, because it adds them to the
		// picture position.
		InitLayout();
	}
	
	private bool LoadResources()
	{
		Girl = Core.loadTexture("GUI/girl/deta4ca01");
		if(Girl == null)
		{
			return false;
		}
		return true;
	}
	
	private void InitLayout()
	{		
		GirlCoord = new Vector2(25 + offsetX, -2 + offsetY);
		GirlRect = new Rect(GirlCoord.x + 10, GirlCoord.y - 6, Girl.width, Girl.height);
	}

	private void InitBaseParams()
	{
		title = _("BusyFriendTitle");
		UpsText = _("BusyFriendText");
		SoundManagerController.PlaySound(SoundType.onFail);
	}
	
	public override void DialogPreInit( int wnd )
	{				
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left,
			                        offsetY + 2,
			                        dlgWidth - 2,
			                        dlgHeight + 8);	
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
			buttonStyle.alignment		= TextAnchor.MiddleCenter;
		
			DrawWindowCenter( backWnd, new Rect(180+offsetX, 80+offsetY, dlgWidth-180, 151.9f), 8, 8, 8, 8, new Rect(8,8,16,16) , false);
			DrawWindowBorder( backWnd, new Rect(180+offsetX, 80+offsetY, dlgWidth-180, 151.9f), 8, 8, 8, 8 );
			
			GUI.DrawTexture(GirlRect, Girl);

			GUI.Label(new Rect(GirlCoord.x - rect.xMin + offsetX + 110, GirlCoord.y - rect.yMin - 45 + offsetY, Girl.width * 2, Girl.height), UpsText);
		}
	}
	
	private void OnGetMoneyClicked()
	{
		// Closes this dialog first, then asks DialogController to show the money dialog.
		Deactivate();
		DialogController.ShowMoneyDialog();
	}
	
	public override void Activate()
	{
		// Re-reads the localized title and text, and plays the fail sound again, on every
		// activation.
		InitBaseParams();
		onActivated();
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
	
	private void GetMoneyBtnOnMouseEnter()
	{
		// btnRect is passed by reference, so the hover change is stored in the field: true on
		// entering, false on leaving.
		TransformBtnRect(ref btnRect, true); 
	}
	
	private void GetMoneyBtnOnMouseOut()
	{
		TransformBtnRect(ref btnRect, false); 
	}
}
