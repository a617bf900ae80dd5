/*
 * Shows the reward popup after a station or city is connected. It credits a coin and experience
 * reward, draws the station over a background with both amounts, and offers either a buy-train or
 * a go-to-station button plus share buttons. Awake reads the base rewards from constants,
 * setStation scales them by the region's rail tax, and Activate credits them. setStation therefore
 * has to run before Activate, both so the scaled amounts are paid and so fabric is set.
 * DialogPreInit draws the static picture on each GUI pass, DialogInit adds the interactive parts,
 * and both button handlers end in Deactivate.
 */
using System;
using System.Collections;

using UnityEngine;

public class NewStationConnectDailog : Dialog
{
	private int dlgWidth = 735;
	private int dlgHeight = 541;
	private Texture deta4ca00;

	private string textP;
	private AllStationsInfo stationsInfoScript;
	private Vector3 oldscaleFon, oldscale;
	private Station fabric;
	
	private Rect btnRect;

	private int coinsCount = 0;
	private int expCount = 0;
	public GUISkin skinBigFont;
	private bool soundPlayed = false;
	
	void Awake()
	{
		hasSpecificRegionForTouch = true;
		Dialog.LoadTextures();
		typeDialog = DialogTypes.NEW_STATION_CONNECT;
		UnityEngine.Debug.Log("New Station Started");
		dlgWidth = 735;
		dlgHeight = 541;	
		coinsCount = (int)Core.getConstant ("COUNT_MONEY_FOR_CONNECT_STATION");
		expCount = (int)Core.getConstant ("COUNT_EXP_FOR_CONNECT_STATION");
		deta4ca00 = Core.loadTexture("GUI/girl/deta4ca00");
		width = dlgWidth;
		height = dlgHeight;
		isNO = false;
		BasicStart();
		// дальше все стандартно
		title = _("newStationTitle");
		textP = _("newStationCongrats");
		
		// The button sits 245 px in from the right edge and is 1.2 times the gold button texture
		// wide. The same btnRect is drawn in DialogInit and changed by the SomeBtn hover handlers.
		btnRect = new Rect (dlgWidth - 245, 360, btnGold1.width * 1.2f, btnGold1.height);
								
		AddButton ("SomeBtn", btnRect);
	}
	
	/// <summary>
	/// Binds the station and scales the base rewards by the RAIL_PART_TAX constant for its map. Map
	/// 0 keeps a tax of 100, a multiplier of 1. The multiplier is applied to the current counts, so
	/// a second call would scale them again.
	/// </summary>
	public void setStation(Station st)
	{
		fabric = st;
		
		float _tax = 100;
		if( fabric.mapId != 0 ) {
			_tax = System.Convert.ToInt32(Core.getConstant("RAIL_PART_TAX_" + fabric.mapId)) ;
		}
		
		float mult = _tax / 100;
		// Adding .5 before the int cast rounds halves up: 33 coins with a tax of 150 gives 33 *
		// 1.5 + .5 = 50.
		coinsCount = (int)(coinsCount * mult + .5f);
		expCount = (int)(expCount * mult + .5f);
	}
	
