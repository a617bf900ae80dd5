/*
 * Runs a profile dialog where the player edits a name, picks a boy or girl avatar, connects
 * Facebook, Twitter and, where enabled, VKontakte, and posts or requests a bonus code. Start reads
 * the saved name and avatar from the "user" hashtable in Core.userInfo and sizes the window.
 * DialogInit builds the widgets, and Update syncs their visibility with login state and the bonus
 * code on every frame. DrawGUI draws the name field and a posting overlay. The overlay is timed by
 * postBonusCodeClickedTime, which the post handlers set and DrawGUI clears; while it is nonzero,
 * posting and the OK and No buttons are blocked.
 */
using UnityEngine;
using System;
using System.Collections;

#pragma warning disable 0219

public class UIProfileDialog : UIDialog
{
	public GUIStyle textFieldStyle;
	/// <summary>
	/// Start replaces this with the saved user name or a localized placeholder. DrawGUI then edits
	/// it through a text field capped at 15 characters.
	/// </summary>
	private string stringToEdit = " ";
	/// <summary>
	/// Stays null or empty until UpdateBonusCode derives a readable code. Once it is non-empty it
	/// is cached and never re-read from the user record.
	/// </summary>
	private string bonusCode;
	/// <summary>
	/// dlgHeight grows in Start: 70 more when VKontakte is used, then dlgOffset. That gives 500 +
	/// 70 + 90 = 660 with VKontakte, or 590 without.
	/// </summary>
	private int dlgWidth = 454;
	private int dlgHeight = 500;
	/// <summary>
	/// Vertical shift added to almost every widget row in DialogInit, and added to the window
	/// height.
	/// </summary>
	private int dlgOffset = 90;
	/// <summary>
	/// Cleared in Start when the saved name is invalid. DialogInit then skips the "realname" label.
	/// </summary>
	private bool canShowRealId = true;

	private UITexture girlAva;
	private UITexture boyAva;
	private UITexture girlAvaOn;
	private UITexture boyAvaOn;

	private int avatarType = 0; // 0 - no avatar - can't set boolean! 1 - boy, 2 - girl

	private float scale1;
	private float scale2;

	/// <summary>
	/// Set through setFirstTimeUse. While true, Update skips UpdateBonusCode and hides every
	/// bonus-code widget.
	/// </summary>
	private bool itsFirstTimeUse;

	// reward
	private UIZoomButton postFB_BonusCodeButton;
	/// <summary>
	/// Each network has the same group of widgets. The post button and its label show when logged
	/// in; the connect, reward and coin widgets show when not. The reward widgets exist only when
	/// the reward is offered, so the null checks in Update skip them otherwise.
	/// </summary>
	private UITextInstance postFB_BonusCodeButtonLabel;
	private UITextInstance fb_ConnectLabel;
	private UIZoomButton policy;
	private UITextInstance fb_RewardLabel;
	private UITextInstance fb_RewardCountLabel;
	private UISprite fb_CoinsReward;

	private UIZoomButton postTW_BonusCodeButton;
	private UITextInstance postTW_BonusCodeButtonLabel;
	private UITextInstance tw_ConnectLabel;
	private UITextInstance tw_RewardLabel;
	private UITextInstance tw_RewardCountLabel;
	private UISprite tw_CoinsReward;

	private UIZoomButton postVK_BonusCodeButton;
	private UITextInstance postVK_BonusCodeButtonLabel;
	private UITextInstance vk_ConnectLabel;
	private UITextInstance vk_RewardLabel;
	private UITextInstance vk_RewardCountLabel;
	private UISprite vk_CoinsReward;
	// reward

	private UIButton BonusCodeButton;
	private UITextInstance BonusCodeButtonText;
	private UITextInstance YourBonusCodeLabel;
	private UITextInstance BonusCodeLabel;
	private UIStateButton FB_Button;
	/// <summary>
	/// Arrays returned by Label3D. They are shown or hidden as a whole through showLabel3D.
	/// </summary>
	private UITextInstance[] FB_ConnectedLabel;
	private UITextInstance[] FB_DisconnectedLabel;
	private UIStateButton TW_Button;
	private UITextInstance[] TW_ConnectedLabel;
	private UITextInstance[] TW_DisconnectedLabel;
	private UIStateButton VK_Button;
	private UITextInstance[] VK_ConnectedLabel;
	private UITextInstance[] VK_DisconnectedLabel;

	/// <summary>
	/// Core.getTime value taken when a post starts; DrawGUI divides elapsed time by 1000 to compare
	/// it with seconds. Zero means no post is in progress.
	/// </summary>
	private double postBonusCodeClickedTime;

	private UIButton boyButton;
	private UIButton girlButton;
	private UIButton boyButtonOn;
	private UIButton girlButtonOn;

	private bool _hasBonusCode = true;

