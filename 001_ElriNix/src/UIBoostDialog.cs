/*
 * Shows the boost shop: three labelled panels for experience, money and combined boosts, plus six
 * boost tiles, each of which can be used if owned or bought through a purchase dialog. DialogInit
 * wraps each boost in a BoostGUI, draws its tile once, and stores the sprites and labels that
 * Update refreshes every frame through DrawBoostUpdate. Clicking a tile with a positive count
 * reports the use to the server, stores the boost in a BoostController.useBoosts slot chosen by
 * its experience and money flags, starts it, and stops its pair. A zero count, or the plus button,
 * leads to OnBoostBuy. Every tile rectangle comes from helper methods that offset the boost's
 * position, mostly scaled by sc.
 */
using UnityEngine; 
using System.Collections;

public class UIBoostDialog : UIDialog 
{
	private UITexture plusButton;
	private UITexture boostBorder;
	public GUISkin skinNewStile;
	
	private int dlgWidth = 660;
	private int dlgHeight = 570;
		
	private int resfonWidth = 115;
	private int resfonHeight = 115;
	
	private int resProgressWidth = 106;
	private int resProgressHeight = 85;
	
	/// <summary>
	/// Scale factor for most tile parts. At 0.8, the 115-pixel background draws 92 pixels wide.
	/// </summary>
	private float sc = 0.8f;
	
	/// <summary>
	/// A single list reused for every useBoost call. It is cleared before each use.
	/// </summary>
	private ArrayList _params = new ArrayList();
	
	/// <summary>
	/// Null until DialogInit fills it, which is why Update checks it first.
	/// </summary>
	private BoostGUI[] BoostGUIs;
	
	void Start () 
	{
		isOK = true;
		isNO = false;

		LoadTextures();
		
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 8;

		BasicStart();
		
		plusButton = UILoadTexture("GUI/buttons/plus");
		boostBorder = UILoadTexture("GUI/panels/formboost");
		
		// BoostController's start times and counts are refreshed before Construct builds the
		// layout.
		BoostController.UpdateStartTime();
		BoostController.UpdateCount();

		title = _("boostsTitle");

		Construct();
	}

	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10.0f, (float)dlgWidth - 2, (float)dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void Update()
	{
		base.Update();

		if (BoostGUIs != null)
		{
			for (int i = 0; i < BoostGUIs.Length; i++)
			{
				DrawBoostUpdate(BoostGUIs[i]);
			}
		}
	}
	
	/// <summary>
	/// Re-syncs the visuals that DialogInit stored with the boost's current state. The grey shadow
	/// shows only for a boost that is idle and has none left.
	/// </summary>
	private void DrawBoostUpdate(BoostGUI boostGUI)
	{	
		Boost CurBoost = boostGUI.bst;
		if(!CurBoost.isUsing && CurBoost.count == 0) 
		{
			boostGUI.shadowSprite.hidden = false;
		}
		else
		{
			boostGUI.shadowSprite.hidden = true;
		}
		boostGUI.countLabel3D = Label3D(boostGUI.countLabel3D, "x"+CurBoost.count.ToString());
		
		if(CurBoost.isUsing) 
		{
			boostGUI.progressSprite.hidden = false;

			// Gives the percentage of time remaining, clamped to 0–100. With useTime 30 and a
			// time-left value of 900, it is 90000/1800 = 50, so the bar height becomes
			// (85+3)*0.5*0.8 = 35.2.
			float countReduction = (float)(BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime)*100)/((float)CurBoost.useTime*60);
			if (countReduction < 0) countReduction = 0;
			if (countReduction > 100f) countReduction = 100f;
			
			boostGUI.progressSprite.resize((this.resProgressWidth + 2)*sc, (this.resProgressHeight + 3)*(countReduction/100.0f)*sc);
		}
		else
		{
			boostGUI.progressSprite.hidden = true;
		}
		
