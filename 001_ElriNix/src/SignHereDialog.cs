/*
 * Shows a friend's message: a character picture, the friend's avatar in a frame with an arrow
 * pointing to an attached picture, and the name and message text centred in a panel. Awake sizes
 * the window from the character texture and loads the avatar and frame textures. DialogPreInit
 * draws the window and the message panel, then DialogInit draws the content over them. SetInfo
 * fills the avatar, picture, name and text from a Hashtable.
 */
using System.Collections;
using UnityEngine;

public class SignHereDialog : Dialog
{
	private int dlgWidth=620;
	private int dlgHeight=310;
	private string NewLevelText;
	
	public Texture Girl;
	private Vector2 GirlCoord;
	
	private Texture LevelPanel;

	private int avatar = 0;
	private Texture resource = null;
	private string text = "";
	
	private string name = ""; 
	private Vector2 positionPers = new Vector2(350, 80);
	
	private Rect GirlRect;
	
	private Texture girlAva; 
	private Texture boyAva;
	private Texture anonim;
	
	private Texture friendPanel;
	private Texture Arrow;
	
	private int mCoinsSilverValue;
	private int mCoinsGoldValue;
	private string mCoinsGoldText;

	private int offset;
	
    void Awake()
    {
		hasSpecificRegionForTouch=true;
		Dialog.LoadTextures();

		typeDialog=6;
		height=dlgHeight;
		// Width adds the character texture's width, so Girl must be assigned before Awake runs;
		// left then centres the window on screen, and all of this is set before BasicStart is
		// called.
		width=dlgWidth+Girl.width;
		left=(Screen.width - width)/2.0f;
		
		isNO=false;
		
		BasicStart();
		
		offset=50;

		
		GirlCoord=new Vector2();
		GirlCoord.x=125;  
		// With dlgHeight at 310, this puts the character at y 26.
		GirlCoord.y=dlgHeight - 284;  
		GirlRect = new Rect(GirlCoord.x,GirlCoord.y,Girl.width,Girl.height); 
		
		NewLevelText=_("newLevel");

		girlAva = Core.loadTexture("GUI/panels/avatar_girl");
		boyAva = Core.loadTexture("GUI/panels/avatar_boy");
		anonim = Core.loadTexture("GUI/panels/avatar_nobody");
		
		friendPanel = Core.loadTexture("GUI/panels/friendPanel");
		Arrow = Core.loadTexture("GUI/buttons/prav");
	}
	
	private void SetInfo(Hashtable info)
	{
		text 		= (string) info["message"];
		resource 	= (Texture) info["Texture"];
		name 		= (string) info["friendName"];
		// A missing avatar entry converts from null to 0, which DialogInit shows as the anonymous
		// avatar.
		avatar 		= System.Convert.ToInt32(info["avatar"]);
	}
	
	public override void DialogPreInit(int wnd)
	{
        // Centres the 620-wide frame in a 1024-wide layout, relative to left: x is 202 minus left.
        TopDialogRealrect = new Rect((1024-dlgWidth)/2 - left,10,dlgWidth-2,dlgHeight+8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);

		
		// для сообщения
		DrawWindowCenter(backWnd, 	new Rect(285, 190, 430, 90),
											8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16));
		
    	DrawWindowBorder(backWnd, 	new Rect(285, 190, 430, 90),
											8f, 8f, 8f, 8f);
	}
	
	
	public override void DialogInit(int wnd)
	{	
		GUIStyle middleStyle = new GUIStyle();
			middleStyle.alignment = TextAnchor.MiddleCenter;
			middleStyle.font = skin.window.font;
		
		// Draw order sets layering: first the character, then the avatar (1 is the boy, 2 the
		// girl, anything else anonymous), then the frame 5 pixels up and left over it, then the
		// arrow, then the attached picture.
		GUI.DrawTexture(GirlRect, Girl);
				
		// аватарка
		if (avatar==1)	
		{ GUI.DrawTexture(new Rect(positionPers.x, positionPers.y, boyAva.width, boyAva.height), boyAva); }
		else if (avatar==2) { GUI.DrawTexture(new Rect(positionPers.x, positionPers.y, girlAva.width, girlAva.height), girlAva); }
		else { GUI.DrawTexture(new Rect(positionPers.x, positionPers.y, anonim.width, anonim.height), anonim); }
		
		// панелька для аватарки
		GUI.DrawTexture(new Rect(positionPers.x-5, positionPers.y-5, friendPanel.width, friendPanel.height), friendPanel);
		// стрелка
		GUI.DrawTexture(new Rect(positionPers.x+80, positionPers.y+17, Arrow.width, Arrow.height), Arrow);
		
		// сообщение + картинка
		GUI.DrawTexture(new Rect(positionPers.x+150, positionPers.y-15, resource.width, resource.height), resource);
		
		TextAnchor oldAnchor	= GUI.skin.label.alignment;
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;
		
		// The name row (y 195–225) and the message row (y 220–280) both fall inside the message
		// panel drawn at y 190–280.
		Functions.Label3D(new Rect(285, 195, 430, 30), name, Color.black, highlightColor, middleStyle, 1);

		Functions.Label3D(new Rect(285, 220, 430, 60), text, Color.black, highlightColor, middleStyle, 1);
	}
	
	override public void Deactivate()
	{
		onDeactivated();
	}
}
