/*
 * Asks the player to rate the game: a portrait, an offer text, and two buttons that both close the
 * dialog. The accept button opens the store page and advances the "rateTheGame" task. Every size
 * and offset is based on the portrait scaled to 0.9. If the portrait fails to load, those values
 * stay at zero and nothing is drawn inside the frame.
 */
using UnityEngine;

public class RateGameDialog : Dialog {
	int dlgWidth 		= 584;
	int dlgHeight 		= 294;
	
	string OfferText;
	Texture Girl;
	
	Vector2 GirlCoord;
	Rect GirlRect;
	
	bool isLoaded;
	
	int offsetX;
	int offsetY;

	Rect btnRectAccept;
	Rect btnRectDecline;
	
	void Awake(){
		LoadTextures();
		typeDialog 		= 35;
		// When the texture fails to load, isLoaded stays false and DialogInit draws nothing. The
		// lines after BasicStart that read Girl are skipped as well.
		if(LoadResources()){
			InitBaseParams();
			isLoaded = true;
			// For a 200×300 portrait, width = 584 + 180 = 764 and height = 294 + 90 = 384.
			width 			= dlgWidth + (int)(Girl.width * 0.9f);
			height 			= dlgHeight + (int)(Girl.height * 0.9f / 3) ;
		}
		
		base.BasicStart();

		if(isLoaded){
			// With the same 200×300 portrait, posFonY = 81, offsetY = 270 / 6 = 45 and offsetX =
			// 180 / 3 = 60.
			posFonY 		= Girl.height * 0.9f / 3 - 9f;
			offsetY 		= (int)(Girl.height * 0.9f) / 6; 
			offsetX 		= (int)(Girl.width * 0.9f) / 3;
			InitLayout();
		}
	}
	
	bool LoadResources(){
		Girl 			= Core.loadTexture("GUI/girl/deta4ca00");
		if(Girl == null) return false;
		return true;
	}
	
	void InitLayout(){
		// Both buttons take btnGold1's size, and both sit at y = 294 * 0.9 = 264.6. The accept
		// button is at x = 438 and the decline button at x = 262.8.
		btnRectAccept = new Rect(dlgWidth * 0.75f, dlgHeight * 0.9f,btnGold1.width, btnGold1.height);
		btnRectDecline = new Rect(dlgWidth * 0.45f, dlgHeight * 0.9f, btnGold1.width, btnGold1.height);

		GirlCoord 		= new Vector2();
		GirlCoord.x 	= offsetX;
		GirlCoord.y 	= offsetY + 25;
		GirlRect 		= new Rect(GirlCoord.x, GirlCoord.y, Girl.width * 0.9f, Girl.height * 0.9f);
	}
	
	void InitBaseParams(){
		title 			= "rateGameTitle";
		string market = _("marketName");
		market = _("androidMarket");
		// The store name is placed between the two localized halves of the offer text.
		OfferText 		= _("enjoingTheGamePart1") + market + _("enjoingTheGamePart2");
	}
	
	public override void DialogPreInit(int wnd){
		// offsetY is 0 when the portrait did not load, so the frame then sits at y = 2.
		Rect realRect = new Rect((1024 - dlgWidth) / 2 - left, offsetY + 2, dlgWidth - 2, dlgHeight + 8);
		DrawWindowCenter(realRect);
		DrawWindowBorder(realRect);
	}

	public override void DialogInit(int wnd) {
		if(isLoaded){
			GUIStyle btnGoldStyle = new GUIStyle();
			btnGoldStyle.normal.background = (Texture2D)btnGold1;
			btnGoldStyle.hover.background = (Texture2D)btnGold2;
			btnGoldStyle.alignment = TextAnchor.MiddleCenter;
			GUIStyle btnSilverStyle = new GUIStyle();
			btnSilverStyle.normal.background = (Texture2D)btnSilver1;
			btnSilverStyle.hover.background = (Texture2D)btnSilver2;
			btnSilverStyle.alignment = TextAnchor.MiddleCenter;	
			GUI.DrawTexture(GirlRect, Girl);

			GUI.Label(new Rect(offsetX + dlgWidth/3, dlgHeight * 0.2f , dlgWidth * 0.7f, dlgHeight * 0.7f), OfferText);
			// The accept button is drawn with the silver style and the decline button with the
			// gold one. Either button runs its handler and then closes the dialog.
			if(GUI.Button(btnRectAccept, new GUIContent(_("rateIt"), "AcceptBtn"), btnSilverStyle)){
				OnAcceptButtonClicked();
				Deactivate();
			}
			if(GUI.Button(btnRectDecline, new GUIContent(_("noThanks"), "DeclineBtn"), btnGoldStyle)){
				OnDeclineButtonClicked();
				Deactivate();
			}	
		}
	}

	void OnAcceptButtonClicked(){
		MainSocialController.RedirectToAndroidMarket();
		// The task is advanced by 1 only when it exists. The null check guards the lookup as well.
		if(TaskController.CheckTaskName("rateTheGame")){
			Task task = TaskController.GetTask("rateTheGame");
			if(task != null){
				task.ValueIncreased(1);
			}
		}
	}

	void OnDeclineButtonClicked(){
	}
}
