/*
 * Shows a list of bank payment items as gold amounts priced in the ElriNix currency, can add a
 * starter-kit offer panel, and hands each purchase to startUp.Instance. Start loads textures,
 * works out the window size (the offer panel adds height), then calls BasicStart and Construct.
 * DialogPreInit draws the frame, and DialogInit lays out labels, textures and buttons at fixed
 * pixel positions shifted by addW. Activate refreshes the bank discount, which decides whether
 * each amount is drawn plain or as a struck-out base value next to the current one. Hover and OK
 * handlers do nothing extra while a scene object named DialogGetBonusCode(Clone) exists.
 */
using System;
using UnityEngine;

public class UIElriNixGoldMoneyDialog: UIDialog 
{
	/// <summary>
	/// addW is static, so it already holds 220 when this instance initializer runs, giving a width
	/// of 745 + 220 = 965.
	/// </summary>
	int dlgWidth = 745 + addW;
	/// <summary>
	/// Start adds 220 when the starter-kit panel is shown, making it 735.
	/// </summary>
	int dlgHeight = 515;
	public Rect MoneyInfo2Rect;
	public GUISkin smallFontSkin;
	
	private UITexture strikeout;
	/// <summary>
	/// Public, so it can be set from outside; Start also sets it when DataServerCS allows buying
	/// the starter kit.
	/// </summary>
	public bool enableSpecialOffer;
	/// <summary>
	/// Decides which layout DialogInit draws; it is true only when enableSpecialOffer holds and the
	/// map ID is 0.
	/// </summary>
	bool specialOffer;
	UITexture GirlDone;
	/// <summary>
	/// Extra horizontal space added to the dialog width and to the x positions of the list and
	/// offer widgets.
	/// </summary>
	static int addW = 220;
	UITexture dollagBag;
	UITexture googleWallet;
	UITexture elrinixCoins;
	/// <summary>
	/// Set in Activate when the discount equals 200, and passed along with every money purchase.
	/// </summary>
	bool isTripleDiscount ;
	/// <summary>
	/// Loads the four textures that DialogInit draws; Start calls it before BasicStart.
	/// </summary>
	public void LoadResources()
	{
		GirlDone = UILoadTexture("GUI/girl/deta4ca00");
		googleWallet = UILoadTexture("GUI/icons/icon_googlewallet");
		elrinixCoins = UILoadTexture("GUI/icons/icoin_black");
		dollagBag = UILoadTexture("GUI/icons/SpecialCargo");
	}
	
	// Use this for initialization
	void Start () {
		LoadTextures();
		LoadResources();
		isNO = false;
		typeDialog = 12;
		
		if(DataServerCS.CanBuyStarterKit())
		{
			enableSpecialOffer = true;
		}
		
		// Both conditions are needed for the offer panel; otherwise the dialog keeps its base
		// height of 515.
		if(enableSpecialOffer  && FogOfWar.getMapID() == 0)
		{
			dlgHeight += 220;
			specialOffer = true;
		}
		
		
		// Copies the final size into the base fields before BasicStart runs.
		width = dlgWidth;
		height = dlgHeight;
		
		BasicStart();
		
		MoneyInfo2Rect.x = width*0.61f;
		// Only y is read below: list row i sits at 50 + 20 + 60 * i, so row 2 is at 190.
		MoneyInfo2Rect.y = 50;
		
		strikeout = UILoadTexture("GUI/panels/strikeout");
		
		title = _("moneyTitle");
		
		Construct();
	}
	
