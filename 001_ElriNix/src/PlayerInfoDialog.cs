/*
 * Shows a read-only player card: the current level, experience toward the next level and the
 * reward for reaching it, with a portrait on the left. Start runs once: it loads textures, sizes
 * the window, lays out the panels and copies the figures from Core into strings. Each repaint then
 * only draws those cached strings, so values that change while the dialog is open are not shown
 * until the next Start.
 */
using UnityEngine;
public class PlayerInfoDialog : Dialog {
	int dlgWidth = 710;
	int dlgHeight = 400;
	Texture Girl;
	Vector2 GirlCoord;
	Rect GirlRect;
	string level = string.Empty;
	string exp = string.Empty;
	string coinsReward = string.Empty;
	string expReward = string.Empty;
	string levelLabel;
	string expLabel;
	string rewardLabel;
	int startInfoY = 65;
	int startRewardY = 290;
	float startX;
	int panelWidth;

	void Start(){
		// Girl must be loaded before InitLocalLayout, which reads its size to build GirlRect.
		LoadTextures();
		LoadResources();
		// The window is 1.3 times the frame drawn in DialogPreInit: 710 * 1.3 = 923 wide.
		width = dlgWidth * 1.3f;
		height = dlgHeight;
		base.BasicStart();
		InitLocalLayout();
		SetInfo();
		title = _("playerInfoTitle");
	}
	
	void LoadResources(){
		Girl = Core.loadTexture("GUI/girl/deta4ca02");
	}
	
	void SetInfo(){
		// The reward shown is the one for the next level. At level 5 the labels read "5" and
		// "current / max for level 5", and the rewards come from the level 6 entry.
		int l = Core.getLevel();
		level= l.ToString();
		exp = Core.GetUserCurrentExp() + " / " + Core.getMaxExpOnLevel(l);
		LevelUpInfo nextLevelInfo = Core.getLevelUpInfoByLevel(l + 1); 
		coinsReward = nextLevelInfo.money.ToString();
		// The second reward comes from the gold field and is drawn beside the coinsGold icon.
		expReward = nextLevelInfo.gold.ToString();
		levelLabel = _("level") + ": ";
		expLabel = _("experienceFull") + ": ";
		rewardLabel = _("rewardForNextLevel") + ": ";
	}
	
	void InitLocalLayout(){
		// 710 * 0.4 puts both panels at x = 284. With a width of 500 they reach x = 784.
		startX = dlgWidth * 0.4f;
		panelWidth = 500;
		GirlCoord = new Vector2();
		GirlCoord.x = 45f;
		GirlCoord.y = 67f;
		GirlRect = new Rect(GirlCoord.x, GirlCoord.y, Girl.width * (1f), Girl.height * (1f));
	}
	
	public override void DialogPreInit(int wnd){
		// The frame is centred on a 1024-wide layout: (1024 - 710) / 2 = 157 in integer
		// arithmetic, less the base offset left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}
	
	public override void DialogInit(int wnd) {
		// Drawing happens only on repaint events, because nothing here takes input. The
		// backgrounds go first so the text and portrait end up on top.
		if (Event.current.type.Equals (EventType.Repaint)) {
			SetLabelHighlightStyle();
			DrawInfoBackground();
			DrawRewardBackground();
			GUI.DrawTexture(GirlRect,Girl);
			DrawInfo();
			DrawRewardInfo();
		}
	}
	
	void DrawInfoBackground(){
		DrawWindowCenter(backWnd, new Rect(startX, startInfoY, panelWidth, 210), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f), false);
		DrawWindowBorder(backWnd, new Rect(startX, startInfoY, panelWidth, 210), 8f, 8f, 8f, 8f);
	}
	
	void DrawInfo(){
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter ;
		style.font = skin.window.font;
		style.normal.textColor = new Color(0.98039216f,0.90588236f,0.64705884f);
		// The three rows sit at y = 95, 155 and 205, inside the 210-high panel that starts at 65.
		GUI.Label(new Rect(startX, startInfoY + 30, panelWidth, 30), levelLabel + " " + level, style);
		GUI.Label(new Rect(startX, startInfoY + 90, panelWidth, 30), expLabel, style);
		GUI.Label(new Rect(startX, startInfoY + 140, panelWidth, 30), exp, style);
	}
	
	void DrawRewardBackground(){
		DrawWindowCenter(backWnd, new Rect(startX, startRewardY, panelWidth, 90), 8f, 8f, 8f, 8f, new Rect(8f,8f,16f,16f), false);
		DrawWindowBorder(backWnd, new Rect(startX, startRewardY, panelWidth, 90), 8f, 8f, 8f, 8f);
	}

	void DrawRewardInfo(){
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.MiddleCenter ;
		style.font = skin.window.font;
		style.normal.textColor = new Color(0.98039216f,0.90588236f,0.64705884f);
		// The row y is fixed at 320, inside the reward panel that spans y = 290 to 380. The
		// heading is drawn 40 above it.
		int modifier = 320;
		// No style is passed here, so the heading uses the skin's label style, not the centred
		// style.
		GUI.Label(new Rect(startX + 45,modifier - 40 ,400, 50), rewardLabel);
		// These x positions are absolute and do not follow startX. The coin amount fills 325–465
		// and its icon sits at 470. The second amount fills 580–650 and its icon sits at 650.
		Rect coinsRect = new Rect(325,modifier ,140, 50);
		GUI.Label(coinsRect, "+ " + coinsReward.ToString(), style);
		Rect coinsIcon = new Rect(coinsRect.x + 145, coinsRect.y + 5, coinsSilver.width, coinsSilver.height);
		GUI.DrawTexture(coinsIcon, coinsSilver);

		Rect expRect = new Rect(580,modifier, 70,50);
		GUI.Label(expRect, "+ " + expReward.ToString(),style);
		Rect expIcon = new Rect(expRect.x + 70, expRect.y + 5,coinsGold.width, coinsGold.height);
		GUI.DrawTexture(expIcon, coinsGold);

	}
}
