/*
 * Shows a dialog announcing that a friend was added. The caller fills it through SetUserInfo,
 * SetMoneyBonus and SetGoldBonus. Start loads textures and sizes the window, and DialogInit draws
 * the friend's avatar, name and any silver or gold bonus. The window height and the vertical
 * position of the bonus row both depend on DataServerCS.useFriendReward. OK hands both bonuses to
 * MenuPanel.VisualBonus before deactivating.
 */
using System;
using UnityEngine;
using System.Collections;

public class UIFriendAddedDialog : UIDialog
{
	private int dlgWidth = 513;
	private int dlgHeight = 360;
	
	public Vector2 FriendPicCoords;
	public Vector2 PanelPicCoords;

	private string infoText = string.Empty;
	
	private Hashtable userInfo;

	private int moneyBonus;
	private double goldBonus;

	private UITexture panel;
	private UITexture girlAva;
	private UITexture boyAva;
	private UITexture nobodyAva;
	
	private void Start()
	{
		LoadTextures();

		if(!DataServerCS.useFriendReward)
		{
			// Without friend rewards the bonus panel is not drawn, so the window shrinks to 70%
			// height: (int)(360 * 0.7) = 252.
			dlgHeight = (int) (dlgHeight * 0.7f);
		}
		
		width = dlgWidth;
		height = dlgHeight;

		typeDialog = 2;
		isNO = false;
		
		title = _("newFriendsAddedTitle");

		BasicStart();
	
		panel = UILoadTexture("GUI/panels/oo01o");
		girlAva = UILoadTexture("GUI/panels/avatar_girl");
		boyAva = UILoadTexture("GUI/panels/avatar_boy");
		nobodyAva = UILoadTexture("GUI/panels/avatar_nobody");

		Construct();
	}
	
	public void SetMoneyBonus(int _moneyBonus)
	{
		moneyBonus = _moneyBonus;
	}
	
	public void SetGoldBonus(double _goldBonus)
	{
		goldBonus = _goldBonus;
	}
	
	public void SetUserInfo (Hashtable _userInfo)
	{
		userInfo = _userInfo;
		// Setting user info also replaces the message with the localized friend-added line.
		infoText = _("youAddNewFriend");
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Centers the window in a 1024-wide layout: with dlgWidth 513, (1024 - 513) / 2 = 255 in
		// integer division, then minus left.
		TopDialogRealrect =  new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		UITextStyle centerStyle = new UITextStyle(labelStyle);
		centerStyle.alignment = TextAnchor.MiddleCenter;
	
		UITextStyle rightStyle = new UITextStyle(labelStyle);
		centerStyle.alignment = TextAnchor.MiddleRight;

		GUILabel(new Rect(40, 10, 450, 150), infoText, rightStyle);
		
		float width = 91;
		float height = 91;
		
		if(userInfo != null)
		{
			DrawWindowCenter(backWnd, new Rect(80, 112, dlgWidth - 130, 95), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
			DrawWindowBorder(backWnd, new Rect(80, 112, dlgWidth - 130, 95), 8, 8, 8, 8);
		
			// Falls back to the nobody avatar when the avatar key is missing or holds anything
			// other than 0, 1 or 2.
			UITexture pic = nobodyAva;
			
			if(userInfo["avatar"] != null)
			{
				switch(Convert.ToInt32(userInfo["avatar"]))
				{
				case 0:
					
					pic = nobodyAva;
					break;
				case 1:
					
					pic = boyAva;
					break;
				case 2:
					
					pic = girlAva;
					break;
				}
				
			}
			
			// With size 91 and scale 0.79 (about 71.9), the picture starts near (97.1, 124.9), and
			// the panel frame drawn over it starts 3 units up and left.
			Rect picRect = new Rect(
				133 - width * 0.79f / 2f,
				height * 0.79f + 53,
				pic.width, 
				pic.height);
			
			GUIDrawTexture(picRect, pic);
			
			GUIDrawTexture(new Rect(
				130 - width * 0.79f / 2f,
				height * 0.79f + 50,
				width * 0.79f,
				height * 0.79f),
				panel
				);
		
			if(userInfo["name"] != null)
				{
				GUILabel(new Rect(
					80 + width,
				    height * 0.79f + 70, 200, 30),
				    (string)userInfo["name"],
				    rightStyle);
			}
		}
		
		if(DataServerCS.useFriendReward)
		{
			DrawWindowCenter(backWnd , new Rect(80, 260, dlgWidth - 130, 70), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
			DrawWindowBorder(backWnd , new Rect(80, 260, dlgWidth - 130, 70), 8, 8, 8, 8);
		
			GUILabel(new Rect(
					110 - width * 0.79f / 2f,
					height * 0.79f + 150, 250, 30),
					_("getBonus"),
					rightStyle
					);

		}
		
		// Without friend rewards the bonus row moves up 65 units into the space freed by the
		// shorter window.
		int offset = 0;

		if(!DataServerCS.useFriendReward)
		{
			offset -= 65;
		}

		if(moneyBonus > 0)
		{
			int offset1 = 0;
			// A lone silver bonus shifts 80 right to the row's center, and a lone gold bonus below
			// shifts 80 left in the same way.
			if(goldBonus == 0)
			{
				offset1 = 80;	
			}
			
			Rect tmpRect = new Rect(
				125 + offset1,
				272 + offset,
				80,
				50
				);
			
			GUILabel(tmpRect, "+" + moneyBonus.ToString(), rightStyle);
			
			tmpRect = new Rect(
				210 + offset1,
				276 + offset,
				coinsSilver.width,
				coinsSilver.height
				);
			
			GUIDrawTexture(tmpRect, coinsSilver);
			
		}
		
		if(goldBonus > 0)
		{
			int offset1 = 0;
			if(moneyBonus == 0)
			{
				offset1 = -80;	
			}
			
			Rect tmpRect = new Rect(
				295 + offset1,
				272 + offset,
				80,
				50
				);
			
			// Gold is a double scaled by Core.deflatio and truncated toward zero for display.
			GUILabel(tmpRect, "+"+ ((int) (goldBonus * Core.deflatio)).ToString(), rightStyle);
			
			tmpRect = new Rect(
				380 + offset1,
				276 + offset,
				coinsGold.width,
				coinsGold.height
				);
			
			GUIDrawTexture(tmpRect, coinsGold);			
		}
		
		// With rewards on but both bonuses zero, a note that the bonus was already claimed fills
		// the bonus panel.
		if(goldBonus == 0 && moneyBonus == 0 && DataServerCS.useFriendReward)
		{
				GUILabel(new Rect(80, 260, dlgWidth - 130, 70), _("alreadyGetFriendBonus"), rightStyle);
		}
	}
	
	public override void OnOkBtnClicked ()
	{		
		// Both bonuses are passed on even when zero. The gold call sets the true flag and passes
		// 30.
		MenuPanel.Instance.VisualBonus(this, 0, moneyBonus, false, 0);			
		MenuPanel.Instance.VisualBonus(this, 0, goldBonus, true, 30);		
		
		Deactivate();
	}
	
	public override void OnNoBtnClicked ()
	{
		Deactivate();
	}
}