		if (CurBoost.isUsing)
		{
			boostGUI.timerLabel.hidden = false;
			boostGUI.timeLabel.hidden = true;
			
			string timeLeft = string.Empty;

			timeLeft = BoostController.getTimeLeft(CurBoost.useTime, CurBoost.startTime);

			// Once the time left goes negative, the boost is switched off here. This frame still
			// draws the timer text computed above.
			if(BoostController.getTimeLeftDouble(CurBoost.useTime, CurBoost.startTime) < 0)
			{
				CurBoost.DoNotUse();
			}
			
			GUILabel(boostGUI.timerLabel, timeLeft);
		}
		else
		{
			// An idle boost shows its fixed duration in minutes instead of a countdown.
			GUILabel(boostGUI.timeLabel, CurBoost.useTime + " " + _("minutePI")); 
			boostGUI.timeLabel.hidden = false;
			boostGUI.timerLabel.hidden = true;
		}
	}
	
	/// <summary>
	/// Builds one tile. The shadow, progress, count, timer and time elements are kept in boostGUI
	/// so that DrawBoostUpdate can change them later without redrawing.
	/// </summary>
	private void DrawBoost(BoostGUI boostGUI)
	{	
		Boost CurBoost = boostGUI.bst;
		
		UISprite rB = GUIDrawTexture(this.getFonPosition(CurBoost.position), resfon);
		rB.color = new Color(1.0196079f, 0.93333334f, 0.41568628f);
		
		UITexture tBoost = BoostController.getCurrrentBoostTexture(CurBoost);
		GUIDrawTexture(getItemPosition(CurBoost.position, tBoost), tBoost);
		
		// The factor is a fraction, so 0.25 is shown as "+25%".
		Label3D(getFactorPosition(CurBoost.position), "+" + (CurBoost.factor* 100f).ToString() + "%", shadowColor);
		
		boostGUI.shadowSprite = GUIDrawTexture(getShadowRect(CurBoost.position), resfon_locked);
		if(CurBoost.isUsing || CurBoost.count != 0) boostGUI.shadowSprite.hidden = true;
		
		// The progress sprite is created full-size, and DrawBoostUpdate shrinks its height as time
		// runs out.
		boostGUI.progressSprite = GUIDrawTexture(new UnityEngine.Rect(getProgressPosition(CurBoost.position).x + 1, getProgressPosition(CurBoost.position).y, (this.resProgressWidth + 2)*sc, (this.resProgressHeight + 3)*sc), resProgress);
		if(!CurBoost.isUsing) boostGUI.progressSprite.hidden = true;
		
		GUIDrawTexture(getBorderItem(CurBoost.position), boostBorder);
		
		if(CurBoost.silverBoost) GUIDrawTexture(getCoinsPositionSilver(CurBoost.position, silverCoins), silverCoins);
		else GUIDrawTexture(getCoinsPositionGold(CurBoost.position, goldCoins), goldCoins);
		
		boostGUI.countLabel3D = Label3D(getCountPosition(CurBoost.position), "x" + CurBoost.count, shadowColor);
		
		UITextStyle labelStyle_Green_Art16_Cntr = new UITextStyle(smallStyle);
		if(Screen.height == 320) labelStyle_Green_Art16_Cntr.scale = 1.1f;
		labelStyle_Green_Art16_Cntr.alignment = TextAnchor.UpperCenter;
		labelStyle_Green_Art16_Cntr.color = new Color(0.291f, 0.227f, 0.007f, 1);
		
		// Silver costs get a "k" suffix. Gold costs are scaled by Core.deflatio and truncated.
		if(CurBoost.silverBoost)GUILabel(getCostPositionSilver(CurBoost.position), CurBoost.cost.ToString() + "k", labelStyle_Green_Art16_Cntr);
		else GUILabel(getCostPositionGold(CurBoost.position), ((int)(CurBoost.cost*Core.deflatio)).ToString(), labelStyle_Green_Art16_Cntr);
		GUILabel(getNamePosition(CurBoost.position), _(CurBoost.name), labelStyle_Green_Art16_Cntr);
		
		string timeLeft = string.Empty;

		// Both labels share one rect, and exactly one of them is visible, depending on isUsing.
		boostGUI.timerLabel = GUILabel(getTimePosition(CurBoost.position), timeLeft, labelStyle_Green_Art16_Cntr);
		boostGUI.timeLabel = GUILabel(getTimePosition(CurBoost.position), CurBoost.useTime + " " + _("minutePI"), labelStyle_Green_Art16_Cntr);
		
		if(!CurBoost.isUsing) boostGUI.timerLabel.hidden = true;
		else boostGUI.timeLabel.hidden = true;
		
		GUIButton(getAddBoostBtnPosition(CurBoost.position), plusButton,  delegate {
			SoundManagerController.PlaySound(SoundType.onPress);
			OnBoostBuy(CurBoost);
		});
		
		// An invisible, text-less button covering the tile background makes the whole tile
		// clickable.
		GUIButton(getFonPosition(CurBoost.position), string.Empty, delegate
		{
			SetCustomArrow(false);
			SoundManagerController.PlaySound(SoundType.onPress);
			if(CurBoost.count > 0) // use current boost
			{
				// A silver boost that has already been used twice today is refused, unless
				// collection 0 is in use.
				if (CurBoost.silverBoost && CurBoost.usedToday >= 2 && !DataServerCS.isCollectionUsed(0))
				{
					DialogController.ShowSpecialContractInfoDialog(_("NowUCanUseOnlyGoldBoosts"));
				}
				else
				{
					_params.Clear();
					_params.Add(CurBoost.name);
					DataServerCS.useBoost(_params);
					
					// The collection drop chance is 20 for silver boosts and 50 for gold ones. The
					// drop point is the centre of the boost texture, mapped through uiMatrix.
					float collectionChance = CurBoost.silverBoost ? 20 : 50;
					Vector2 boostTexturePosition = new Vector2(CurBoost.position.x + BoostController.getCurrrentBoostTexture(CurBoost).width / 2, CurBoost.position.y + BoostController.getCurrrentBoostTexture(CurBoost).height / 2);
					boostTexturePosition = (Vector2)uiMatrix.MultiplyPoint(new Vector3(boostTexturePosition.x, boostTexturePosition.y, 0));
					CollectionController.TryGetItem(this, boostTexturePosition, collectionChance);
					
					// Slot 0 holds experience-only boosts, slot 1 money-only boosts and slot 2
					// boosts with both flags. A boost with neither flag leaves useBoosts
					// untouched.
					if(CurBoost.increaseEXP && !CurBoost.increaseMON) BoostController.useBoosts[0] = CurBoost;
					if(!CurBoost.increaseEXP && CurBoost.increaseMON) BoostController.useBoosts[1] = CurBoost;
					if(CurBoost.increaseEXP && CurBoost.increaseMON) BoostController.useBoosts[2] = CurBoost;
					
					BoostController.UpdateCount();
					BoostController.UpdateStartTime();

					// The counts and start times are refreshed before Use runs. The paired boost
					// is then stopped and today's usage counter increased.
					BoostController.startListen = true;
					CurBoost.Use();
					CurBoost.pair.DoNotUse();
					CurBoost.usedToday++;
									
					TaskSignalReceiver.OnBoostUsed(CurBoost.name);
				}						
			}
			else // Buy boost
			{
				OnBoostBuy(CurBoost);
			}
			
			
		});
	}

	/// <summary>
	/// Purchases are blocked only while the useBoost task exists, its isGetItDoneClicked flag is
	/// set, and the boost is not the spade type.
	/// </summary>
	private void OnBoostBuy(Boost CurBoost)
	{
		bool boostBuyEnabled = true;
		if (TaskController.CheckTaskName("useBoost"))
		{
			Task task = TaskController.GetTask("useBoost");
			if (task.isGetItDoneClicked && CurBoost.type != BoostType.spade)
				boostBuyEnabled = false;
		}
		
		if(boostBuyEnabled)
		{
			DialogController.ShowBuyBoostDialog(CurBoost);
			TaskSignalReceiver.OnBuyBoostDialog(CurBoost.name);
		}

	}
	
	/// <summary>
	/// The panels start at y 145, 285 and 425; each is 119 high, leaving 21 pixels between them.
	/// </summary>
	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd, new Rect(40, 145, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, new Rect(40, 145, 600, 119), 8, 8, 8, 8);
		GUILabel(new Rect(40, 145, 300, 119), _("expBoost"));
		
		DrawWindowCenter(backWnd, new Rect(40, 285, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, new Rect(40, 285, 600, 119), 8, 8, 8, 8);
		GUILabel(new Rect(40, 285, 300, 119), _("monBoost"));
		
		DrawWindowCenter(backWnd, new Rect(40, 425, 600, 119), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, new Rect(40, 425, 600, 119), 8, 8, 8, 8);
		GUILabel(new Rect(40, 425, 300, 119), _("expMonBoost"));
		
		GUILabel(new Rect(40, 60, 600, 80), _("boostExplanation"));
		
		// Fixed order of the six tiles; Update walks this same array.
		BoostGUIs = new BoostGUI[6];
		
		BoostGUIs[0] = new BoostGUI(BoostController.spade);
		BoostGUIs[1] = new BoostGUI(BoostController.shovel);
		BoostGUIs[2] = new BoostGUI(BoostController.oil_can);
		BoostGUIs[3] = new BoostGUI(BoostController.big_can);
		BoostGUIs[4] = new BoostGUI(BoostController.brown_coal);
		BoostGUIs[5] = new BoostGUI(BoostController.hard_coal);

		for (int i = 0; i < BoostGUIs.Length; i++)
		{
			DrawBoost(BoostGUIs[i]);
		}
		
	}
	
	/// <summary>
	/// The shadow and the progress bar share the same +7,+7 origin, so the shadow covers the bar
	/// area.
	/// </summary>
	public Rect getShadowRect(Vector2 cur_position)
	{
		return new Rect(cur_position.x + 7,
						cur_position.y + 7, 
						this.resfonWidth*sc,
						this.resfonHeight*sc);
	}
	
	public Rect getCountPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 22, 
						borderPosition.y + 32, 
						this.resfonWidth,
						this.resfonHeight);
	}
	
	public Vector2 getProgressPosition(Vector2 curPos)
	{
		return new Vector2(curPos.x + 7, curPos.y + 7);
	}
	
	public Rect getNamePosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 10, 
						borderPosition.y + 8, 
						(float)85,
						(float)30);
	}
	
	public Rect getTimePosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x - 5, 
						borderPosition.y + 62, 
						this.resfonWidth,
						this.resfonHeight);
	}
	
	/// <summary>
	/// Lifts the plus button above the tile's top edge by its scaled height divided by 2.3.
	/// </summary>
	public Rect getAddBoostBtnPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 80, 
						borderPosition.y - plusButton.height*sc/2.3f, 
						plusButton.width*sc,
						plusButton.height*sc);
	}
	
	public Rect getBorderItem(Vector2 cur_pos)
	{
		return new Rect(cur_pos.x, 
						cur_pos.y, 
						128*sc,
						128*sc);
	}

	/// <summary>
	/// This rect serves both as the tinted background sprite and as the click area of the tile's
	/// invisible button.
	/// </summary>
	public Rect getFonPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 6, 
						borderPosition.y + 3, 
						(this.resfonWidth - 2)*sc,
						this.resfonHeight*sc);
	}

	public Rect getItemPosition(Vector2 itemPosition, UITexture t)
	{
		return new Rect(itemPosition.x + 17, 
						itemPosition.y + 10, 
						t.width*sc,
						t.height*sc);
	}

	public Rect getCoinsPositionSilver(Vector2 itemPosition, UITexture t)
	{
		return new Rect(itemPosition.x + 37, 
						itemPosition.y + 80, 
						t.width*sc,
						t.height*sc);
	}
	
	public Rect getCoinsPositionGold(Vector2 itemPosition, UITexture t)
	{
		return new Rect(itemPosition.x + 25, 
						itemPosition.y + 80, 
						t.width*sc,
						t.height*sc);
	}
	
	public Rect getCostPositionGold(Vector2 itemPosition)
	{
		return new Rect(itemPosition.x - 30, 
						itemPosition.y + 82, 
						(float)90,
						(float)50);
	}
	
	public Rect getCostPositionSilver(Vector2 itemPosition)
	{
		return new Rect(itemPosition.x - 30, 
						itemPosition.y + 82, 
						(float)100,
						(float)50);
	}
	
	public Rect getFactorPosition(Vector2 borderPosition)
	{
		return new Rect(borderPosition.x + 5, 
						borderPosition.y + 30, 
						(float)100,
						(float)50);
	}

	/// <summary>
	/// Pairs one boost with the UI elements created for it in DrawBoost, so per-frame updates can
	/// modify them.
	/// </summary>
	private class BoostGUI
	{
		public Boost bst;
		public UITextInstance timerLabel;
		public UITextInstance timeLabel;
		public UITextInstance[] countLabel3D;
		public UISprite progressSprite, shadowSprite;
		
		public BoostGUI(Boost bst)
		{
			this.bst = bst;
		}
	}

	public override void Activate()
	{
		onActivated();

		// Activation and onPopUp both signal the task system that the boost dialog is showing.
		TaskSignalReceiver.OnBoostDialog();
	}

	public override void onPopUp()
	{
		TaskSignalReceiver.OnBoostDialog();
	}

	public override void Deactivate()
	{
		onDeactivated();
       
    }
	
	/// <summary>
	/// Places the guide arrow below the boost (y+100, angle 180), except for boost indexes 2 and
	/// 52, where it goes 70 above (angle 0).
	/// </summary>
	public static void SetArrowOnBoost(Boost curBoost, string text_1, string text_2)
	{
		int boostIndex = BoostController.GetBoostIndex(curBoost.name);
		if (boostIndex != 2 && boostIndex != 52)
		{
			SetCustomArrowParameters(new Vector2(curBoost.position.x + 20, curBoost.position.y + 100), text_1, text_2, 180);
		}
		else
			SetCustomArrowParameters(new Vector2(curBoost.position.x + 20, curBoost.position.y - 70), text_1, text_2, 0);
	}
}