	/// <summary>
	/// Outside first-time use, either the code label shows or the get-code button and its text
	/// show, never both. During first-time use all three are hidden. The widgets stay null until
	/// DialogInit creates them, so each one is checked before use.
	/// </summary>
	private bool hasBonusCode
	{
		get 
		{
			return _hasBonusCode;
		}
		set
		{
			_hasBonusCode = value;

			if (!itsFirstTimeUse)
			{
				if (BonusCodeLabel != null)
				{
					BonusCodeLabel.hidden = !_hasBonusCode;
				}
				
				if (BonusCodeButton != null)
				{
					BonusCodeButton.hidden = _hasBonusCode;
				}
				
				if (BonusCodeButtonText != null)
				{
					BonusCodeButtonText.hidden = _hasBonusCode;
				}
			}
			else
			{
				if (BonusCodeLabel != null)
				{
					BonusCodeLabel.hidden = true;
				}
				
				if (BonusCodeButton != null)
				{
					BonusCodeButton.hidden = true;
				}
				
				if (BonusCodeButtonText != null)
				{
					BonusCodeButtonText.hidden = true;
				}
			}
		}
	}

	/// <summary>
	/// Update reads the flag on every frame, but the hasBonusCode setter reads it only at the
	/// moment of assignment.
	/// </summary>
	public void setFirstTimeUse(bool _itsFirstTimeUse)
	{
		itsFirstTimeUse = _itsFirstTimeUse;
	}

	/// <summary>
	/// A null array is ignored; otherwise every element gets the same hidden flag.
	/// </summary>
	private void showLabel3D(UITextInstance[] label3D, bool show)
	{
		if (label3D != null)
		{
			for (int i = 0; i < label3D.Length; i++)
			{
				label3D[i].hidden = !show;
			}
		}
	}

