/*
 * Shows the three stations of a map region in one of two modes, chosen by
 * FogOfWar.mapIsOpened(mapId). While the region is closed, the dialog is an offer: it lists the
 * gold and silver price, and OK pays it, messages the DataServer and Fog objects about map mapId +
 * 1, marks the three station types opened and shows the dialog again. Once the region is open, the
 * dialog is a congratulation that credits experience and adds share buttons. Callers set the map
 * id, station ids and costs. setMapId should come before setId, because the vertical offset
 * computed in setId reads mapId.
 */
using System;
using System.Collections;

using UnityEngine;

public class NewStationsOpenedDialog : Dialog
{
	
	/// <summary>
	/// new00 is the marker drawn over the station tile whose type has not been opened yet.
	/// </summary>
	private Texture new00;
	
	private int mapId;
	private int expCount;
	
	/// <summary>
	/// Holds boxed int ids, read by index 0 to 2, so at least three are needed.
	/// </summary>
	private ArrayList idStations;
	
	private Station station1;
	private Station station2;
	private Station station3;
	
	private Texture stationFon;
	private string ExpandText = string.Empty;
	
	private int dlgWidth = 734;
	private int dlgHeight = 486;
	
	void Awake()
	{
		hasSpecificRegionForTouch = true;
		Dialog.LoadTextures();
		typeDialog = 46;
		
		title = _("expand1");
		ExpandText = _("expandMapAndNewStations");
		
		new00 = Core.loadTexture("GUI/new00");
		stationFon = Core.loadTexture("GUI/panels/newStationFon");
		width = dlgWidth;
		height = dlgHeight;
		
		BasicStart();
	}
	
	bool soundPlayed = false;	
	
	/// <summary>
	/// In the opened mode this is -50. It lifts the station tiles, text and marker by 50, and the
	/// experience line by 75.
	/// </summary>
	float extraOffset = 0;
	
