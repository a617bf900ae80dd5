/*
 * A Unity immediate-mode dialog that either offers a paid map expansion unlocking three stations
 * or congratulates the player once that map is open. Callers pass the map id, the three station
 * ids and the gold and silver prices. setMapId picks the mode through FogOfWar.mapIsOpened, and in
 * the open mode it grants experience and starts fireworks. On each draw, DialogPreInit paints the
 * window, three station backdrops with rendered models, the prices or experience, and a "new"
 * badge; DialogInit adds share buttons in the open mode. OK in the closed mode charges the player,
 * opens the region and asks DialogController to show this dialog again.
 */
using System;
using System.Collections;
using UnityEngine;

public class UINewStationsOpenedDialog : UIDialog
{
	public class ButtonElement
	{
		public Rect BtnRect;
		
		public GUIContent BtnContent;
	}
	/// <summary>
	/// Badge texture drawn at newPos over the column of a station whose type was not opened before.
	/// </summary>
	private UITexture new00;	
	private int mapId;	
	private int expCount;	
	private ArrayList idStations;	
	/// <summary>
	/// Resolved from the id list in setId; DialogPreInit and the OK handler depend on all three
	/// being set.
	/// </summary>
	private Station station1, station2, station3;	
	private Texture stationFon;	
	private string ExpandText=string.Empty;	
    private int costGold;	
    private int costSilver;		
	/// <summary>
	/// Stays (0,0) unless setId finds an unopened station type, and DialogPreInit draws the badge
	/// only when x is nonzero.
	/// </summary>
	Vector2 newPos;	
	private bool soundPlayed = false;	
	/// <summary>
	/// Set to -50 in setId when the share panel will be shown, moving the text, backdrops and badge
	/// up to make room for it.
	/// </summary>
	private float extraOffset = 0f;	
	private StationPart[] stationParts1;	
	private StationPart[] stationParts2;	
	private StationPart[] stationParts3;	
	private int dlgWidth = 734;	
	private int dlgHeight = 486;
	/// <summary>
	/// Fixes the size and type and loads the badge and backdrop textures before BasicStart and
	/// Construct build the dialog.
	/// </summary>
	private void Start()
	{
		useShareReward = false;
		keepOpenedOnTouchedOutside = true;
		LoadTextures();	
		typeDialog = 46;	
		new00 = UILoadTexture("GUI/new00");	
		stationFon=Core.loadTexture ("GUI/panels/newStationFon");	
        width = dlgWidth;
        height = dlgHeight;
		BasicStart();	
		Construct();	
	}	
	/// <summary>
	/// Needs at least three entries whose ToString parses as an int; fewer throw
	/// ArgumentOutOfRangeException and non-numeric ones throw FormatException. The offset check
	/// reads mapId, so setMapId must run first for the shift to apply.
	/// </summary>
	public void setId(ArrayList id)
	{
		idStations = id;
        station1 = AllStationsInfo.getStation(int.Parse(idStations[0].ToString()));
		station2 = AllStationsInfo.getStation(int.Parse(idStations[1].ToString()));
		station3 = AllStationsInfo.getStation(int.Parse(idStations[2].ToString()));
		UpdateRailRoad.updateVisibleAllRailRoad();
		if(FogOfWar.mapIsOpened(mapId)&&canShowSocialButtons)
		{
			extraOffset = -50;		
		}
	
		// If more than one type is unopened, the later checks overwrite newPos, so the badge marks
		// the rightmost such station; x values 70, 286 and 504 pick one column each.
		if(!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation(int.Parse(idStations[0].ToString())).getLibraryName())) newPos=new Vector2(70, 140+extraOffset);		

