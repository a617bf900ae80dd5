/*
 * Edits the player's profile: a name field limited to 12 characters, a boy or girl avatar,
 * Facebook and Twitter connect rows, and a bonus code section. Awake reads the current name and
 * avatar from Core.userInfo["user"] into local fields. Update may fill those fields from Facebook
 * data once, after MainSocialController raises its flag. Nothing is written back to the user table
 * until OK is pressed or the Get Code button is used. The No button writes only when
 * saveProfileInfoAnyway is set.
 */
using UnityEngine;
using System.Collections;

public class ProfileDialog : Dialog
{
	int dlgWidth = 454;
	int dlgHeight = 500;
	
	string stringToEdit = " ";
	/// <summary>
	/// Cached display form of the code. Null means it has not been derived yet or the user id was
	/// not valid.
	/// </summary>
	string bonusCode = null;
	Texture girlAva, boyAva;
	Texture girlAvaOn, boyAvaOn;
	/// <summary>
	/// 1 selects the boy avatar and 2 the girl. Update treats 0 as "no choice yet", and in that
	/// case neither button is drawn highlighted.
	/// </summary>
	int avatarType; 
	float scale1, scale2;
	/// <summary>
	/// When set, the whole bonus code section is left out of DialogInit.
	/// </summary>
	bool itsFirstTimeUse;
	
	Rect btnGetCodeRect;

	public GUISkin skinSmallFont;

	public void setFirstTimeUse(bool _itsFirstTimeUse)
	{
		itsFirstTimeUse = _itsFirstTimeUse;
	}

	void UpdateBonusCode()
	{
		// Once a code has been derived it is kept, so the user table is read only until that
		// succeeds.
		if (!string.IsNullOrEmpty(bonusCode))
		{
			return;
		}

		bonusCode = (string)((Hashtable)Core.userInfo["user"])["userid"];

		if(!Core.isValidBonusCode(bonusCode))
		{
			// Setting this back to null makes DialogInit call here again on every pass and keep
			// the Get Code button in place of the code.
			bonusCode = null;
		}
		else
		{
			// The first character of the user id is dropped before it is formatted for display.
			bonusCode = Functions.ToReadableBonusCode(bonusCode.Substring(1));
		}
	}

	void Awake(){
		LoadTextures();
		
		boyAva = Core.loadTexture("GUI/buttons/friends/boy");
		girlAva = Core.loadTexture("GUI/buttons/friends/girl");
		boyAvaOn = Core.loadTexture("GUI/buttons/friends/boy_on");
		girlAvaOn = Core.loadTexture("GUI/buttons/friends/girl_on");
		typeDialog = 10;
		height = dlgHeight;
		width = dlgWidth;
		// BasicStart comes after width and height are set.
		base.BasicStart();

		stringToEdit = Core.getUserName();
		System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
		avatarType = System.Convert.ToInt32(user["avatar"]);
		title = _("profileTitle");
		btnGetCodeRect = new Rect(125, 470, 160, 30);

		// The button is registered under "GetCode", the same prefix used by GetCodeOnMouseEnter
		// and GetCodeOnMouseOut below.
		AddButton("GetCode", btnGetCodeRect);
	}

	void Update()
	{
		if(MainSocialController.canUpdateProfileDialog)
		{
			// The flag is cleared first, so each signal is applied once.
			MainSocialController.canUpdateProfileDialog = false;
			
			// The Facebook name replaces only the localized "no name" placeholder, and only if it
			// passes the same name check used when saving.
			if(stringToEdit == Initializer.Localize("noPlayerName") && !string.IsNullOrEmpty(MainSocialController.currentUserFBName))
			{
				if(Core.isValidUserName(MainSocialController.currentUserFBName))
				{
					stringToEdit = MainSocialController.currentUserFBName;	
				}
			}
			
			// A gender other than "male" or "female" leaves the avatar unset.
			if(avatarType == 0 && !string.IsNullOrEmpty(MainSocialController.currentUserFBGender))
			{
				if(MainSocialController.currentUserFBGender == "male")
				{
					avatarType = 1;
				}
				else if(MainSocialController.currentUserFBGender == "female")
				{
					avatarType = 2;
				}
			}
		}
	}

