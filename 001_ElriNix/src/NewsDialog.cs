/*
 * Displays a news message as a plain window, with the Girl picture and NewsText drawn beside it in
 * the BigTextStyle style.
 */
using System;

using UnityEngine;


public class NewsDialog : Dialog
{
	public string NewsText;
	public Texture Girl;
		
	public Vector2 GirlCoord;
	private Rect GirlRect;
	
	
	private int dlgWidth = 734;
	private int dlgHeight = 446;
	
	void Awake()
	{
		Dialog.LoadTextures();
		width = dlgWidth;
		height = dlgHeight;
		isNO = false;
		typeDialog = 13;
		BasicStart();
		
		// Girl must be assigned before Awake, since its size sets GirlRect here.
		GirlRect = new Rect(0, 127+20, Girl.width, Girl.height);
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		GUI.DrawTexture(GirlRect, Girl);
		// The text is placed from GirlCoord made relative to the dialog rect, 60 px past the
		// picture's width and 70 px higher.
		GUI.Label(new Rect(GirlCoord.x - rect.xMin + Girl.width + 60 , GirlCoord.y - rect.yMin - 70, Girl.width * 2, Girl.height), NewsText, GUI.skin.GetStyle("BigTextStyle"));
	}
	
	public class ButtonElement
	{
		public Rect BtnRect;
		public GUIContent BtnContent;
	}

	
	
}