	/// <summary>
	/// Acts only when MainSocialController raises canUpdateProfileDialog, and lowers the flag at
	/// once so the work runs a single time per raise. The Facebook name replaces the edited name
	/// only when the current name is invalid and the Facebook name is valid.
	/// </summary>
	private void Update2()
	{
		if (MainSocialController.canUpdateProfileDialog)
		{
			MainSocialController.canUpdateProfileDialog = false;

			if (!Core.isValidUserName(stringToEdit))
			{
				if (!string.IsNullOrEmpty(MainSocialController.currentUserFBName) && Core.isValidUserName(MainSocialController.currentUserFBName))
				{
					stringToEdit = MainSocialController.currentUserFBName;
				}
			}

			// The Facebook gender fills the avatar only when none has been chosen. Any value other
			// than "male" or "female" leaves avatarType at 0.
			if (avatarType == 0)
			{
				if (!string.IsNullOrEmpty(MainSocialController.currentUserFBGender))
				{
					if (MainSocialController.currentUserFBGender == "male") 
					{
						avatarType = 1;
						boyButton.hidden = true;
						boyButtonOn.hidden = false;
						girlButton.hidden = false;
						girlButtonOn.hidden = true;
					}
					else if (MainSocialController.currentUserFBGender == "female")
					{
						avatarType = 2;
						boyButton.hidden = false;
						boyButtonOn.hidden = true;
						girlButton.hidden = true;
						girlButtonOn.hidden = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Update2 goes first, so a name or avatar taken from Facebook shows in the same frame. The
	/// first-time hiding comes after the bonus-code refresh, so it has the final say, and
	/// base.Update runs last.
	/// </summary>
	public override void Update ()
	{
		Update2();

		if (!itsFirstTimeUse)
		{
			UpdateBonusCode();
		}

		if (IsLoggedOnFacebook())
		{
			// State 0 is used when logged in and 1 when not. DialogInit passes the colored texture
			// first and the gray texture second.
			if (FB_Button != null) FB_Button.state = 0;
			if (FB_ConnectedLabel != null) showLabel3D(FB_ConnectedLabel, true);
			if (TW_DisconnectedLabel != null) showLabel3D(FB_DisconnectedLabel, false);

			if (postFB_BonusCodeButton != null) postFB_BonusCodeButton.hidden = false;
			if (postFB_BonusCodeButtonLabel != null) postFB_BonusCodeButtonLabel.hidden = false;

			if (fb_ConnectLabel != null) fb_ConnectLabel.hidden = true;
			if (fb_RewardLabel != null) fb_RewardLabel.hidden = true;
			if (fb_RewardCountLabel != null) fb_RewardCountLabel.hidden = true;
			if (fb_CoinsReward != null) fb_CoinsReward.hidden = true;
		}
		else
		{
			if (FB_Button != null) FB_Button.state = 1;
			if (FB_ConnectedLabel != null) showLabel3D(FB_ConnectedLabel, false);
			if (FB_DisconnectedLabel != null) showLabel3D(FB_DisconnectedLabel, true);

			if (postFB_BonusCodeButton != null) postFB_BonusCodeButton.hidden = true;
			if (postFB_BonusCodeButtonLabel != null) postFB_BonusCodeButtonLabel.hidden = true;

			if (fb_ConnectLabel != null) fb_ConnectLabel.hidden = false;
			if (fb_RewardLabel != null) fb_RewardLabel.hidden = false;
			if (fb_RewardCountLabel != null) fb_RewardCountLabel.hidden = false;
			if (fb_CoinsReward != null) fb_CoinsReward.hidden = false;
		}

		if (IsLoggedOnTwitter())
		{
			if (TW_Button != null) TW_Button.state = 0;
			if (TW_ConnectedLabel != null) showLabel3D(TW_ConnectedLabel, true);
			if (TW_DisconnectedLabel != null) showLabel3D(TW_DisconnectedLabel, false);

			if (postTW_BonusCodeButton != null) postTW_BonusCodeButton.hidden = false;
			if (postTW_BonusCodeButtonLabel != null) postTW_BonusCodeButtonLabel.hidden = false;

			if (tw_ConnectLabel != null) tw_ConnectLabel.hidden = true;
			if (tw_RewardLabel != null) tw_RewardLabel.hidden = true;
			if (tw_RewardCountLabel != null) tw_RewardCountLabel.hidden = true;
			if (tw_CoinsReward != null) tw_CoinsReward.hidden = true;
		}
		else
		{
			if (TW_Button != null) TW_Button.state = 1;
			if (TW_ConnectedLabel != null) showLabel3D(TW_ConnectedLabel, false);
			if (TW_DisconnectedLabel != null) showLabel3D(TW_DisconnectedLabel, true);
			
			if (postTW_BonusCodeButton != null) postTW_BonusCodeButton.hidden = true;
			if (postTW_BonusCodeButtonLabel != null) postTW_BonusCodeButtonLabel.hidden = true;
			
			if (tw_ConnectLabel != null) tw_ConnectLabel.hidden = false;
			if (tw_RewardLabel != null) tw_RewardLabel.hidden = false;
			if (tw_RewardCountLabel != null) tw_RewardCountLabel.hidden = false;
			if (tw_CoinsReward != null) tw_CoinsReward.hidden = false;
		}

		// When VKontakte is not used, its widgets are never created, and this block leaves them
		// alone.
		if (MainSocialController.ShouldUseVkontakte())
		{
			if (IsLoggedOnVkontakte())
			{
				if (VK_Button != null) VK_Button.state = 0;
				if (VK_ConnectedLabel != null) showLabel3D(VK_ConnectedLabel, true);
				if (VK_DisconnectedLabel != null) showLabel3D(VK_DisconnectedLabel, false);
				
				if (postVK_BonusCodeButton != null) postVK_BonusCodeButton.hidden = false;
				if (postVK_BonusCodeButtonLabel != null) postVK_BonusCodeButtonLabel.hidden = false;
				
				if (vk_ConnectLabel != null) vk_ConnectLabel.hidden = true;
				if (vk_RewardLabel != null) vk_RewardLabel.hidden = true;
				if (vk_RewardCountLabel != null) vk_RewardCountLabel.hidden = true;
				if (vk_CoinsReward != null) vk_CoinsReward.hidden = true;
			}
			else
			{
				if (VK_Button != null) VK_Button.state = 1;
				if (VK_ConnectedLabel != null) showLabel3D(VK_ConnectedLabel, false);
				if (VK_DisconnectedLabel != null) showLabel3D(VK_DisconnectedLabel, true);
				
				if (postVK_BonusCodeButton != null) postVK_BonusCodeButton.hidden = true;
				if (postVK_BonusCodeButtonLabel != null) postVK_BonusCodeButtonLabel.hidden = true;
				
				if (vk_ConnectLabel != null) vk_ConnectLabel.hidden = false;
				if (vk_RewardLabel != null) vk_RewardLabel.hidden = false;
				if (vk_RewardCountLabel != null) vk_RewardCountLabel.hidden = false;
				if (vk_CoinsReward != null) vk_CoinsReward.hidden = false;
			}
		}
			
		// The hasBonusCode setter never touches YourBonusCodeLabel, so it is hidden here
		// explicitly.
		if (itsFirstTimeUse)
		{
			if (BonusCodeLabel != null) BonusCodeLabel.hidden = true;
			if (BonusCodeButton != null) BonusCodeButton.hidden = true;
			if (BonusCodeButtonText != null) BonusCodeButtonText.hidden = true;
			if (YourBonusCodeLabel != null) YourBonusCodeLabel.hidden = true;
		}

		base.Update();
	}

	/// <summary>
	/// A cached code only re-asserts hasBonusCode. Otherwise the code is read from the user's
	/// "userid" entry. An invalid one becomes empty, and since the cache check fails on empty, the
	/// record is read again on every call.
	/// </summary>
	private void UpdateBonusCode()
	{
		if (!string.IsNullOrEmpty(bonusCode))
		{
			hasBonusCode = true;
			return;
		}
		
		Hashtable userHash = ((Hashtable)(Core.userInfo[(object)"user"]));
		bonusCode = ((string)((Hashtable)(Core.userInfo[(object)"user"]))["userid"]);

		if (!Core.isValidBonusCode(bonusCode))
		{
			bonusCode = string.Empty;
			
			if (BonusCodeLabel != null)
			{
				GUILabel(BonusCodeLabel, bonusCode);
			}
		}
		else
		{
			// Drops the first character before formatting. A seven-character userid therefore
			// passes six characters to ToReadableBonusCode.
			bonusCode = Functions.ToReadableBonusCode(bonusCode.Substring(1));
			
			if (BonusCodeLabel != null)
			{
				GUILabel(BonusCodeLabel, bonusCode);
			}
		}

		// hasBonusCode then mirrors whether a readable code came out, which switches the label and
		// button visibility.
		if (!string.IsNullOrEmpty(bonusCode))
		{
			hasBonusCode = true;
		}
		else 
		{
			hasBonusCode = false;
		}
	}

	/// <summary>
	/// The order matters. Textures load before the avatar images, and height and width get their
	/// final values before BasicStart and Construct run. The avatar is read from the user record
	/// after BasicStart.
	/// </summary>
	private void Start ()
	{
		MainSocialController.CheckFacebookSession();

		LoadTextures();

		boyAva     = UILoadTexture("GUI/buttons/friends/boy");
		girlAva    = UILoadTexture("GUI/buttons/friends/girl");
		boyAvaOn   = UILoadTexture("GUI/buttons/friends/boy_on");
		girlAvaOn  = UILoadTexture("GUI/buttons/friends/girl_on");
		
		ESDebug.Log("Loading boyAva = " + (boyAva != null ? "ok" : "no") + 
		         " girlAva = "   + (girlAva  != null  ?"ok":"no") + 
		         " boyAvaOn = "  + (boyAvaOn != null  ?"ok":"no") + 
		         " girlAvaOn = " + (girlAvaOn!= null  ?"ok":"no"));

		typeDialog = 10;

		// Setting stringToEdit
		stringToEdit = Core.getUserName();
		// An invalid saved name shows a localized placeholder instead, and the realname label is
		// suppressed.
		if (!Core.isValidUserName(stringToEdit))
		{
			stringToEdit = _("noPlayerName");
			dlgOffset = 90;
			canShowRealId = false;
		}

		if (MainSocialController.ShouldUseVkontakte())
		{
			dlgHeight += 70;
		}

		dlgHeight += dlgOffset;
		height = dlgHeight;
		width  = dlgWidth;

		BasicStart();
		
		Hashtable userObj  = ((Hashtable)(Core.userInfo[(object)"user"]));
		// The avatar is stored as a string by the save paths, for example "1" or "2". A missing
		// entry converts to 0, which means no avatar.
		avatarType = Convert.ToInt32(userObj[(object)"avatar"]);
		ESDebug.Log("avatarType " + avatarType);
		
		title = _("profileTitle");
		base.Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		// Centers the window in a 1024-wide layout. With width 454, x is (1024 - 454) / 2 = 285
		// minus left. The rect is 2 px narrower and 8 px taller than the dialog.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	private void SetLabelStyle()
	{
		labelStyle.alignment = TextAnchor.MiddleCenter;
	}
	
	/// <summary>
	/// The text field is drawn in immediate mode on every call. When the name changes while the
	/// custom arrow shows, the arrow moves to the avatar if none is chosen; otherwise it is turned
	/// off.
	/// </summary>
	protected override void DrawGUI()
	{
		// These writes change the shared GUI.skin text field style, not a copy.
		GUI.skin.textField.normal.textColor = Color.white;
		GUI.skin.textField.font = textFieldStyle.font;

		string tmpStringToEdit = stringToEdit;
		
		stringToEdit = GUI.TextField(new Rect(120, 80, 250, 30), stringToEdit, 15);
		if (stringToEdit != tmpStringToEdit && doShowCustomArrow)
		{
			if (avatarType == 0)
			{
				SetArrowOnAvatar(_("fillProfileArrowAvatarText"), string.Empty);
			}
			else
			{
				doShowCustomArrow = false;
			}
		}
		
		base.DrawGUI();

		// Example: a post clicked at 10000 ms shows the posting text until 13000, then "OK" until
		// 14000. After that the timestamp resets, which re-enables posting and the OK and No
		// buttons. The reset happens only while DrawGUI keeps running.
		if (postBonusCodeClickedTime != 0)
		{
			// Matrix and skin are saved and restored, so the dialog's own scaling and skin are
			// unaffected. The box covers the whole screen with a 4 px margin on each side.
			Matrix4x4 oldMatrix = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			
			GUI.Box(new Rect(-4, -4, Screen.width + 8, Screen.height + 8), string.Empty);
			
			GUISkin oldSkin = GUI.skin;
			GUI.skin = MenuPanel.Instance.skin;
			// This color is set on the MenuPanel skin and stays after the old skin is restored.
			GUI.skin.label.normal.textColor = highlightColor;
			
			if ((Core.getTime() - postBonusCodeClickedTime) / 1000.0d < 3.0d)
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height * 0.5f - 25, 150, 50), _("bonusCodePosting"));
			}
			else if ((Core.getTime() - postBonusCodeClickedTime) / 1000.0d < 4.0d)
			{
				GUI.Label(new Rect(Screen.width * 0.5f - 70, Screen.height * 0.5f - 25, 150, 50), "OK");
			}
			else
			{
				postBonusCodeClickedTime = 0.0d;
			}
			
			GUI.skin = oldSkin;
			GUI.matrix = oldMatrix;
		}
	}

	/// <summary>
	/// Builds the widgets and then calls UpdateBonusCode at the end, so bonus-code visibility is
	/// applied as soon as the widgets exist.
	/// </summary>
	public override void DialogInit(int wnd)
	{
		string realName = string.Empty;
		Hashtable userObj  = ((Hashtable)(Core.userInfo[(object)"user"]));

		// The realname row appears only when the saved name was valid and the record holds a
		// non-empty "realname".
		if (canShowRealId && userObj.Contains("realname") && !string.IsNullOrEmpty((string)userObj["realname"]))
		{
			realName = (string)userObj["realname"];
			GUILabel(new Rect(80, 87 + dlgOffset, 350, 30), _("ServerName") + realName);
		}

		// Centered label
		UITextStyle labelStyle1 = new UITextStyle (labelStyle);
		labelStyle1.alignment = TextAnchor.MiddleCenter;
		
		// Left label
		UITextStyle labelStyle2 = new UITextStyle (labelStyle);
		labelStyle2.alignment = TextAnchor.MiddleLeft;

		// Centered label
		UITextStyle centeredButtonStyle = new UITextStyle(buttonStyle);
		centeredButtonStyle.alignment = TextAnchor.MiddleCenter;
		
		GUILabel(new Rect(80, 47, 350, 30), _("enterName"), labelStyle1);
		GUILabel(new Rect(80, 120 + dlgOffset, 350, 30), _("choiceAvatar"), labelStyle1);
		
		// With a connection, sends "RedirectToPolicy" to the GameObject named TaskController, if
		// one exists. Without one, shows the no-internet dialog instead.
		policy = (UIZoomButton) GUIButton (new Rect (95, 30 + dlgOffset, 300, 55), btnGold1, () =>
		                                   {
												Core.internetConnection();
		                                        if (Core.isInternetConnection)
												{
													GameObject TaskController = GameObject.Find("TaskController");
													if (TaskController != null)
													{
														TaskController.SendMessage("RedirectToPolicy", SendMessageOptions.DontRequireReceiver);
													}
												}else{
													DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
                   									return;
												}
		                                   });
		GUILabel (new Rect (100,35 + dlgOffset, 300, 40), _("Policy"), centeredButtonStyle);
		
		// Each avatar slot has a plain button and an "on" button with the same center. The plain
		// one is 10 px smaller in each dimension and the on one 10 px larger, and exactly one of
		// each pair is visible. Only a plain button plays the sound and changes avatarType; the on
		// buttons just re-assert visibility.
		boyButton = GUIButton (new Rect(184 - boyAva.width/2, 210 - boyAva.height/2 + dlgOffset, boyAva.width - 10, boyAva.height - 10), boyAva, () => 
		                       {
									boyButton.hidden = true;
									boyButtonOn.hidden = false;
									girlButton.hidden = false;
									girlButtonOn.hidden = true;
									SoundManagerController.PlaySound(SoundType.onPress);
									avatarType = 1;
									doShowCustomArrow = false;
								}, BtnOnMouseEnter);
		
		boyButtonOn = GUIButton(new Rect(184 - boyAvaOn.width/2, 210 - boyAvaOn.height/2 + dlgOffset, boyAvaOn.width + 10, boyAvaOn.height + 10), boyAvaOn, () => 
		                       {
									boyButton.hidden = true;
									boyButtonOn.hidden = false;
									girlButton.hidden = false;
									girlButtonOn.hidden = true;
									doShowCustomArrow = false;
								}, BtnOnMouseEnter);
		
		girlButton = GUIButton (new Rect(314 - girlAva.width/2, 210 - girlAva.height/2 + dlgOffset, girlAva.width - 10 , girlAva.height - 10), girlAva, () => 
		                        {
									boyButton.hidden = false;
									boyButtonOn.hidden = true;
									girlButton.hidden = true;
									girlButtonOn.hidden = false;
									SoundManagerController.PlaySound(SoundType.onPress);
									avatarType = 2;
									doShowCustomArrow = false;
								}, BtnOnMouseEnter);
		
		girlButtonOn = GUIButton (new Rect(314 - girlAvaOn.width/2, 210 - girlAvaOn.height/2 + dlgOffset, girlAvaOn.width + 10, girlAvaOn.height + 10), girlAvaOn, () => 
		                          {
									boyButton.hidden = false;
									boyButtonOn.hidden = true;
									girlButton.hidden = true;
									girlButtonOn.hidden = false;
									doShowCustomArrow = false;
								}, BtnOnMouseEnter);
		
		
		// At open the saved avatar, boy (1) or girl (2), gets the highlighted state. Any other
		// avatarType opens with both plain buttons showing, even though the value itself is kept.
		girlButtonOn.hidden = true;
		boyButtonOn.hidden = true;
		if (avatarType == 1)
		{
			boyButton.hidden = true;
			boyButtonOn.hidden = false;
			girlButton.hidden = false;
			girlButtonOn.hidden = true;
		}
		else if (avatarType == 2)
		{
			boyButton.hidden = false;
			boyButtonOn.hidden = true;
			girlButton.hidden = true;
			girlButtonOn.hidden = false;
		}
		else
		{
			boyButton.hidden = false;
			boyButtonOn.hidden = true;
			girlButton.hidden = false;
			girlButtonOn.hidden = true;
		}

		// With VKontakte, the backing panel grows from 190 to 265 px to fit a third row.
		float findFriendsOffset = 0.0f;

		if (MainSocialController.ShouldUseVkontakte())
		{
			findFriendsOffset = 75.0f;
		}

		DrawWindowCenter(backWnd, new Rect(50, 275 + dlgOffset, 400, 190 + findFriendsOffset), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, new Rect(50, 275 + dlgOffset, 400, 190 + findFriendsOffset), 8, 8, 8, 8);
		fbClicked = false;
		// fb
		
		Vector2 fb_lCenterButton = new Vector2(110,350 + dlgOffset);
		// Centers the Facebook button at (110, 350 + dlgOffset) using its texture size.
		fbButtonRect = new Rect(fb_lCenterButton.x-FbBtn.width / 2, fb_lCenterButton.y-FbBtn.height / 2, FbBtn.width, FbBtn.height);

		FB_Button = (UIStateButton) GUIStateButton (
													fbButtonRect, 
													new UITexture[]{FbBtn, FbBtn_gray}
													);
		
		// A tap while logged on only plays the sound. Otherwise, after the internet check,
		// connecting is started with the code from GetBonusCodeForSharing.
		FB_Button.onTouchUpInside += delegate(UIButton sender) 
		{
			SoundManagerController.PlaySound(SoundType.onPress);

			if (!IsLoggedOnFacebook())
				{
					Core.internetConnection();
				
					if (Core.isInternetConnection)
					{ 
						ConnectFacebook(MainSocialController.GetBonusCodeForSharing()); 
					}else{
						DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
						return;
					}
				}
		};

		// The label takes the same rect as the button, so the text sits on top of the gold button.
		postFB_BonusCodeButton = (UIZoomButton) GUIButton (new Rect (145,335 + dlgOffset,300,40), btnGold1, OnPostFB_BonusCode);
		postFB_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

		postFB_BonusCodeButtonLabel = GUILabel (new Rect (145,335 + dlgOffset,300,40), _("postFaceBookBonusCode"), centeredButtonStyle);

		// Locale offsets. In English, the reward count lands at x 305 + 15 - 10 = 310 and the
		// coins at 345. In other locales they land at 335 and 370. size_mlOffset pushes the
		// connect label down 15 px when no reward is offered.
		bool isEnglish = Initializer.locale == "en";
		float lOffset = isEnglish ? -10 : 30;
		float mlOffset = isEnglish ? 15 : 0;
		// sizeOffsets
		float size_mlOffset = DataServerCS.useConnectReward ? 0 : 15;

		// Reward widgets appear only when connect rewards are enabled and the "addedGoldForFB"
		// preference is still 0. The amount is the server reward times Core.deflatio, truncated to
		// int: 100 times 1.5 shows "+150".
		if (DataServerCS.useConnectReward && PlayerPrefs.GetInt("addedGoldForFB", 0) == 0)
		{
			fb_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 320 + size_mlOffset + dlgOffset, 300, 30), _("fbConnect"), labelStyle2);

			fb_RewardLabel = GUILabel (new Rect (165 + mlOffset, 355 + dlgOffset, 100, 30), _("bonusTutor"), labelStyle2);
			fb_RewardCountLabel = GUILabel (new Rect (305 + mlOffset + lOffset, 354 + dlgOffset, 100, 30), "+" + ((int)(DataServerCS.GetFacebookReward() * Core.deflatio)), labelStyle2);
			fb_CoinsReward = GUIDrawTexture(new Rect(340 + mlOffset + lOffset, 348 + dlgOffset, coinsGold.width, coinsGold.height), coinsGold);
		}else{
			// Without the reward lines, the connect label sits 15 px lower so it fills the row
			// alone.
			fb_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 335 + size_mlOffset + dlgOffset, 300, 30), _("fbConnect"), labelStyle2);
		}

