/*
 * Runs the bandit obstacle dialog for a railway: the player either pays silver to clear the
 * obstacle or pays gold to catch the bandits and recover the stolen money. setParam resolves the
 * railway, its city, the BanditScript and both avatar textures, and Start then uses BS and
 * cityName for the title. Start computes costSilver and costGold once, and the labels and both
 * button handlers read those stored values. Each frame, Update refreshes the stolen-money label
 * from BS.stolenMoney. An affordable button charges the player, awards getExp experience, closes
 * the dialog and calls RemoveChanges on the railway's obstacle, passing true only on the gold
 * path.
 */
using System.Collections; 
using System.Linq;
using UnityEngine;

public class UIBanditsDialog : UIDialog
{
	
	private string mObjectName;
	private string railwayName;
	private int costSilver, costGold;
	private Obstacle obstacle;
	/// <summary>
	/// Set by DialogInit only when showStolenMoney is true. While it is null, DrawInfo skips the
	/// per-frame refresh.
	/// </summary>
	public UITextInstance[] moneyStolen;
	
	private Texture SherifTexture;
	private Texture BanditTexture;
	private int dlgWidth = 500;
	private int dlgHeight = 540;
	/// <summary>
	/// setParam clears this when the railway joins the TransportationQuest task's source and
	/// destination cities, which hides the stolen-money block.
	/// </summary>
	private bool showStolenMoney = true;	
	
	/// <summary>
	/// The string.Empty check in setParam means only the first call fills this; later calls keep
	/// the first city name.
	/// </summary>
	private string cityName = string.Empty;
	
	public BanditScript BS;
	
	/// <summary>
	/// The price grows with the square of the level. Levels up to 10 pay half, the result is
	/// divided by 1.8 and floored at 100, and it is then rounded again. At level 5, 5*5*40 is 1000,
	/// halving gives 500, and 500/1.8f truncates to 277 before the final Functions.Round.
	/// </summary>
	public int getCostSilver()
	{
		int level = Core.getLevel();
		int cost = Functions.Round(level*level*40,100);
		
		if(Core.getLevel() <= 10) cost = (int)(cost * 0.5f);
		
		cost = (int)(cost/1.8f);
		
		if (cost < 100) cost = 100;
		
		cost = Functions.Round(cost, 100);
		
		return cost;
	}
	
	/// <summary>
	/// This is the unscaled gold price. The label multiplies it by Core.deflatio, but onGoldButton
	/// checks and charges this raw value.
	/// </summary>
	public int getCostGold()
	{
		return 3;	
	}
	
	/// <summary>
	/// Mathf.Log is the natural log, so at level 1 the product is 1*ln(2)*10 ≈ 6.93. The int cast
	/// gives 6, far below the 50 floor.
	/// </summary>
	public int getExp()
	{
		int level = Core.getLevel();
		
		int exp = Functions.Round((int) (level * Mathf.Log(level + 1) * 10),50);
		
		if (exp < 50) exp = 50;
				
		return exp;	
	}
	
	public string getSilverCostLabel()
	{
		return costSilver.ToString();
	}
	public string getGoldCostLabel()
	{
		// Scales the gold cost by Core.deflatio, and the int cast truncates the fraction.
		return ((int)(costGold*Core.deflatio)).ToString();
	}
	
	void Start ()
	{
		LoadTextures();
		
		// Width, height and typeDialog are assigned before BasicStart is called.
		width = dlgWidth;
		height = dlgHeight;
		typeDialog = 22;
		
		BasicStart();
		
		// The localized "From" text is a format string whose single slot receives the city found
		// by setParam.
		title = BS.name + " " + string.Format(_("From"), cityName);
		
		// The prices are fixed for the life of the dialog, so a level change while it is open does
		// not reprice it.
		costSilver = getCostSilver();
		costGold = getCostGold();

		Construct();
	}
	
