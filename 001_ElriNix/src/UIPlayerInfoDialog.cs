/*
 * Displays the player's level, experience and the reward for the next level, together with the
 * features that open at the current and at the next level. Start lays out the panels, and SetInfo
 * creates the level and experience labels that DrawInfo and Update later refresh each frame.
 * DialogInit draws two framed panels, an image and the reward row; DrawRewardInfo then calls
 * GetUnlockedStuff for the current level (top panel) and the next level (bottom panel).
 * GetUnlockedStuff asks CheckRailways, CheckTrains, CheckDecorations, CheckMap and CheckFabrics
 * for at most one item each and lays out their icons in a row. These checks read shop data, the
 * user's unlocks and station data through Core and related classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPlayerInfoDialog : UIDialog
{
	
	private int dlgWidth = 740;
	private int dlgHeight = 520;
	private Texture Girl;
	private Vector2 GirlCoord;
	
	private Rect GirlRect;
	private string level = string.Empty;
	private string exp = string.Empty;
	private string coinsReward = string.Empty;
	private string expReward = string.Empty;
	private string levelLabel;
	private string expLabel;
	private string rewardLabel;  
	private float startX;
	/// <summary>
	/// Top edge of the info panel; the reward panel starts at a fixed y of 290 below it.
	/// </summary>
	private int startInfoY = 65;
	private int panelWidth;
	/// <summary>
	/// Read only in Start to pick between the progress title and the plain title.
	/// </summary>
	private bool progressView = false;
	
	/// <summary>
	/// Label instances created in SetInfo and re-rendered with fresh text by DrawInfo, so SetInfo
	/// must run before the first DrawInfo.
	/// </summary>
	public UITextInstance curentLevel;
	public UITextInstance curentExp;
	public UITextInstance expToNextLevel;
	
	private void Start()
	{
		LoadTextures();
		
		LoadResources();
				
		// The dialog is 1.3 times the layout width, e.g. 740 * 1.3 = 962, while panels and frames
		// use dlgWidth.
		width = dlgWidth*1.3f;
		height = dlgHeight;
		
		BasicStart();
		
		// Must precede SetInfo, which positions its labels with startX and panelWidth.
		InitLocalLayout();
		SetInfo();
		
		if (progressView)
		{
			title = _("progressPlayerInfoTitle");
		}
		else
		{
			title = _("playerInfoTitle");
		}
		
		Construct();
	}
	
	private void LoadResources()
	{
		Girl = Core.loadTexture("GUI/girl/deta4ca02");
	}
	
	private void setView(bool _progressView)
	{
		progressView = _progressView;
	}
	
	private void SetInfo()
	{
		int ilevel = Core.getLevel();
		
		level = ilevel.ToString();
		exp = Functions.SplitNumber(Core.GetUserCurrentExp());
		// Builds a string such as "1 200 / 5 000": current experience over the maximum for this
		// level, each passed through SplitNumber.
		exp += " / " + Functions.SplitNumber(Core.getMaxExpOnLevel(ilevel));
		
		LevelUpInfo lvlInfo = Core.getLevelUpInfoByLevel(ilevel);
		coinsReward = lvlInfo.money.ToString();
		// Despite the field name, this holds the level-up gold amount, and DrawRewardInfo shows it
		// beside the gold icon.
		expReward = lvlInfo.gold.ToString();
		
		levelLabel = _("level") + ": ";
		
		expLabel = _("experienceFull") + ": " + exp;
		
		rewardLabel = _("rewardForNextLevel") + ": ";
	   
		UITextStyle leftT = new UITextStyle(labelStyle);
		leftT.alignment = TextAnchor.MiddleCenter;
		Rect levelRect = new Rect(startX,startInfoY + 2, panelWidth, 30);
		curentLevel = GUILabel(levelRect, levelLabel + " " + level, leftT);
		Rect expRect = new Rect(startX, startInfoY + 43, panelWidth, 30);
		curentExp = GUILabel(expRect, expLabel, leftT);	
	}/*SetInfo*/
	
	/// <summary>
	/// curlvl is the level whose unlocks are shown; top selects the upper panel (y around 170) or
	/// the lower panel (y around 390).
	/// </summary>
	private void GetUnlockedStuff(int curlvl, bool top)
	{
		bool unlocked = false;
        
		ArrayList textures = new ArrayList();
		
		float scale = 0.5f;
		
		// Each check returns at most one texture (the first match) or null, so the row has at most
		// four icons plus one factory icon.
		UITexture r = CheckRailways(curlvl);
        UITexture t = CheckTrains(curlvl);
        UITexture d = CheckDecorations(curlvl);
        UITexture m = CheckMap(curlvl);
		Station stat = null;
		int unlockTypeId = 0;
		
        if (r != null)
        {
            textures.Add(r);
        }
        if (t != null)
        {
            textures.Add(t);
        }
        if (d != null)
        {
            textures.Add(d);
        }
        if (m != null)
        {
            textures.Add(m);
        }
        
		// A factory resource unlock is not a texture; it sets unlocked and is drawn separately
		// from the resource atlas.
		if (CheckFabrics(curlvl, out stat, out unlockTypeId) == true)
		{
			unlocked = true;
		}
        if (textures.Count > 0 || unlocked == true)
        {
            UITexture panelBg = UILoadTexture("emptyPanel");
            if (panelBg == null)
            {
                // Without the panel background nothing is drawn, not even the header or the "no
                // upgrades" text.
                return;
            }
			
			if (top == true)
			{
            	GUILabel(new Rect(425,133, 250, 50), _("Features_Unlocked"), textStyle);
			}
			else
			{
				GUILabel(new Rect(425,350, 250, 50), _("Features_Unlocked"), textStyle);
			}
            // Example: a panel 160 wide gives w = 80 and dw = 400, and the row starts at x = 350.
            float w = panelBg.width * scale;
            float dw = 5 * w;
			float x = 350;
			float Area = 0;
            
			// The factory icon takes the first slot, at x + dw/(count+2) - w; with two textures
			// that is 350 + 100 - 80 = 370.
			if (unlocked == true)
			{
				// stat and unlockTypeId come from CheckFabrics: the factory's resource list is
				// indexed by the 0-based next resource, and its 1-based typeID picks the icon
				// rectangle.
				ArrayList resourcesList = (ArrayList)AllStationsInfo.factProd[stat.getLibraryName()];
				ResourseInfo resInfo = (ResourseInfo)(resourcesList[unlockTypeId]);
				
				Rect IconRect = (Rect)AllStationsInfo.imageNameOfResourse[resInfo.typeID-1];
				
				Rect rect = new Rect(0, 0, 0 ,0);
				if (top == true)
				{
	            	rect = new Rect(x + (dw / (textures.Count+2)) - (w),170,(panelBg.width * scale),(panelBg.height * scale));
				}
				else
				{
					rect = new Rect(x + (dw / (textures.Count+2)) - (w),390,(panelBg.width * scale),(panelBg.height * scale));
				}
				
				// Shrinks the icon so that its width plus 20 fits the panel, e.g. a panel 80 wide
				// and an icon 100 wide give 80/120 ≈ 0.67.
				float Iscale = 1;
				if ((IconRect.width+20) > rect.width)
				{
					Iscale = rect.width/(IconRect.width+20);
				}
				
				GUIDrawTexture(new Rect(rect.x,rect.y,rect.width,rect.height),panelBg);
				GraphicsDrawTexture(new Rect(rect.x+rect.width/2-((IconRect.width*Iscale)/2),rect.y+rect.height/2-((IconRect.height*Iscale)/2),IconRect.width*Iscale,IconRect.height*Iscale), resTexture, IconRect, 0,0,0,0, -4);
				
				// Area shifts every texture slot to the right to make room for the factory icon;
				// it is 0 when no factory is unlocked.
				if (textures.Count > 2)
				{
					Area = ((dw / (textures.Count+2)) - 40);
				}
				else
				{
					Area = (dw / (textures.Count+2));
				}
			}
			
            // Slot i sits at x + (i+1)*dw/(count+1) - w + Area; with dw 400, w 80, two textures
            // and no factory, the slots are at about 403 and 537. The kind of item is chosen from
            // substrings of the texture name.
            for (int i = 0; i < textures.Count; i++)
            {
				if (top == false)
				{
	                GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + Area,390,(panelBg.width * scale),(panelBg.height * scale)),panelBg);
	                // Train textures ("parr") are drawn at half size.
	                if (((UITexture)textures[i]).name.Contains("parr"))
	                {
	                
	                    GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + Area,400,((UITexture)textures[i]).width * 0.5f,((UITexture)textures[i]).height * 0.5f),(UITexture)textures[i], -4);
	                }
	                
	                if (((UITexture)textures[i]).name.Contains("decor"))
	                {
						UITexture decorTex = (UITexture)textures[i];
						// For decorations wider than tall, the width factor 0.8*width/width is
						// always 0.8, so both sides are scaled by 0.8.
						if (decorTex.height < decorTex.width)
						{
							
							float cScale2w = decorTex.width * 0.8f/(decorTex.width);
							float cScale2h = decorTex.height * (cScale2w);
							GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + Area + 12,405,decorTex.width * 0.8f,cScale2h),decorTex);
						}
						else
						{
							// Otherwise the width is scaled so the height matches 80% of the panel
							// height, and textures narrower than 50 are drawn at half of that.
							float cScale1w = decorTex.width * (panelBg.height * 0.8f / decorTex.height);
							
							if (decorTex.width < 50)
							{
		                    	GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + 4 + Area + 3,405,cScale1w/2,decorTex.height * 0.8f / 2),decorTex);
							}
							else
							{
								GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + 4 + Area + 3,405,cScale1w,decorTex.height * 0.8f),decorTex);
							}
						}
	                }
	                
	                if (((UITexture)textures[i]).name.Contains("rail"))
	                {
						// Removing the path prefix leaves the rail number; rails numbered above 4
						// are drawn at 80% size, lower numbers at full size.
						string strId = ((UITexture)textures[i]).name.Replace("GUI/unlock_rails_dialog/railtype", "");
						if (System.Convert.ToInt32( strId ) > 4 )
						{
		                	GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 4 + Area + 6,390 + panelBg.height * scale / 2 - ((UITexture)textures[i]).height/2,((UITexture)textures[i]).width * 0.8f,((UITexture)textures[i]).height * 0.8f),(UITexture)textures[i], -4);
						}
						else
						{
		                	GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 5 + Area,390 + panelBg.height * scale / 2 - ((UITexture)textures[i]).height/2,((UITexture)textures[i]).width,((UITexture)textures[i]).height),(UITexture)textures[i], -4);
						}
						
	                }
					
					if (((UITexture)textures[i]).name.Contains("increase"))
	                {
	                    GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 4 + Area + 6,408,((UITexture)textures[i]).width,((UITexture)textures[i]).height),(UITexture)textures[i], -4);
	                }
				}
				else
				{
	                GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + Area,170,(panelBg.width * scale),(panelBg.height * scale)),panelBg);
	                if (((UITexture)textures[i]).name.Contains("parr"))
	                {
	                
	                    GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + Area,180,((UITexture)textures[i]).width * 0.5f,((UITexture)textures[i]).height * 0.5f),(UITexture)textures[i], -4);
	                }
	                
	                if (((UITexture)textures[i]).name.Contains("decor"))
	                {
						UITexture decorTex = (UITexture)textures[i];
						if (decorTex.height < decorTex.width)
						{
							
							float cScale2w = decorTex.width * 0.8f/(decorTex.width);
							float cScale2h = decorTex.height * (cScale2w);
							GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + Area + 12,185,decorTex.width * 0.8f,cScale2h),decorTex);
						
						}
						else
						{
							float cScale1w = decorTex.width * (panelBg.height * 0.8f / decorTex.height);
							
							if (decorTex.width < 50)
							{
		                    	GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + 4 + Area + 3,185,cScale1w/2,decorTex.height * 0.8f / 2),decorTex);
							}
							else
							{
								GUIDrawTexture(new Rect(x + ((i + 1) * dw / (textures.Count + 1)) - (w) + 4 + Area + 3,185,cScale1w,decorTex.height * 0.8f),decorTex);
							}
							
						}
	                }
	                
	                if (((UITexture)textures[i]).name.Contains("rail"))
	                {
						string strId = ((UITexture)textures[i]).name.Replace("GUI/unlock_rails_dialog/railtype", "");
						
						if (System.Convert.ToInt32( strId ) > 4)
						{
		                	GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 4 + Area + 6,190,((UITexture)textures[i]).width * 0.8f,((UITexture)textures[i]).height * 0.8f),(UITexture)textures[i], -4);
						}
						else
						{
		                	GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 5 + Area,190,((UITexture)textures[i]).width,((UITexture)textures[i]).height),(UITexture)textures[i], -4);
						}
						
	                }
					if (((UITexture)textures[i]).name.Contains("increase"))
	                {
	                    GUIDrawTexture(new Rect(x + ((i+1) * dw / (textures.Count+1)) - (w) + 4 + Area + 6,188,((UITexture)textures[i]).width,((UITexture)textures[i]).height),(UITexture)textures[i], -4);
	                }
				}
            }
        }
        else
        {
			// With nothing to show, levels above the current one get the "no future upgrades" text
			// in the lower area, and any other level gets "no upgrades" in the upper area.
			if (curlvl > Core.getLevel())
			{
            	Label3D(new Rect(330,350, 450, 150), _("noFutureUpgrades"), shadowColor);
			}
			else
			{
				Label3D(new Rect(330,150, 450, 150), _("noUpgrades"), shadowColor);
			}
            return;
        }
	}
	
	
	private UITexture CheckRailways(int curlvl)
    {
		ArrayList railsInfo = (ArrayList)Core.getShopInfo()["rails"];
		// Walks the rails in display-position order; getRailIdForPos maps a position to a 0-based
		// shop index.
		for (int i = 0; i < RailWay.maxRailsLevel; i++)
		{
			int id = RailWay.getRailIdForPos(i);
			Hashtable railInfo = (Hashtable)railsInfo[id];
			int level = System.Convert.ToInt32( railInfo["level"] );
			
			// A rail is reported two levels before its required level, e.g. a rail needing level 7
			// shows when curlvl is 5. The texture number is id + 1, matching the 1-based
			// "railtype" naming.
			if (curlvl == (level-2))
			{
				 UITexture railway = UILoadTexture("GUI/unlock_rails_dialog/railtype" + (id + 1));
				return railway;
			}
		}
		 return null;
    }
	
	
	
	
    private UITexture CheckTrains(int curlvl)
    {
		ArrayList trainsInfo = (ArrayList)Core.getShopInfo()["trains"];
		for (int i = 0; i < Train.TrainCount; i++)
		{
			Hashtable trainInfo = (Hashtable)trainsInfo[i];
			int trainAvailability = System.Convert.ToInt32(trainInfo["available"]);
			// Trains whose "available" field is 1 are skipped; otherwise a train is reported only
			// when its level equals curlvl exactly, with texture parr(i+1).
			if ( trainAvailability != 1 )
			{
				int level = System.Convert.ToInt32(trainInfo["level"]);
				if (curlvl == level)
				{
					UITexture train = UILoadTexture("GUI/trains/parr" + (i + 1));
					return train;
				}
			}
		}
		 return null;
    }
	
	
    private UITexture CheckDecorations(int curlvl)
    {
		
		// The user's unlocks are a comma-separated id string; decorations already in it are
		// skipped.
		ArrayList allUnlocks = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new char[] {','}));
        
		int[] decorIds = Decorations.ids;
        // Only the first Decorations.limitToShow entries are checked, with ids and levels read at
        // the same index.
        for (int i = 0; i < Decorations.limitToShow; i++)
        {
			if (allUnlocks.IndexOf(decorIds[i].ToString()) == -1)
			{
				int level = Decorations.levels[i];
				if (curlvl == level)
				{
					UITexture decor = UILoadTexture("decor_" + decorIds[i]);
					return decor;
				}
			}
        }
        return null;
    }
	
	
	
	
	
    private UITexture CheckMap(int curlvl)
    {
		// Checks only the next map, current map id + 1, looked up in the shop map items by its
		// string key; no entry means nothing to show.
		int mapLvl = FogOfWar.getMapID() + 1;
		Hashtable mapsInfo = (Hashtable)Core.getShopItems("map");
		Hashtable mapInfo = (Hashtable)mapsInfo["" + mapLvl];
		
		if (mapInfo == null)
		{
			return null;
		}
		
		int mapLevel = System.Convert.ToInt32(mapInfo["need_level"]);
		
		if (curlvl == mapLevel)
		{
			UITexture map = UILoadTexture("increase");
			
			return map;
		}
		
		return null;
    }
	
	
	
	
    private bool CheckFabrics(int curlvl, out Station fabricOut, out int firstLockrdResIdOut)
    {
		ArrayList openedResources = new ArrayList();
		List<Station> fabrics = AllStationsInfo.getAllFabrics();
		
		foreach ( Station currentFabric in fabrics )
		{
			openedResources.Clear();
			// Ten slots cover resource ids 1 to 10; resources_opened holds 1-based ids, so id 3
			// marks slot 2.
			for (int i = 0; i < 10; i++)
			{
				openedResources.Add(false);
			}
			
			foreach (int resId in currentFabric.resources_opened)
			{
				openedResources[resId - 1] = true;
			}
			
			// First unopened slot, 0-based: with {1,2} opened this is 2, and the upgrade entry is
			// looked up under key "3".
			int nextResId = openedResources.IndexOf(false);
				
			//	Ежели это не последний ресурс
			//	и он еще не открыт,
			//	но пора его открывать
			Hashtable fabricUpgrades = (Hashtable)((Hashtable)Core.getShopItems("stat_upgr"))[currentFabric.idOnServer.ToString()];
			Hashtable nextResUpgrade = (Hashtable)fabricUpgrades[(nextResId+1).ToString()];
			int needLevel = System.Convert.ToInt32( nextResUpgrade["need_level"] );
			
			// Reports the first factory whose next resource passes the friends rule, is below slot
			// 5 and needs exactly curlvl.
			if (resAvelibleUnlockForFriends(nextResId, currentFabric) && nextResId < 5 && needLevel == curlvl)
			{
				fabricOut = currentFabric;
				firstLockrdResIdOut = nextResId;
				return true;
			}
		}
		fabricOut = null;
		firstLockrdResIdOut = 0;
		return false;
    }
	
	
	
	
	//ставит защиту для резов, которые товарищам не расширяются
	private bool resAvelibleUnlockForFriends (int resId, Station fabric)
	{
		// Slot 4 is never allowed, and neither is anything on map 8; on maps above 0 only slots 0
		// to 2 pass, while map 0 also allows slot 3.
		if (resId == 4 || fabric.mapId == 8 || (fabric.mapId > 0 && resId > 2)) 
		{  
			return false;
		} 
		else 
		{ 
			return true; 
		}
	}
	
	private void InitLocalLayout()
	{
		// startX = 740 * 0.4 = 296, the shared left edge of both panels.
		startX = dlgWidth * 0.4f;
		panelWidth = 500;
		GirlCoord = new Vector2();
		
		GirlCoord.x = 45;
		GirlCoord.y = 181;
		
		// The image is drawn at its native size from a fixed corner.
		GirlRect =new Rect( GirlCoord.x, GirlCoord.y, Girl.width*1f,Girl.height*1f);
	}
	
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect( (1024-dlgWidth)/2  - left, 10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);	
	}
	
	
	public override void DialogInit(int wnd)
	{
		DrawInfoBackground();
		DrawRewardBackground();
		
		GUIDrawTexture(GirlRect,Girl, -1);
		
		DrawInfo();
		DrawRewardInfo();

	}
	
	private void DrawInfoBackground()
	{
		DrawWindowCenter(backWnd,new Rect(startX,startInfoY,(panelWidth + 20), 210),8,8,8,8,new Rect(8,8,16,16),false);		
		DrawWindowBorder(backWnd,new Rect(startX,startInfoY,(panelWidth + 20), 210),8,8,8,8);
	}
	
	private void DrawInfo()
	{
		// Refreshes the text of the label instances created in SetInfo instead of creating new
		// ones.
		curentLevel = GUILabel(curentLevel, levelLabel + " " + level);
		curentExp = GUILabel(curentExp, expLabel);
	}
	
	private void DrawRewardBackground()
	{
		DrawWindowCenter(backWnd,new Rect(startX,290, (panelWidth + 20), 210),8,8,8,8,new Rect(8,8,16,16),false);		
		DrawWindowBorder(backWnd,new Rect(startX,290, (panelWidth + 20), 210),8,8,8,8);
	}
	
	private void DrawRewardInfo()
	{
		UITextStyle leftTitleT = new UITextStyle(titleStyle);
		leftTitleT.alignment = TextAnchor.MiddleRight;
		
		UITextStyle leftT = new UITextStyle(labelStyle);
		leftT.alignment = TextAnchor.LowerCenter;
		int labelY = 320;
		GUILabel(new Rect( startX + 75, labelY - 35, 400, 50), rewardLabel, leftT);
		
		Rect coinsLabelRect = new Rect(310, labelY, 200, 50);
		
		GUILabel(coinsLabelRect, "+ " + coinsReward.ToString(), leftTitleT);
		Rect coinsIconRect = 
			new Rect(coinsLabelRect.x + 210, coinsLabelRect.y + 5, coinsSilver.width, coinsSilver.height);
		GUIDrawTexture(coinsIconRect, coinsSilver);
		
		Rect expLabelRect = new Rect(600, labelY, 80, 50);
		// The shown gold reward is the level-up gold times Core.deflatio, truncated to int, e.g.
		// 10 * 0.8 gives "+ 8".
		GUILabel(expLabelRect, "+ " + ((int)(Convert.ToInt32(expReward) * Core.deflatio)).ToString(), leftTitleT);
		Rect expIconRect =
			new Rect(expLabelRect.x + 85, expLabelRect.y + 5, coinsGold.width, coinsGold.height);
		
		GUIDrawTexture(expIconRect, coinsGold);
		
		// The current level's unlocks go in the upper panel and the next level's in the lower one.
		GetUnlockedStuff(Core.getLevel(), true);
		GetUnlockedStuff(Core.getLevel() + 1, false);
	}
	
	
	public override void Update ()
	{
		base.Update ();
		
		// Rebuilds the level and experience strings every frame so the labels follow changes while
		// the dialog is open; the reward values stay as SetInfo left them.
		int ilevel = Core.getLevel();
		
		level = ilevel.ToString();
		exp = Functions.SplitNumber(Core.GetUserCurrentExp());
		exp += " / " + Functions.SplitNumber(Core.getMaxExpOnLevel(ilevel));
		
		levelLabel = _("level") + ": ";
		
		expLabel = _("experienceFull") + ": " + exp;
		
		DrawInfo();
	}
	
	
	/// <summary>
	/// Activation and deactivation only call the onActivated and onDeactivated hooks.
	/// </summary>
	public override void Activate()
	{
		onActivated();
	}
	
	
	public override void Deactivate()
	{  
		onDeactivated();
	}
} /*UIPlayerInfoDialog*/
