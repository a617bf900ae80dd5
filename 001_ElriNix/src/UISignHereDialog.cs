/*
 * Shows a notice where a friend's framed avatar points with an arrow at a resource picture, with
 * the friend's name and a message below. Start sets the size and loads the girl and avatar
 * textures. SetInfo fills the name, message, avatar code and resource texture from a hashtable.
 * DialogInit then draws them, so SetInfo needs to run before the dialog is built.
 */
using UnityEngine;
using System;
using System.Collections;

public class UISignHereDialog : UIDialog
{
	private int dlgWidth = 620;
    private int dlgHeight = 310;
    private UITexture Girl;
	private Vector2 GirlCoord;
    private UITexture LevelPanel;
	private int avatar;
	private Texture resource;
	private string text;
	private string namePlayer;
	private Rect GirlRect;
    private UITexture girlAva;
    private UITexture boyAva;
    private UITexture anonim;
    private UITexture friendPanel;

    private UITexture Arrow;
	
	/// <summary>
	/// Top-left corner of the avatar; the panel frame, arrow and resource picture are placed
	/// relative to it.
	/// </summary>
	private Vector2 positionPers = new Vector2(350,80);
	
	
	private void Start()
	{
		keepOpenedOnTouchedOutside = true;
        base.LoadTextures();
        Girl = base.UILoadTexture("GUI/girl/deta4ca00");
        title = DialogBase._("signHereTitle");       
       	typeDialog = 6;
       
		height = dlgHeight;
		// The window is widened by the girl picture and centred on the real screen; a 1024-wide
		// screen, a dialog width of 620 and a 300-wide girl give left 52.
		width = dlgWidth + Girl.width;
		left = (Screen.width - width) / 2f;
        isNO = false;
        base.BasicStart();
		GirlCoord = new Vector2();
        GirlCoord.x = 125;
        GirlCoord.y = dlgHeight - 284;
        GirlRect = new Rect(GirlCoord.x, GirlCoord.y-15, Girl.width, Girl.height);
		girlAva = base.UILoadTexture(@"GUI/panels/avatar_girl");
        boyAva = base.UILoadTexture(@"GUI/panels/avatar_boy");
        anonim = base.UILoadTexture(@"GUI/panels/avatar_nobody");
        friendPanel = base.UILoadTexture(@"GUI/panels/friendPanel");
        Arrow = base.UILoadTexture(@"GUI/buttons/prav");

		  
        base.Construct();
	}
	
	/// <summary>
	/// Keys read: message, Texture (a path passed to Core.loadTexture), friendName, and avatar,
	/// which is converted to an int.
	/// </summary>
	private void SetInfo(Hashtable info)
	{
		text = (string)info["message"];
		Debug.Log((string)info["Texture"]);
		resource = Core.loadTexture((string)info["Texture"]);
		namePlayer = (string)info["friendName"];
		avatar = Convert.ToInt32(info["avatar"]);

	}
	public override void DialogPreInit(int wnd)
	{
		 TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
         base.DrawWindowCenter(TopDialogRealrect);
         base.DrawWindowBorder(TopDialogRealrect);
	    // The inner panel is the area where DialogInit writes the name and message labels.
	    base.DrawWindowCenter(UIDialog.backWnd, new Rect(285, 190 , 430, 90), 8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16));
        base.DrawWindowBorder(UIDialog.backWnd, new Rect(285, 190 , 430, 90), 8f, 8f, 8f, 8f);
	}
	public override void DialogInit(int wnd)
	{
		UITextStyle newStyle = new UITextStyle(UIDialog.titleStyle);
		newStyle.alignment=TextAnchor.MiddleCenter;
		
		base.GUIDrawTexture(GirlRect, Girl);
		// Avatar code 1 draws the boy, 2 the girl, and any other value the anonymous picture.
		if(avatar==1)
		{
			base.GUIDrawTexture(new Rect(positionPers.x, positionPers.y, boyAva.width, boyAva.height), boyAva);
		}
		else if(avatar == 2)
		{
		    base.GUIDrawTexture(new Rect(positionPers.x, positionPers.y,girlAva.width, girlAva.height), girlAva);
		}
		else
		{
		    base.GUIDrawTexture(new Rect(positionPers.x, positionPers.y,anonim.width, anonim.height), anonim);
		}
		base.GUIDrawTexture(new Rect(positionPers.x-5, positionPers.y-5, friendPanel.width, friendPanel.height), friendPanel);
		base.GUIDrawTexture(new Rect(positionPers.x+80, positionPers.y+17,Arrow.width, Arrow.height), Arrow);
		base.GUIDrawTexture(new Rect(positionPers.x+150, positionPers.y-15,resource.width, resource.height), resource,-2);
	    base.Label3D(new Rect(285, 195, 430, 30), namePlayer, Color.black, DialogBase.highlightColor, newStyle,1);
        base.Label3D(new Rect(285, 220, 430, 60), text, Color.black, DialogBase.highlightColor, newStyle, 1);
		
	}
	
    public override void Deactivate()
    {
        onDeactivated();
    }
}