	public override void DialogPreInit (int wnd)
	{
		// Centres the frame on a 1024-wide layout. With dlgWidth 965, (1024 - 965) / 2 uses
		// integer division and gives 29, and then left is subtracted.
		TopDialogRealrect = new Rect((1024-dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
		
		DrawWindowCenter(UIDialog.backWnd, new Rect(45,55,dlgWidth-55,dlgHeight-133), 8,8,8,8, new Rect(8,8,16,16),false);
		DrawWindowBorder(UIDialog.backWnd, new Rect(45,55,dlgWidth-55,dlgHeight-133), 8,8,8,8);
	}
	
	/// <summary>
	/// Guesses the text width as 9 pixels per character and the height as 20. It then draws the
	/// strikeout texture as a bar 2 pixels tall (20 * 0.1), centred vertically on rc and 1 pixel
	/// wider on each side. For "1500" the bar is 38 wide. Only MiddleLeft and MiddleRight are
	/// handled; any other alignment throws.
	/// </summary>
	void DrawStrikedOutText(Rect rc, string text, UITextStyle tStyle)
	{
		Vector2 textSize = new Vector2(text.Length* 9,20);
		switch(tStyle.alignment)
		{
			case TextAnchor.MiddleLeft:
				GUILabel(rc,text,tStyle);
				GUIDrawTexture(new Rect(rc.xMin-textSize.y*0.05f, rc.yMin + rc.height *0.5f - textSize.y*0.05f, textSize.x + textSize.y*0.1f, textSize.y*0.1f), strikeout);
			break;
			case TextAnchor.MiddleRight:
				GUILabel(rc,text,tStyle);
				GUIDrawTexture(new Rect(rc.xMax-textSize.x-textSize.y*0.05f, rc.yMin + rc.height *0.5f - textSize.y*0.05f, textSize.x + textSize.y*0.1f, textSize.y*0.1f), strikeout);
			break;
			default: throw new System.Exception("Fuck");
		}
	}

	
	public override void DialogInit(int wnd)
	{
		UITextStyle sty = new UITextStyle(UIDialog.smallStyle);
		sty.alignment = TextAnchor.MiddleLeft;
		
		sty.color = labelColor;
		
		UITextStyle tStyle = new UITextStyle(UIDialog.titleStyle);
		tStyle.alignment = TextAnchor.MiddleCenter;
		
		UITextStyle tStyle1 = new UITextStyle(UIDialog.titleStyle);
		tStyle1.alignment = TextAnchor.MiddleRight;
		tStyle1.color = DialogBase.shadowColor;
		
		Rect rc = new Rect(45,MoneyInfo2Rect.y + 15,342, 100);
		GUILabel (rc, _("gj_earnFree"),tStyle);
		
		GUIDrawTexture (new Rect(285,180,dollagBag.width*1.5f,dollagBag.height*1.5f),dollagBag);
		
		int dy = 60;
		for (int i = 0; i < Bank.GetNumberOfPaymentItems(); ++i)
		{
			// Copies i so that each button's delegate keeps its own index. A C# for-loop variable
			// is shared across iterations, so capturing it directly would give every button the
			// index it has after the loop ends.
			int iButton2 = i;
			float scale = 2;
			rc = new Rect (375, MoneyInfo2Rect.y + 20 + dy*i, btnGold1.width*scale+addW+20, btnGold1.height);
			UIZoomButton but = (UIZoomButton)GUIButton (rc, btnGold1, delegate()
			{	
				BuyButtonOnClick(iButton2,true);    
			}, BuyButtonOnEnter);
			but.animationTargetScale = new Vector3(1.1f,1.1f,1.1f);
		}
		
		int d = 200;
		int ds = 5;
		
		int x4 = 450;
		int x5 = 575;
		
		int x6 = 630;
		
		Rect r = new Rect();
		
		// The second pass draws the amounts, coin icons and prices over the buttons placed by the
		// first loop.
		for (int i = 0;i<Bank.GetNumberOfPaymentItems();++i)
		{
			sty.alignment = TextAnchor.MiddleRight;
			r = new Rect(x4-d, MoneyInfo2Rect.y +20+ dy*i,d,btnGold1.height);
			// With a discount, the base value (second argument false) is struck out 0.1 of the row
			// height below the row's line, and the current value is drawn 0.1 of the row height
			// above it, so the two stack.
			if(Bank.GetPaymentDiscount () == 0)
			{
				// Amounts are scaled by Core.deflatio, and the int cast truncates toward zero.
				GUILabel(r, ((int)(Bank.GetPaymentGoldBase(i)*Core.deflatio)).ToString(),sty);
			}
			else
			{
				r.y += r.height *0.1f;
				DrawStrikedOutText(r, ((int)(Bank.GetPaymentGoldBase(i,false)*Core.deflatio)).ToString(),sty);
				r.y -= r.height *0.2f;
				GUILabel(r, ((int)(Bank.GetPaymentGoldBase(i)*Core.deflatio)).ToString(),sty);
			}
			
			
			GUIDrawTexture (new Rect(x4+ds,MoneyInfo2Rect.y+25 + dy*i,coinsGold.width,coinsGold.height),coinsGold);
			// The bonus column appears only for items whose bonus is positive.
			if(Bank.GetPaymentGoldBonus(i)>0)
			{
				r = new Rect(x5-d, MoneyInfo2Rect.y +20+ dy*i,d,btnGold1.height);
								if(Bank.GetPaymentDiscount () == 0)
				{
					GUILabel(r, "+ "+((int)(Bank.GetPaymentGoldBonus(i)*Core.deflatio)).ToString(),sty);
				}
				else
				{
					r.y += r.height *0.1f;
					DrawStrikedOutText(r, "+ "+((int)(Bank.GetPaymentGoldBonus(i,false)*Core.deflatio)).ToString(),sty);
					r.y -= r.height *0.2f;
					GUILabel(r, "+ "+((int)(Bank.GetPaymentGoldBonus(i)*Core.deflatio)).ToString(),sty);
				}
				GUIDrawTexture (new Rect(x5+ds,MoneyInfo2Rect.y+25 + dy*i,coinsGold.width,coinsGold.height),coinsGold);
			}
			
			// Placed at x5 + ds + 65 + 80 = 725, ahead of the price label at x6.
			GUIDrawTexture (new Rect(x5+ds+65+80,MoneyInfo2Rect.y+25 + dy*i - 2,elrinixCoins.width*0.8f,elrinixCoins.height*0.8f),elrinixCoins);
			
			sty.alignment = TextAnchor.MiddleLeft;
			GUILabel(new Rect(x6,MoneyInfo2Rect.y +20 + dy*i,90,btnGold1.height), Bank.GetElriNixPaymentPrice(i).ToString(),tStyle1);
			
			GUILabel(new Rect(x6+110,MoneyInfo2Rect.y +20 + dy*i,180,btnGold1.height), _("gj_free") ,tStyle1);
		}
		
		// The offer layout moves the list's bottom button down by 220 pixels (670 instead of 450),
		// matching the extra dialog height.
		if(specialOffer)
		{
			DrawWindowCenter(UIDialog.backWnd, new Rect(170 + addW, 430,550,215), 8,8,8,8, new Rect(8,8,16,16),false);
			DrawWindowBorder(UIDialog.backWnd, new Rect(170 + addW, 430,550,215), 8,8,8,8);
			GUIDrawTexture(new Rect(- 10 ,178,369f,556.2f),GirlDone);
			GUILabel(new Rect(290 + addW-10,440, 350,30),_("StarterKit"),tStyle);
			float scale = 2;
			Rect r2 = new Rect (345 + addW  -10-150, 467, btnGold1.width*scale+190, btnGold1.height);
				UIZoomButton butt = (UIZoomButton)GUIButton (r2, btnGold1, delegate()
				{	
					SpecialOfferButtonClick();   
				}, BuyButtonOnEnter);
				
				UITextStyle titleStyle = new UITextStyle(UIDialog.titleStyle);
				titleStyle.color = DialogBase.shadowColor;
				titleStyle.alignment = TextAnchor.MiddleLeft;
				GUILabel(new Rect(360 + addW-10-120, 467,490,50),DialogBase._("buyStraterKit")+"   "+ Bank.GetElriNixStarterKitPrice(),titleStyle);
				GUILabel(new Rect(360 + addW-10 + 220 -50,467,490,50),DialogBase._("gj_free"),titleStyle);
				GUIDrawTexture (new Rect(400  + addW - 10 + 80, 469, elrinixCoins.width*0.8f, elrinixCoins.height*0.8f),elrinixCoins);
				
				// These textures are loaded inside DialogInit itself, not in LoadResources.
				UITexture emptyPanel =  UILoadTexture("emptyPanel");
				
				GUIDrawTexture(new Rect(210 + addW-10  ,525, emptyPanel.width/2,emptyPanel.height/2), emptyPanel);
				GUIDrawTexture(new Rect(240 + addW-10 ,545,coinsSilver.width ,coinsSilver.height),coinsSilver);
				
				// The silver and gold amounts come from Core constants; the other three tiles show
				// fixed or localized labels.
				Label3D(new Rect(208 + addW ,580, emptyPanel.width/2,50),Core.getConstant ("SpecialOfferSilver").ToString(),DialogBase.shadowColor);
				
				GUIDrawTexture(new Rect(310 + addW-10  ,525, emptyPanel.width/2,emptyPanel.height/2), emptyPanel);
				GUIDrawTexture(new Rect(340 + addW-10 ,545,coinsGold.width ,coinsGold.height),coinsGold);
				
				Label3D(new Rect(308 + addW-10 ,580, emptyPanel.width/2,50),Core.getConstant ("SpecialOfferGold").ToString(),DialogBase.shadowColor);
				
				GUIDrawTexture(new Rect(410 + addW-10 ,525, emptyPanel.width/2,emptyPanel.height/2), emptyPanel);
					UITexture flag1 = UILoadTexture("GUI/trains/parr4");
					GUIDrawTexture(new Rect(410 + addW-10 ,530, flag1.width/1.9f,flag1.height/1.9f),flag1);
					Label3D(new Rect(410 + addW-10 ,580, emptyPanel.width/2,50),"x5",DialogBase.shadowColor);
				
				GUIDrawTexture(new Rect(510 + addW-10 ,525, emptyPanel.width/2,emptyPanel.height/2), emptyPanel);
					UITexture type2 = UILoadTexture("GUI/unlock_rails_dialog/railtype2");
					GUIDrawTexture(new Rect(515 + addW-10 ,540, type2.width,type2.height),type2);
				
					Label3D(new Rect(510 + addW-10 ,580, emptyPanel.width/2,50),DialogBase._("unlock"),DialogBase.shadowColor);
				
				GUIDrawTexture(new Rect(610 + addW-10 ,525, emptyPanel.width/2,emptyPanel.height/2), emptyPanel);
					UITexture t_hall = UILoadTexture("GUI/task/townhall_upgrade");
					
					GUIDrawTexture(new Rect(625 + addW-10 ,530, t_hall.width/1.1f,t_hall.height/1.1f), t_hall);
					Label3D(new Rect(610 + addW-10 ,581, emptyPanel.width/2,50),DialogBase._("Upgrade"),DialogBase.shadowColor);
				
				// Opens the gold money dialog through DialogController, then deactivates this one.
				UIZoomButton but1 = (UIZoomButton)GUIButton (new Rect(200, 670, 500 +addW, btnGold1.height), btnGold1, delegate()
				{	
					DialogController.ShowGoldMoneyDialog();
					Deactivate();
				}, BuyButtonOnEnter);
				but1.animationTargetScale = new Vector3(1.1f,1.1f,1.1f);
				
				UITextStyle textStyle_GoogleWallet = new UITextStyle(UIDialog.titleStyle);
				textStyle_GoogleWallet.color = DialogBase.shadowColor;
				textStyle_GoogleWallet.alignment = TextAnchor.MiddleCenter;
				GUILabel(new Rect(200, 660, 500 +addW, btnGold1.height*1.25f),DialogBase._("gj_googleWallet"),textStyle_GoogleWallet);
				
				GUIDrawTexture(new Rect (215, 670, googleWallet.width, googleWallet.height), googleWallet, -1);
		}
		else
		{
			// The layout without the offer draws the picture smaller and higher, at the position
			// left free by the missing offer panel.
			GUIDrawTexture(new Rect(20,143,246.00002f,370.80002f),GirlDone);
			UIZoomButton but1 = (UIZoomButton)GUIButton (new Rect(200, 450, 500 +addW, btnGold1.height), btnGold1, delegate()
			{	
				DialogController.ShowGoldMoneyDialog();
				Deactivate();
			}, BuyButtonOnEnter);
			but1.animationTargetScale = new Vector3(1.1f,1.1f,1.1f);
			
			UITextStyle textStyle_GoogleWallet = new UITextStyle(UIDialog.titleStyle);
			textStyle_GoogleWallet.color = DialogBase.shadowColor;
			textStyle_GoogleWallet.alignment = TextAnchor.MiddleCenter;
			GUILabel(new Rect(200, 440, 500 +addW, btnGold1.height*1.25f),DialogBase._("gj_googleWallet"),textStyle_GoogleWallet);
			
			GUIDrawTexture(new Rect (215, 450, googleWallet.width, googleWallet.height), googleWallet, -1);
		}
	}
	
	void SpecialOfferButtonClick()
	{
		startUp.Instance.showElriNixPageWith_StarterKit();
	}
	
	/// <summary>
	/// Suppresses the hover zoom while the bonus-code dialog object exists; otherwise the button
	/// zooms to 1.1.
	/// </summary>
	void BuyButtonOnEnter(UIButton button)
	{
		if(GameObject.Find("DialogGetBonusCode(Clone)") != null) 
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = new Vector3(1.1f,1.1f,1.1f);
	}
	
	/// <summary>
	/// Same guard as BuyButtonOnEnter, but the normal zoom comes from buttonZoom.
	/// </summary>
	protected override void OkBtnOnMouseEnter(UIButton button) 
	{
		if(GameObject.Find("DialogGetBonusCode(Clone)") != null) 
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		
		((UIZoomButton)button).animationTargetScale = buttonZoom;
	}
	
	/// <summary>
	/// The list buttons always pass isGold as true; the item index selects the payment item on the
	/// ElriNix page.
	/// </summary>
	void BuyButtonOnClick(int selGridInt, bool isGold)
	{
		startUp.Instance.showElriNixPageWith_Money(selGridInt,isGold,isTripleDiscount);
	}
	
	public override void OnOkBtnClicked ()
	{
		  // OK is ignored while the bonus-code dialog exists, so base.OnOkBtnClicked does not run.
		  if(GameObject.Find("DialogGetBonusCode(Clone)") != null) return;
			
		base.OnOkBtnClicked ();
		
	}
	
	/// <summary>
	/// Refreshes the discount before reading it, so isTripleDiscount reflects the bank's current
	/// value. It sets isActive and raises onActivated directly instead of calling base.Activate.
	/// </summary>
	public override void Activate()
	{
		Bank.UpdatePaymentDiscount();
		if(Bank.GetPaymentDiscount() == 200)
		{
			isTripleDiscount = true;
		}
		isActive = true;
		
		onActivated();
	}
	
	/// <summary>
	/// Only raises onDeactivated; base.Deactivate is not called.
	/// </summary>
	public override void Deactivate()
	{
		onDeactivated();
	}
}
