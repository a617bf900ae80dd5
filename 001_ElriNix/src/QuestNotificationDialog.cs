/*
 * Tells the player they lack the coins to finish something and offers a button that opens the
 * money dialog. Callers set the amount, the coin type and, optionally, the title and portrait
 * through the setters. All sizes are derived in Awake from the portrait loaded there. For a
 * 300×600 portrait, offsetX and offsetY are both 100, posFonY is 200, and the window is 800 by
 * 539.
 */
using UnityEngine;

public class QuestNotificationDialog : Dialog {
	int dlgWidth 		= 500;
	int dlgHeight 		= 339;
	
	Texture Girl;
	Vector2 GirlCoord;
	Rect GirlRect;
	
	string explanation  = string.Empty;
	int offsetX;
	int offsetY;
	
	string mainInfo;
	string mainInfo1;
	string getMoney;
	
	bool isGold;
	int amount;
	
	void Awake(){
		LoadTextures();
		typeDialog 		= 86;
		
		
		Girl 			= Core.loadTexture("GUI/girl/deta4ca03");

		// Integer division applies, so Girl.height / 3 drops any remainder.
		width 			= dlgWidth + Girl.width;
		height 			= dlgHeight + Girl.height / 3 ;

		isNO 			= false;

		posFonY 		= Girl.height / 3;
		offsetY 		= Girl.height / 6;
		offsetX 		= Girl.width / 3;

		mainInfo 		= Initializer.Localize("notEnoughCoinsToComeplte1");
		mainInfo1 		= Initializer.Localize("notEnoughCoinsToComeplte2");
		getMoney 		= Initializer.Localize("getMoney");

		base.BasicStart();
		InitLayout();
	}
	
	void InitLayout(){
		GirlCoord 		= new Vector2();
		GirlCoord.x 	= 25 + offsetX;
		GirlCoord.y 	= -2 + offsetY - 5;
		// GirlCoord.y is offsetY - 7, and adding 14 places the portrait at offsetY + 7.
		GirlRect 		= new Rect(GirlCoord.x, GirlCoord.y + 14, Girl.width, Girl.height);
	}
	
	public void setTitle(string _title)
	{
		title = _title;
	}

	public void setTexture(string textName)
	{
		// Only the texture changes. GirlRect keeps the size of the portrait loaded in Awake, so a
		// new texture is drawn into that rect.
		Girl	=	Core.loadTexture( "GUI/girl/" + textName);
	}

	void InitBaseParams(string s){
		title 			= "Info";
		mainInfo 		= s;
	}

	public void SetIsGold(bool _isGold)
	{
		isGold = _isGold;
	}

	public void SetAmount(int _amount)
	{
		amount = _amount;
	}

	public void SetExplanation(string _explanation)
	{	
		explanation = _explanation;
	}

	public override void DialogPreInit(int wnd){
		// The frame is 240 narrower than the window, and it is moved down by offsetY + 12.
		TopDialogRealrect = new Rect((1024 - dlgWidth ) / 2 - left, offsetY + 12, width - 240, dlgHeight + 8);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	/// <summary>
	/// Unlike PlayerInfoDialog, drawing is not limited to repaint, so the button below also
	/// receives clicks.
	/// </summary>
	public override void DialogInit(int wnd){

		DrawWindowCenter(backWnd, new Rect(200 + offsetX, 60 + offsetY, 345, 260.4f), 8f,8f, 8f, 8f, new Rect(8f,8f,16f,16f), false);
		DrawWindowBorder(backWnd, new Rect(200 + offsetX, 60 + offsetY, 345, 260.4f), 8f, 8f, 8f, 8f);

		GUI.DrawTexture(GirlRect, Girl);

		// Show Info
		GUI.Label(new Rect(offsetX + 220, offsetY - 20 , 300, 250), mainInfo);
		GUI.Label(new Rect(offsetX + 220, 60 + offsetY - 20 , 300, 250), mainInfo1);


		float addOn = 0;
		
		GUI.Label(new Rect(offsetX + 200, 60 + offsetY + 25 + addOn, 300, 250), amount.ToString());

		  
		// The icon follows the amount label: x + 190 for silver or x + 185 for gold, and y + 105.
		Rect r = new Rect(offsetX + 200, 60 + offsetY + 25 + addOn, 300, 250);
		if(!isGold) {
			Rect iconRect = new Rect(r.x + 185 + 5, r.y + 105, coinsSilver.width, coinsSilver.height);
			GUI.DrawTexture(iconRect, coinsSilver);
		} else {
			Rect iconRect = new Rect(r.x + 185, r.y + 105, coinsGold.width, coinsGold.height);
			GUI.DrawTexture(iconRect, coinsGold);
		} 

		Rect newBtnRect = new Rect(offsetX + 270, 165 + offsetY + 80, 200, 70);
		GUI.DrawTexture(newBtnRect, btnGold1);
		if(GUI.Button(newBtnRect, string.Empty)) OnGetMoney();
		// The caption uses labelColor on the shared skin, and the colour is then put back to
		// highlightColor.
		GUI.skin.label.normal.textColor = labelColor;
		GUI.Label(new Rect(newBtnRect.x, newBtnRect.y - 4, newBtnRect.width, newBtnRect.height), getMoney);
		GUI.skin.label.normal.textColor = highlightColor;
	}

	void OnGetMoney()
	{
		DialogController.ShowMoneyDialog();
	}
}
