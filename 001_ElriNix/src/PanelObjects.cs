/*
 * Draws the top status bar with silver and gold balances, an experience bar with the level, and
 * the player name, and it routes taps on these to their dialogs. Awake registers the static
 * instance and the screen scale, and Start loads textures and builds touch hit rectangles.
 * DrawPanelObjects builds the widgets once after scene load and keeps handles to the labels and
 * the filler sprite. The Set* methods store values and update those handles when they exist, so
 * values set before drawing are used at build time. Update feeds touches through the same
 * enter/over/exit handlers that mouse input uses, with isOver and isClicked holding the state.
 */
using UnityEngine;

public class PanelObjects : UIDialog
{
	/// <summary>
	/// Set in Awake, so the most recently awakened panel is the one other code reaches.
	/// </summary>
	public static PanelObjects Instance;
	
	private UITexture playerNamePanel, moneyPanelSilver, silverCoin, moneyPlusBtn;
	private UITexture moneyPanelGold, goldCoin;
	private UITexture expPanel, expPanelFiller, expPanelLight;
	private UITextInstance expLabel, silverLabel, goldLabel, playerNameLabel;
	private UISprite expPanelFillerSprite;
	
	private int silverValue, goldValue, playerLevel;
	private float expPercentage;
	
	private int isOver;
	private int isClicked;
	private bool isMouseDown;
	private string playerName = "John Doe";
	
	private Rect moneyPanelSilverRect, moneyPanelGoldRect, playerNamePanelRect, expPanelRect;
	
	/// <summary>
	/// Offsets are x positions of each panel in a 1024-wide layout; yOffset is the shared top edge.
	/// </summary>
	private int yOffset = 5;
	private int nameOffset = 760;
	private int silverOffset = 50;
	private int goldOffset = 305;
	private int expOffset = 480;
	
	#region screenScale scale
	private static float screenScale = 1;
	#endregion
	
	public static Color panelObjectColor = new Color(64f/255f, 35f/255f, 23f/255f);
	
	protected override void Awake()
	{
		base.Awake();
		Instance = this;
		// For example, a 1280 px wide screen gives 1.25, which Start uses as the appear-animation
		// target scale.
		screenScale = Screen.width/1024f;
	}
	
	private void Start ()
	{
		LoadTextures();
		
		LoadResources();
		InitRects();
		
		isScaledToMax = true;
		animationTime = 0.25f;
		scaleNorm = screenScale;
		Appear();
		
		position = new Vector3(0, 0, 0);
		UIUpdatePosition();
	}
	
	private void InitRects()
	{
		// These rectangles are used only for touch hit tests in Update, and they are sized larger
		// than the drawn panels.
		moneyPanelSilverRect = new Rect(silverOffset, yOffset + 7, moneyPanelSilver.width*1.4f, moneyPanelSilver.height*1.5f);
		moneyPanelGoldRect = new Rect(goldOffset, yOffset + 7, moneyPanelGold.width*1.3f, moneyPanelGold.height*1.5f);
		playerNamePanelRect = new Rect(nameOffset, yOffset - 3, playerNamePanel.width, playerNamePanel.height*1.35f);
		expPanelRect = new Rect(expOffset, yOffset, expPanel.width, expPanel.height);
	}
	
	private void LoadResources()
	{	
		playerNamePanel = UILoadTexture("GUI/buttons/plaiiica01");
		moneyPanelSilver = UILoadTexture("GUI/buttons/plaiiica00");
		moneyPanelGold = UILoadTexture("GUI/buttons/plaiiica");
		
		silverCoin = UILoadTexture("GUI/buttons/coins_silver");
		goldCoin = UILoadTexture("GUI/buttons/coins_gold");
		moneyPlusBtn = UILoadTexture("GUI/buttons/plus");
		
		expPanel = UILoadTexture("GUI/progressBars/PRuroven");
		expPanelFiller = UILoadTexture("GUI/progressBars/filler");
		expPanelLight = UILoadTexture("GUI/progressBars/expBarLight");
	}
	
