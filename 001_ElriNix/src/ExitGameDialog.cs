/*
 * Shows a quit confirmation window with a picture beside a text panel. Awake loads the picture and
 * strings and sizes the dialog from the picture. DialogPreInit and DialogInit then paint the
 * frame, panel, picture and text on each GUI pass. Confirming calls JavaConnector.OnUnityExit
 * before Application.Quit.
 */
using UnityEngine;

public class ExitGameDialog : Dialog
{
	string UpsText;
	
	Texture Girl;
	Vector2 GirlCoord;
	Rect GirlRect;
	bool isLoaded = false;
	int offsetX;
	int offsetY;
	
	Rect btnRect;
	
	int dlgWidth = 450;
	int dlgHeight = 294;
	
	public ExitGameDialog()
	{
	}
	
	void Awake()
	{
		Dialog.LoadTextures();
		typeDialog = 35;
	
		Girl =  Core.loadTexture("GUI/girl/deta4ca02");
		
		title = _("warning");
		UpsText = _("sureWantQuit");
		isLoaded = true;
		
		// The dialog grows by 90% of the picture's width and by a third of its scaled height; a
		// 300x450 picture gives 450+270 = 720 by 294+135 = 429.
		width = dlgWidth + (int)(Girl.width*0.9f);
		height = dlgHeight + (int)(Girl.height*0.9f/3);
		
		// Offsets are a sixth of the scaled size, truncated first; a 450-high picture gives
		// (int)405/6 = 67.
		offsetY = (int)(Girl.height*0.9f)/6;
		offsetX = (int)(Girl.width*0.9f)/6;
		
		BasicStart();
		posFonY = Girl.height*0.9f/3 - 12;
		
		GirlRect = new Rect(offsetX+30, offsetY-1, Girl.width*0.9f, Girl.height*0.9f);
	}
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024-dlgWidth)/2-left, offsetY+2, dlgWidth-2, dlgHeight+8);
		Dialog.DrawWindowCenter(TopDialogRealrect);
		Dialog.DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd)
	{
		// Nothing is drawn until Awake has loaded the picture and text.
		if (isLoaded)
		{
			GUIStyle btn = new GUIStyle();
			btn.normal.background = (Texture2D)Dialog.btnGold1;
			btn.hover.background = (Texture2D)Dialog.btnGold2;
			btn.alignment = TextAnchor.MiddleCenter;
			
			Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(270+offsetX, 60+offsetY, 245, 180),8,8,8,8, new Rect (8f, 8f, 16f, 16f), false);
			Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(270+offsetX, 60+offsetY, 245, 180),8,8,8,8);
			
			GUI.DrawTexture(GirlRect, Girl);
			GUI.Label(new Rect(270+offsetX, 60+offsetY, 245, 180), UpsText);
		}
	}
	
	public override void OnOkBtnClicked()
	{
		JavaConnector.OnUnityExit();
		Application.Quit();
	}
}