	/// <summary>
	/// Resolves the three stations, refreshes rail visibility and decides where the new marker
	/// goes.
	/// </summary>
	public void setId(ArrayList id)
	{
		idStations = id;
		station1 = AllStationsInfo.getStation((int)idStations[0]);
		station2 = AllStationsInfo.getStation((int)idStations[1]);
		station3 = AllStationsInfo.getStation((int)idStations[2]);
		UpdateRailRoad.updateVisibleAllRailRoad();
		
		// mapId is still 0 here unless setMapId ran first.
		if( FogOfWar.mapIsOpened(mapId) ) 
			extraOffset = -50;
				
		// The three checks run in order and each overwrites newPos, so when several types are new
		// the rightmost wins. The x values 70, 286 and 504 match the three tiles.
		if (!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation((int)idStations[0]).getLibraryName()))
		{
			newPos = new Vector2(70f, 140 + extraOffset);
		}
		if (!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation((int)idStations[1]).getLibraryName()))
		{
			newPos = new Vector2(286f, 140 + extraOffset);
		}
		if (!AllStationsInfo.isItTypeStationOpened(AllStationsInfo.getStation((int)idStations[2]).getLibraryName()))
		{
			newPos = new Vector2(504f, 140 + extraOffset);
		}
				
	}
	
	int costGold;
	int costSilver;
	
	/// <summary>
	/// In the opened mode this immediately credits three times the per-station experience, scaled
	/// by the region's rail tax. For example, a constant of 10 and a tax of 150 give 30 * 1.5 + .5,
	/// cast to 45. Each call credits again.
	/// </summary>
	public void setMapId(int _mapId)
	{
		mapId = _mapId;
		// Режим РАСШИРЕНИЕ. 
		// как Congratulations
		if( FogOfWar.mapIsOpened(mapId) ) 
		{
			expCount = 3 * (int)Core.getConstant ("COUNT_EXP_FOR_CONNECT_STATION");
			float _tax = System.Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + mapId)) ;
			float koeff = _tax / 100;
			expCount = (int)(expCount * koeff + .5f);
			Core.addExp(expCount);
			
			ExpandText = _("expandMapCong");
			title = _("congratulations");
			isNO = false;
			// Re-applies the button setup now that isNO is false.
			updateOkBtn();
			updateNoBtn();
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
	
	Vector2 newPos = default(Vector2);
	
	public override void DialogPreInit(int wnd)
	{		
		
		
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		
		if ( stationFon != null )
		{
												
			Vector2 dim = new Vector2( stationFon.width, stationFon.height );
			
			// Three stationFon tiles side by side, centred horizontally in the window.
			Rect stationsRect = new Rect( 
				TopDialogRealrect.x + ( TopDialogRealrect.width - 3 * dim.x) / 2, 
				150 + extraOffset, 
				dim.x,
				dim.y
				);
			
			if ( Event.current.type.Equals( EventType.Repaint ) ) 
			{
				
				GUI.DrawTexture( stationsRect, stationFon);
				GUI.DrawTexture( new Rect( stationsRect.x + stationsRect.width, stationsRect.y, stationsRect.width, stationsRect.height), stationFon);
				GUI.DrawTexture( new Rect( stationsRect.x + 2 * stationsRect.width, stationsRect.y, stationsRect.width, stationsRect.height), stationFon);
			}
			
			// Stations sit at 0.5, 1.5 and 2.5 tile widths from the left of the first tile, each
			// in a square 50 px smaller than the tile height.
			station1.renderOnGUI( new Vector2( stationsRect.x + 1.5f * stationsRect.width - stationsRect.width, stationsRect.y + stationsRect.height / 2 ) , new Vector2(stationFon.height - 50, stationFon.height - 50));
			
			station2.renderOnGUI( new Vector2( stationsRect.x + 1.5f * stationsRect.width, stationsRect.y + stationsRect.height / 2 ) , new Vector2(stationFon.height - 50, stationFon.height - 50));
			
			station3.renderOnGUI( new Vector2( stationsRect.x + 1.5f * stationsRect.width + stationsRect.width, stationsRect.y + stationsRect.height / 2 ) , new Vector2(stationFon.height - 50, stationFon.height - 50));
						
		}
		
		DrawWindowBorder(TopDialogRealrect);
		
		GUI.Label( new Rect( dlgWidth / 5 , 35 + extraOffset, dlgWidth / 1.5f, dlgHeight / 3), ExpandText );
		
		// Цена деньги
		if( costGold != 0 )
		{
			// Price labels shift left by 4 px per digit for gold and 6 px for silver, and get 16
			// px of width per digit. For example, costGold 150 starts near 333.6 - 12 = 321.6 with
			// width 48, and its coin icon follows to the right.
			GUI.Label( new Rect( dlgWidth / 2.2f - costGold.ToString().Length * 4, dlgHeight * 2.4f / 3, costGold.ToString().Length*16, 50), costGold.ToString());
			
			GUI.DrawTexture( new Rect(dlgWidth / 2.2f + costGold.ToString().Length * 6 + coinsGold.width / 2, dlgHeight * 2.4f / 3 , coinsGold.width, coinsGold.height), coinsGold);
		}
		if( costSilver != 0) 
		{
			GUI.Label( new Rect( dlgWidth / 2.2f - costSilver.ToString().Length * 6, dlgHeight * 2.4f / 3, costSilver.ToString().Length*16, 50), costSilver.ToString());
			
			GUI.DrawTexture( new Rect(dlgWidth / 2.2f + costSilver.ToString().Length * 6 + coinsSilver.width, dlgHeight * 2.4f / 3 , coinsSilver.width, coinsSilver.height), coinsSilver);
		}
		if( expCount != 0 ) 
		{
			GUI.Label( new Rect( dlgWidth / 2.2f - ("+ " + expCount).Length * 4, dlgHeight * 2.4f / 3 + 1.5f * extraOffset, ("+ " + expCount).Length*16, 50), "+ " + expCount);
						
			GUI.DrawTexture( new Rect(dlgWidth / 2.2f + ("+ " + expCount).Length * 6 + expStar.width / 2, dlgHeight * 2.4f / 3 + 1.5f * extraOffset , expStar.width, expStar.height), expStar);
		}
		
		// newPos stays at (0, 0) when every type was already opened, so x of 0 means no marker.
		if( newPos.x != 0 )
			GUI.DrawTexture(new Rect( newPos.x, 15 + (float)  newPos.y , new00.width, new00.height), new00);
	}	
	
	public override void DialogInit(int wnd)	
	{		
		// The build sound and the share panel belong to the opened mode only; the sound plays once
		// per instance.
		if( isActive && !soundPlayed && FogOfWar.mapIsOpened(mapId) )
		{
			SoundManagerController.PlaySound(SoundType.onBuild);
			soundPlayed = true;
		}
				
		if( FogOfWar.mapIsOpened(mapId) )
		{
			DrawWindowCenter( backWnd, new Rect ( 100, 360, dlgWidth - 165 , 110 ), 8, 8, 8, 8, new Rect (8, 8, 16, 16), false);
			
			DrawWindowBorder( backWnd, new Rect ( 100, 360, dlgWidth - 165 , 110 ), 8, 8, 8, 8);
			
			GUI.Label( new Rect(325, 360, 100, 50), _("share"));
			// The share buttons carry the experience reward.
			AddFBButton(new Vector2(140, 430), 0, 0, expCount);
			AddTWButton(new Vector2(430, 430), 0, 0, expCount);
		}
		
	}
	
	
	protected override void OnShareFacebook()
	{
		ShareFacebook(string.Format( _("fbNewRegionAndroid"), mapId), _("gameNameAndroid"), _("fbLinkAndroid"), string.Empty, _("fbIconLinkAndroid"), true, _("fbNewRegionCaptionAndroid"), 8);
	}
	
	protected override void OnShareTwitter()
	{
		ShareTwitter( string.Format( _("twNewRegionAndroid"), mapId ), 8 );
	}
	
	// переопределяем кнопку ОК
	// т.к. надо списать денег
	public override void OnOkBtnClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		// переопределяем что случится.
		if ( !FogOfWar.mapIsOpened(mapId) )
		{
			// addMoney is only called when addGold returns true, and everything below runs only
			// when both return true.
			if (Core.addGold(-costGold) && Core.addMoney(-costSilver))
			{
				// анлочим новую карту
				ArrayList tmpMapsIDs = new ArrayList();
				// The purchase and the TaskSignalReceiver call both use mapId + 1, the map after
				// this one.
				tmpMapsIDs.Add(mapId + 1);
			
				// The DataServer and Fog objects are looked up by name on each click and must
				// exist in the scene.
				GameObject dataServer = GameObject.Find("DataServer");
				dataServer.SendMessage("buyMapExt", tmpMapsIDs);
			
				GameObject fog = GameObject.Find("Fog");
				fog.SendMessage("extClouds");
			
				AllStationsInfo.getStation((int)idStations[0]).updateIcons();
				AllStationsInfo.getStation((int)idStations[1]).updateIcons();
				AllStationsInfo.getStation((int)idStations[2]).updateIcons();
			
				AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)idStations[0]).getLibraryName());
				AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)idStations[1]).getLibraryName());
				AllStationsInfo.addTypeOpenedStation(AllStationsInfo.getStation((int)idStations[2]).getLibraryName());
			
				TaskSignalReceiver.OnRegionUnlocked( mapId + 1 );
			
				// The follow-up dialog is requested before base.Deactivate below closes this one.
				DialogController.ShowNewStationsOpenedDialog(mapId, idStations, false, false, -1, -1);
			
				CollectionController.TryGetItem( this, new Vector2(Screen.width / 2, Screen.height / 2), 40);

				TaskSignalReceiver.OnRegionPostUnlocked();
			}
		}
		
		// Closes in every case, including a failed payment or an already opened map.
		base.Deactivate();
	}
	
	public class ButtonElement
	{
		public Rect BtnRect;
		public GUIContent BtnContent;
	}

	
	
}
