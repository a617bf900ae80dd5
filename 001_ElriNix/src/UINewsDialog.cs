/*
 * Shows a news window with a girl picture at the left and NewsText as one centred, highlighted
 * line beside her.
 */
using UnityEngine;

public class UINewsDialog : UIDialog
{
	public string NewsText;
	private Texture Girl;	
	public Vector2 GirlCoord;	
	private Rect GirlRect;
	private int dlgWidth = 734;
	private int dlgHeight = 446;
	private void Start()
	{
		LoadTextures();	
		width = dlgWidth;
		height = dlgHeight;
		isNO = false;
		typeDialog = 13;
		BasicStart();
		Girl = Core.loadTexture("GUI/girl/deta4ca01");	
		GirlRect = new Rect(0,147,Girl.width,Girl.height);
		Construct();
	}	
	
	public override void DialogPreInit (int wnd)
	{
		TopDialogRealrect = new Rect((1024-dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		
		DrawWindowBorder(TopDialogRealrect);
	}				
		
	public override void DialogInit (int wnd)
	{		
		GUIDrawTexture(GirlRect, Girl, -1);
		UITextStyle titleStyle2 = new UITextStyle(titleStyle);
		titleStyle2.color = DialogBase.highlightColor;
		titleStyle2.wrapMode = UITextLineWrapMode.NoWrap;
		titleStyle2.alignment = TextAnchor.MiddleCenter;
		
		// GirlCoord is shifted by the dialog rect's origin and placed 60 past the picture's width,
		// 70 higher.
		GUILabel(new Rect(GirlCoord.x-rect.xMin+Girl.width+60, GirlCoord.y-rect.yMin-70, Girl.width*2, Girl.height), NewsText, titleStyle2);
	}
}