	public void setStationLibraryName( string _stationLibraryName )
	{
		
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Centres the window on a 1024-wide layout, shifted by the base class's left offset.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight + 8);
		
		DrawWindowCenter(TopDialogRealrect);
		
		Vector2 dim = new Vector2 (fabricbg.width * 1.4f, fabricbg.height * 1.4f);
		
		// The background and the station model are drawn only on Repaint, so layout and input
		// passes skip them.
		if ( Event.current.type.Equals( EventType.Repaint ) ) 
		{
			Rect space = new Rect ( TopDialogRealrect.x + ( TopDialogRealrect.width - dim.x ) / 2, 20, dim.x, dim.y );
			GUI.DrawTexture (space, fabricbg);
			// The station is rendered at the centre of the 1.4x scaled background, 10 px lower.
			fabric.renderOnGUI (new Vector2 (space.x + space.width/2, space.y + space.height/2 + 10));
		}
		
		DrawWindowBorder(TopDialogRealrect);
		
		
		// paper
		DrawWindowCenter( backWnd, new Rect ( 160, 430, dlgWidth - 190 , 105 ), 8, 8, 8, 8, new Rect (8, 8, 16, 16), false);
		
		DrawWindowBorder( backWnd, new Rect ( 160, 430, dlgWidth - 190 , 105 ), 8, 8, 8, 8);
		
		GUI.DrawTexture(new Rect(26, dim.y, gorodPanel02.width, gorodPanel02.height), gorodPanel02);
		
		if( Event.current.type.Equals(EventType.Repaint) ) 
		{
			
			Graphics.DrawTexture(new Rect(-15, dlgHeight-deta4ca00.height+18, deta4ca00.width, deta4ca00.height), deta4ca00);
		}
		
		// style refers to the shared GUI.skin.label rather than a copy, so these settings carry
		// over to the reward labels below; only the font is swapped back afterwards.
		GUIStyle style = GUI.skin.label;
		style.font = skinBigFont.font;
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = highlightColor;
		GUI.Label(new Rect(190, (dlgHeight - 24) / 2 - 20, 440, 100), textP, style);
		
		style.font = skin.font;
		// текст
		TextAnchor oldAlign = GUI.skin.label.alignment;
		
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		
		Rect expLabelRect = new Rect(200, (dlgHeight - 24) / 2 + 100, 100, 50);
		
		// The first label shows the coin reward beside the silver coin icon, and the second shows
		// the experience reward beside the experience icon.
		GUI.Label(expLabelRect, "+" + coinsCount);
		
		GUI.DrawTexture( new Rect(expLabelRect.x + expLabelRect.width + 5, expLabelRect.y + 5 , Dialog.coinsSilver.width, Dialog.coinsSilver.height), Dialog.coinsSilver);
		
		Rect coinsLabelRect = new Rect(330, (dlgHeight - 24) / 2 + 100, 100, 50);
		
		GUI.Label(coinsLabelRect, "+" + expCount);
		
		GUI.DrawTexture( new Rect(coinsLabelRect.x + coinsLabelRect.width , coinsLabelRect.y + 5 , Dialog.ExpTexture.width, Dialog.ExpTexture.height), Dialog.ExpTexture);
		
		GUI.skin.label.alignment = oldAlign;
	}
	
	public override void DialogInit(int wnd)
	{
		// The build sound plays on the first GUI pass after activation and only once, since
		// soundPlayed is never reset on this instance.
		if( isActive && !soundPlayed )
		{
			SoundManagerController.PlaySound(SoundType.onBuild);
			soundPlayed = true;
		}
		
		// Action and share buttons are hidden during the tutorial and in the state right after it.
		if( !TaskController.IsTutorial() && !TaskController.isAfterTutorialState )
		{
		
			GUIStyle buttonStyle = new GUIStyle();
		
		    buttonStyle.normal.background = (Texture2D) Dialog.btnGold1;
		    buttonStyle.normal.textColor = labelColor;
		    buttonStyle.hover.background =  (Texture2D) Dialog.btnGold2;
		    buttonStyle.hover.textColor = labelColor;
		    buttonStyle.alignment = TextAnchor.MiddleCenter;
		    // Cities offer buying a train. Other stations offer opening the station, except while
		    // the current task is setTrain.
		    if (fabric.isCity)
		    {
		    	if( GUI.Button(btnRect, _("buyTrain"), buttonStyle ) ) 
					OnBuyTrainClicked();
		    }
		    else
		    {
		    	if( TaskController.GetTaskName() != "setTrain" )
				{
					if ( GUI.Button( btnRect, _("goToStation") , buttonStyle ) ) 
						OnGoToStationClicked();
				}
		    }
			
			GUI.Label( new Rect (360, 420, 100, 50), _("share"));
			// Both share buttons carry the coin reward.
			AddFBButton(new Vector2(190, 495), coinsCount, 0, 0);
			AddTWButton(new Vector2(465, 495), coinsCount, 0, 0);
		}
	}
	
	protected override void OnShareFacebook()
	{
		// The message, caption and final argument (2 for a city, 1 for a station) depend on
		// isCity, and the station name fills the format placeholder.
		if( fabric.isCity ) 
		{
			ShareFacebook( string.Format( _("fbNewCityConnectedAndroid"), fabric.getName() ), _("gameNameAndroid"), _("fbLinkAndroid"), string.Empty, _("fbIconLinkAndroid"), true, _("fbNewCityCaptionAndroid"), 2 );
		}
		else 
		{
			ShareFacebook(string.Format(_("fbNewStationConnectedAndroid"), fabric.getName()), _("gameNameAndroid"), _("fbLinkAndroid"), string.Empty, _("fbIconLinkAndroid"), true, _("fbNewStationCaptionAndroid"), 1);
		}
	}
	