	public void SetPlayerName(string _newName)
	{
		playerName = _newName;
		if(playerNameLabel != null){
			// A null or empty name shows the localised fallback text instead.
			playerNameLabel.text = !string.IsNullOrEmpty(playerName) ? playerName : _("noPlayerName");
		}
	}

	public void SetGoldCoins(int _gold)
	{
		goldValue = _gold;
		if(goldLabel != null)
			goldLabel.text = goldValue.ToString();
	}
	
	public void SetSilverCoins(int _silver)
	{
		silverValue = _silver;
		if(silverLabel != null){
			silverLabel.text = Functions.deviderIntoNumber(silverValue);
			
			// Seven or more characters, such as 1234567, shrink the text to 0.75 so large balances
			// fit.
			if(silverValue.ToString().Length > 6)
			{
				silverLabel.textScale = 0.75f;
			}else{
				silverLabel.textScale = 1f;
			}
		}
	}	
	
	public void SetExpPercentage(float percentage)
	{
		expPercentage = percentage;
		// Either infinity is treated as a full bar.
		if(float.IsInfinity(percentage))
			expPercentage = 1f;
		if(expPanelFillerSprite != null)
			expPanelFillerSprite.resize(expPanelFiller.width * 0.592f * expPercentage, expPanelFillerSprite.height);
	}
	
	public void SetLevel(int level)
	{
		playerLevel = level;
		if(expLabel != null)
			expLabel.text = playerLevel.ToString();
	}
	
	public void UIDrawPanelObjects()
	{
		// Each panel gets its own vertical nudge, of 7, −3 and 0 px.
		DrawMoneyPanels(-5+12);
		DrawPlayerNamePanel(-5+2);
		DrawExpPanel(-5+5);
	}

	private bool isInited = false;
	public void DrawPanelObjects () 
	{
		// Builds the widgets only once; later changes have to go through the Set* methods, which
		// use the stored handles.
		if(SceneLoader.isInited && !isInited)
		{
			isInited = true;
			UIDrawPanelObjects();
		}
	}
	
	private void DrawExpPanel(int offset)
	{
		GUIDrawTexture(new Rect(expOffset, yOffset + offset, expPanel.width, expPanel.height), expPanel, 41);
		// The handle is kept so SetExpPercentage can resize the filler without rebuilding it.
		expPanelFillerSprite = GUIDrawTexture(new Rect(expOffset + 12, yOffset + offset + 3, expPanelFiller.width*0.592f*expPercentage, expPanelFiller.height), expPanelFiller, 40);
		GUIDrawTexture(new Rect(expOffset + 25, yOffset + offset + 10, expPanelLight.width, expPanelLight.height), expPanelLight, 40);
			
		GUIButton(new Rect(expOffset, yOffset + offset, expPanel.width*1.0f, expPanel.height*1.0f), "", OnExpPanelClicked);
		expLabel = GUILabel(new Rect(expOffset + expPanel.width*0.8f - 4, yOffset + offset - 3, 50, expPanel.height), playerLevel.ToString(), new UITextStyle(labelStyle){color = panelObjectColor}, 40);
		
	}
	