	/// <summary>
	/// obstData["railway"] must name a scene GameObject with a RailWay component whose obstacle
	/// carries a BanditScript. A missing key or object throws here.
	/// </summary>
	public void setParam(Hashtable obstData)
	{
		railwayName = obstData["railway"].ToString();
		GameObject railWayObject = GameObject.Find(railwayName);
		RailWay RW = railWayObject.GetComponent<RailWay>();
		GameObject obstacleObject = RW.obstacle;
		
		if(cityName == string.Empty)
		{
			if(RW.station1.isCity == true) cityName = RW.station1.getName();
			else cityName = RW.station2.getName();
		}
		
		BS = obstacleObject.GetComponent<BanditScript>();
		
		BanditTexture = Core.loadTexture("GUI/Bandits/bandit_avatar");
		SherifTexture = Core.loadTexture("GUI/Bandits/sheriff_avatar");
		
		// The stolen-money block is hidden when the railway links the task's source and target
		// cities in either direction.
		Task task = QuestCreator.GetTaskById("TransportationQuest");
		if (task != null)
		{
			int source = task.GetCityWithSpecialTransportBtn();
			int target = task.GetSpecialTransportDestinationCity();
			
			if (((RW.station1.idOnServer == source && RW.station2.idOnServer == target)
				|| (RW.station2.idOnServer == source && RW.station1.idOnServer == target)))
			{
				showStolenMoney = false;
			}
		}
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Centres the dialog in a 1024-wide layout. For example, (1024 - 500) / 2 = 262, minus
		// left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10.0f, (float)dlgWidth - 2, (float)dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect); 
	}
	
	public override void DialogInit(int wnd)
	{
		
		UITextStyle buttonLabelleftStyle = new UITextStyle(buttonStyle);
		buttonLabelleftStyle.alignment = TextAnchor.MiddleRight;
		
		UITextStyle labelStyle_White_Art24_Cntr = new UITextStyle(labelStyle);
		labelStyle_White_Art24_Cntr.alignment = TextAnchor.MiddleCenter;
		
		UITextStyle titleStyle_Yell_Art24_Cntr = new UITextStyle(titleStyle);
		titleStyle_Yell_Art24_Cntr.color = DialogBase.highlightColor;
		titleStyle_Yell_Art24_Cntr.alignment = TextAnchor.MiddleCenter;
		
		UITextStyle buttonLabelStyle_Art24_Cntr = new UITextStyle(buttonStyle);
		buttonLabelStyle_Art24_Cntr.alignment = TextAnchor.MiddleCenter;

		UITextStyle labelStyle_White_Art20_Left = new UITextStyle(labelStyle);
		labelStyle_White_Art20_Left.alignment = TextAnchor.MiddleLeft;

		UITextStyle labelStyle_White_Art20 = new UITextStyle(labelStyle);
		labelStyle_White_Art20.alignment = TextAnchor.UpperLeft;
		
		UITextStyle labelStyle_White_Art20_Right = new UITextStyle(labelStyle);
		labelStyle_White_Art20_Right.alignment = TextAnchor.UpperCenter;
		
		UITextStyle titleStyle_Orang_Art24_Left = new UITextStyle(labelStyle);
		titleStyle_Orang_Art24_Left.alignment = TextAnchor.UpperRight;
		
		UnityEngine.Rect banditsBgRect = new Rect(160, 60, 300, 240);

		DrawWindowCenter(backWnd, banditsBgRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, banditsBgRect, 8, 8, 8, 8);
		
		Rect sheriffsBgRect = new Rect(160, 310, 300, 210);
		DrawWindowCenter(backWnd, sheriffsBgRect, 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		DrawWindowBorder(backWnd, sheriffsBgRect, 8, 8, 8, 8);

		
		// The avatars sit left of their panels, at the same y values (60 and 310) as banditsBgRect
		// and sheriffsBgRect.
		GUIDrawTexture(new Rect(40, 60, BanditTexture.width, BanditTexture.height), BanditTexture);
		GUIDrawTexture(new Rect(40, 310, SherifTexture.width, SherifTexture.height), SherifTexture);
		
		//draw bandits payment info
		UIZoomButton silverBtn = (UIZoomButton)GUIButton(new Rect(200, 225, 230, 55), btnSilver1, delegate{onSilverButton();});
		// The label is drawn over the button's rect, so the price reads as the button's caption.
		GUILabel(new Rect(240, 225, 140, 50), _("Pay") + " " + getSilverCostLabel(), buttonLabelStyle_Art24_Cntr);
		silverBtn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		GUIDrawTexture(new Rect(380, 227, coinsSilver.width, coinsSilver.height), coinsSilver);
		GUILabel(new Rect(160, 100, 295, 50), _("BanditExplanation"), labelStyle);
		
		
		//draw sherriff payment info
		UIZoomButton goldBtn = (UIZoomButton)GUIButton(new Rect(200, 455, 230, 55), btnGold1, delegate{onGoldButton();});
		GUILabel(new Rect(200, 455, 200, 50), _("Catch") + "   " + getGoldCostLabel(), buttonLabelStyle_Art24_Cntr);
		goldBtn.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
		GUIDrawTexture(new Rect(380, 457, coinsGold.width, coinsGold.height), coinsGold);
		UITextStyle labelStyle_White_Art24_Cntr_3 = new UITextStyle(titleStyle);
		labelStyle_White_Art24_Cntr_3.alignment = TextAnchor.MiddleCenter;
		GUILabel(new Rect(160, 360, 295, 50), _("SherifExplanation"), labelStyle);
		
		//drawing stolem from a player money
		if (showStolenMoney)
		{
			UITextStyle labelStyle_White_Art20_Right_17 = new UITextStyle(labelStyle);
			labelStyle_White_Art20_Right_17.alignment = TextAnchor.MiddleRight;
			// Amounts of seven or more characters, such as 1000000, shrink to 0.85 so they fit the
			// right-aligned 280-wide rect.
			if(BS.stolenMoney.ToString().Length > 6) labelStyle_White_Art20_Right_17.scale = 0.85f;
			else labelStyle_White_Art20_Right_17.scale = 1.0f;
			
			// The last argument is 2 only on a screen 320 pixels high, and 1 otherwise.
			Label3D(new Rect(125, 175, 280, 50), _("StolenMoney"),
			                 shadowColor, highlightColor, labelStyle, (Screen.height == 320) ? 2 : 1);
			
			GUIDrawTexture(new Rect(400, 176, coinsSilver.width, coinsSilver.height), coinsSilver);
			
			// The returned instances are kept so DrawInfo can rewrite the amount in place every
			// frame.
			moneyStolen = Label3D(new Rect(120, 173, 280, 50), BS.stolenMoney.ToString(),
			                      shadowColor, highlightColor, labelStyle_White_Art20_Right_17, (Screen.height == 320) ? 2 : 1);
		}
		
	}
	
	private void DrawInfo()
	{
		if(moneyStolen != null) moneyStolen = Label3D(moneyStolen, BS.stolenMoney.ToString());
	}
	
	private void onSilverButton()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		
		// When the player cannot afford the price, the else branch opens the shortfall dialog with
		// the missing amount; for example, a cost of 500 with 320 held passes 180.
		if(Core.getMoney() >= costSilver)
		{
			int exp = getExp();
			
			Core.addMoney(-costSilver, 2801);
			Core.addExp(exp, 2801);
			
			Deactivate();
			
			// Looks up the obstacle again by railway name. The local BS shadows the BanditScript
			// field of the same name.
			GameObject metoObject = GameObject.Find(railwayName);
			RailWay RW = metoObject.GetComponent<RailWay>();
			GameObject obstacleObject = RW.obstacle;
			Obstacle BS = obstacleObject.GetComponent<Obstacle>();
			
			// false marks the paid-off path, in contrast with true in onGoldButton.
			BS.RemoveChanges(railwayName, false);
			
		}
		else DialogController.ShowUpsDialog(false, costSilver - Core.getMoney());
	}
	
