/*
 * Shows a thank-you dialog after an airship arrives, with the airship picture, the sender's
 * avatar, name and message, and a silver-coin reward. setParams must run before the dialog draws,
 * because it fills every field the drawing reads and precomputes the reward label. DialogPreInit
 * draws the outer frame, and DialogInit draws the inner panel and its contents. Pressing OK
 * credits the coins and closes the dialog.
 */
using UnityEngine;
using System.Collections;

public class AirshipCongratulationsResourceDialog : Dialog
{
	private string mCoinsValue;
	public Texture Airship;
	public Vector2  SellPicCoords;	
	private Hashtable par;
	Texture girlAva;
	Texture boyAva;
	Texture anon;
	Texture panel;
	public GUISkin skinBigFont;
	int avatar;
	string text;
	int lvl;
	string name;
	int dlgWidth = 613;
	int dlgHeight = 320;
	Vector2 pos = new Vector2 (290, 100);
	GUIStyle mainStyle = new GUIStyle();
	GUIStyle bigStyle = new GUIStyle();
    void Awake()
	{
		LoadTextures();
		height = dlgHeight;
		width = dlgWidth;
		typeDialog = 20;
		BasicStart();

		title		= _("thankyou");
		panel		= Core.loadTexture("GUI/panels/friendPanel");
		girlAva		= Core.loadTexture("GUI/panels/avatar_girl");
		boyAva		= Core.loadTexture("GUI/panels/avatar_boy");
		anon		= Core.loadTexture("GUI/panels/avatar_nobody");
	}
	
	public void setParams(Hashtable _par)
	{
		par = _par;
		// The caller's table must hold a nested "par" table; "ava" and "lvl" arrive as strings and
		// are parsed to int.
		Hashtable params_n = (Hashtable)par["par"];
		avatar	= System.Convert.ToInt32((string)params_n["ava"]);
		text	= (string)params_n["text"];
		lvl		= System.Convert.ToInt32((string)params_n["lvl"]);
		name	= (string)params_n["name"];
		// The cast truncates after multiplying: with COEF_MONEY 1.5 and lvl 3 the label shows 1.5
		// × 3 × 4 = 18.
		int coins = (int)(Core.getConstant("COEF_MONEY") * lvl * 4);
		mCoinsValue = coins.ToString();
	}
	
    public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide layout: (1024 − 613) / 2 = 205 with integer division,
		// shifted by left.
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10f, dlgWidth-2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
    public override void DialogInit(int wnd) 
	{ 
		DrawWindowCenter(backWnd, new Rect(SellPicCoords.x+40, 55, dlgWidth-45, dlgHeight-90), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(SellPicCoords.x+40, 55, dlgWidth-45, dlgHeight-90), 8, 8, 8, 8);
		GUI.DrawTexture(new Rect(SellPicCoords.x-rect.xMin+45, dlgHeight/2 - Airship.height/2+10, Airship.width, Airship.height), Airship);
		// Avatar code 1 picks the boy picture and 2 the girl; any other value, including 0, shows
		// the anonymous one.
		if(avatar == 1){
			 GUI.DrawTexture(new Rect(pos.x, pos.y, boyAva.width, boyAva.height), boyAva);
		}
		else if(avatar == 2){
			GUI.DrawTexture(new Rect(pos.x, pos.y, girlAva.width, girlAva.height), girlAva);
		}
		else{
			GUI.DrawTexture(new Rect(pos.x, pos.y, anon.width, anon.height), anon);
		}
		
		// The panel is drawn after the avatar, 5 px up and left of it, so it lies over the picture
		// as a frame.
		GUI.DrawTexture(new Rect(pos.x - 5, pos.y - 5, panel.width, panel.height), panel);
		
		
		Rect coinsIconRect = new Rect(pos.x + 245, pos.y + 120, coinsGold.width, coinsGold.height); 
		mainStyle.wordWrap = true;
		Functions.Label3D(new Rect(pos.x + 130, pos.y, dlgWidth - pos.x - 60, 80), name, Color.black, highlightColor, mainStyle, 1);
		Functions.Label3D(new Rect(pos.x + 80, pos.y + 40, dlgWidth - pos.x - 80, 80), text, Color.black, highlightColor, mainStyle, 1);
		bigStyle.font = skinBigFont.font;
		Functions.Label3D(new Rect( pos.x - 20, pos.y + 120, dlgWidth - pos.x - 60, 80), _("bonusTutor"), Color.black, highlightColor, bigStyle, 1);
		GUI.DrawTexture(coinsIconRect, coinsSilver);
		// The amount label ends where the coin icon begins and is 50 px wider than the icon.
		Rect coinsLabelRect = new Rect(coinsIconRect.xMin - (coinsIconRect.width + 50), coinsIconRect.yMin, coinsIconRect.width + 50, coinsIconRect.height);
		Functions.Label3D(coinsLabelRect, mCoinsValue, Color.black, highlightColor, bigStyle, 1);
	}
	
    public override void OnOkBtnClicked() 
	{ 
		// The reward is recomputed from lvl here, and the constant is cast to int before the
		// multiplication.
		Core.addMoney((int)Core.getConstant("COEF_MONEY") * lvl * 4, true);
	    Deactivate();
	}

	public override void Activate()
	{
		ArrowController.ShowArrowOnRes(false);
		onActivated();
	}
	
	public override void Deactivate()
	{
		onDeactivated();
	}
}