	private void DrawMoneyPanels(int offset)
	{
		//panel below Silver coin
		GUIDrawTexture(new Rect(silverOffset, yOffset+offset, moneyPanelSilver.width*1.1f, moneyPanelSilver.height*1.1f), moneyPanelSilver, 41);
		GUIDrawTexture(new Rect(silverOffset - 20, yOffset - 5 + offset, silverCoin.width, silverCoin.height), silverCoin, 41);
		// The plus button sits at the right end of the panel, which is drawn at 1.1× width, and it
		// zooms on hover through MoneyPanelOnMouseEnter.
		GUIButton(new Rect(silverOffset + moneyPanelSilver.width * 1.1f * 0.985f - 1, yOffset + offset - 6, moneyPlusBtn.width, moneyPlusBtn.height), moneyPlusBtn, "", null, OnMoneyPanelClicked, MoneyPanelOnMouseEnter, 41);
		// An invisible button covers the whole silver panel, taller than the drawing, and opens
		// the same money dialog.
		GUIButton(new Rect(silverOffset, yOffset + offset, moneyPanelSilver.width*1.1f, moneyPanelSilver.height*1.5f), "", OnMoneyPanelClicked);
		Rect silverLabelRect = new Rect(silverOffset + moneyPanelSilver.width*0.1f, yOffset - 2 + offset, moneyPanelSilver.width*0.9f, moneyPanelSilver.height);
		silverLabel = GUILabel(silverLabelRect, Functions.deviderIntoNumber(silverValue), new UITextStyle(labelStyle){color = panelObjectColor}, 40);
			
		//panel below gold coin
		GUIDrawTexture(new Rect(goldOffset, yOffset+offset, moneyPanelGold.width*1.1f, moneyPanelGold.height*1.1f), moneyPanelGold, 41);
		GUIDrawTexture(new Rect(goldOffset - 23, yOffset - 5 + offset, goldCoin.width, goldCoin.height), goldCoin, 41);
		GUIButton(new Rect(goldOffset + moneyPanelGold.width*1.07f - 1, yOffset + offset - 6, moneyPlusBtn.width, moneyPlusBtn.height), moneyPlusBtn, "", null, OnMoneyPanelClicked, MoneyPanelOnMouseEnter, 41);
		GUIButton(new Rect(goldOffset, yOffset+offset, moneyPanelGold.width*1.1f, moneyPanelGold.height*1.5f), "", OnMoneyPanelClicked);
		Rect goldLabelRect = new Rect(goldOffset + moneyPanelGold.width*0.1f, yOffset - 2 + offset, moneyPanelGold.width*0.9f, moneyPanelGold.height);
		goldLabel = GUILabel(goldLabelRect, goldValue.ToString(), new UITextStyle(labelStyle){color = panelObjectColor}, 40);
	}
	
	private void DrawPlayerNamePanel(int offset)
	{
		GUIButton(new Rect(nameOffset, yOffset + offset, playerNamePanel.width, playerNamePanel.height * 1.35f), "", OnPanelNameClicked);
		GUIDrawTexture(new Rect(nameOffset, yOffset + offset, playerNamePanel.width, playerNamePanel.height), playerNamePanel, 41);
		Rect nameLabelRect = new Rect(nameOffset, yOffset + offset + 3, playerNamePanel.width, playerNamePanel.height);
		
		playerNameLabel = GUILabel(nameLabelRect, !string.IsNullOrEmpty(playerName) ? playerName : _("noPlayerName"), new UITextStyle(labelStyle){color = panelObjectColor}, 40);
	}

	#region MoneyPanel
	private void OnMoneyPanelClicked()
	{
		if(!CheckClickPermission()) return;

		MenuPanel.Instance.HideMenuPanel();
		SoundManagerController.PlaySound(SoundType.OpenMenu);
		DialogController.ShowMoneyDialog();
	}

	private void MoneyPanelOnMouseEnter(UIButton button)
	{
		// When clicks are not permitted the zoom target is reset to 1 so the button does not grow.
		if(!CheckClickPermission()){
			((UIZoomButton)button).animationTargetScale = new Vector3(1f, 1f, 1f);
			return;
		}
		((UIZoomButton)button).animationTargetScale = new Vector3(1.3f, 1.3f, 1.3f);
	}
	#endregion
	
	#region PlayerProfileScripts
	//Player Profile
	private void OnExpPanelClicked()
	{
		if(!CheckClickPermission()) return;

		MenuPanel.Instance.HideMenuPanel();
		SoundManagerController.PlaySound(SoundType.OpenMenu);
		DialogController.ShowPlayerInfoDialog();	
	}
	