		FB_ConnectedLabel = Label3D (new Rect (55, 340 + dlgOffset, 110, 30), _("connected"), shadowColor, smallStyle);
		FB_DisconnectedLabel = Label3D (new Rect (55, 345 + dlgOffset, 110, 30), _("notConnected"), shadowColor, smallStyle);
		// fb
		
		// tw
		twClicked = false;

		Vector2 tw_lCenterButton = new Vector2(110,425 + dlgOffset);
		twButtonRect = new Rect(tw_lCenterButton.x-TwBtn.width / 2, tw_lCenterButton.y-TwBtn.height / 2, TwBtn.width, TwBtn.height);

		TW_Button = (UIStateButton) GUIStateButton (
													twButtonRect, 
													new UITexture[]{TwBtn, TwBtn_gray}
													);
		
		// Same flow as Facebook, but uses the Twitter login check and ConnectTwitter.
		TW_Button.onTouchUpInside += delegate(UIButton sender) 
		{ 
			SoundManagerController.PlaySound(SoundType.onPress);
			
			if (!IsLoggedOnTwitter())
			{
				Core.internetConnection();
				
				if (Core.isInternetConnection)
				{ 
					ConnectTwitter(MainSocialController.GetBonusCodeForSharing()); 
				}else{
					DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
					return;
				}
			}
		};
		
