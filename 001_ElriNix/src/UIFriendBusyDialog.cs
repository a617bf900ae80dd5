/*
 * Shows a busy-friend dialog with a character picture beside a text panel and a GetMoneyBtn
 * button. Start loads the picture, sets the title and text and plays the fail sound. It then grows
 * the window by the picture's size, offsets the layout by fractions of that size, and builds the
 * button and picture rectangles. Activate runs InitBaseParams again, so the text is refreshed and
 * the sound replays on each activation.
 */
using UnityEngine;

public class UIFriendBusyDialog : UIDialog {
	private string UpsText;
	private Texture Girl;
	private Vector2 GirlCoord;
	private Rect GirlRect;
	private bool isLoaded = false;
	private int offsetX=0;
	private int offsetY=0;
	private Rect btnRect;
	private int dlgWidth = 484;
	private int dlgHeight = 294;
	
	private void Start(){
		LoadTextures();
		typeDialog = 23;
		if (LoadResources() == true){
			InitBaseParams();
			isLoaded = true;
			// The window grows by the full picture width and a third of its height; a 300×300
			// picture gives 784 × 394.
			width = dlgWidth + Girl.width;
			height = dlgHeight + Girl.height/3;
		}
		
		isNO = false;
	
		posFonY = Girl.height/3 - 9;
		offsetY = Girl.height/6;
		offsetX = Girl.width/3;
			
		BasicStart();

		// The button is centered horizontally between left and right.
		btnRect = new Rect((right-left)/2f - btnGold1.width/2, bottom - (rect.height/2f - btnGold1.height*1.6f) - offsetY/2, btnGold1.width, btnGold1.height);
		this.AddButton("GetMoneyBtn", btnRect);
		
		InitLayout();
		Construct();
	}

	
	private bool LoadResources()
	{
		Girl = Core.loadTexture("GUI/girl/deta4ca01");
		if (Girl == null)	
			return false;
		return true;
	}
	
	private void InitLayout(){	
		GirlCoord = new Vector2();
		GirlCoord.x = 25 + offsetX;
		GirlCoord.y = -2 + offsetY;
		GirlRect = new Rect(GirlCoord.x + 10, GirlCoord.y - 6, Girl.width, Girl.height);
	}
	
	private void InitBaseParams(){	
		title = _("BusyFriendTitle");
		UpsText = _("BusyFriendText");
		SoundManagerController.PlaySound(SoundType.onFail);
	}
	
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth-2, dlgHeight+8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		GUIDrawTexture(GirlRect, Girl, -1);	
		if (isLoaded){
			DrawWindowCenter(backWnd, new Rect(180 + offsetX, 80 + offsetY, 304.0f, 151.9f), 8, 8, 8, 8, new Rect(8.0f, 8.0f, 16.0f, 16.0f), false);
			DrawWindowBorder(backWnd, new Rect(180 + offsetX, 80 + offsetY, 304.0f, 151.9f), 8, 8, 8, 8);
						
			GUILabel(new Rect(GirlCoord.x - rect.xMin + offsetX + 110, GirlCoord.y - rect.yMin + offsetY - 45, Girl.width*2, Girl.height), UpsText);
		}
	}
	
	public override void Activate()
	{
		InitBaseParams();
		
		onActivated();
	}
	
	/// <summary>
	/// Only calls onDeactivated; the base Deactivate is not called.
	/// </summary>
	public override void Deactivate()
	{
		onDeactivated();
	}
	
}