	//PlayerProfileDialog
	private void OnPanelNameClicked()
	{	
		if(!CheckClickPermission()) return;
		
		MenuPanel.Instance.HideMenuPanel();
		SoundManagerController.PlaySound(SoundType.OpenMenu);
		DialogController.ShowProfileDialog(null);
	}
	#endregion
	
	/// <summary>
	/// Blocks clicks during a user-info reset, in ControllerState 0, in the after-tutorial state,
	/// while the mouse is blocked or while the camera is being dragged.
	/// </summary>
	private bool CheckClickPermission()
	{
		if(Core.userInfoReset) return false;
		if(TaskController.ControllerState == 0) return false; 
		if(TaskController.isAfterTutorialState) return false;
		if(MouseHandler.blocked || CameraState.isDragged)
			return false;
		return true;
	}
	
	private void OnMouseEnter(int index = -1)
	{	
		if(MouseHandler.blocked || CameraState.isDragged)
			return;

		if(Core.userInfoReset) return;
		// Camera movement stays off while the pointer is over the panel, and OnMouseExit turns it
		// back on.
		CameraController.Instance.DeactivateMove();
		if(index >= 0){
		}
		isOver = 1;
	}
	
	private void OnMouseOver(int index = -1)
	{
		if(MouseHandler.blocked || CameraState.isDragged)
			return;
		if(TaskController.ControllerState == 0) return;
		if(TaskController.isAfterTutorialState) return;

		if(Core.userInfoReset) return;
		if(index >= 0){
		}
		isOver = 1;
	}
	
	private void OnMouseExit(int index = -1)
	{	
		if(MouseHandler.blocked) return;
		
		CameraController.Instance.ActivateMove();
		isOver = 0;
	}
	
	private void OnMouseUp() 
	{	
		if(MouseHandler.blocked) return;
		isClicked = 0;
	}
	
	private void Update()
	{
		if(MouseHandler.blocked)
			return;

		if(Input.touchCount>0)
		{
			Vector2 t = new Vector2();
			t.x = Input.GetTouch(0).position.x;
			// Touch y counts from the bottom of the screen, so it is flipped to match the top-down
			// rectangles.
			t.y = Screen.height - Input.GetTouch(0).position.y;
			if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
			{
				// Index order is silver, gold, name, exp, and the first rectangle that contains
				// the touch wins.
				for(int i = 0; i < 4; i++)
				{
					Rect rect = new Rect(0, 0, 0, 0);
					if(i == 0){
						rect = moneyPanelSilverRect;
					}
					else if(i == 1){
						rect = moneyPanelGoldRect;
					}
					else if(i == 2){
						rect = playerNamePanelRect; 
					}
					else if(i == 3){
						rect = expPanelRect; 
					}
					if(rect.Contains(t))
					{
						isClicked = 1;
						OnMouseEnter(i);
						OnMouseOver(i);
						break;
					}
				}
			}
			else if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{ 
				for(int i = 0; i < 4; i++)
				{
					Rect rect = new Rect(0, 0, 0, 0);
					if(i == 0){
						rect = moneyPanelSilverRect;
					}
					else if(i == 1){
						rect = moneyPanelGoldRect;
					}
					else if(i == 2){
						rect = playerNamePanelRect; 
					}
					else if(i == 3){
						rect = expPanelRect; 
					}
					if(rect.Contains(t))
					{
						// Rectangles are tested in order, so for a touch over a later panel,
						// earlier misses can call OnMouseExit and clear isClicked before the match
						// enters again.
						if(isOver == 0)
						{
							OnMouseEnter(i);
						}
						OnMouseOver(i);
						break;
					}
					else
					{
						if(isOver == 1){
							OnMouseExit(i);
							isClicked = 0;
						}
					}
				}
			}
			else if (Input.GetTouch(0).phase ==TouchPhase.Ended)
			{
				// Lifting a touch that began on a panel clears the click, and any other release
				// over a panel only exits.
				if(isOver == 1 && isClicked == 1)
				{
					OnMouseUp();
				}
				else if(isOver ==1)
				{
					OnMouseExit();
				}
			}
		}
	}
}