	protected override void OnShareTwitter()
	{
		if( fabric.isCity ) 
		{
			ShareTwitter( string.Format(_("twNewCityConnectedAndroid"), fabric.getName()), 2 );
		}
		else
		{
			ShareTwitter( string.Format(_("twNewStationConnectedAndroid"), fabric.getName()), 1 );
		}
	}
	
	public override void Activate()
	{
								
		// Rewards are credited on each activation, so activating the same dialog twice pays twice.
		Core.addMoney(coinsCount);
		Core.addExp(expCount);
		
		
		isActive = true;
		onActivated();
		CollectionController.TryGetItem(fabric, new Vector2(Screen.width/2, Screen.height/2), 25);
	}
	
	public override void Deactivate()
	{	
		isActive = false;
		onDeactivated();
	}
	
	/// <summary>
	/// Finds a railway of this station with no train and picks the highest unlocked train type. It
	/// then opens the buy dialog, or, if the player already owns an unplaced train of that type,
	/// lets that train be dropped onto the railway.
	/// </summary>
	private void OnBuyTrainClicked()
	{
		SoundManagerController.PlaySound(SoundType.onClick);

		RailWay currRailWay = null;
		// The loop does not break, so the last free railway in the list is chosen.
		for (int i = 0; i < fabric.railWays.Count; i++) 
		{
			if (((RailWay)fabric.railWays[i]).GetTrain() == null)
			{
				currRailWay = (RailWay)fabric.railWays[i];
			}
		}
		if (currRailWay == null)
		{
			Debug.Log("Error: Free railWay not found!");	
			return;
		}
		int maxTrainType = 1;
		// unlocks is a comma-separated string, and the highest of 1 to 6 present wins. For
		// example, "1,3,4" gives type 4; with none present the type stays 1.
		ArrayList unLocks = new ArrayList(((string)((Hashtable)Core.userInfo["user"])["unlocks"]).Split(new Char[] { ',' }));
		for (int i = 0; i < 6; i++) 
		{
			if (unLocks.IndexOf((i + 1).ToString()) != -1) 
			{
				maxTrainType = i + 1;
			}
		}

		int cnt = 0;
		Hashtable sf = Core.getUserInfo ();
		ArrayList trains = (ArrayList)sf["trains"];
		for (int i = 0; i < trains.Count; i ++) 
		{
			Hashtable train = (Hashtable) trains[i];
			// A train with both station ids 0 is counted as not placed on any route.
			if (Convert.ToInt32 (train["station1"]) == 0 && Convert.ToInt32 (train["station2"]) == 0 && Convert.ToInt32 (train["type"]) == maxTrainType)
			{
				cnt ++;
			}
		}

		if (cnt == 0)
		{
			DialogController.ShowBuySellTrainDialog(maxTrainType, fabric, currRailWay, false);
		}
		else
		{
			TrainIcon.Instance.Activate(maxTrainType);
			TrainIcon.Instance.setRailWayForDrop(currRailWay);
		}
		// The dialog closes in both branches, but not when no free railway was found.
		Deactivate();
	}
	
	private void OnGoToStationClicked() {

		SoundManagerController.PlaySound (SoundType.onClick);

		DialogController.ShowFactoryDialog(fabric.idOnClient);
		Deactivate();
	}
	
	public override void onPushDown()
	{
		
	}
	
	public override void onPopUp()
	{
		
	}	
	
	public class ButtonElement
	{
		public Rect BtnRect;
		public GUIContent BtnContent;
	}
	
	private void SomeBtnOnMouseEnter()
	{
		// btnRect is passed by reference so the change reaches the rect DialogInit draws the
		// button with. The flag is true here and false on mouse out.
		TransformBtnRect( ref btnRect, true );
	}
	
	private void SomeBtnOnMouseOut()
	{
		TransformBtnRect( ref btnRect, false );
	}
}