		postTW_BonusCodeButton = (UIZoomButton) GUIButton (new Rect (145,405 + dlgOffset,300,40), btnGold1, OnPostTW_BonusCode);
		postTW_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);

		postTW_BonusCodeButtonLabel = GUILabel (new Rect (145,405 + dlgOffset,300,40), _("postTwitterBonusCode"), centeredButtonStyle);

		// The Twitter reward is gated by its own preference, "addedGoldForTW", so each network's
		// reward shows independently.
		if (DataServerCS.useConnectReward && PlayerPrefs.GetInt("addedGoldForTW", 0) == 0)
		{
			tw_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 395 + size_mlOffset + dlgOffset, 300, 30), _("twConnect"), labelStyle2);

			tw_RewardLabel = GUILabel (new Rect (165 + mlOffset, 430 + dlgOffset, 100, 30), _("bonusTutor"), labelStyle2);
			tw_RewardCountLabel = GUILabel (new Rect (305 + mlOffset + lOffset, 429 + dlgOffset, 100, 30), "+" + ((int)(DataServerCS.GetTwitterReward() * Core.deflatio)), labelStyle2);
			tw_CoinsReward = GUIDrawTexture(new Rect(340 + mlOffset + lOffset, 423 + dlgOffset, coinsGold.width, coinsGold.height), coinsGold);
		}else{
			tw_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 410 + size_mlOffset + dlgOffset, 300, 30), _("twConnect"), labelStyle2);
		}

		TW_ConnectedLabel = Label3D (new Rect (55, 420 + dlgOffset, 110, 30), _("connected"), shadowColor, smallStyle);
		TW_DisconnectedLabel = Label3D (new Rect (55, 420 + dlgOffset, 110, 30), _("notConnected"), shadowColor, smallStyle);
		// tw
		
		// vk
		if (MainSocialController.ShouldUseVkontakte())
		{
			// Every VKontakte row reuses the Twitter coordinates plus vkOffset of 75.
			vkClicked = false;
			
			float vkOffset = 75.0f;
			Vector2 vk_lCenterButton = new Vector2(110, 500 + dlgOffset);
			vkButtonRect = new Rect(vk_lCenterButton.x - VkBtn.width / 2, vk_lCenterButton.y - VkBtn.height / 2, VkBtn.width, VkBtn.height);
			
			VK_Button = (UIStateButton) GUIStateButton (
														vkButtonRect,
														new UITexture[]{VkBtn, VkBtn_gray}
														);
			
			// This handler checks IsVkTokenAvailable, while Update decides the button state with
			// IsLoggedOnVkontakte.
			VK_Button.onTouchUpInside += delegate(UIButton sender)
			{ 
				SoundManagerController.PlaySound(SoundType.onPress);
				
				if (!MainSocialController.IsVkTokenAvailable())
				{
					Core.internetConnection();
					
					if (Core.isInternetConnection)
					{ 
						ConnectVkontakte(MainSocialController.GetBonusCodeForSharing()); 
					}
					else
					{
						DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
						return;
					}
				}
			};
			
			postVK_BonusCodeButton = (UIZoomButton) GUIButton (new Rect (145, 405 + dlgOffset + vkOffset, 300, 40), btnGold1, OnPostVK_BonusCode);
			postVK_BonusCodeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			
			postVK_BonusCodeButtonLabel = GUILabel (new Rect (145, 405 + dlgOffset + vkOffset, 300, 40), _("postVkontakteBonusCode"), centeredButtonStyle);
			
			if (DataServerCS.useConnectReward && PlayerPrefs.GetInt("addedGoldForVK", 0) == 0)
			{
				vk_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 395 + size_mlOffset + dlgOffset + vkOffset, 300, 30), _("vkConnect"), labelStyle2);
				
				vk_RewardLabel = GUILabel (new Rect (165 + mlOffset, 430 + dlgOffset + vkOffset, 100, 30), _("bonusTutor"), labelStyle2);
				vk_RewardCountLabel = GUILabel (new Rect (305 + mlOffset + lOffset, 429 + dlgOffset + vkOffset, 100, 30), "+" + ((int)(DataServerCS.GetVkontakteReward() * Core.deflatio)), labelStyle2);
				vk_CoinsReward = GUIDrawTexture(new Rect(340 + mlOffset + lOffset, 423 + dlgOffset + vkOffset, coinsGold.width, coinsGold.height), coinsGold);
			}
			else
			{
				vk_ConnectLabel = GUILabel(new Rect (165 + mlOffset, 410 + size_mlOffset + dlgOffset + vkOffset, 300, 30), _("vkConnect"), labelStyle2);
			}
			
			VK_ConnectedLabel = Label3D (new Rect (55, 420 + dlgOffset + vkOffset, 110, 30), _("connected"), shadowColor, smallStyle);
			VK_DisconnectedLabel = Label3D (new Rect (55, 420 + dlgOffset + vkOffset, 110, 30), _("notConnected"), shadowColor, smallStyle);
		}
		// vk
		
		YourBonusCodeLabel = GUILabel (new Rect (40, 285 + dlgOffset, 250, 30), _("yourBonusCode"));
		// Created with whatever bonusCode holds now, possibly null. The UpdateBonusCode call below
		// fills the text and sets visibility.
		BonusCodeLabel = GUILabel (new Rect (265, 283 + dlgOffset, 160, 30), bonusCode);
		BonusCodeButton = GUIButton (new Rect (275, 285 + dlgOffset, 160, 30), btnGold1, OnGetCode);
		(BonusCodeButton as UIZoomButton).animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		BonusCodeButtonText = GUILabel (new Rect (275, 285 + dlgOffset, 160, 30), _("getBonusCode"), centeredButtonStyle);

		// Called after the label and button exist, so the hasBonusCode setter can hide or show
		// them right away.
		UpdateBonusCode();
			
			
	}
	
	/// <summary>
	/// Ignored while an overlay is running. After the internet check, the timestamp is set before
	/// posting so DrawGUI starts the overlay. The "my ID" text is appended only when a bonus code
	/// exists.
	/// </summary>
	private void OnPostFB_BonusCode()
	{
		if (postBonusCodeClickedTime != 0)
		{
			return;
		}

		Core.internetConnection();
		
		if (!Core.isInternetConnection)
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			return;
		}
		
		postBonusCodeClickedTime = Core.getTime();
		
		MainSocialController.LoginFacebookWithMessage(_Social("fbNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("fbNowIPlayingMyId"), bonusCode)),
		                                              _Social("gameName"),
		                                              _Social("fbLink"),
		                                              _Social("fbGameDescription"),
		                                              _Social("fbIconLink"),
		                                              _Social("fbNowIPlayingCaption"));
	}

	/// <summary>
	/// Same guard and overlay as the Facebook post, but the message goes through ShareTwitter.
	/// </summary>
	private void OnPostTW_BonusCode()
	{
		if (postBonusCodeClickedTime != 0)
		{
			return;
		}
		
		Core.internetConnection();
		
		if (!Core.isInternetConnection)
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			return;
		}
		
		postBonusCodeClickedTime = Core.getTime();

		MainSocialController.ShareTwitter(_Social("twNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("twNowIPlayingMyId"), bonusCode)), 6);
	}

	/// <summary>
	/// Same guard and overlay, posting through ShareVkontakte with the Facebook link, description,
	/// icon and caption texts.
	/// </summary>
	private void OnPostVK_BonusCode()
	{
		if (postBonusCodeClickedTime != 0)
		{
			return;
		}

		Core.internetConnection();
		
		if (!Core.isInternetConnection)
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
			return;
		}
		
		postBonusCodeClickedTime = Core.getTime();
		
		ShareVkontakte(_Social("vkNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("vkNowIPlayingMyId"), bonusCode)),
		               _Social("gameName"),
		               _Social("fbLink"),
		               _Social("fbGameDescription"),
		               _Social("fbIconLink"),
		               _Social("fbNowIPlayingCaption"),
		               6);
	}
	
	
	/// <summary>
	/// Refuses with a dialog when the name is invalid. Otherwise it writes the name and the avatar
	/// as a string into the user record, saves local state, and shows the connecting dialog. No
	/// upload is started here.
	/// </summary>
	private void OnGetCode()
	{
		SoundManagerController.PlaySound(SoundType.onPress);

		if (!Core.isValidUserName(stringToEdit))
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noBonusCodeMsg"), "deta4ca03", Initializer.Localize("noBonusCodeTitle"));
			return;
		}else
		{
		// save name for upload in bonusCode
		Hashtable userObj  = ((Hashtable)(Core.userInfo[(object)"user"]));
			userObj["name"] = stringToEdit;
			userObj["avatar"] = avatarType.ToString();
		DataServerCSHelper.SaveState(UserDataType.userDataPeace);

		DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("internetConectingMsg"), "deta4ca03", Initializer.Localize("noBonusCodeTitle"), true);
		}

	}
	
	/// <summary>
	/// Ignored while an overlay runs. Otherwise it saves before deactivating, so the record is
	/// updated first.
	/// </summary>
	public override void OnOkBtnClicked()
	{
		if (postBonusCodeClickedTime != 0)
		{
			return;
		}
		
		SoundManagerController.PlaySound(SoundType.onPress);
		SaveProfileInfo();
		Deactivate();
	}
	
	/// <summary>
	/// Ignored while an overlay runs. Cancelling saves only when
	/// MainSocialController.saveProfileInfoAnyway is set.
	/// </summary>
	public override void OnNoBtnClicked()
	{
		if (postBonusCodeClickedTime != 0)
		{
			return;
		}

		if (MainSocialController.saveProfileInfoAnyway)
		{
			SaveProfileInfo();
		}
		
		base.OnNoBtnClicked();
	}

	/// <summary>
	/// Lowers saveProfileInfoAnyway first, so a forced save happens once per raise. With a valid
	/// name, the whole user info is JSON-encoded and uploaded through a coroutine on
	/// MenuPanel.Instance, local state is saved, and the in-game name is refreshed.
	/// </summary>
	private void SaveProfileInfo()
	{
		MainSocialController.saveProfileInfoAnyway = false;

		Hashtable user  = ((Hashtable)(Core.userInfo[(object)"user"]));
		
		bool isValid = Core.isValidUserName(stringToEdit);
		
		// An invalid name is neither uploaded nor renamed in game. The avatar is still written to
		// the record, before the upload is encoded, and the receiver is told whether the name
		// was valid.
		user["avatar"] = avatarType.ToString();
		
		if (isValid)
		{
			user["name"] = stringToEdit;
			var userData = JSON.JsonEncode(Core.getUserInfo());
			
			MenuPanel.Instance.StartCoroutine(DataServerCS.setFullUserInfo(userData, false));

			DataServerCSHelper.SaveState(UserDataType.userDataPeace);
		}
		
		if (isValid)
		{
			Core.refreshPlayerNameInGame(user["name"].ToString());
		}
		
		
		TaskSignalReceiver.OnProfileSaved(isValid, avatarType);
	}
	
	/// <summary>
	/// Places the custom arrow at fixed dialog points: (210, 125) for the name and (210, 360) for
	/// the avatar. DrawGUI uses the avatar variant.
	/// </summary>
	public static void SetArrowOnName(string text_1, string text_2)
	{
		SetCustomArrowParameters(new Vector2(210, 125), text_1, text_2, 180);
	}
	
	public static void SetArrowOnAvatar(string text_1, string text_2)
	{
		SetCustomArrowParameters(new Vector2(210, 360), text_1, text_2, 180);
	}

	/// <summary>
	/// Resets the zoom target of the hovered avatar button to normal scale.
	/// </summary>
	protected void BtnOnMouseEnter(UIButton button)
	{
		((UIZoomButton)button).animationTargetScale = Vector3.one;
	}
};
