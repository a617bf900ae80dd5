/*
 * Announces a newly added friend and the bonuses given for it. The caller fills in the user
 * hashtable and the silver and gold amounts through the three setters. Each GUI pass then draws
 * the friend's avatar and name, followed by the bonus amounts. Both buttons only close the dialog;
 * nothing here credits the bonuses.
 */
using UnityEngine;
using System.Collections;

public class FriendAddedDialog : Dialog
{
	private const int dlgWidth = 513;
	private const int dlgHeight = 360;
	public Texture FreindPic;				
	public Vector2 FriendPicCoords;		
	public Vector2 PanelPicCoords;				
	public Texture FriendBonusPic;				
	
	private string infoText = string.Empty;
	/// <summary>
	/// Only the keys "avatar" and "name" are read. While this is null, the friend panel is not
	/// drawn at all.
	/// </summary>
	private Hashtable userInfo;
	private int moneyBonus;
	private int goldBonus;
	private Texture panel;
	private Texture girlAva;
	private Texture boyAva;
	private Texture nobodyAva;
	private void Awake()
	{
		LoadTextures();
		
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 2;
		isNO = false;
	    BasicStart();
		panel = Core.loadTexture("GUI/panels/qwe");
		girlAva = Core.loadTexture("GUI/panels/avatar_girl");
		boyAva = Core.loadTexture("GUI/panels/avatar_boy");
		nobodyAva = Core.loadTexture("GUI/panels/avatar_nobody");
	}
	
	public void SetMoneyBonus(int _moneyBonus)
	{
		moneyBonus = _moneyBonus;
	}
	
	public void SetGoldBonus(int _goldBonus)
	{
		goldBonus = _goldBonus;
	}
	
	public void SetUserInfo(Hashtable _userInfo)
	{
		userInfo = _userInfo;
		// The header text is set only here, so if SetUserInfo is never called the header label
		// stays empty.
		infoText = _("youAddNewFriend");
	}
	
	public override void DialogPreInit( int wnd )
	{		
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left,
			                        10,
			                        dlgWidth - 2,
			                        dlgHeight + 8);	
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit( int wnd )
	{		
		// This is the skin's shared label style, not a copy, so the colour and alignment set below
		// also apply to any later label drawn with the default skin. The alignment is set back to
		// MiddleCenter at the end of the pass.
		GUIStyle labelStyle = GUI.skin.label;
		Color defLabelColor = labelStyle.normal.textColor;
		labelStyle.normal.textColor = highlightColor;
        GUI.Label(new Rect(40, 10, 450, 150), infoText);
		labelStyle.alignment = TextAnchor.MiddleRight;
		if(userInfo != null)
		{
			DrawWindowCenter( backWnd, new Rect(80, 112, dlgWidth - 130, 95), 8, 8, 8, 8, new Rect(8,8,16,16) , false);
			DrawWindowBorder( backWnd, new Rect(80, 112, dlgWidth - 130, 95), 8, 8, 8, 8 );

			Texture ava = nobodyAva;			
			if(userInfo["avatar"] != null)
			{
				// 0 picks the nobody avatar, 1 the boy and 2 the girl. Any other number, or a
				// missing key, keeps the nobody default.
				switch(System.Convert.ToInt32(userInfo["avatar"]))
				{
				case 0:
					ava = nobodyAva;
					break;
				case 1:
					ava = boyAva;
					break;
				case 2:
					ava = girlAva;
					break;
				}
			}
			// The avatar sits 3 px right of and below the panel frame, which is scaled to 79% and
			// drawn after it, so the frame lies on top.
			Rect C = new Rect(133-panel.width * 0.79f/2, panel.height * 0.79f + 53, ava.width, ava.height);
			GUI.DrawTexture(C, ava);
			GUI.DrawTexture(new Rect(130-panel.width * 0.79f/2, panel.height * 0.79f + 50, panel.width * 0.79f, panel.height * 0.79f), panel);
			if(userInfo["name"] != null)
			{
				// The name is cast to string, so a value of any other type throws
				// InvalidCastException.
				GUI.Label(new Rect(80 + panel.width, panel.height * 0.79f + 70,200,30), (string)userInfo["name"]);			
			}
		}
	
		DrawWindowCenter( backWnd, new Rect(80, 260, dlgWidth - 130, 70), 8, 8, 8, 8, new Rect(8,8,16,16) , false);
		DrawWindowBorder( backWnd, new Rect(80, 260, dlgWidth - 130, 70), 8, 8, 8, 8 );

		GUI.Label(new Rect(110 - panel.width * 0.79f/2, panel.height * 0.79f + 150,200,30), _("getBonus"));			
		if(moneyBonus > 0)
		{
			// When only silver is given, it moves 80 px right, putting the text at 205 and the
			// coin at 290. With both bonuses, silver sits at 125/210 and gold at 295/380.
			int offset = 0;
			if(goldBonus == 0)
			{
				offset = 80;
			}
			//позиция и размер монетки
			Rect text = new Rect( 125 + offset, 272, 80, 50);
			GUI.Label(text, "+" + moneyBonus.ToString());
			Rect coin = new Rect( 210 + offset, 276, coinsSilver.width, coinsSilver.height);
			GUI.DrawTexture(coin, coinsSilver);
		}
		if(goldBonus > 0)
		{
			int offset = 0;
			if(moneyBonus == 0)
			{
				// When only gold is given, it moves 80 px left, putting the text at 215 and the
				// coin at 300.
				offset = -80;
			}
			//позиция и размер монетки
			Rect text = new Rect( 295 + offset, 272, 80, 50);
			GUI.Label(text, "+" + goldBonus.ToString());
			Rect coin = new Rect( 380 + offset, 276, coinsGold.width, coinsGold.height);
			GUI.DrawTexture(coin, coinsGold);
		}
		labelStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	public override void OnOkBtnClicked()
	{
		Deactivate();
	}
	
	public override void OnNoBtnClicked()
	{
		Deactivate();
	}
}