		if(!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation(int.Parse(idStations[1].ToString())).getLibraryName())) newPos=new Vector2(286, 140+extraOffset);		
	
		if(!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation(int.Parse(idStations[2].ToString())).getLibraryName())) newPos=new Vector2(504, 140+extraOffset);		
	}	
	
	/// <summary>
	/// In the open mode it adds experience at once and switches the title and buttons; otherwise it
	/// only sets the purchase texts.
	/// </summary>
	public void setMapId(int _mapId)
	{
		mapId = _mapId;
		ESDebug.Log("setMapId ------------ mapId = " + mapId);
		if(FogOfWar.mapIsOpened(mapId))
		{
			ParticleController.startManyFireWork(new Vector2(dlgWidth, dlgHeight), FireWorkType.bigBang, 10*60);	
			// Example: a constant of 10 gives 30, and a RAIL_PART_TAX of 150 gives tax 1.5, so
			// 30*1.5+0.5 = 45.5 truncates to 45, rounding to the nearest.
			expCount = 3*(int)Core.getConstant("COUNT_EXP_FOR_CONNECT_STATION");	
			float tax = Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_"+mapId))/100f;
			expCount = (int)(expCount*tax + 0.5f);			
			Core.addExp((long)expCount, 1200 + mapId + 1);
			
			ExpandText=DialogBase._("expandMapCong");		
			ESDebug.Log("setMapId    mapIsOpened    ExpandText = " + ExpandText);
			title=DialogBase._("congratulations");
			// Buttons are refreshed after isNO changes so they match the congratulation mode.
			isNO = false;
			updateOkBtn();	
			updateNoBtn();						
		}
		else
		{
			title=DialogBase._("expand1");
			ExpandText=DialogBase._("expandMapAndNewStations");		
		}
	}	
	
	public void setGoldCost(int _cost)
	{
		costGold = _cost;
	}
	
	public void setSilverCost(int _cost)
	{
		costSilver = _cost;
	}	
	
	/// <summary>
	/// Animates the station models that DialogPreInit rendered; the arrays stay null until the
	/// backdrop has been drawn once.
	/// </summary>
	public override void Update ()
	{	
		animateStationOnGUI(stationParts1);
		animateStationOnGUI(stationParts2);
		animateStationOnGUI(stationParts3);		
		base.Update();
	}
	
	public override void DialogPreInit (int wnd)
	{		
		// Centres the window in a 1024-wide layout, shifted by left: (1024-734)/2 = 145.
		TopDialogRealrect = new Rect((1024-dlgWidth)/2-left,10,dlgWidth-2,dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);	

		if(stationFon!=null)
		{
			Vector2 tmpBack=new Vector2(stationFon.width, stationFon.height);					
			// Three backdrops side by side, centred as a group inside the window, 150 down plus
			// extraOffset.
			Rect rect = new Rect(TopDialogRealrect.x + (TopDialogRealrect.width-3*tmpBack.x)/2, 150+extraOffset, tmpBack.x, tmpBack.y);
			GUIDrawTexture(rect, stationFon, 1);	
			GUIDrawTexture(new Rect(rect.x+rect.width, rect.y, rect.width, rect.height), stationFon, 1);	
			GUIDrawTexture(new Rect(rect.x+2*rect.width, rect.y, rect.width, rect.height), stationFon, 1);				
			// Centres land at w/2, 3w/2 and 5w/2 from rect.x, the middle of each backdrop, with
			// models sized to the backdrop height minus 50.
			stationParts1 = renderStationOnGUI(station1.gameObject, new Vector2(rect.x+3*rect.width/2-rect.width, rect.y+rect.height/2), new Vector2(stationFon.height-50, stationFon.height-50), true, -2);
			stationParts2 = renderStationOnGUI(station2.gameObject, new Vector2(rect.x+3*rect.width/2, rect.y+rect.height/2), new Vector2(stationFon.height-50, stationFon.height-50), true, -2);
			stationParts3 = renderStationOnGUI(station3.gameObject, new Vector2(rect.x+3*rect.width/2+rect.width, rect.y+rect.height/2), new Vector2(stationFon.height-50, stationFon.height-50), true, -2);
		}	
		
		DrawWindowBorder(TopDialogRealrect);
		
		GUILabel(new Rect(dlgWidth/5, 40+extraOffset, dlgWidth/1.4f, dlgHeight/3), ExpandText);		

		// The gold label shows the price scaled by Core.deflatio, while its offset uses the digit
		// count of the unscaled price; silver is shown as stored.
		if (costGold != 0)
		{
			GUILabel(new Rect(dlgWidth/2.2f - costGold.ToString().Length*4, dlgHeight*2.4f/3f, costGold.ToString().Length*16, 50), ((int)((float)costGold * Core.deflatio)).ToString());
			GUIDrawTexture(new Rect(dlgWidth/2.2f + costGold.ToString().Length*6 + coinsGold.width/2, dlgHeight*2.4f/3f, coinsGold.width, coinsGold.height), coinsGold);
		}
		if (costSilver != 0)
		{
			GUILabel(new Rect(dlgWidth/2.2f - costSilver.ToString().Length*6, dlgHeight*2.4f/3f, costSilver.ToString().Length*16, 50), costSilver.ToString());
			GUIDrawTexture(new Rect(dlgWidth/2.2f + costSilver.ToString().Length*6 + coinsSilver.width, dlgHeight*2.4f/3f, coinsSilver.width, coinsSilver.height), coinsSilver);
		}
		if(expCount!=0)
		{
			// Without share buttons the reward sits on the price row; with them it is pinned at y
			// 355, 150 to the right beside the "share" caption.
			if(!canShowSocialButtons)
			{
				GUILabel(new Rect(dlgWidth/2.2f - ("+ " + expCount).Length*4, dlgHeight*2.4f/3f+1.5f*extraOffset, ("+ " + expCount).Length*16, 50), "+ " + expCount);
				GUIDrawTexture(new Rect(dlgWidth/2.2f + ("+ " + expCount).Length*6 + expStar.width/2, dlgHeight*2.4f/3f+1.5f*extraOffset, expStar.width, expStar.height), expStar);
			}
			else
			{
				GUILabel(new Rect(dlgWidth/2.2f - ("+ " + expCount).Length*4+150, 355, ("+ " + expCount).Length*16, 50), "+ " + expCount);
				GUIDrawTexture(new Rect(dlgWidth/2.2f + ("+ " + expCount).Length*6 + expStar.width/2+ 150, 355, expStar.width, expStar.height), expStar);
			}
		}		

		// A zero x means setId found no unopened station type, so there is no badge.
		if (newPos.x != 0)		
		{
			GUIDrawTexture(new Rect(newPos.x-2, 15+newPos.y, new00.width, new00.height), new00);
		}	
	}	
	
	/// <summary>
	/// The soundPlayed flag makes the opening sound play once per instance, only while active and
	/// in the open mode.
	/// </summary>
	public override void DialogInit (int wnd)
	{	
		if (isActive && !soundPlayed && FogOfWar.mapIsOpened(mapId))
		{
			SoundManagerController.PlaySound(SoundType.onStation);
			soundPlayed = true;
		}		
		// When useShareReward is true, the panel widens by 150 on each side, or by a smaller
		// border in the Vkontakte layout; Start sets it false.
		if(FogOfWar.mapIsOpened(mapId)&&canShowSocialButtons)
		{
			float extraBorder = useShareReward ? 150f : 0f;
			if(!MainSocialController.ShouldUseVkontakte())
			{
				DrawWindowCenter (backWnd, new Rect(240-extraBorder, 360, dlgWidth-465+2f*extraBorder, 110), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);	
				DrawWindowBorder (backWnd, new Rect(240-extraBorder, 360, dlgWidth-465+2f*extraBorder, 110), 8, 8, 8, 8);			
			}
			else
			{
				float borderSize = useShareReward ? 10f : 0;
				float heightPanelExtraBorder = useShareReward ? 20f : 0f;
				float heightPlusButtons = 150f;
				DrawWindowCenter (backWnd, new Rect(240f-(heightPlusButtons/2.0f)-(borderSize/2.0f)+20, 360-(heightPanelExtraBorder/2.0f), dlgWidth-465+borderSize+(heightPlusButtons), 110+heightPanelExtraBorder), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);	
				DrawWindowBorder (backWnd, new Rect(240f-(heightPlusButtons/2.0f)-(borderSize/2.0f)+20, 360-(heightPanelExtraBorder/2.0f), dlgWidth-465+borderSize+(heightPlusButtons), 110+heightPanelExtraBorder), 8, 8, 8, 8);			
			}
			GUILabel (new Rect(335, 355, 100, 50), DialogBase._("share"));	

			if(!MainSocialController.ShouldUseVkontakte())
			{
				// Share buttons carry expCount as their reward only when useShareReward is true.
				AddFBButton (new Vector2(270-extraBorder, 430), 0, 0, useShareReward ? expCount : 0);								
				AddTWButton (new Vector2(400, 430), 0, 0, useShareReward ? expCount : 0);
			}
			else
			{
				float buttonSize = 50 + (useShareReward ? 15 : 0);
				float deltay = (useShareReward ? 18 : 0);
				float deltax = (useShareReward ? 15 : 0);
				
				AddFBButton(new Vector2(270 + deltax - buttonSize - (useShareReward ? 20f : 0f), 430 - deltay), 0, 0, (useShareReward) ? expCount : 0, true, useShareReward);
				AddTWButton(new Vector2(400 + deltax - buttonSize, 430 - deltay), 0, 0, (useShareReward) ? expCount : 0, true, useShareReward);
				AddVKButton(new Vector2(430 + deltax + buttonSize, 430 - deltay), 0, 0, (useShareReward) ? expCount : 0, true, useShareReward);
			}
		}
	}
	
	/// <summary>
	/// All three share handlers do nothing until the map is open, so nothing is posted from the
	/// purchase mode.
	/// </summary>
	protected override void OnShareFacebook ()
	{
		if(!FogOfWar.mapIsOpened(mapId))
			return;
		
		if(DataServerCS.ShouldUseActionsOnFacebook())
		{
			PostActionFacebook("map", "open", DialogBase._("map")+" "+mapId.ToString(), DialogBase._SocialId("fbNewRegion"), mapId.ToString());
		}
		else
		{
			ShareFacebook(string.Format(DialogBase._Social("fbNewRegion"), mapId), DialogBase._Social("gameName"), DialogBase._Social("fbLink"), "", DialogBase._Social("fbIconLink"), true, DialogBase._Social("fbNewRegionCaption"), 8);
		}
	}
	
	protected override void OnShareTwitter ()
	{
		if(!FogOfWar.mapIsOpened(mapId))
			return;
		
		ShareTwitter(string.Format(DialogBase._Social("twNewRegion"), mapId), 8);
	}
	
	protected override void OnShareVkontakte ()
	{
		if(!FogOfWar.mapIsOpened(mapId))
			return;
		
		ShareVkontakte(string.Format(DialogBase._Social("fbNewRegion"), mapId), 
			DialogBase._Social("gameName"), 
			DialogBase._Social("fbLink"), "", DialogBase._Social("fbIconLink"), DialogBase._Social("fbNewRegionCaption"), 8);
	}

    /// <summary>
    /// Stops the fireworks started by setMapId before running the base deactivation callback.
    /// </summary>
    public override void Deactivate ()
    {
        ParticleController.stopManyFireWork ();
		onDeactivated();
    }
	
	/// <summary>
	/// Silver is charged only after the gold charge succeeds, and the expansion steps run only when
	/// both succeed.
	/// </summary>
	public override void OnOkBtnClicked ()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		if(!FogOfWar.mapIsOpened(mapId))
		{
			if(Core.addGold(-costGold, 1200 + mapId + 1))
			{
				if (Core.addMoney(-costSilver, 1200 + mapId + 1))
				{
					// The server call and OnRegionUnlocked take mapId+1, while the local checks
					// use mapId.
					DataServerCS.buyMapExt(new ArrayList{mapId+1});
					
					FogOfWar.Instance.extClouds();	
					
					AllStationsInfo.getStation(int.Parse(idStations[0].ToString())).updateIcons();	
					AllStationsInfo.getStation(int.Parse(idStations[1].ToString())).updateIcons();	
					AllStationsInfo.getStation(int.Parse(idStations[2].ToString())).updateIcons();	
					
					AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation(int.Parse(idStations[0].ToString())).getLibraryName());
					AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation(int.Parse(idStations[1].ToString())).getLibraryName());
					AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation(int.Parse(idStations[2].ToString())).getLibraryName());
					TaskSignalReceiver.OnRegionUnlocked(mapId + 1);
					
					DialogController.ShowNewStationsOpenedDialog(mapId, idStations);
					CollectionController.TryGetItem(this, new Vector2(Screen.width/2, Screen.height/2), 40f);
					TaskSignalReceiver.OnRegionPostUnlocked();
				}
			}			
		}
		
        // The shown bonus adds each network's reward only when its button was clicked and that
        // network is logged in.
        if (expCount != 0)
        {
            MenuPanel.Instance.VisualBonus(this, expCount + (fbClicked && IsLoggedOnFacebook() ? fbExpReward : 0) + (twClicked && IsLoggedOnTwitter() ? twExpReward : 0) + (vkClicked && IsLoggedOnVkontakte() ? vkExpReward : 0));
        }
		// Closes in both modes, including when a charge failed.
		Deactivate();
	}
}