	void GetCodeOnMouseEnter()
	{
		// btnGetCodeRect is changed in place, and DialogInit draws the code label and button from
		// this same rect.
		TransformBtnRect(ref btnGetCodeRect, true);
	}

	void GetCodeOnMouseOut()
	{
		TransformBtnRect(ref btnGetCodeRect, false);
	}

	void Start()
	{
		MainSocialController.CheckFacebookSession();
	}

	public override void DialogPreInit(int wnd)
	{
		// (1024 - 454) / 2 = 285, less left. The frame is 8 pixels taller than dlgHeight.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	void SetLabelStyle()
	{
		// This is the shared skin label style, not a copy, so the alignment and colour stay on
		// every later label that uses the skin.
		GUIStyle labelStyle = GUI.skin.label;
		labelStyle.alignment = TextAnchor.MiddleCenter;
		labelStyle.normal.textColor = highlightColor;
	}
	
	public override void DialogInit(int wnd) 
	{	
		SetLabelStyle();
		GUI.Label (new Rect(80, 50, 350, 30), _("enterName"));
		GUI.skin.textField.normal.textColor = Color.white;
		stringToEdit = GUI.TextField(new Rect(120, 80, 250, 30), stringToEdit, 12);

		GUI.Label (new Rect(80, 120, 350, 30), _("choiceAvatar"));

		Texture tex1 = avatarType == 1 ? boyAvaOn : boyAva;
		Texture tex2 = avatarType == 2 ? girlAvaOn : girlAva;
		// Each avatar button is centred on its point by subtracting half its texture size: (184,
		// 215) for the boy and (314, 215) for the girl.
		if (GUI.Button (new Rect(184 - tex1.width / 2, 215 - tex1.height / 2, tex1.width, tex1.height), tex1)) {
			SoundManagerController.PlaySound(SoundType.onClick);
			avatarType = 1;
		}
		if (GUI.Button (new Rect(314 - tex2.width / 2, 215 - tex2.height / 2, tex2.width, tex2.height), tex2)) {
			SoundManagerController.PlaySound(SoundType.onClick);
			avatarType = 2;
		}
		DrawWindowCenter(backWnd, new Rect(60, 280, 370, 150), 8f,8f, 8f, 8f, new Rect(8f,8f,16f,16f), false);
		DrawWindowBorder(backWnd, new Rect(60, 280, 370, 150), 8f, 8f, 8f, 8f);

		GUIStyle style = new GUIStyle();
		style.font = skinSmallFont.font;
		style.normal.textColor = highlightColor;
		style.alignment = TextAnchor.UpperCenter;
		fbClicked = false;
		
		Vector2 start = new Vector2(120, 320);
		fbButtonRect = new Rect(start.x - FbBtn.width / 2, start.y - FbBtn.height / 2, FbBtn.width, FbBtn.height);
		// The icon is drawn at its own width. The click rect is then widened to 350 so that the
		// caption to its right can be clicked too.
		GUI.DrawTexture(fbButtonRect, IsLoggedOnFacebook() ? FbBtn : FbBtn_gray);

		fbButtonRect.width = 350;
		// The button call comes first in the condition, so the button is drawn every pass.
		// Connecting starts only when the user is not already logged in.
		if (GUI.Button(fbButtonRect, string.Empty) && !IsLoggedOnFacebook()) {
			ConnectFacebook(MainSocialController.GetBonusCodeForSharing());
			}
		GUI.Label (new Rect(150, 310, 300, 30), _("fbConnect"));
		if(IsLoggedOnFacebook()){
			Functions.Label3D(new Rect(65, 320, 110, 30), _("connected"), shadowColor, style);
		}
		else{
			Functions.Label3D(new Rect(65, 320, 110, 30), _("notConnected"), shadowColor, style);
		}
		
		twClicked = false;
		Vector2 start2 = new Vector2(120, 390);
		twButtonRect = new Rect(start2.x - TwBtn.width / 2, start2.y - TwBtn.height / 2, TwBtn.width, TwBtn.height);
		GUI.DrawTexture(twButtonRect, IsLoggedOnTwitter() ? TwBtn : TwBtn_gray);

		twButtonRect.width = 350;
		// The Twitter row uses the same pattern 70 pixels lower.
		if (GUI.Button(twButtonRect, string.Empty) && !IsLoggedOnTwitter()) {
			ConnectTwitter(MainSocialController.GetBonusCodeForSharing());
			}
		GUI.Label (new Rect(150, 380, 300, 30), _("twConnect"));
		if(IsLoggedOnTwitter()){
			Functions.Label3D(new Rect(65, 390, 110, 30), _("connected"), shadowColor, style);
		}
		else{
			Functions.Label3D(new Rect(65, 390, 110, 30), _("notConnected"), shadowColor, style);
		}

		if (!itsFirstTimeUse)
		{
			UpdateBonusCode();
			
			GUI.Label (new Rect(80, 440, 250, 30), _("yourBonusCode")); 
			
			if(bonusCode != null)
			{
				GUI.Label(btnGetCodeRect, bonusCode);
			}
			else
			{
				GUI.DrawTexture(btnGetCodeRect, btnGold1);
				if(GUI.Button(btnGetCodeRect, string.Empty))
				{
					OnGetCode();
				}
				// Switches the shared label colour for the button caption and then puts
				// highlightColor back for the labels after it.
				GUI.skin.label.normal.textColor = labelColor;
				GUI.Label(btnGetCodeRect, _("getBonusCode"));
				GUI.skin.label.normal.textColor = highlightColor;
			}
		}
	}

	void OnGetCode()
	{
		SoundManagerController.PlaySound(SoundType.onClick);

		// The bonus code needs a valid name. Without one, a message explains this and nothing is
		// stored.
		if(!Core.isValidUserName(stringToEdit))
		{
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noBonusCodeMsg"), "deta4ca03", Initializer.Localize("noBonusCodeTitle"), false, false, false, null);
		}
		else
		{
			Hashtable user = (Hashtable)Core.userInfo["user"];
			// The current name and avatar are stored in the user table before the state save.
			user["name"] = stringToEdit;
			user["avatar"] = avatarType.ToString();

			DataServerCS.DoSaveState();
			DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("internetConectingMsg"), "deta4ca03", Initializer.Localize("noBonusCodeTitle"), true, false, false, null);
		}
	}

	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		SaveProfileInfo();
		this.Deactivate();
	}

	public override void OnNoBtnClicked()
	{
		// Cancelling saves only when MainSocialController has asked for it.
		if(MainSocialController.saveProfileInfoAnyway)
		{
			SaveProfileInfo();
		}
		
		base.OnNoBtnClicked();
	}

	void SaveProfileInfo()
	{
		// An invalid name is not saved, but the avatar is always written to the user table, before
		// the save, so the new avatar goes with it.
		MainSocialController.saveProfileInfoAnyway = false;

		System.Collections.Hashtable user = (System.Collections.Hashtable)Core.userInfo["user"];
		user["avatar"] = avatarType.ToString();
		
		if(Core.isValidUserName(stringToEdit))
		{
			user["name"] = stringToEdit;
			
			// The JSON is built after the name is stored, so it already holds the new name and
			// avatar.
			string json = JSON.JsonEncode(Core.getUserInfo());
			// The upload runs as a coroutine hosted by MenuPanel.Instance. It is therefore tied to
			// that object rather than to this dialog, which OnOkBtnClicked deactivates right after
			// this call.
			MenuPanel.Instance.StartCoroutine( DataServerCS.setFullUserInfo(json) );
			DataServerCS.DoSaveState();
			Core.refreshUserInfoInGame();
		}
	}
}