	private void onGoldButton()
	{
		SoundManagerController.PlaySound(SoundType.onPress);
		
		if(Core.getGold() >= costGold)
		{
			// The stolen amount is captured before the obstacle is removed and then returned to
			// the player's money.
			int stolenMoney = BS.stolenMoney;
			int exp = getExp();
			
			Core.addMoney(stolenMoney, 2802);
			Core.addGold(-costGold, 2800);
			Core.addExp(exp, 2800);
			
			Deactivate();
			
			GameObject metoObject = GameObject.Find(railwayName);
			RailWay RW = metoObject.GetComponent<RailWay>();
			GameObject obstacleObject = RW.obstacle;
			Obstacle obstacleScript = obstacleObject.GetComponent<Obstacle>();
			
			// After the obstacle is removed, the sheriff star count is reset from the SHERIF_STARS
			// constant and the sheriff panel is reloaded.
			obstacleScript.RemoveChanges(railwayName, true);
			DataServerCS.SetSheriffStarsCount((int)Core.getConstant("SHERIF_STARS"));
			PanelObjects.Instance.LoadSheriff();
		}
		else DialogController.ShowUpsDialog(true, costGold - Core.getGold());
	}
	
	public override void Update()
	{
		base.Update();
		
		// Refreshes the stolen-money amount every frame after the base update.
		DrawInfo();
	}
	
	public override void OnNoBtnClicked()
	{
		base.OnNoBtnClicked();
	}
	
	public override void Activate()
	{
		// Hides the resource arrow before the base activation runs.
		ArrowController.ShowArrowOnRes(false);
		onActivated();
	}
	public override void Deactivate()
	{
		onDeactivated();
	}
}
