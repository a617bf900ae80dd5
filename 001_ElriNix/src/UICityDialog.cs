/*
 * Shows one city's screen: four upgradable buildings, hired helpers with countdowns, an airship,
 * and a horizontally scrolling row of resource panels that sell their resource when tapped.
 * setInfoCity is the central rebuild. It reloads the Station for idCity, refills the index-aligned
 * lists typeRes, resButtonRect, resButton and costexpText (one entry per panel), then calls
 * Destruct and Construct on the base dialog. DialogPreInit draws the static background and
 * building buttons, and DialogInit draws the helpers, panels and navigation. Update runs every
 * frame to tick timers, animate the trader gear, ghost and broom, slide panels toward their slots
 * and place the tutorial arrow. setInfoCity relies on the scroller and the slot coordinates that
 * Start creates.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inherits the drawing helpers (GUIDrawTexture, GUILabel, Label3D, GUIButton) and the dialog
/// lifecycle from UIDialog. The fields below are mostly layout rects computed once in Start, plus
/// per-city state that setInfoCity rebuilds.
/// </summary>
public class UICityDialog : UIDialog
{
	/// <summary>
	/// Style for the falling-star labels. DrawGUI sets its text colour to highlightColor every
	/// frame before the stars draw, so a colour set anywhere else is overwritten.
	/// </summary>
	public GUIStyle flyingLabelStyle;
	/// <summary>
	/// Start sets these to 733 by 541. The dialog size, the slot row offset, the swipe area and the
	/// arrow positions are all derived from these two values.
	/// </summary>
	private int fabricaPanel00width;
	private int fabricaPanel00height;
	/// <summary>
	/// Building art. Start takes the shared UIDialog panels, and setInfoCity swaps each one for the
	/// texture of the city's current level; for example, storeLevel 3 loads
	/// GUI/CityBuildings/storehouse3.
	/// </summary>
	private UITexture shopPanel, storePanel, academyPanel, townhallPanel;
	/// <summary>
	/// Loaded in Start only when still null. resPlus and resMinus show whether a traded resource's
	/// ticker price is above 1, and resBonus marks a panel with a price or production bonus.
	/// </summary>
	public UITexture resPlus, resMinus, resBonus;
	private Rect	shopkeeperRect;
	private Rect	shopkeeperButtonRect;
	/// <summary>
	/// Exists only while a trader is active, because DialogInit creates it in that branch.
	/// setInfoCity destroys it and its label before every rebuild, so both must be null-checked
	/// before use.
	/// </summary>
	private UIZoomButton traderButton;
	private UITextInstance traderButtonLabel;
	/// <summary>
	/// True while the player is choosing the trader's resource. While it is set, the next panel tap
	/// assigns the trader instead of selling, and the city arrows, their hover zoom and swipes are
	/// ignored.
	/// </summary>
	private bool traderChosenState = false;
	private Rect	traderRect;
	private Rect	traderButtonRect;
	
	private Rect airshipButtonRect;
	
	private Rect fortunetellerRect;
	private Rect fortunetellerButtonRect;
	
	private Rect leftBtnRect, rightBtnRect;
	
	/// <summary>
	/// Static, so all instances share them and each Start rewrites them with the same offsets from
	/// cityFonX and cityFonY.
	/// </summary>
	private static Rect ShopsBtnRect, StoresBtnRect, AcademyBtnRect, TownhallBtnRect;
	private static Rect AirshipRect;
	
	/// <summary>
	/// CreateResButton sets both to true when the artists' countdown is still running. Update uses
	/// neadShowArtistTimer to tick the countdown and artistTimerLive to run the finish cleanup
	/// once.
	/// </summary>
	private bool neadShowArtistTimer = false;
	private bool artistTimerLive = false;
	/// <summary>
	/// The whole seconds last written to the artist label, so the label and bar are redrawn only
	/// when the displayed second changes.
	/// </summary>
	private int lastArtistTimerValue;
	
	/// <summary>
	/// Size of a panel's round background. The icon box is half of it by integer division, 57 by
	/// 57. resProgress sizes the artist countdown bar at full length.
	/// </summary>
	private int resfonWidth = 115, resfonHeight = 115;
	private int resProgressWidth = 106, resProgressHeight = 85;
	/// <summary>
	/// Four gear frames filled in Start. Update cycles them over the trader's chosen panel, one
	/// frame every 0.1 s.
	/// </summary>
	private List<UITexture> gears = new List<UITexture> ();
	
	/// <summary>
	/// Sum of the raw amounts in resInCity. It is displayed multiplied by CAPACITY_CONST, against
	/// the city's capacity scaled the same way.
	/// </summary>
	private float countResInCity;
	/// <summary>
	/// Used only by OnFinishDrag, to size the swipe area and the minimum swipe distance.
	/// </summary>
	private int panWidth = 730, panHeight = 300;
	
	/// <summary>
	/// Read once when the dialog object is constructed. Screens 480 pixels wide or less get the
	/// larger text style and tighter cost/exp spacing.
	/// </summary>
	private bool useBigFonts = (Screen.width <= 480);
	
	/// <summary>
	/// Airship travel time in minutes, read in Start. Both countdowns multiply it by 60 to compare
	/// it with seconds.
	/// </summary>
	private int AirshipTime;
	
	/// <summary>
	/// While true, DialogInit and DialogPreInit return at once and build nothing.
	/// </summary>
	private bool isPause = false;
	
	/// <summary>
	/// Five text instances returned by Label3D for the airship countdown. Update rewrites all five
	/// each frame while airship_time is non-zero.
	/// </summary>
	public UITextInstance[] airshipTimeToDraw;
	
	private UIScrollableHorisontalLayout scroller;
	
	/// <summary>
	/// Drag state. OnStartDrag sets it on a mouse push and OnFinishDrag clears it on release; the
	/// start and stop positions are then compared to detect a swipe.
	/// </summary>
	private bool isDragStarted = false;
	private Vector2 controllerPosOnStartDrag;
	private Vector2 controllerPosOnStopDrag;
	/// <summary>
	/// Top-left of the city picture inside the dialog. Every building, button and slot rect built
	/// in Start is offset from these two values.
	/// </summary>
	private float cityFonX = 0, cityFonY = 0;
	public string CityText;
	/// <summary>
	/// Id of the city shown. setInfoCity reloads city from it, so change it through setId to keep
	/// the two in step.
	/// </summary>
	public int idCity;
	public Station city;
	/// <summary>
	/// Hit areas twice the size of the arrow buttons. TouchOutside also checks them, so taps just
	/// outside the dialog still switch city.
	/// </summary>
	private Rect bigLeftBtnRect, bigRightBtnRect;
	
	private Rect peroRect = new Rect ();
	
	public int AirshipResourse;
	
	/// <summary>
	/// Resource id per panel, with -10 marking the special transport panel. It must stay
	/// index-aligned with resButtonRect, resButton and costexpText; setInfoCity,
	/// NotifyResourceAdded and MoveResButtons edit all four together.
	/// </summary>
	private ArrayList typeRes = new ArrayList ();
	/// <summary>
	/// Forex tickers cached per resource id, so a resource keeps one price while this city is
	/// shown. setId clears the cache so the next city fetches fresh tickers.
	/// </summary>
	private ArrayHashtable tickerRes = new ArrayHashtable ();
	private ArrayList costexpText = new ArrayList ();
	/// <summary>
	/// Slot rect per panel index. Each frame, Update sends resButton[i] toward the centre of
	/// resButtonRect[i].
	/// </summary>
	private ArrayList resButtonRect = new ArrayList ();
	private ArrayList resButton = new ArrayList ();
	/// <summary>
	/// A hundred slot centres precomputed in Start. The pitch between slots is borderItem.height
	/// plus 12, and all slots share one y.
	/// </summary>
	private ArrayList coordOfRes = new ArrayList ();
	/// <summary>
	/// Resource amounts keyed by id for this city. It comes from city.getResInCity and loses an
	/// entry each time a resource is sold.
	/// </summary>
	private ArrayHashtable resInCity = new ArrayHashtable ();
	/// <summary>
	/// Index of the special transport panel while the artists' quest (transport quest type 3) is
	/// active, otherwise -1. CreateResButton sets it and setInfoCity resets it.
	/// </summary>
	private int artistsResButton = -1;
	
	#region Fallling stars & coins statics
	static GameObject _fsPrefab = null;
	
	/// <summary>
	/// Looked up by name on first use and then cached. If the scene has no object named
	/// FallingStars, the value stays null and the search repeats on every call.
	/// </summary>
	private static GameObject fsPrefab {
		get {
			if( _fsPrefab == null ) {
				_fsPrefab = GameObject.Find( "FallingStars" );
			}
			
			return _fsPrefab;
		}
	}
	
	/// <summary>
	/// One FallingStars component per child of that scene object, filled lazily by InitFS.
	/// </summary>
	FallingStars[] fsCache = null;
	
	/// <summary>
	/// Fills fsCache once. If the scene object is absent, it returns with the cache still null. A
	/// child without a FallingStars component leaves a null entry.
	/// </summary>
	void InitFS() {
		if( fsCache == null ) {
			if( fsPrefab == null ) {
				return;
			}
			
			
			fsCache = new FallingStars[ fsPrefab.transform.childCount ];
			
			int index = 0;
			foreach( Transform ch in fsPrefab.transform ) {
				FallingStars star = ch.GetComponent<FallingStars>();
				fsCache[ index++ ] = star;
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Firework objects started by StartRain and StartAirshipRain. onPushDown sends each one stop
	/// and clears the list.
	/// </summary>
	private ArrayList partSystem = new ArrayList ();
	private float tmpScrollPosition = 0.0f;
	private int animateCount = 0;
	/// <summary>
	/// Resource id the tutorial arrow should point to: -1 for none, -10 for the special transport
	/// panel. SetArrowOnResParams sets it; a scroll drag or tapping that panel clears it.
	/// </summary>
	private int resForArrow = -1;
	
	/// <summary>
	/// Gear sprite over the trader's resource slot, or null. It lives in the scroller, so every
	/// replacement removes the old sprite from the scroller before destroying it.
	/// </summary>
	private UISprite resProgressSprite = null;

	/// <summary>
	/// Static, so the two ghost textures load once and every city shares them.
	/// </summary>
	public static Texture ghost1;
	
	public static Texture ghost2;

	private UIButton ghostBtn;

	private UISprite ghostSprite;

	private UISprite broomSprite;

	/// <summary>
	/// Time.time of the last ghost tap. The grow-and-fade effect in Update runs for 2 s from this
	/// moment.
	/// </summary>
	private float isGhostClicedTime;

	private bool isGhostClicked;
	
	/// <summary>
	/// Text instances of the store fill label, kept so the storeInfo setter can rewrite the text
	/// without a full rebuild.
	/// </summary>
	private UITextInstance[] storeInfoLabel = null;
	private UITextInstance noResLabel = null;
	private string _storeInfo = string.Empty;
	private string academyInfo = string.Empty;
	private string townhallInfo = string.Empty;
	private string shopInfo = string.Empty;
	
	/// <summary>
	/// Countdown labels for the treasurer and trader. They are null when DialogInit drew no
	/// countdown because the helper was not hired.
	/// </summary>
	private UITextInstance[] scroogeTimeLabel = null;
	private UITextInstance[] traderTimeLabel = null;
	
	private string _scroogeTime = string.Empty;
	private string _traderTime = string.Empty;
	
	/// <summary>
	/// Time.time of the last gear frame change, and the index of the frame now shown.
	/// </summary>
	private float lastTraderProcessImgUpd = 0;
	private int lastTraderProcessImgNum = 0;
	
	/// <summary>
	/// Setting a different value redraws storeInfoLabel at once; setting an equal value does
	/// nothing.
	/// </summary>
	private string storeInfo {
		get {
			return _storeInfo;
		}
		set {
			if (_storeInfo == value)
				return;
			
			_storeInfo = value;
			Label3D (storeInfoLabel, _storeInfo);
		}
	}
	
	/// <summary>
	/// Update writes this every frame. When the countdown becomes empty, the setter calls
	/// setInfoCity once, which redraws the shopkeeper as not hired; the equality check stops the
	/// rebuild from repeating on later frames.
	/// </summary>
	private string scroogeTime {
		get {
			return _scroogeTime;
		}
		set {
			if (_scroogeTime == value)
				return;
			
			_scroogeTime = value;
			Label3D (scroogeTimeLabel, _scroogeTime);
			
			if(string.IsNullOrEmpty(_scroogeTime))
				setInfoCity ();
		}
	}
	
	/// <summary>
	/// Same pattern for the trader: the first empty value triggers a single full rebuild through
	/// setInfoCity.
	/// </summary>
	private string traderTime {
		get {
			return _traderTime;
		}
		set {
			if (_traderTime == value)
				return;
			
			_traderTime = value;
			Label3D (traderTimeLabel, _traderTime);
			
			if(string.IsNullOrEmpty(_traderTime))
				setInfoCity ();
		}
	}
	
	/// <summary>
	/// Per-frame work, in order: helper countdowns, the artists' countdown, the trader gear
	/// animation, broom and ghost effects, panel sliding, arrow placement and the airship
	/// countdown, then base.Update.
	/// </summary>
	public override void Update ()
	{
		// treasurer holds a millisecond timestamp and TRESURER_TIME is in minutes. With
		// TRESURER_TIME 30 and 10 minutes elapsed, timeDiff is 1800 - 600 = 1200 s. An immortal
		// treasurer gets no countdown, and its text is never cleared.
		if (Core.getTime () - city.treasurer < 60000 * Convert.ToInt32 (Core.getConstant ("TRESURER_TIME")) && !city.immortalTreasurer) {
			int timeDiff = 60 * Convert.ToInt32 (Core.getConstant ("TRESURER_TIME")) - ((int)(Core.getTime() / 1000) - (int)(city.treasurer / 1000));
			scroogeTime = Functions.TimeToShortString (timeDiff);
		} else {
			if (!city.immortalTreasurer) {
				scroogeTime = string.Empty;
			}
		}
		
		// Same arithmetic for the trader, using TRADER_TIME and the trader timestamp.
		if (Core.getTime () - city.trader < 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) && !city.immortalTrader) {
			int timeDiff = 60 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) - ((int)(Core.getTime() / 1000) - (int)(city.trader / 1000));
			traderTime = Functions.TimeToShortString (timeDiff);
		}
		else {
			if (!city.immortalTrader) {
				traderTime = string.Empty;
			}
		}
		
		//все новосделанные плашки
		if (artistsResButton != -1) {
			// lastTimeSpectacle is parsed as seconds, and the artists run for 300 s. With 150 s
			// left, progress is 0.5 and the bar is drawn at half of resProgressHeight.
			if (neadShowArtistTimer) {
				double artistRemainingTime = 300d - (Core.getTime () / 1000d - double.Parse(TaskData.GetString ("lastTimeSpectacle")));
				if (artistRemainingTime > 0d) {
					// Redraw only when the whole second changes.
					if (lastArtistTimerValue != (int)artistRemainingTime) {
						lastArtistTimerValue = (int)artistRemainingTime;
						string artistLabel = Functions.TimeToShortString (lastArtistTimerValue);
						float progress = (float)(artistRemainingTime / 300d);
						Label3D (((ResButton)resButton[artistsResButton]).countLabel, artistLabel);
						((ResButton)resButton[artistsResButton]).progressSprite.resize (resProgressWidth, resProgressHeight * progress);
					}
				} else {
					// Countdown over. The five count labels and the bar are removed from the
					// scroller before being destroyed, then the finished text replaces the state
					// label.
					neadShowArtistTimer = false;
					if (((ResButton)resButton[artistsResButton]).countLabel != null) {
						for (int k=0; k<5; ++k) {
							scroller.removeChild (((ResButton)resButton[artistsResButton]).countLabel[k]);
							((ResButton)resButton[artistsResButton]).countLabel[k].destroy ();
							((ResButton)resButton[artistsResButton]).countLabel[k] = null;
						}
						((ResButton)resButton[artistsResButton]).countLabel = null;
					}
					if (((ResButton)resButton[artistsResButton]).progressSprite != null) {
						scroller.removeChild (((ResButton)resButton[artistsResButton]).progressSprite);
						((ResButton)resButton[artistsResButton]).progressSprite.destroy ();
						((ResButton)resButton[artistsResButton]).progressSprite = null;
					}
					GUILabel (((ResButton)resButton[artistsResButton]).stateLabel, _ ("artistFinish")); //"Артист выполнил задание"
					artistTimerLive = false;
				}
			} else if (artistTimerLive) {
				// Same cleanup for the case where only artistTimerLive is still set.
				neadShowArtistTimer = false;
				if (((ResButton)resButton[artistsResButton]).countLabel != null) {
					for (int k=0; k<5; ++k) {
						scroller.removeChild (((ResButton)resButton[artistsResButton]).countLabel[k]);
						((ResButton)resButton[artistsResButton]).countLabel[k].destroy ();
						((ResButton)resButton[artistsResButton]).countLabel[k] = null;
					}
					((ResButton)resButton[artistsResButton]).countLabel = null;
				}
				if (((ResButton)resButton[artistsResButton]).progressSprite != null) {
					scroller.removeChild (((ResButton)resButton[artistsResButton]).progressSprite);
					((ResButton)resButton[artistsResButton]).progressSprite.destroy ();
					((ResButton)resButton[artistsResButton]).progressSprite = null;
				}
				GUILabel (((ResButton)resButton[artistsResButton]).stateLabel, _ ("artistFinish"));
				artistTimerLive = false;
			}
		}
		
		// Анимация шестеренок показывающих проез трейдера
		if (resProgressSprite != null) {
			// resForTrader is -1 while no resource is chosen; the gear becomes visible once one
			// is.
			if (city.resForTrader != -1) {
				resProgressSprite.hidden = false;
				
				int indexTrader = typeRes.IndexOf (city.resForTrader);
				// Every 0.1 s the gear is removed from the scroller, redrawn with the next of the
				// four frames (index 3 wraps to 0) at the trader's slot centre, and added again,
				// so the scroller keeps scrolling it with the panels.
				if (indexTrader != -1 && (Time.time - lastTraderProcessImgUpd) > 0.1f) {
					lastTraderProcessImgUpd = Time.time;
					scroller.beginUpdates ();
					scroller.removeChild (resProgressSprite);
					scroller.endUpdates ();
					lastTraderProcessImgNum++;
					if (lastTraderProcessImgNum >= gears.Count) {
						lastTraderProcessImgNum = 0;
					}
					
					GUIDrawTexture (ref resProgressSprite, 
						new Rect (
							((Vector2)coordOfRes[indexTrader]).x - gears[lastTraderProcessImgNum].width / 2,
							((Vector2)coordOfRes[indexTrader]).y - gears[lastTraderProcessImgNum].height / 2 - 10,
							gears[lastTraderProcessImgNum].width,
							gears[lastTraderProcessImgNum].height),
						gears[lastTraderProcessImgNum], -3);
					scroller.beginUpdates ();
					scroller.addChild (new UISprite[1] { resProgressSprite });
					scroller.endUpdates ();
				}
			}
			
			// Once the trader's time has passed and it is not immortal, the gear is removed from
			// the scroller and destroyed.
			if (Core.getTime () - city.trader > 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) && !city.immortalTrader) {
				scroller.beginUpdates ();
				scroller.removeChild (resProgressSprite);
				scroller.endUpdates ();
				resProgressSprite.destroy ();
				resProgressSprite = null;
			}
		}
		
		// The broom rises by 10 plus deltaTime units per frame while following the ghost's x, and
		// is destroyed once its y exceeds 100.
		if (broomSprite != null) {
			broomSprite.position = new Vector3 (cityFonX + city.lastGhostPos.x + 105, broomSprite.position.y + 10 + Time.deltaTime, broomSprite.position.z);
			if (broomSprite.position.y > 100) {
				broomSprite.destroy ();
				broomSprite = null;
			}
		}
		// For 2 s after a ghost tap, the scale grows by 0.75 per second and alpha is 1 - (scale -
		// 1) / 1.5. After 1 s the scale is 1.75 and alpha 0.5; after 2 s the scale is 2.5 and
		// alpha reaches 0.
		if (Time.time - isGhostClicedTime < 2.0f && isGhostClicked) {	
			ghostSprite.scale = new Vector3 (ghostSprite.scale.x + 0.75f * Time.deltaTime, ghostSprite.scale.y + 0.75f * Time.deltaTime, ghostSprite.scale.z);
			ghostSprite.position = new Vector3 (cityFonX + city.lastGhostPos.x + 105 - 20 * (ghostSprite.scale.x - 1) / 1.5f, -city.lastGhostPos.y - 120 + 40 + (ghostSprite.scale.x - 1) / 1.5f, ghostSprite.position.z);
			ghostSprite.color = new Color (1, 1, 1, 1 - (ghostSprite.scale.x - 1) / 1.5f);
		}
		// Effect over: hide the ghost and stop animating it.
		if (Time.time - isGhostClicedTime >= 2.0f && isGhostClicked) {
			ghostSprite.hidden = true;
			isGhostClicked = false;
		}
		
		// Смена позиций ResButtonRect
		for (int i = 0; i < resButton.Count; i++) {
			((ResButton)resButton[i]).goToRect ((Rect)resButtonRect[i]);
			// A panel whose centre differs from its slot moves left by up to 800 units per second.
			// ResButton.move clamps the last step to the target, and reaches a target on the right
			// in one step. Insets are recalculated after each step so the scroll range follows the
			// row.
			if (!((ResButton)resButton[i]).onPlace ()) {
				scroller.beginUpdates ();
				((ResButton)resButton[i]).move (-(int)(Time.deltaTime * 800));
				scroller.endUpdates ();
				scroller.calculateMinMaxInsets ();
			}
		}
		
		// Arrow placement every frame. If the target resource has left the city and is not the
		// special panel, the arrow is hidden.
		if (resForArrow != -1) {
			if (!resInCity.ContainsKey (resForArrow) && (resForArrow != -10)) {
				SetCustomArrow (false);
			}
			else {
				int j = 0, conValue = -1;
				// Find the panel index of the arrow's resource. If it has no panel, the target is
				// dropped and the rest of Update, including base.Update, is skipped this frame.
				while (conValue == -1 && j < typeRes.Count) {
					if ((int)typeRes[j] == resForArrow) {
						conValue = j;
					}
					j++;
				}
				if (conValue == -1) {
					resForArrow = -1;
					return;
				}
				j = conValue;
				
				// Only the first five panels get an arrow. Beyond that, or when the slot rect does
				// not exist yet, the arrow is hidden.
				if (j < 5) {
					// Если на экране есть кнопка для стрелки
					if (j >= resButtonRect.Count) {
						SetCustomArrow (false);
						return;
					}
					// x centres the 68-wide arrow on the panel. y places it 74 above the panel,
					// shifted down by the slot row's offset inside the dialog.
					Vector2 arrowCoord = new Vector2 (((Rect)resButtonRect[j]).x + (((Rect)resButtonRect[j]).width - 68) / 2,
						((Rect)resButtonRect[j]).y - 74 + (cityFonY + fabricaPanel00height - 24) / 1.5f);
					// Hint text. Resources say sell. The special panel's text depends on whether
					// quest type 3 has a live artist countdown and on the static specialText flag.
					if (resForArrow != -10) {
						SetCustomArrowParameters (arrowCoord, _ ("clickOnThePanel"), _ ("toSellTheResource"), 0);
					}
					else {
						if (Quests.GetTransportQuestType () == 3) {
							if (artistTimerLive) {
								SetCustomArrowParameters (arrowCoord, _ ("clickOnThePanel"), _ ("toLaunchArtistsMoveTransport"), 0);
							}
							else {
								SetCustomArrowParameters (arrowCoord, _ ("clickOnThePanel"), _ ("toSellTheResource"), 0);
							}
						}
						else {
							if (!specialText)
								SetCustomArrowParameters (arrowCoord, _ ("clickOnThePanel"), _ ("toLaunchSpecialTransport"), 0);
							else
								SetCustomArrowParameters (arrowCoord, _ ("clickOnThePanel"), _ ("toSellTheResource"), 0);
						}
					}
					SetCustomArrow (true);
				}
				else {
					SetCustomArrow (false);
				}
			}
		}
		
		// Воздушный поезд
		if (city.airship_time != 0) {
			// airship_time is compared in seconds here, unlike the millisecond helper timestamps.
			// With AirshipTime 60 and 600 s elapsed, 3000 s remain.
			int timeDiff = AirshipTime * 60 - ((int)(Core.getTime() / 1000) - (int)(city.airship_time));
			for (int k = 0; k < 5; ++k) {
				GUILabel (airshipTimeToDraw [k], Functions.TimeToShortString (timeDiff));
			}
		}
		
		base.Update();
	}
	
	/// <summary>
	/// Unity entry point. It loads textures, computes every layout rect from cityFonX, cityFonY and
	/// the shared UIDialog textures, builds the scroller and finally runs setInfoCity. BasicStart
	/// is called after width, height and posFonY are set.
	/// </summary>
	void Start ()
	{
		keepOpenedOnTouchedOutside = true;
		LoadTextures ();	
		
		typeDialog = 4; //for tutorial
		fabricaPanel00width = 733;
		fabricaPanel00height = 541;
		
		if (ghost1 == null)
			ghost1 = Core.loadTexture("GUI/task/ActHelloweenDay/ghost_01");

		if (ghost2 == null)
			ghost2 = Core.loadTexture("GUI/task/ActHelloweenDay/ghost_02");
		
		gears.Add (new UITexture (Core.loadTexture ("GUI/gears/sh_01")));
		gears.Add (new UITexture (Core.loadTexture ("GUI/gears/sh_02")));
		gears.Add (new UITexture (Core.loadTexture ("GUI/gears/sh_03")));
		gears.Add (new UITexture (Core.loadTexture ("GUI/gears/sh_04")));
		
		AirshipTime = (int)Core.getConstant ("AIRSHIP_TIME");
		
		shopPanel = UIDialog.shopPanel1;
		storePanel = UIDialog.storePanel1;
		academyPanel = UIDialog.academyPanel1;
		townhallPanel = UIDialog.townhallPanel1;

		width = fabricaPanel00width;
		// The height adds four ninths of the pero texture height on top of the panel height.
		height = fabricaPanel00height + (int)(UIDialog.pero.height*4.0f/9.0f);
		isNO = false;
		
		// The content starts half an arrow button's width in, so the left arrow half overlaps the
		// picture's edge.
		cityFonX = UIDialog.leftBtnTexture.width / 2 - 9;
		posFonY = UIDialog.pero.height / 2 + 25;
		cityFonY = UIDialog.pero.height / 2 + 25;
		
		BasicStart ();

		// peroRect sits at 90% of the panel width, one pero height above the content top.
		peroRect = new Rect (cityFonX + (fabricaPanel00width - 10) * 0.9f,
			cityFonY - UIDialog.pero.height,
			UIDialog.pero.width,
			UIDialog.pero.height);
		
		leftBtnRect = new Rect (cityFonX - UIDialog.leftBtnTexture.width / 2 + 4, cityFonY + (fabricaPanel00height - 24) / 4,
			UIDialog.leftBtnTexture.width, UIDialog.leftBtnTexture.height);
		rightBtnRect = new Rect (cityFonX + (fabricaPanel00width - 14) - UIDialog.rightBtnTexture.width / 2, cityFonY  + (fabricaPanel00height - 24) / 4,
			UIDialog.rightBtnTexture.width, UIDialog.rightBtnTexture.height);
		// The big hit areas double the arrow size. The left one extends outward to the left and
		// the right one outward to the right, and both are centred vertically on their arrow.
		bigLeftBtnRect = new Rect (leftBtnRect.x-leftBtnRect.width, leftBtnRect.y-leftBtnRect.height*0.5f, leftBtnRect.width*2, leftBtnRect.height*2);
		bigRightBtnRect = new Rect (rightBtnRect.x, rightBtnRect.y-rightBtnRect.height*0.5f, rightBtnRect.width*2, rightBtnRect.height*2);
		
		//кнопки с изображением + на ЗДАНИЯХ в центре
		AirshipRect = new Rect (cityFonX + 255, cityFonY + 75, UIDialog.Airship.width, UIDialog.Airship.height);
		// Gold button under the airship picture. Depending on the airship state, it becomes the
		// buy or the send target in DialogPreInit.
		airshipButtonRect = new Rect (
			cityFonX + 233, 
			cityFonY + 168, 
			1.8f*UIDialog.btnGold1.width / 2,
			1.5f*UIDialog.btnGold1.height / 2.2f
			);
		AddButton("AirshipButton", airshipButtonRect);

		//кнопки  в стилизованном окошке слева внизу
		StoresBtnRect = new Rect (
			cityFonX + 13, 
			cityFonY + 39, 
			1.9f*UIDialog.btnGold1.width / 2,
			1.5f*UIDialog.btnGold1.height / 2.2f
			);
		
		// The four building buttons share one size and sit in a row at x offsets 13, 185, 358 and
		// 532 from cityFonX, all 39 below cityFonY.
		TownhallBtnRect = new Rect (
			cityFonX + 185, 
			cityFonY + 39, 
			1.9f*UIDialog.btnGold1.width / 2,
			1.5f*UIDialog.btnGold1.height / 2.2f
			);
		
		AcademyBtnRect = new Rect (
			cityFonX + 358,
			cityFonY + 39, 
			1.9f*UIDialog.btnGold1.width / 2,
			1.5f*UIDialog.btnGold1.height / 2.2f
			);
		ShopsBtnRect = new Rect (
			cityFonX + 532, 
			cityFonY + 39, 
			1.9f*UIDialog.btnGold1.width / 2,
			1.5f*UIDialog.btnGold1.height / 2.2f
			);
		
		
		// The helper figures stand on the bottom edge of the shop panel: the shopkeeper 20 from
		// the right edge, the trader 200 from it and the fortune teller 590 from it. Each gold
		// button is placed relative to its figure.
		shopkeeperRect = new Rect (cityFonX + fabricaPanel00width - UIDialog.shopkeeper.width - 20, cityFonY + shopPanel.height - UIDialog.shopkeeper.height, UIDialog.shopkeeper.width, UIDialog.shopkeeper.height);
		shopkeeperButtonRect = new Rect (shopkeeperRect.x - 55, shopkeeperRect.y + 106, UIDialog.btnGold1.width * 1.5f / 2, UIDialog.btnGold1.height * 1.5f / 2.2f);
		traderRect = new Rect (cityFonX + fabricaPanel00width - UIDialog.trader.width - 200, cityFonY + shopPanel.height - UIDialog.trader.height, UIDialog.trader.width, UIDialog.trader.height);
		traderButtonRect = new Rect (traderRect.x - 15, traderRect.y + 106, UIDialog.btnGold1.width *1.5f / 2, UIDialog.btnGold1.height * 1.5f / 2.2f);
		fortunetellerRect = new Rect (cityFonX + fabricaPanel00width - UIDialog.fortuneteller.width - 590, cityFonY + shopPanel.height - UIDialog.fortuneteller.height - 6, UIDialog.fortuneteller.width, UIDialog.fortuneteller.height);
		fortunetellerButtonRect = new Rect (fortunetellerRect.xMax - UIDialog.btnGold1.width + 50, fortunetellerRect.y + 129, UIDialog.btnGold1.width * 1.5f / 2, UIDialog.btnGold1.height * 1.5f / 2.2f);
		AddButton("FortuneButton", fortunetellerRect);
		
		// The shopkeeper's hit area spans from its gold button's left edge over the whole figure.
		AddButton("ShopkeeperButton", Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax));
		AddButton("Stylus", peroRect);

		
		
		// Slot i has centre x = cityFonX + 30 + i * (borderItem.height + 12) + borderItem.width /
		// 2 and a fixed y of borderItem.height / 2 + 15.
		for (int i = 0; i < 100; i++) {
			coordOfRes.Add (new Vector2 (
				cityFonX + 30 + (UIDialog.borderItem.height + 12) * i + UIDialog.borderItem.width / 2, 
				UIDialog.borderItem.height / 2 + 15
				));
		}
		
		MenuPanel.Instance.HideMenuPanel ();
		
		if (resPlus == null) {
			resPlus = UILoadTexture ("plusmarker");
		}
		
		if (resMinus == null) {
			resMinus = UILoadTexture ("minusmarker");
		}
		
		if (resBonus == null) {
			resBonus = UILoadTexture ("bonusmarker");
		}
		
		// The scroller holds every panel sprite. It is placed below the building picture at z -50,
		// and its width is the panel width minus 60.
		scroller = new UIScrollableHorisontalLayout (FirstToolkit (), 10);
		scroller.position = 
			new Vector3 (50 + left, -(cityFonY + (fabricaPanel00height - 24) / 1.5f + UIDialog.borderItem.height / 2 + 15), -50);
		scroller.baseOffsetChild = new Vector2 (left, top);
		scroller.baseMargin = new Vector4 (10, 0, 50, 0);
		scroller.setSize (fabricaPanel00width-60, UIDialog.borderItem.height + 30);
		
		
		// Подключаем обработчик события нажатия на панель
		scroller.onTouchMovedHandler = delegate {
			resForArrow = -1;
			if (TaskController.IsTutorial () && TaskController.GetTaskName () == "sellResource") {
				return;
			}
			if (!traderChosenState)
				SetCustomArrow (false);
		};
		
		// First full build for the current idCity.
		setInfoCity ();
	}
	
	/// <summary>
	/// Taps outside the dialog still switch city when they land in the enlarged arrow areas.
	/// </summary>
	public override void TouchOutside (Vector2 pos)
	{
		if (bigLeftBtnRect.Contains (pos)) {
			OnLeftBtnClicked ();
		}
		if (bigRightBtnRect.Contains (pos)) {
			OnRightBtnClicked ();
		}
	}
	
	/// <summary>
	/// Picks one FallingStars instance to show the money and experience won at centerCoords. It
	/// takes the one with the largest AnimationTime and stops at the first infinite value, which
	/// DrawFS skips. An instance whose time is 0 or less is never picked, so nothing plays when all
	/// are at or below 0.
	/// </summary>
	private void ShotFS (int money, int exp, Vector2 centerCoords)
	{
		InitFS ();
		FallingStars bestStars = null;
		float bestTime = 0.0f;
		
		foreach (FallingStars star in fsCache) {
			float t = star.AnimationTime;
			
			if (bestTime < t) {
				bestTime = t;
				bestStars = star;
				
				if (float.IsInfinity (t)) {
					break;
				}
			}
		}
		
		if (bestStars != null) {
			bestStars.setMoneyCount (money);
			bestStars.setExpCount (exp);
			bestStars.SetCoinsTex (FallingStars.SilverTex);
			bestStars.setStarScale (new Vector3 (.5f, .5f, .5f));
			bestStars.ShotGUI (centerCoords);
		}
	}
	
	/// <summary>
	/// Stops every cached effect. It is called on activation, deactivation and city change, so no
	/// stars carry over between cities.
	/// </summary>
	private void StopFS ()
	{
		InitFS ();
		foreach (FallingStars star in fsCache) {
			star.Stop ();
		}
	}
	
	/// <summary>
	/// Draws only the instances whose AnimationTime is finite, passing each the label style.
	/// </summary>
	private void DrawFS (GUIStyle titleStyle)
	{
		foreach (FallingStars star in fsCache) {
			if (!float.IsInfinity (star.AnimationTime)) {
				star.onGUI (titleStyle);
			}
		}
		
	}
	
	/// <summary>
	/// The falling-star labels are drawn before the base dialog GUI.
	/// </summary>
	protected override void DrawGUI ()
	{
		flyingLabelStyle.normal.textColor = highlightColor;
		DrawFS (flyingLabelStyle);
		base.DrawGUI ();
	}
	
	/// <summary>
	/// Builds the interactive parts: the no-resources text, fortune teller, shopkeeper, trader, all
	/// resource panels, the pero and title buttons, the city arrows and the swipe check.
	/// </summary>
	public override void DialogInit (int wnd)
	{
		if (isPause)
			return;
		
		if (!city.IsTreasurerActive ())
			noResLabel = GUILabel (new Rect(0, 400, width, 50), _ ("noRes"), UIDialog.labelStyle);
		else
			noResLabel = GUILabel (new Rect(0, 400, width, 50), _ ("noResTreasurer"), UIDialog.labelStyle);
		// The message is hidden when the city holds any resource or has a special transport panel.
		noResLabel.hidden = (resInCity.Count > 0) || (typeRes.Contains(-10));

		// airship_level 2 or 3 shows the fortune teller as active with only its caption. Other
		// levels draw its hire button and make the figure clickable.
		if(city.airship_level == 3 || city.airship_level == 2) {
			GUIDrawTexture(fortunetellerRect, UIDialog.fortunetellerActive);
			Rect frt = new Rect (fortunetellerRect.xMax - UIDialog.shopkeeper.width - 10, fortunetellerRect.yMax - UIDialog.fortuneteller.height + 38, 100, 100);
			Label3D (frt, _("fortune_teller"), shadowColor, highlightColor, new UITextStyle (UIDialog.labelStyle) { alignment = TextAnchor.LowerCenter }, (Screen.height == 320) ? 2 : 1);
		} else {
			GUIDrawTexture(fortunetellerRect, UIDialog.fortuneteller);
			GUIButton(fortunetellerRect, string.Empty, FortuneButtonClicked);
			GUIDrawTexture (fortunetellerButtonRect, UIDialog.btnGold1);
			Rect frt = new Rect (fortunetellerRect.xMax - UIDialog.shopkeeper.width - 10, fortunetellerRect.yMax - UIDialog.fortuneteller.height + 38, 100, 100);
			Label3D (frt, _ ("fortune_teller"), shadowColor, highlightColor, new UITextStyle (UIDialog.labelStyle) { alignment = TextAnchor.LowerCenter }, (Screen.height == 320) ? 2 : 1);
			GUILabel (fortunetellerButtonRect, _ ("hire"), new UITextStyle (UIDialog.labelStyle) { color = labelColor });
		}
		
		// The shopkeeper counts as active within TRESURER_TIME minutes of hiring, or when
		// immortal. In that state its texture is flipped horizontally.
		if (Core.getTime () - city.treasurer < 60000 * Convert.ToInt32 (Core.getConstant ("TRESURER_TIME")) || city.immortalTreasurer) {
			UISprite scroogee = GUIDrawTexture (shopkeeperRect, UIDialog.shopkeeperActive);
			UIUVRect scrogeeFrameUV = scroogee.uvFrame;
			scrogeeFrameUV.flipHorizontally ();
			scroogee.uvFrame = scrogeeFrameUV;
			
			// An immortal treasurer gets no restart button and no countdown.
			if(!city.immortalTreasurer) {
				GUIButton(Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax), string.Empty, ShopkeeperButtonClicked);
				
				int timeDiff = 60 * Convert.ToInt32 (Core.getConstant ("TRESURER_TIME")) - ((int)(Core.getTime() / 1000) - (int)(city.treasurer / 1000));
				scroogeTimeLabel = Label3D (new Rect (shopkeeperRect.xMax - UIDialog.shopkeeper.width - 42, shopkeeperRect.yMax - UIDialog.shopkeeper.height + 45, UIDialog.shopkeeper.width, 100), Functions.TimeToShortString (timeDiff), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
				GUIDrawTexture (shopkeeperButtonRect, UIDialog.btnGold1);
				GUILabel (shopkeeperButtonRect, _ ("restart"), new UITextStyle (UIDialog.labelStyle) { color = labelColor });
			}
		} else {
			GUIDrawTexture (shopkeeperRect, UIDialog.shopkeeper);
			GUIButton(Rect.MinMaxRect(shopkeeperButtonRect.xMin, shopkeeperRect.yMin, shopkeeperRect.xMax, shopkeeperRect.yMax), string.Empty, ShopkeeperButtonClicked);
			scroogeTimeLabel = null;
			GUIDrawTexture (shopkeeperButtonRect, UIDialog.btnGold1);
			Label3D (new Rect (shopkeeperRect.xMax - UIDialog.shopkeeper.width - 56, shopkeeperRect.yMax - UIDialog.shopkeeper.height + 45,UIDialog.shopkeeper.width + 30, 100), _ ("shopkeeper"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
			GUILabel (shopkeeperButtonRect, _ ("hire"), new UITextStyle (labelStyle) { color = labelColor });
		}
		
		// With an active trader, both the figure and the gold button toggle resource choice
		// through TraderButtonChoise. A trader whose time has passed, or who was never hired,
		// opens the hire dialog instead.
		if (Core.getTime () - city.trader < 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) || city.immortalTrader) {
			UISprite trader = GUIDrawTexture (traderRect, UIDialog.traderActive);
			UIUVRect traderFrameUV = trader.uvFrame;
			traderFrameUV.flipHorizontally ();
			trader.uvFrame = traderFrameUV;
			GUIButton(Rect.MinMaxRect(traderButtonRect.xMin, traderRect.yMin, traderRect.xMax, traderRect.yMax), string.Empty, TraderButtonChoise);
			if (!city.immortalTrader) {
				int timeDiff = 60 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) - ((int)(Core.getTime() / 1000) - (int)(city.trader / 1000));
				traderTimeLabel = Label3D (new Rect (traderRect.xMax - UIDialog.trader.width - 12, traderRect.yMax - UIDialog.trader.height + 45, UIDialog.trader.width, 100), Functions.TimeToShortString (timeDiff), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
			}
			traderButton = (UIZoomButton)GUIButton (traderButtonRect, UIDialog.btnGold1, TraderButtonChoise);
			traderButtonLabel = GUILabel (traderButtonRect, _ ("choise"), new UITextStyle (UIDialog.labelStyle) { color = labelColor });
		} else {
			GUIDrawTexture (traderRect, UIDialog.trader);
			GUIButton(Rect.MinMaxRect(traderButtonRect.xMin, traderRect.yMin, traderRect.xMax, traderRect.yMax), string.Empty, TraderButtonClicked);
			traderTimeLabel = null;
			GUIDrawTexture (traderButtonRect, UIDialog.btnGold1);
			Label3D (new Rect (traderRect.xMax - UIDialog.trader.width - 15, traderRect.yMax - UIDialog.trader.height + 45, UIDialog.trader.width + 30, 100), _ ("trader"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
			GUILabel (traderButtonRect, _ ("hire"), new UITextStyle (labelStyle) { color = labelColor });
		}
		
		// One panel per slot rect, created in index order after the helpers.
		for (int i = 0; i < resButtonRect.Count; i++) {
			CreateResButton (i);
		}
		
		scroller.calculateMinMaxInsets ();
		
		GUIButton (peroRect, UIDialog.pero, StylusClicked);
		
		GUIButton (titleRect, string.Empty, StylusClicked);
		
		// With a single city, no arrows, big hit areas or swipe handling are created.
		if (AllStationsInfo.getCityCount () == 1)
			return;
		GUIButton(leftBtnRect, UIDialog.leftBtnTexture, OnLeftBtnClicked, LeftBtnOnMouseEnter);
		GUIButton(rightBtnRect, UIDialog.rightBtnTexture, OnRightBtnClicked, RightBtnOnMouseEnter);
		GUIButton (bigLeftBtnRect, string.Empty, OnLeftBtnClicked);
		GUIButton (bigRightBtnRect, string.Empty, OnRightBtnClicked);
		
		// Swipe detection polls the mouse phase. A push starts a drag and a release ends it; on
		// every other frame the current position becomes the drag's end point.
		if(GUIMouseHandler.GetMousePhase () == GUIMouseHandler.mouseStates.PUSHED && !isDragStarted) {
			OnStartDrag ();
		}
		if (GUIMouseHandler.GetMousePhase () == GUIMouseHandler.mouseStates.RELEASED && isDragStarted) {
			OnFinishDrag ();	
		}
		else {
			controllerPosOnStopDrag = MouseHandler.GetControllerPosition ();
		}
	}
	
	/// <summary>
	/// Starts the city's special transport and closes the dialog.
	/// </summary>
	private void SpecialTransportClicked ()
	{
		city.StartSpecialTransportation ();
		Deactivate ();
	}
	
	/// <summary>
	/// Draws the static background: the building panels, window frame, lower panel and airship
	/// area, plus the four building buttons with their level and bonus texts.
	/// </summary>
	public override void DialogPreInit (int wnd)
	{
		if (isPause)
			return;
		
		// Window rect centred in a 1024-wide layout and shifted by the dialog's left offset.
		TopDialogRealrect = new Rect (((1024 - fabricaPanel00width)) / 2 - left, 35, fabricaPanel00width - 2, fabricaPanel00height - 4);
		
		GUIDrawTexture (new Rect (cityFonX + 2, cityFonY, storePanel.width, storePanel.height), storePanel, 1);
		GUIDrawTexture(new Rect (cityFonX + 2 + 314, cityFonY, townhallPanel.width, townhallPanel.height), townhallPanel, 1);
		GUIDrawTexture (new Rect (cityFonX + 2 + 413, cityFonY, academyPanel.width, academyPanel.height), academyPanel, 1);
		GUIDrawTexture (new Rect (cityFonX + 2 + 494, cityFonY, shopPanel.width, shopPanel.height), shopPanel, 1);
		DrawWindowCenter (new Rect (TopDialogRealrect.x, cityFonY + (fabricaPanel00height - 24) / 1.65f, TopDialogRealrect.width, TopDialogRealrect.yMax - (cityFonY + (fabricaPanel00height - 24) / 1.65f)));
		DrawWindowBorder (TopDialogRealrect);

		GUIDrawTexture (new Rect (cityFonX + 6, cityFonY + (fabricaPanel00height - 24) / 1.65f, UIDialog.gorodPanel02.width, UIDialog.gorodPanel02.height), UIDialog.gorodPanel02);

		// airship_level 0 or 2 offers a purchase. Otherwise the airship is either on its way
		// (airship_time set) or ready to be equipped and sent.
		if (city.airship_level == 0 || city.airship_level == 2) {
			GUIDrawTexture (AirshipRect, UIDialog.Airship);
			
			GUIDrawTexture (airshipButtonRect, UIDialog.btnGold1);
			GUIButton (airshipButtonRect, string.Empty, OnBuyAirship);
			Label3D (new Rect (
				cityFonX + 245, 
				airshipButtonRect.y - 28,
				UIDialog.btnGold1.width * 0.75f,
				airshipButtonRect.height), 
				_ ("airship"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
			GUILabel (airshipButtonRect, _ ("buyAirship"), new UITextStyle (UIDialog.labelStyle) { color = labelColor });
			GUIButton (new Rect (
				AirshipRect.x, 
				AirshipRect.y + AirshipRect.height, 
				AirshipRect.width, 
				AirshipRect.height), 
				string.Empty, OnBuyAirship);
		} 
		else {
			//кнопка купить/отправить
			if (city.airship_time != 0) {
				GUIDrawTexture (AirshipRect, UIDialog.Airship);
				Label3D (new Rect (
					cityFonX + 235, 
					airshipButtonRect.y - 30,
					UIDialog.btnGold1.width * 0.9f,
					airshipButtonRect.height), 
					_ ("airshipOnTheWay"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
				int timeDiff = AirshipTime * 60 - ((int)(Core.getTime() / 1000) - (int)(city.airship_time));
				// Arrived. The trip fields are cleared and the station is saved, so the next build
				// shows the send button.
				if (timeDiff <= 0) {
					city.airship_time = 0;
					city.airship_friend_resource = string.Empty;
					city.airship_friend = string.Empty;
					city.saveStationState ();
				} 
				else {
					airshipTimeToDraw = Label3D (
						new Rect (
							cityFonX + 252, 
							airshipButtonRect.y + 5, 
							UIDialog.btnGold1.width*0.75f,
							airshipButtonRect.height), 
						Functions.TimeToShortString (timeDiff), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
				}
			} 
			else {
				GUIDrawTexture (AirshipRect, UIDialog.ActiveAirship);
				GUIButton (new Rect(
					AirshipRect.x,
					AirshipRect.y + AirshipRect.height,
					AirshipRect.width,
					AirshipRect.height), 
					string.Empty, OnSendAirship);
				GUIDrawTexture (airshipButtonRect, UIDialog.btnGold1);
				GUIButton (airshipButtonRect, string.Empty, OnSendAirship);
				Label3D (new Rect (
					cityFonX + 245, 
					airshipButtonRect.y - 28, 
					UIDialog.btnGold1.width*0.75f,
					airshipButtonRect.height), 
					_ ("airship"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
				GUILabel (airshipButtonRect, _ ("equipAirship"), new UITextStyle (UIDialog.labelStyle) { color = labelColor });
			}
		}
		
		Label3D (new Rect (ShopsBtnRect.x+10, ShopsBtnRect.y - 20, 150, 20), _ ("shops"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
		GUIDrawTexture (ShopsBtnRect, UIDialog.btnGold1);
		// Levels below 7 get a plus badge, and both the badge and the gold button open the upgrade
		// dialog through SomeButtonClicked. At level 7 the button is still drawn but has no click
		// handler.
		if (city.shopLevel < 7) {
			Rect shopBtnPlusRect = new Rect (ShopsBtnRect.x + ShopsBtnRect.width - 33, ShopsBtnRect.y - 5, UIDialog.zBtn.width, UIDialog.zBtn.height);
			GUIDrawTexture (shopBtnPlusRect, UIDialog.zBtn);
			GUIButton (shopBtnPlusRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.SHOP);
			});
			GUIButton (ShopsBtnRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.SHOP);
			});
		}
		GUILabel (new Rect (ShopsBtnRect.x, ShopsBtnRect.y + 10, 150, 20), string.Format (_ ("LevelCity"), city.shopLevel), new UITextStyle (UIDialog.labelStyle){color = UIDialog.labelColor});
		Label3D (new Rect (ShopsBtnRect.x - 75 + UIDialog.btnGold1.width * 1.5f/4, ShopsBtnRect.y + 50, 170, 20), shopInfo, shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);

		Label3D (new Rect (TownhallBtnRect.x+10, TownhallBtnRect.y - 20, 150, 20), _ ("townhall"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
		GUIDrawTexture (TownhallBtnRect, UIDialog.btnGold1);
		if (city.townhallLevel < 7) {
			Rect townHallBtnPlusRect = new Rect (TownhallBtnRect.x + TownhallBtnRect.width - 33, TownhallBtnRect.y - 5, UIDialog.zBtn.width, UIDialog.zBtn.height);
			GUIDrawTexture (townHallBtnPlusRect, UIDialog.zBtn);
			GUIButton (townHallBtnPlusRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.TOWNHALL);
			});
			GUIButton (TownhallBtnRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.TOWNHALL);
			});
		}
		GUILabel (new Rect (TownhallBtnRect.x, TownhallBtnRect.y + 10, 150, 20), string.Format (_ ("LevelCity"), city.townhallLevel), new UITextStyle (UIDialog.labelStyle){color = UIDialog.labelColor});
		Label3D (new Rect (TownhallBtnRect.x - 85 + UIDialog.btnGold1.width * 1.5f/4, TownhallBtnRect.y + 50, 180, 20), townhallInfo, shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
		
		Label3D (new Rect (AcademyBtnRect.x+10, AcademyBtnRect.y - 20, 150, 20), _ ("academy"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
		GUIDrawTexture (AcademyBtnRect, UIDialog.btnGold1);
		if (city.academyLevel < 7) {
			Rect academyBtnPlusRect = new Rect (AcademyBtnRect.x + AcademyBtnRect.width - 33, AcademyBtnRect.y - 5, UIDialog.zBtn.width, UIDialog.zBtn.height);
			GUIDrawTexture (academyBtnPlusRect, UIDialog.zBtn);
			GUIButton (academyBtnPlusRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.ACADEMY);
			});
			GUIButton (AcademyBtnRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.ACADEMY);
			});
		}
		GUILabel (new Rect (AcademyBtnRect.x, AcademyBtnRect.y + 10, 150, 20), string.Format (_ ("LevelCity"), city.academyLevel), new UITextStyle (UIDialog.labelStyle){color = UIDialog.labelColor});
		Label3D (new Rect (AcademyBtnRect.x - 75 + UIDialog.btnGold1.width * 1.5f/4, AcademyBtnRect.y + 50, 170, 20), academyInfo, shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);

		Label3D (new Rect (StoresBtnRect.x+10, StoresBtnRect.y - 20, 150, 20), _ ("depots"), shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
		GUIDrawTexture (StoresBtnRect, UIDialog.btnGold1);
		if (city.storeLevel < 7) {
			Rect storeBtnPlusRect = new Rect (StoresBtnRect.x + StoresBtnRect.width - 33, StoresBtnRect.y - 5, UIDialog.zBtn.width, UIDialog.zBtn.height);
			GUIDrawTexture (storeBtnPlusRect, UIDialog.zBtn);
			GUIButton (storeBtnPlusRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.STORE);
			});
			GUIButton (StoresBtnRect, string.Empty, () => {
				SomeButtonClicked (Station.BuildType.STORE);
			});
		}
		GUILabel (new Rect (StoresBtnRect.x, StoresBtnRect.y + 10, 150, 20), string.Format (_ ("LevelCity"), city.storeLevel), new UITextStyle (UIDialog.labelStyle){color = UIDialog.labelColor});
		// Only the store label is kept, because its fill text changes on sales and additions
		// without a rebuild.
		storeInfoLabel = Label3D (new Rect (StoresBtnRect.x - 85 + UIDialog.btnGold1.width * 1.5f/4, StoresBtnRect.y + 50, 170, 20), storeInfo, shadowColor, highlightColor, UIDialog.labelStyle, (Screen.height == 320) ? 2 : 1);
	}
	
	/// <summary>
	/// Blocked when TaskController.ControllerState is 0, like the other click handlers. Otherwise
	/// it opens the buy dialog and, when QuestCreator lists a sendAirshipTask type, an extra
	/// tutorial info dialog.
	/// </summary>
	private void OnBuyAirship ()
	{
		if (TaskController.ControllerState == 0) {
			return;
		}
		SoundManagerController.PlaySound (SoundType.onClick);
		DialogController.ShowBuyAirshipDialog (city);
		if (QuestCreator.GetTypes ().Contains ("sendAirshipTask")) {
			DialogController.ShowSpecialContractInfoDialog (_ ("airshipTaskTutorial"));	
		}
	}
	
	/// <summary>
	/// Opens the send dialog and closes this one.
	/// </summary>
	private void OnSendAirship ()
	{
		if (TaskController.ControllerState == 0) {
			return;
		}
		SoundManagerController.PlaySound (SoundType.onClick);
		DialogController.ShowSendAirshipDialog (city);
		Deactivate ();
	}
	
	/// <summary>
	/// Static hint flag stored together with the arrow target. When true, the special transport
	/// arrow shows the sell text instead of the launch text.
	/// </summary>
	private static bool specialText = false;
	
	#region Setters for dialog rect and text on some fertility state
	
	public static void SetArrowOnResParams (int idRes)
	{
		SetArrowOnResParams (idRes, false);
	}
	
	/// <summary>
	/// Takes effect only when the top dialog is a city dialog. Update then places the arrow over
	/// that resource's panel on the following frames.
	/// </summary>
	public static void SetArrowOnResParams (int idRes, bool text)
	{
		UICityDialog dialog = (DialogController.TopDialog () as UICityDialog);
		if (dialog == null)
			return;
		specialText = text;
		dialog.resForArrow = idRes;
	}
	
	public static void SetArrowOnAirshipBtnParams ()
	{
		// Each of these setters passes a fixed position and two localized hint keys to
		// SetCustomArrowParameters; the arrow is shown separately through SetCustomArrow.
		SetCustomArrowParameters (new Vector2 (300, 128), _ ("clickOnTheButton"), _ ("toOpenTheAirship"));
	}
	
	public static void SetArrowOnLeftBtnParams ()
	{
		SetCustomArrowParameters (new Vector2 (114.3f, 133), _ ("clickOnTheButton"), _ ("toImproveTheDepot"), 180);
	}

	public static void SetArrowOnTownhallBtnParams () {
		SetCustomArrowParameters (new Vector2 (284.3f, 133), _ ("clickOnTheButton"), _ ("toImproveTheTownhall"), 180);
	}

	public static void SetArrowOnAcademyBtnParams () {
		SetCustomArrowParameters (new Vector2 (454.3f, 133), _ ("clickOnTheButton"), _ ("toImproveTheAcademy"), 180);
	}
	
	public static void SetArrowOnRightBtnParams ()
	{
		SetCustomArrowParameters (new Vector2 (624.3f, 133), _ ("clickOnTheButton"), _ ("toImproveTheShops"), 180);
	}
	
	public static void SetArrowOnScroogeParams ()
	{
		SetCustomArrowParameters (new Vector2 (600, 250), _ ("clickOnTheButton"), _ ("toHireTheScrooge"));
	}
	
	public static void SetArrowOnTraderParams ()
	{
		// The trader hint has an empty first line.
		SetCustomArrowParameters (new Vector2 (345, 320), string.Empty, _ ("toChooseTheTrader"), 0, 0);
	}
	#endregion
	
	/// <summary>
	/// Stops leftover stars, marks the dialog active and notifies the task system that the city
	/// screen opened.
	/// </summary>
	public override void Activate ()
	{
		StopFS ();
		isActive = true;
		this.onActivated ();
		TaskSignalReceiver.OnCityDialog();
	}
	
	/// <summary>
	/// Closing stops the stars and notifies the task system before the base deactivation callback.
	/// </summary>
	public override void Deactivate ()
	{
		StopFS ();
		
		TaskSignalReceiver.OnCityDialogClosed();
		isActive = false;
		this.onDeactivated ();
	}
	
	/// <summary>
	/// Switches to another city. It clears the arrow and effects and empties the ticker cache so
	/// prices are fetched fresh. It rebuilds only when the dialog is active; an inactive dialog
	/// keeps the new id until setInfoCity next runs.
	/// </summary>
	public void setId (int id)
	{
		resForArrow = -1;
		SetCustomArrow (false);
		StopFS ();
		tickerRes.Clear ();
		this.idCity = id;
		if (isActive)
			setInfoCity ();
	}
	
	/// <summary>
	/// Ghost tap. It resets the city's ghost type so a new ghost may appear 5 s later, then rolls
	/// at most twice. A first roll under GetHalloweenFeatherDropChance(false) gives loot1 and the
	/// plain broom; otherwise a second, independent roll under the true variant gives loot2 and the
	/// magic broom.
	/// </summary>
	void onGhostClicked() {
		city.lastGhostType = 0;
		city.lastGhostDieTime = Time.time;
		ghostBtn.destroy ();
		ghostBtn = null;
		isGhostClicedTime = Time.time;
		isGhostClicked = true;
		if (UnityEngine.Random.Range (0f, 100f) < PromoActions.GetHalloweenFeatherDropChance (false)) {
			Texture tex = Core.loadTexture ("GUI/task/ActHelloweenDay/Broomstick");
			GUIDrawTexture (ref broomSprite, new Rect (city.lastGhostPos.x, city.lastGhostPos.y, tex.width, tex.height), tex, -8);
			Core.addAdditionalLoot (1, "loot1");
		} else if (UnityEngine.Random.Range (0f, 100f) < PromoActions.GetHalloweenFeatherDropChance (true)) {
			Core.addAdditionalLoot (1, "loot2");
			Texture tex = Core.loadTexture ("GUI/task/ActHelloweenDay/Broomstick_magic");
			GUIDrawTexture (ref broomSprite, new Rect (city.lastGhostPos.x, city.lastGhostPos.y, tex.width, tex.height), tex, -8);
		}
	}
	
	/// <summary>
	/// Full rebuild for idCity. It drops the trader gear, trader choice, trader button and ghost
	/// button, and may spawn a ghost. It then rebuilds the panel lists with the arrow's resource
	/// first and the special panel ahead of all, prices each panel, refreshes building textures and
	/// bonus texts, and reconstructs the dialog.
	/// </summary>
	public void setInfoCity ()
	{
		// Shop table keyed by building kind. Entries "1", "3" and "4" are read below for the shop,
		// academy and townhall bonuses by level.
		Hashtable gs = (Hashtable)Core.getShopInfo () ["shops"];
		city = AllStationsInfo.getCity (idCity);

		if (resProgressSprite != null) {
			scroller.beginUpdates ();
			scroller.removeChild (resProgressSprite);
			scroller.endUpdates ();
			resProgressSprite.destroy ();
			resProgressSprite = null;
		}
		
		// Leaving choice mode also hides the resource arrows.
		if (traderChosenState) {
			traderChosenState = false;
			ArrowController.ShowArrowOnRes (false);
		}
		
		if (traderButton != null) {
			traderButton.destroy ();
			traderButton = null;
			traderButtonLabel.destroy ();
			traderButtonLabel = null;
		}
		if(ghostBtn != null) {
			ghostBtn.destroy();
			ghostBtn = null;
		}
		if(ghostSprite != null) {
			ghostSprite.hidden = true;
		}
		isGhostClicedTime = 0;
		isGhostClicked = false;
		if(TaskController.CheckTaskName("HalloweenDaySale")){
			// Ghost spawn while the HalloweenDaySale task is active requires no ghost present, at
			// least 5 s since the last one died, and a 90% roll. The type is 1 or 2. r2 ranges
			// over 0 to 4, and 4 has no case, so the ghost keeps its previous position.
			if(city.lastGhostType == 0 && Time.time - city.lastGhostDieTime > 5 && UnityEngine.Random.Range(0f, 1f) < 0.9f) {
				city.lastGhostType = (int) UnityEngine.Random.Range(1f, 2.999f);
				int r2 = (int)  UnityEngine.Random.Range(0f, 4.99f);
				switch(r2) {
					case 0:  city.lastGhostPos = new Vector2(200, 260f); break;
					case 1:  city.lastGhostPos = new Vector2(400, 250f); break;
					case 2: city.lastGhostPos = new Vector2(460, 180f); break;
					case 3: city.lastGhostPos = new Vector2(560, 160f); break;
				}
			}
			// Any ghost, new or kept from before on the Station, is redrawn at full size and
			// opacity with its tap button.
			if(city.lastGhostType != 0) {
				Texture tex = ghost1;
				if(city.lastGhostType == 2)
					tex = ghost2;
				ghostBtn = GUIButton(new Rect(city.lastGhostPos.x, city.lastGhostPos.y, tex.width, tex.height), string.Empty, onGhostClicked);
				GUIDrawTexture(ref ghostSprite, new Rect(city.lastGhostPos.x, city.lastGhostPos.y, tex.width, tex.height), tex, -8);
				ghostSprite.hidden = false;
				ghostSprite.scale = new Vector3(1, 1, 1);
				ghostSprite.color = new Color(1, 1, 1, 1);
			}
		}

		resInCity = city.getResInCity ();
		
		// Old panels leave the scroller and are destroyed before the parallel lists are cleared.
		for (int i = 0; i < resButton.Count; i++) {
			DestroyResButton (i);
		}
		
		costexpText.Clear ();
		resButtonRect.Clear ();
		resButton.Clear ();
		typeRes.Clear ();
		
		scroller.clear ();
		
		artistsResButton = -1;
		neadShowArtistTimer = false;
		artistTimerLive = false;
		
		// Сортировка временного массива так чтобы был на первом месте
		ArrayList resInCityTmp = new ArrayList ();
		// The arrow's resource is moved to the front, so its panel falls within the first five,
		// the only ones Update points at.
		foreach (DictionaryEntry e in resInCity) {
			if ((int)e.Key != resForArrow) {
				resInCityTmp.Add (e);
			} else {
				resInCityTmp.Insert (0, e);
			}
		}
		
		// Добавление кнопок
		int i1 = 0;
		countResInCity = 0;
		
		Task blueTask = null;
		// Transport quest types 0 to 6 each select the task that may offer a special transport
		// panel.
		if (Quests.GetTransportQuestType () == 0)
			blueTask = QuestCreator.GetTaskById ("TransportationQuest");
		if (Quests.GetTransportQuestType () == 1)
			blueTask = QuestCreator.GetTaskById ("CharacterMoveQuest");
		if (Quests.GetTransportQuestType () == 2)
			blueTask = QuestCreator.GetTaskById ("old_GiftMoveQuest");
		if (Quests.GetTransportQuestType () == 3)
			blueTask = QuestCreator.GetTaskById ("ArtistsMoveQuest");
		if (Quests.GetTransportQuestType () == 4)
			blueTask = QuestCreator.GetTaskById ("ValentineMoveManQuest");
		if (Quests.GetTransportQuestType () == 5)
			blueTask = QuestCreator.GetTaskById ("ValentineMoveWomanQuest");
		if (Quests.GetTransportQuestType () == 6)
			blueTask = QuestCreator.GetTaskById ("VictoryQuest");
		
		ESDebug.Log ("specialTransportTask 1");
		if (blueTask != null) {
			int cityWithSpecialTransportBtn = blueTask.GetCityWithSpecialTransportBtn ();
			// finalBtn requires objName "1", exactly one step left (or, for VictoryQuest, one
			// below its first local target), and no transport task started.
			bool finalBtn = blueTask.objName == "1"
				&& ((blueTask.currentValToComplete == blueTask.valToComplete - 1) ||
				   (blueTask.currentValToComplete == blueTask.localValsToComplete[0] - 1 && blueTask.DailyId == "VictoryQuest"))
				&& Quests.GetTransportTaskStartId () == -1;
			ESDebug.Log ("specialTransportTask 2 finalBtn = " + finalBtn);
			// появилось задание на спецтранспорт и это задание можно запустить с этого склада, при этом он не совершает транспортировку, и нет транспортировки (в данный момент) для квеста
			if ((!city.IsSpecialTransport && !finalBtn && cityWithSpecialTransportBtn == city.idOnServer && Quests.GetTransportTaskStartId () == -1) ||
				(finalBtn && city.idOnServer == blueTask.GetSpecialTransportDestinationCity ())) {
				ESDebug.Log ("specialTransportTask 3");
				// The special panel takes slot 0 with an empty cost text, pushing every resource
				// one slot right.
				typeRes.Add (-10);
				resButtonRect.Add (new Rect (((Vector2)coordOfRes[i1]).x - UIDialog.borderItem.width / 2, ((Vector2)coordOfRes[i1]).y - UIDialog.borderItem.height / 2 - 4, UIDialog.borderItem.width, UIDialog.borderItem.height));
				resButton.Add (new ResButton ());
				costexpText.Add (string.Empty);
				i1++;
			}
		}
		// кнопки с ресурсами в скролл вид занесены
		foreach (DictionaryEntry item in resInCityTmp) {
			// Raw amounts are summed here for the store fill text.
			typeRes.Add ((int)item.Key);
			countResInCity += (float)item.Value;
			resButtonRect.Add (new Rect (((Vector2)coordOfRes[i1]).x - UIDialog.borderItem.width / 2, ((Vector2)coordOfRes[i1]).y - UIDialog.borderItem.height / 2 - 4, UIDialog.borderItem.width, UIDialog.borderItem.height));
			resButton.Add (new ResButton ());
			
			int resType = (int)item.Key;
			Station resCity = null;
			// Types below 5 are priced from this city. Other types are priced from whichever
			// railway neighbour produces them, with the last match winning. With no producer
			// found, the cost text is empty.
			if (resType < 5) {
				resCity = city;
			} else {
				for (int j = 0; j < city.railWays.Count; j++) {
					RailWay railway = (RailWay)city.railWays[j];
					Station station = null;
					if (railway.station1.idOnServer != city.idOnServer) {
						station = railway.station1;
					} else {
						station = railway.station2;
					}
					string stationType = station.getLibraryName ();
					ArrayList factProd = (ArrayList)AllStationsInfo.factProd[stationType];
					for (int k = 0; k < factProd.Count; k++) {
						ResourseInfo prodresinfo = (ResourseInfo)factProd[k];
						if (prodresinfo.typeID == resType)
							resCity = station;
					}
				}
			}
			
			if (resCity != null) {
				FullResInfo resInfo = new FullResInfo (resType, resCity);
				// The ticker is fetched once per resource and reused while this city is shown.
				ForexTicker tickr = (ForexTicker)tickerRes[typeRes[i1]];
				if (tickr == null) {
					tickr = Forex.GetTicker ((int)typeRes[i1]);
					tickerRes[typeRes[i1]] = tickr;
				}
				// Value per unit of conversion time. For example, ticker 1.2, cost 50, PRICE_CONST
				// 2 and convTime 3 give 1.2 * 50 * 2 / 60 = 2. Experience uses fullExp the same
				// way and is raised to at least 1.
				int cost = (int)(tickr.price * resInfo.cost * Core.getConstant ("PRICE_CONST") / (20 * resInfo.convTime));
				int exp = (int)(tickr.price * resInfo.fullExp * Core.getConstant ("PRICE_CONST") / (20 * resInfo.convTime));
				if (exp <= 0) {
					exp = 1;
				}
				// Narrower spacing on small screens, where the text is larger.
				if (!useBigFonts)
					costexpText.Add (cost.ToString () + "       " + exp.ToString ());
				else
					costexpText.Add (cost.ToString () + "   " + exp.ToString ());
			} else {
				costexpText.Add (string.Empty);
			}
			
			i1++;
		}
		
		// An active trader with a chosen resource gets the first gear frame over that resource's
		// slot centre.
		if (Core.getTime () - city.trader < 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) || city.immortalTrader) {
			// Если запущен трейдер то нужно сделать пометку, анимированную возле нужного ресурса
			if (city.resForTrader != -1) {
				int iTrader = typeRes.IndexOf (city.resForTrader);
				if (iTrader != -1) {
					if (resProgressSprite != null) {
						scroller.beginUpdates ();
						scroller.removeChild (resProgressSprite);
						scroller.endUpdates ();
						resProgressSprite.destroy ();
					}
					resProgressSprite =
						GUIDrawTexture (
							new Rect (((Vector2)coordOfRes[iTrader]).x - gears[0].width / 2, 
								((Vector2)coordOfRes[iTrader]).y - gears[0].height / 2 - 10, 
								gears[0].width, 
								gears[0].height),
							gears[0], -3);
					scroller.beginUpdates ();
					scroller.addChild (new UISprite[1] { resProgressSprite });
					scroller.endUpdates ();
					resProgressSprite.hidden = false;
					resProgressSprite.gameObjectOriginInCenter = true;
					resProgressSprite.updateVertPositions ();
				}
			}	
		}
		ESDebug.Log ("countResInCity = " + countResInCity);
		
		// Example: 12.4 raw units with CAPACITY_CONST 10 and a capacity of 30 read "124/300".
		storeInfo = ((countResInCity * Core.getConstant ("CAPACITY_CONST"))).ToString ("f0") + "/" + Mathf.Round (city.getMaxCountRes () * Core.getConstant ("CAPACITY_CONST")).ToString ("f0");
		
		// Building textures follow the current levels, so an upgrade shows on the next rebuild.
		storePanel = UILoadTexture ("GUI/CityBuildings/storehouse" + city.storeLevel);

		// Bonus percentages arrive as strings from the shop table, keyed by the building's current
		// level.
		System.Collections.Hashtable shops = (System.Collections.Hashtable)gs ["1"];
		System.Collections.Hashtable shop = (System.Collections.Hashtable)shops [city.shopLevel.ToString ()];
		shopInfo = "+" + (string)shop ["bonus"] + "% " + _("dialogCityShopEffect");
		
		shopPanel = UILoadTexture("GUI/CityBuildings/shop" + city.shopLevel);
		
		System.Collections.Hashtable academys = (System.Collections.Hashtable)gs ["3"];
		System.Collections.Hashtable acad = (System.Collections.Hashtable)academys [city.academyLevel.ToString ()];
		academyInfo = "+" + (string)acad ["bonus"] + "% " + _("dialogCityAcademyEffect");
		academyPanel = UILoadTexture("GUI/CityBuildings/academy" + city.academyLevel);
		
		System.Collections.Hashtable townhalls = (System.Collections.Hashtable)gs ["4"];
		System.Collections.Hashtable townhall = (System.Collections.Hashtable)townhalls [city.townhallLevel.ToString ()];
		townhallInfo = "+" + (string)townhall ["bonus"] + "% " + _("dialogCityTownhallEffect");
		townhallPanel = UILoadTexture("GUI/CityBuildings/townhall" + city.townhallLevel);

		// Title is set before the reconstruct so the new city's name is drawn.
		title = city.getName();
		
		// Destruct then Construct rebuilds the dialog's elements from the new data.
		Destruct ();
		Construct ();
	}
	
	/// <summary>
	/// Updates the panels when a resource arrives while the dialog is open, without a full rebuild.
	/// An existing resource has its amount refreshed and its panel redrawn. A new one is appended.
	/// The special entry -10 goes to the front, and every panel is rebuilt.
	/// </summary>
	public void NotifyResourceAdded (DictionaryEntry entry)
	{
		int resType = (int)entry.Key;
		// Known resource: copy its new amount and recreate only that panel at the same index.
		if (typeRes.Contains (resType)) {
			resInCity[resType] = (float)city.getResInCity ()[resType];

			int i1 = typeRes.IndexOf (resType);
			DestroyResButton (i1);
			CreateResButton (i1);
		} else {
			// The no-resources text is hidden. Entries the city does not hold, other than -10, are
			// then ignored.
			noResLabel.hidden = true;
			if (!(city.getResInCity ().Contains (resType))
			   && (resType != -10))
				return;
			
			if (resType != -10) {
				resInCity.Add (resType, (float)city.getResInCity ()[resType]);
				typeRes.Add (resType);
			}
			else {
				// The special transport entry is keyed -10 with no amount and placed first in
				// typeRes, to match its first slot.
				resInCity.Add (resType, 0f);
				typeRes.Insert (0, resType);
			}
			Station resCity = null;
			if (resType < 5) {
				resCity = city;
			} else {
				for (int j = 0; j < city.railWays.Count; j++) {
					RailWay railway = (RailWay)city.railWays[j];
					Station station = null;
					if (railway.station1.idOnServer != city.idOnServer) {
						station = railway.station1;
					} else {
						station = railway.station2;
					}
					string stationType = station.getLibraryName ();
					ArrayList factProd = (ArrayList)AllStationsInfo.factProd[stationType];
					for (int k = 0; k < factProd.Count; k++) {
						ResourseInfo prodresinfo = (ResourseInfo)factProd[k];
						if (prodresinfo.typeID == resType)
							resCity = station;
					}
				}
			}
			
			// A normal resource appends its cost text. The special entry inserts an empty text at
			// the front, matching its position in typeRes.
			if (resCity != null && resType != -10) {
				FullResInfo resInfo = new FullResInfo (resType, resCity);
				ForexTicker tickr = (ForexTicker)tickerRes[resType];
				if (tickr == null) {
					tickr = Forex.GetTicker (resType);
					tickerRes[resType] = tickr;
				}
				int cost = (int)(tickr.price * resInfo.cost * Core.getConstant ("PRICE_CONST") / (20 * resInfo.convTime));
				int exp = (int)(tickr.price * resInfo.fullExp * Core.getConstant ("PRICE_CONST") / (20 * resInfo.convTime));
				if (exp <= 0) {
					exp = 1;
				}
				if (!useBigFonts)
					costexpText.Add (cost.ToString () + "       " + exp.ToString ());
				else
					costexpText.Add (cost.ToString () + "   " + exp.ToString ());
			} else {
				costexpText.Insert (0, string.Empty);
			}
			
			if (resType != -10) {
				// Добавление кнопок
				resButtonRect.Add (new Rect (((Vector2)coordOfRes[resButton.Count]).x - UIDialog.borderItem.width / 2, ((Vector2)coordOfRes[resButton.Count]).y - UIDialog.borderItem.height / 2, UIDialog.borderItem.width, UIDialog.borderItem.height));
				resButton.Add (new ResButton ());
				CreateResButton (resButton.Count - 1);
				
				// Если запущен трейдер то нужно сделать пометку, анимированную возле нужного ресурса
				if (Core.getTime () - city.trader < 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) || city.immortalTrader) {
					// Redraws the trader gear at its resource's current index, as setInfoCity
					// does.
					if (city.resForTrader != -1) {
						int iTrader = typeRes.IndexOf (city.resForTrader);
						if (iTrader != -1) {
							if (resProgressSprite != null) {
								scroller.beginUpdates ();
								scroller.removeChild (resProgressSprite);
								scroller.endUpdates ();
								resProgressSprite.destroy ();								
							}
							resProgressSprite = 
								GUIDrawTexture (
									new Rect (((Vector2)coordOfRes[iTrader]).x - gears[0].width / 2, 
									((Vector2)coordOfRes[iTrader]).y - gears[0].height / 2 - 10, 
									gears[0].width, 
									gears[0].height),
								gears[0], -3);
							scroller.beginUpdates ();
							scroller.addChild (new UISprite[1] { resProgressSprite });
							scroller.endUpdates ();
							resProgressSprite.hidden = false;
							resProgressSprite.gameObjectOriginInCenter = true;
							resProgressSprite.updateVertPositions ();
						}
					}
				}
			}
			else {
				// When the special button is added at the front, all slots are rebuilt so every
				// button shifts one place right.
				int oldButtonCount = resButtonRect.Count;
				resButtonRect.Clear ();
				// One more slot than before: 3 panels give slots 0 to 3.
				for (int i = 0; i < (oldButtonCount + 1); ++i) {
					resButtonRect.Insert (i,
						new Rect (((Vector2)coordOfRes[i]).x - UIDialog.borderItem.width / 2,
						((Vector2)coordOfRes[i]).y - UIDialog.borderItem.height / 2, UIDialog.borderItem.width, UIDialog.borderItem.height));
				}
				// A fresh ResButton is appended for the extra slot. Every button is destroyed and
				// recreated in order, so each index draws the entry now at that position in
				// typeRes.
				resButton.Add (new ResButton ());
				for (int i = 0; i < resButtonRect.Count; ++i) {
					if (i < resButton.Count)
						DestroyResButton (i);
					CreateResButton (i);
				}
			}
		}
		
		// Amounts are summed again from resInCity to refresh the store text.
		countResInCity = 0;
		foreach (DictionaryEntry item in resInCity) {
			countResInCity += (float)item.Value;
		}
		scroller.calculateMinMaxInsets ();
		ESDebug.Log ("countResInCity = " + countResInCity);
		storeInfo = ((countResInCity * Core.getConstant ("CAPACITY_CONST"))).ToString ("f0") + "/" + Mathf.Round (city.getMaxCountRes () * Core.getConstant ("CAPACITY_CONST")).ToString ("f0");
	}
	
	#region LeftBtn
	/// <summary>
	/// Previous city. Ignored while controls are locked or the trader is being chosen. A rightward
	/// swipe also leads here.
	/// </summary>
	public void OnLeftBtnClicked ()
	{
		if (TaskController.ControllerState == 0 || traderChosenState)
			return;
		
		SoundManagerController.PlaySound (SoundType.onClick);
		this.setId (AllStationsInfo.getPrevCityId (idCity));
	}
	
	/// <summary>
	/// Hover zoom is suppressed in the same states where the click is ignored.
	/// </summary>
	private void LeftBtnOnMouseEnter (UIButton button)
	{
		if (TaskController.ControllerState == 0 || traderChosenState) {
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = buttonZoom;
	}
	#endregion
	
	#region RightBtn
	/// <summary>
	/// Next city, with the same guards. A leftward swipe also leads here.
	/// </summary>
	public void OnRightBtnClicked ()
	{
		if (TaskController.ControllerState == 0 || traderChosenState)
			return;
		
		SoundManagerController.PlaySound (SoundType.onClick);
		this.setId (AllStationsInfo.getNextCityId (idCity));
	}
	
	private void RightBtnOnMouseEnter (UIButton button)
	{
		if (TaskController.ControllerState == 0 || traderChosenState) {
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = buttonZoom;
	}
	
	#endregion
	
	/// <summary>
	/// During the sellResource tutorial the dialog closes only at localState 2, and during
	/// connect2Cities only at 10. Closing with OK saves all data first.
	/// </summary>
	public override void OnOkBtnClicked ()
	{
		if (TaskController.GetTaskName () == "sellResource" &&
			TaskController.GetCurrentTask ().localState != 2) {
			return;
		}
		if (TaskController.GetTaskName () == "connect2Cities" &&
			TaskController.GetCurrentTask ().localState != 10) {
			return;
		}
		DataServerCSHelper.SaveAll ();
		
		base.OnOkBtnClicked ();
	}
	
	/// <summary>
	/// Same tutorial gates as OK, without saving.
	/// </summary>
	public override void OnNoBtnClicked ()
	{
		if (TaskController.GetTaskName () == "sellResource" &&
			TaskController.GetCurrentTask ().localState != 2) {
			return;
		}
		if (TaskController.GetTaskName () == "connect2Cities" &&
			TaskController.GetCurrentTask ().localState != 10) {
			return;
		}
		base.OnNoBtnClicked ();
	}
	
	/// <summary>
	/// Hover zoom is turned off whenever OK would be ignored.
	/// </summary>
	protected override void OkBtnOnMouseEnter (UIButton button)
	{
		if (TaskController.GetTaskName () == "sellResource" &&
			TaskController.GetCurrentTask ().localState != 2) {
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		if (TaskController.GetTaskName () == "connect2Cities" &&
			TaskController.GetCurrentTask ().localState != 10) {
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = buttonZoom;
		base.OkBtnOnMouseEnter (button);
	}
	
	/// <summary>
	/// Draws panel i at the centre of resButtonRect[i] and adds its parts to the scroller. A
	/// resource panel has a background, icon, title, amount, cost/exp text, bonus badge and price
	/// marker. The special panel has a quest-specific title and icon, plus a countdown in the
	/// artists' quest. Every panel gets a transparent locker used during trader choice.
	/// </summary>
	private void CreateResButton (int i)
	{
		// Создание кнопок ресурсов
		Vector2 coordRes = Functions.Center ((Rect)resButtonRect[i]);
		Rect resfonRect = new Rect (coordRes.x - resfonWidth / 2, coordRes.y - resfonHeight / 2, resfonWidth, resfonHeight - 2);
		((ResButton)resButton[i]).resfonSprite = GUIDrawTexture (resfonRect, UIDialog.resfon, 10);
		
		Rect resRect = new Rect (coordRes.x - resfonWidth / 4, coordRes.y - resfonHeight / 4 + 3, resfonWidth / 2, resfonHeight / 2);
		float resWidth = resRect.width;
		float resHeight = resRect.height;
		
		if ((int)typeRes[i] != -10) {
			// Icon atlas rects are indexed by resource id minus 1.
			Rect metkiRect = (Rect)AllStationsInfo.imageNameOfResourse[(int)typeRes[i] - 1];
			float relation = metkiRect.width / metkiRect.height;
			// Fits the icon into the 57 by 57 box while keeping its aspect. A 60 by 30 icon (ratio
			// 2) becomes 57 by 28.5, centred with a 14.25 vertical inset.
			if (relation > resWidth / resHeight) {
				resHeight = resWidth / relation;
			} else {
				resWidth = resHeight * relation;
			}
			resRect.x += (resRect.width - resWidth) / 2;
			resRect.y += (resRect.height - resHeight) / 2;
			resRect.width = resWidth;
			resRect.height = resHeight;
			
			((ResButton)resButton[i]).resSprite = GraphicsDrawTexture (resRect, UIDialog.resTexture, metkiRect);

			//заголовок ресурса
			((ResButton)resButton[i]).titleLabel = GUILabel (new Rect (coordRes.x - UIDialog.borderItem.width / 2 + 8, coordRes.y - UIDialog.borderItem.height / 2 - 32, UIDialog.borderItem.width-16, resfonHeight), _ ("goodTitle" + (int)typeRes [i]), new UITextStyle (useBigFonts ? DialogBase._("goodTitle" + (int)typeRes [i]).Length > 8 ? UIDialog.smallStyle : UIDialog.textStyle : UIDialog.smallStyle) { color = labelColor });
			
			//фон
			float count = (float)resInCity[typeRes[i]] * Core.getConstant ("CAPACITY_CONST");
			// Amounts under 1 display unit show as 1; larger ones are rounded.
			if (count < 1f) {
				count = 1f;
			} else {
				count = Mathf.Round (count);
			}
			((ResButton)resButton[i]).borderItemSprite = GUIDrawTexture ((Rect)resButtonRect[i], UIDialog.borderItem);
			((ResButton)resButton[i]).borderItemCostExpSprite = GUIDrawTexture ((Rect)resButtonRect[i], UIDialog.borderItemCostExp);
			((ResButton)resButton[i]).clickButton = GUIButton ((Rect)resButtonRect[i], string.Empty, ResClickedHandler((int)typeRes[i]));
			
			// Small screens lift the amount by 5 units and use the larger text style with swapped
			// colours.
			float countOffset = useBigFonts ? 5 : 0;
			((ResButton)resButton[i]).countLabel = Label3D (new Rect (coordRes.x - resfonWidth / 2, coordRes.y - 32 - countOffset, resfonWidth, resfonHeight), count.ToString ("f0"), useBigFonts ? highlightColor : shadowColor, useBigFonts ? shadowColor : highlightColor, useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle, 1);
			float textPosYOffset = useBigFonts ? -1.5f : 0;
			((ResButton)resButton[i]).costexpLabel = GUILabel (new Rect (coordRes.x - resfonWidth / 2 - 10 + textPosYOffset, coordRes.y - 12 + (useBigFonts ? 2 : 0), resfonWidth, resfonHeight), (string)costexpText[i], new UITextStyle (useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle) { color = labelColor });
			
			//бонус. если есть
			Rect resButtonPos = (Rect)resButtonRect [i];
			float relationPlus = 1.1f;
			
			// A bonus badge appears for a positive price bonus (decorations plus collections for
			// this city) or a positive production bonus. The percentage is written only for the
			// price bonus.
			float ratio = Decorations.GetTotalBonusOnResource ((int)typeRes [i]);
			ratio += CollectionController.GetPriceBonusOnResource ((int)typeRes [i], city.idOnServer);
			
			bool haveBonus = (ratio > 0);
			if (CollectionController.GetProductionBonusOnResource ((int)typeRes [i]) > 0) {
				haveBonus = true;
			}
			
			if (haveBonus) {
				Rect rectBonus = new Rect (resButtonPos.x + 10, resButtonPos.y + resButtonPos.height + 2, resBonus.width / relationPlus, resBonus.height / relationPlus);
				((ResButton)resButton[i]).resSpriteBonus = GUIDrawTexture (rectBonus, resBonus);
				
				if (ratio > 0) {
					Rect rectBonusText = new Rect (resButtonPos.x + 60, resButtonPos.y + resButtonPos.height + 3, resBonus.width / relationPlus, resBonus.height / relationPlus);
					((ResButton)resButton[i]).decorBonus = GUILabel (rectBonusText, "+" + ratio + "%");
				}
			}
			
			int resType1 = (int)typeRes [i];
			ForexTicker ticker = (ForexTicker)tickerRes[resType1];
			if (ticker == null) {
				ticker = Forex.GetTicker (resType1);
				tickerRes[resType1] = ticker;				
			}
			
			// Only ids above 5 get a price marker: plus when the ticker is above 1, minus
			// otherwise, including exactly 1.
			float change = 100 * (ticker.price - 1);
			if (change > 0 && resType1 > 5) {
				((ResButton)resButton[i]).resSpriteForex = GUIDrawTexture (new Rect (resButtonPos.x + resButtonPos.width - 25, resButtonPos.y - 12, resPlus.width / relationPlus, resPlus.height / relationPlus), resPlus);
			} else if (resType1 > 5) {
				((ResButton)resButton[i]).resSpriteForex = GUIDrawTexture (new Rect (resButtonPos.x + resButtonPos.width - 25, resButtonPos.y - 12, resPlus.width / relationPlus, resPlus.height / relationPlus), resMinus);
			}
			
		} else {
			//специальный транспорт вместо кнокпи ресурса
			string SpecialTransportButtonTitle = _("SpecialTransportName");
			// Each transport quest type picks its own title key and icon. Type 3 also records this
			// index in artistsResButton, which the countdown below and Update rely on.
			if (Quests.GetTransportQuestType () == 1 ||
				Quests.GetTransportQuestType () == 6) {
				SpecialTransportButtonTitle = _("SpecialMoveCharacterName");
			}
			if (Quests.GetTransportQuestType () == 2) {
				SpecialTransportButtonTitle = _("SpecialChristmasGiftName");
			}
			if (Quests.GetTransportQuestType () == 4) {
				SpecialTransportButtonTitle = _("SpecialValentineName");
			}
			if (Quests.GetTransportQuestType () == 5) {
				SpecialTransportButtonTitle =  _("SpecialValentineName");
			}
			if (Quests.GetTransportQuestType () == 3) {
				SpecialTransportButtonTitle = _("SpecialArtistsName");
				artistsResButton = i;
			}
			
			((ResButton)resButton[i]).titleLabel = GUILabel (new Rect (coordRes.x - UIDialog.borderItem.width / 2 + 8, coordRes.y - UIDialog.borderItem.height / 2 - 32, UIDialog.borderItem.width - 16, resfonHeight), SpecialTransportButtonTitle, new UITextStyle (useBigFonts ? !useBigFonts || SpecialTransportButtonTitle.Length > 8 ? UIDialog.smallStyle :  UIDialog.textStyle : UIDialog.smallStyle) { color = labelColor });

			Texture resTex = Core.loadTexture ("GUI/buttons/SpecialCargo");
			if (Quests.GetTransportQuestType () == 1 ||
				Quests.GetTransportQuestType () == 6) {
				resTex = Core.loadTexture ("GUI/buttons/hat_partygirl");
			}
			if (Quests.GetTransportQuestType () == 2) {
				resTex = Core.loadTexture ("GUI/buttons/Present");
			}
			if (Quests.GetTransportQuestType () == 3) {
				resTex = Core.loadTexture ("GUI/buttons/Sun");
			}
			if (Quests.GetTransportQuestType () == 4) {
				resTex = Core.loadTexture ("GUI/task/ActValentinesDay/WingHeart");
			}
			if (Quests.GetTransportQuestType () == 5) {
				resTex = Core.loadTexture ("GUI/task/ActValentinesDay/WingHeart");
			}
			// Types 4 and 5 draw the icon at 75% of its texture size. Other types fill the 57 by
			// 57 box without regard to aspect.
			if (resTex != null) {
				if (Quests.GetTransportQuestType () == 5 ||
					Quests.GetTransportQuestType () == 4) {
					resWidth = resTex.width * 0.75f;
					resHeight = resTex.height * 0.75f;
				}
				resRect.x += (resRect.width - resWidth) / 2;
				resRect.y += (resRect.height - resHeight) / 2;
				resRect.width = resWidth;
				resRect.height = resHeight;
				((ResButton)resButton[i]).resSprite = GUIDrawTexture (resRect, resTex);
			}
			((ResButton)resButton[i]).borderItemSprite = GUIDrawTexture ((Rect)resButtonRect[i], UIDialog.borderItem);
			((ResButton)resButton[i]).borderItemSprite.hidden = true;
			
			// Artists' countdown. With time left, both flags start true and the label, bar and
			// state text are drawn for Update to maintain. Otherwise the finished text is shown at
			// once.
			if (artistsResButton != -1) {
				float textPosYOffset = useBigFonts ? 5 : 0;
				double artistsRemainingTimer = 300d - (Core.getTime () / 1000d - double.Parse(TaskData.GetString ("lastTimeSpectacle")));
				if (artistsRemainingTimer > 0d) {
					neadShowArtistTimer = true;
					artistTimerLive = true;
					lastArtistTimerValue = (int)artistsRemainingTimer;
					string artistTimer = Functions.TimeToShortString (lastArtistTimerValue);
					((ResButton)resButton[i]).countLabel = Label3D (new Rect (coordRes.x - resfonWidth / 2, coordRes.y - 32 - textPosYOffset, resfonWidth, resfonHeight), artistTimer, useBigFonts ? highlightColor : shadowColor, useBigFonts ? shadowColor : highlightColor, useBigFonts ? UIDialog.textStyle : UIDialog.smallStyle, 1);
					float progress = (float)(artistsRemainingTimer / 300d);
					((ResButton)resButton[i]).progressSprite =
						GUIDrawTexture (new Rect (coordRes.x - resProgressWidth / 2, coordRes.y - resProgressHeight / 2 - 10, resProgressWidth, resProgressHeight * progress), UIDialog.resProgress, 1);
					((ResButton)resButton[i]).stateLabel = GUILabel (new Rect (coordRes.x - UIDialog.borderItem.width / 2 + 8, coordRes.y - UIDialog.borderItem.height / 2 + 50, UIDialog.borderItem.width - 16, resfonHeight), _ ("artistPlaying"), new UITextStyle (!useBigFonts ? UIDialog.smallStyle : UIDialog.textStyle) { color = labelColor }); //артист выполняет задание
				} else {
					neadShowArtistTimer = false;
					artistTimerLive = false;
					((ResButton)resButton[i]).stateLabel = GUILabel (new Rect (coordRes.x - UIDialog.borderItem.width / 2 + 8, coordRes.y - UIDialog.borderItem.height / 2 + 50, UIDialog.borderItem.width - 16, resfonHeight), _ ("artistFinish"), new UITextStyle (!useBigFonts ? UIDialog.smallStyle : UIDialog.textStyle) { color = labelColor }); //артист выполнил задание
				}
			}
			((ResButton)resButton[i]).clickButton = GUIButton ((Rect)resButtonRect[i], string.Empty, ResClickedHandler((int)typeRes[i]));
		}
		
		((ResButton)resButton[i]).resId = (int)typeRes[i];
		
		// The locker covers the panel with 15 units to spare on each side. Alpha 0 keeps it
		// invisible until TraderButtonChoise makes it opaque.
		UITexture resLocker = new UITexture (MenuPanel.Instance.locker1);
		((ResButton)resButton[i]).lockerSprite = GUIDrawTexture (new Rect (resfonRect.x - 15, resfonRect.y - 15, resfonRect.width + 30, resfonRect.height + 30), resLocker, -3);
		((ResButton)resButton[i]).lockerSprite.color = new Color (1, 1, 1, 0);
		
		((ResButton)resButton[i]).setRect ((Rect)resButtonRect[i]);
		
		// setRect has just placed the panel at its slot, so a fresh panel starts on place and does
		// not slide. Its parts join the scroller in one update batch.
		scroller.beginUpdates ();
		((ResButton)resButton[i]).addToScroll (scroller);
		scroller.endUpdates ();
	}
	
	/// <summary>
	/// Removes panel i's parts from the scroller and destroys them. The list entry stays, so
	/// callers must remove or reuse it.
	/// </summary>
	private void DestroyResButton (int i)
	{
		scroller.beginUpdates ();
		((ResButton)resButton[i]).removeFromScroll (scroller);
		scroller.endUpdates ();
		((ResButton)resButton[i]).destroy ();
	}
	
	/// <summary>
	/// Each call captures its own resId, so every panel's button reports its own resource.
	/// </summary>
	private ButtonHandler ResClickedHandler (int resId)
	{
		return () => ResClicked (resId);
	}
	
	/// <summary>
	/// Handles a panel tap. In trader choice mode it either assigns the trader to an eligible
	/// resource or explains that none fits. Otherwise it opens the special transport or sells the
	/// whole stock of that resource.
	/// </summary>
	public void ResClicked (int resId)
	{
		if (traderChosenState) {
			if (traderButton != null) {
				ArrowController.ShowArrowOnRes (false);
				GUILabel (traderButtonLabel, _ ("choise"));
			}
			traderChosenState = false;
			foreach (ResButton b in resButton) {
				// A panel is eligible for the trader when its id is above 3 and its allProd pos is
				// below 5. Leaving choice mode sets the lockers back to transparent; eligible
				// panels were never covered.
				if (b.resId > 3) {
					ResourseInfo ri = (ResourseInfo)AllStationsInfo.allProd[b.resId];
					if (ri.pos < 5)
						continue;
				}
				b.lockerSprite.color = new Color (1, 1, 1, (traderChosenState == true) ? 1 : 0);
			}
			if (resId > 3) {
				ResourseInfo ri = (ResourseInfo)AllStationsInfo.allProd[resId];
				if (ri.pos < 5) {
					if (resProgressSprite != null) {
						scroller.beginUpdates ();
						scroller.removeChild (resProgressSprite);
						scroller.endUpdates ();
						resProgressSprite.destroy ();
					}
					// The trader's resource is stored on the city, and the gear is placed over its
					// slot.
					city.resForTrader = resId;
					resProgressSprite = GUIDrawTexture (new Rect (((Vector2)coordOfRes[typeRes.IndexOf (resId)]).x - gears[0].width / 2,
							((Vector2)coordOfRes[typeRes.IndexOf (resId)]).y - gears[0].height / 2 - 10, 
							gears[0].width, 
							gears[0].height), 
							gears[0], -3);
					scroller.beginUpdates ();
					scroller.addChild (new UISprite[1] { resProgressSprite });
					scroller.endUpdates ();
					resProgressSprite.hidden = false;
					resProgressSprite.gameObjectOriginInCenter = true;
					resProgressSprite.updateVertPositions ();
					return;
				}
			}
			// A tap on an ineligible panel ends choice mode with an info dialog.
			DialogController.ShowSpecialContractInfoDialog (Initializer.Localize ("traderNoAppropriateGood"), "deta4ca03", Initializer.Localize ("trader"));
			return;
		}
		// While the trader is active, its own resource cannot be sold by tapping.
		if (Core.getTime () - city.trader < 60000 * Convert.ToInt32 (Core.getConstant ("TRADER_TIME")) || city.immortalTrader) {
			if (resId == city.resForTrader)
				return;
		}
		// In the sellResource tutorial, taps count only at localState 1.
		if (TaskController.IsTutorial ()) {
			if (TaskController.GetTaskName () == "sellResource" &&
				TaskController.GetCurrentTask ().localState != 1) {
				
				return;
			}
		}
		SoundManagerController.PlaySound (SoundType.onResource);
		
		int i = typeRes.IndexOf (resId);
		
		if (i < 0) {
			return;
		}
		
		if (resId == resForArrow) {
			resForArrow = -1;
			SetCustomArrow (false);
		}
		// Special panel. With the artists' quest and a live countdown, open the force dialog.
		// Otherwise remove the panel and start the transport.
		if (resId == -10) {
			if (Quests.GetTransportQuestType () == 3 && artistTimerLive) {
				DialogController.ShowForceArtistsSpectacleDialog (city);
				Deactivate ();
			} else {
				MoveResButtons (resId, i);
				SpecialTransportClicked ();
			}
		// Продажа ресурсов
		} else {
			// сколько ресурсов в городе
			float resCount = (float)resInCity[resId];
			// Позиция кнопки в мировых координатах
			Vector2 centerCoords = Functions.Center ((Rect)resButtonRect[i]);
			// Selling more than 10 raw units may yield a collection item at the panel position.
			// The y adds the slot row's offset to reach dialog coordinates.
			if ((int)resCount > 10) {
				CollectionController.TryGetItem (city, new Vector2 (centerCoords.x, centerCoords.y + (cityFonY + fabricaPanel00height - 24) / 1.5f), 2f);
			}
			ForexTicker tickr = (ForexTicker)tickerRes[resId];
			if (tickr == null) {
				tickr = Forex.GetTicker (resId);
				tickerRes[resId] = tickr;
			}
			// Sells the whole raw amount at the cached ticker price. exchange[0] becomes the
			// stars' money count and exchange[1] their experience count.
			int[] exchange = city.sellRes (resId, resCount, tickr.price, true);
			ShotFS (exchange[0], exchange[1], new Vector2 (centerCoords.x, centerCoords.y + (cityFonY + fabricaPanel00height - 24) / 1.5f));
			MoveResButtons (resId, i);
			// пересчет кол-ва ресурсов, хранящихся в городе
			countResInCity = 0;
			foreach (DictionaryEntry item in resInCity) {
				countResInCity += (float)item.Value;
			}
			// Изменение слайдера заполнености склада
			storeInfo = ((countResInCity * Core.getConstant ("CAPACITY_CONST"))).ToString ("f0") + "/" + Mathf.Round (city.getMaxCountRes () * Core.getConstant ("CAPACITY_CONST")).ToString ("f0");
			// An emptied city sets isClearOrStart.
			if (countResInCity == 0) {
				city.isClearOrStart = true;
			}
		}
	}
	
	/// <summary>
	/// Removes the sold panel at index i from all parallel lists. The last slot rect is dropped
	/// rather than rect i, so each later panel's target becomes the slot to its left and Update
	/// slides it there. For example, selling panel 1 of 4 sends panels 2 and 3 to slots 1 and 2.
	/// </summary>
	private void MoveResButtons (int resId, int i)
	{
		// пропадание ресурса из города
		resInCity.Remove (resId);
		typeRes.RemoveAt (i);
		costexpText.RemoveAt (i);

		DestroyResButton (i);
		resButton.RemoveAt (i);
		resButtonRect.RemoveAt (resButtonRect.Count - 1);

		
		scroller.calculateMinMaxInsets ();
		tmpScrollPosition = scroller.scrollPosition.x;
		// Shows the no-resources text when no panel remains.
		if (resButton.Count == 0) {
			noResLabel.hidden = false;
		}
	}

	
	#region Stylus
	/// <summary>
	/// Opens the rename dialog. Tapping the pero or the title both lead here.
	/// </summary>
	public void StylusClicked ()
	{
		if (TaskController.ControllerState == 0)
			return;
		SetCustomArrow (false);
		SoundManagerController.PlaySound (SoundType.onClick);
		DialogController.ShowRenameCityDialog (city);
	}
	
	private void StylusOnMouseEnter (UIButton button)
	{
		if (TaskController.ControllerState == 0) {
			((UIZoomButton)button).animationTargetScale = Vector3.one;
			return;
		}
		((UIZoomButton)button).animationTargetScale = buttonZoom;
	}
	
	#endregion
	
	/// <summary>
	/// Plays fireworks after a building upgrade, at positions matched to the new level's picture.
	/// Level 1 has no effect, and levels 6 and 7 share one set. Positions are offset by the
	/// dialog's left and top, and each case clears the list before adding its fireworks.
	/// </summary>
	public void StartRain (Station.BuildType t)
	{
		if (t == Station.BuildType.STORE) {
			if (city.storeLevel == 2) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (30 + left, 300 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (30 + left, 200 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (80 + left, 190 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (130 + left, 240 + top), FireWorkType.smallWhite));
			} else if (city.storeLevel == 3) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (125 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (185 + left, 235 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (85 + left, 160 + top), FireWorkType.smallWhite));
			} else if (city.storeLevel == 4) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (60 + left, 120 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (195 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (240 + left, 200 + top), FireWorkType.smallWhite));
			} else if (city.storeLevel == 5) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (60 + left, 90 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (202 + left, 163 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (215 + left, 160 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (250 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (185 + left, 220 + top), FireWorkType.smallWhite));
			} else if (city.storeLevel == 6 || city.storeLevel == 7) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (100 + left, 120 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (140 + left, 160 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (125 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (185 + left, 235 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (150 + left, 270 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (45 + left, 260 + top), FireWorkType.smallWhite));
			}
		} else if (t == Station.BuildType.TOWNHALL) {
			if (city.townhallLevel == 2) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (340 + left, 260 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (395 + left, 170 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (405 + left, 130 + top), FireWorkType.smallWhite));
			} else if (city.townhallLevel == 3) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (395 + left, 170 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (405 + left, 130 + top), FireWorkType.smallWhite));
			} else if (city.townhallLevel == 4) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (395 + left, 170 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (405 + left, 130 + top), FireWorkType.smallWhite));
			} else if (city.townhallLevel == 5) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (395 + left, 170 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (405 + left, 130 + top), FireWorkType.smallWhite));
			} else if (city.townhallLevel == 6 || city.townhallLevel == 7) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (395 + left, 170 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (405 + left, 130 + top), FireWorkType.smallWhite));
			}
		} else if (t == Station.BuildType.ACADEMY) {
			if (city.academyLevel == 2) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (440 + left, 220 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (470 + left, 210 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (500 + left, 220 + top), FireWorkType.smallWhite));
			} else if (city.academyLevel == 3) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (440 + left, 190 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (480 + left, 220 + top), FireWorkType.smallWhite));
			} else if (city.academyLevel == 4) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (480 + left, 180 + top), FireWorkType.smallWhite));
			} else if (city.academyLevel == 5) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (473 + left, 140 + top), FireWorkType.smallWhite));
			} else if (city.academyLevel == 6 || city.academyLevel == 7) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (473 + left, 100 + top), FireWorkType.smallWhite));
			}
		} else if (t == Station.BuildType.SHOP) {
			if (city.shopLevel == 2) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (580 + left, 210 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (610 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (630 + left, 180 + top), FireWorkType.smallWhite));
			} else if (city.shopLevel == 3) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (580 + left, 150 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (620 + left, 140 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (660 + left, 135 + top), FireWorkType.smallWhite));
			} else if (city.shopLevel == 4) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (630 + left, 200 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (650 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (680 + left, 160 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (710 + left, 140 + top), FireWorkType.smallWhite));
			} else if (city.shopLevel == 5) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (535 + left, 140 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (585 + left, 140 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (600 + left, 120 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (640 + left, 160 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (675 + left, 155 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (700 + left, 150 + top), FireWorkType.smallWhite));
			} else if (city.shopLevel == 6 || city.shopLevel == 7) {
				partSystem.Clear ();
				partSystem.Add (ParticleController.createFireWork (new Vector2 (630 + left, 200 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (650 + left, 180 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (680 + left, 160 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (710 + left, 140 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (650 + left, 120 + top), FireWorkType.smallWhite));
				partSystem.Add (ParticleController.createFireWork (new Vector2 (700 + left, 80 + top), FireWorkType.smallWhite));
			}
		}
	}
	
	/// <summary>
	/// After an airship change: rebuilds, then starts four fireworks around the airship.
	/// </summary>
	public void StartAirshipRain ()
	{
		setInfoCity ();
		partSystem.Clear ();
		partSystem.Add (ParticleController.createFireWork (new Vector2 (280 + left, 140 + top), FireWorkType.smallWhite));
		partSystem.Add (ParticleController.createFireWork (new Vector2 (330 + left, 150 + top), FireWorkType.smallWhite));
		partSystem.Add (ParticleController.createFireWork (new Vector2 (310 + left, 190 + top), FireWorkType.smallWhite));
		partSystem.Add (ParticleController.createFireWork (new Vector2 (340 + left, 165 + top), FireWorkType.smallWhite));
	}
	
	/// <summary>
	/// Opens the upgrade dialog for building t with the list [type, city]. Blocked in tutorials.
	/// Upgrading from level 5 requires a social network login; without one, an offer dialog
	/// appears. For the store and shop, a pending upgradeDepot or upgradeShop task moves to
	/// localState 2.
	/// </summary>
	public void SomeButtonClicked (Station.BuildType t)
	{
		if (TaskController.IsTutorial ())
			return;
		
		SetCustomArrow (false);
		SoundManagerController.PlaySound (SoundType.onClick);
				
		ArrayList arr = new ArrayList ();
		arr.Add (t);
		arr.Add (city);
		
		if (((city.storeLevel == 5) && (t == Station.BuildType.STORE)) ||
			((city.academyLevel == 5) && (t == Station.BuildType.ACADEMY)) ||
			((city.townhallLevel == 5) && (t == Station.BuildType.TOWNHALL)) ||
			((city.shopLevel == 5) && (t == Station.BuildType.SHOP))) {
			if (!IsAnySocialConnected ()) {
				ShowConnectSocialDialog ();
				return;
			}
		}
		
		DialogController.ShowImproveObjectDialog (arr);
		
		switch (t) {
		case Station.BuildType.STORE:
			if (TaskController.CheckTaskName ("upgradeDepot")) {
				Task curTask = TaskController.GetTask ("upgradeDepot");
				if (curTask != null) {
					curTask.localState = 2;
				}
			}
			break;
		case Station.BuildType.ACADEMY:
			break;
		case Station.BuildType.TOWNHALL:
			break;
		case Station.BuildType.SHOP:
			if (TaskController.CheckTaskName ("upgradeShop")) {
				Task curTask = TaskController.GetTask ("upgradeShop");
				if (curTask != null) {
					curTask.localState = 2;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Offers to connect a social network. Does nothing if the player is already logged into any of
	/// the three checked services.
	/// </summary>
	private void ShowConnectSocialDialog()
	{
		if (MainSocialController.IsFacebookLoggedIn()
			|| MainSocialController.IsTwitterLoggedIn()
			|| MainSocialController.IsLoggedInToVkontakte()) {
			return;
		}
		
		Hashtable table = new System.Collections.Hashtable();
		table["title"] = Initializer.Localize("needSocialForUpgradeCityTitle");
		table["text"] = Initializer.Localize("needSocialForUpgradeCity");
		
		DialogController.ShowOfferDialog(OfferDialogType.OfferConnectToSocialNetworks, table);
	}

	private bool IsAnySocialConnected()
	{
		if (MainSocialController.IsFacebookLoggedIn()
		    || MainSocialController.IsTwitterLoggedIn()
		    || MainSocialController.IsLoggedInToVkontakte()) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Toggles trader choice mode. Entering shows the resource arrows and a Cancel label, and
	/// covers ineligible panels (id 3 or less, or allProd pos 5 or more) with opaque lockers;
	/// leaving reverses both. The label changes only while the trader button exists.
	/// </summary>
	private void TraderButtonChoise ()
	{
		if (traderButton != null) {
			if (!traderChosenState) {
				SetArrowOnTraderParams ();
				ArrowController.ShowArrowOnRes (true);
				GUILabel (traderButtonLabel, _ ("Cancel"));
			} else {
				ArrowController.ShowArrowOnRes (false);
				GUILabel (traderButtonLabel, _ ("choise"));
			}
		}
		traderChosenState = !traderChosenState;
		
		foreach (ResButton b in resButton) {
			if (b.resId > 3) {
				ResourseInfo ri = (ResourseInfo)AllStationsInfo.allProd[b.resId];
				if (ri.pos < 5)
					continue;
			}
			b.lockerSprite.color = new Color (1, 1, 1, (traderChosenState == true) ? 1 : 0);
		}
	}
	/// <summary>
	/// Hiring the trader uses the scrooge dialog with an extra argument of 1. Both hire dialogs
	/// receive shopLevel 6 or more as a flag.
	/// </summary>
	private void TraderButtonClicked ()
	{
		if (TaskController.ControllerState == 0)
			return;
		SetCustomArrow (false);
		SoundManagerController.PlaySound (SoundType.onClick);
		DialogController.ShowScroogeDialog (city, (city.shopLevel >= 6), 1);
	}

	private void ShopkeeperButtonClicked() {
		if (TaskController.ControllerState == 0) {
			return;
		}
		SetCustomArrow (false);
		SoundManagerController.PlaySound (SoundType.onClick);
		DialogController.ShowScroogeDialog (city, (city.shopLevel >= 6));
	}

	public void FortuneButtonClicked ()
	{	
		if (TaskController.ControllerState == 0)
			return;
		SoundManagerController.PlaySound (SoundType.onClick);
		SetCustomArrow (false);
		DialogController.ShowFortuneDialog (city);
	}
	
	#region Drag & Drop
	/// <summary>
	/// Records where a press began, for swipe detection.
	/// </summary>
	private void OnStartDrag ()
	{
		isDragStarted = true;
		controllerPosOnStartDrag = MouseHandler.GetControllerPosition ();
	}

	/// <summary>
	/// Any press stops the running fireworks before the base handling.
	/// </summary>
	public override void onPushDown ()
	{
		for(int k = 0; k < partSystem.Count; k++) {
			((GameObject)partSystem[k]).SendMessage("stop", SendMessageOptions.DontRequireReceiver);
		}
		partSystem.Clear();
		base.onPushDown();
	}

	/// <summary>
	/// Swipe. Both positions are flipped by Screen.height to top-down y. Both ends must lie inside
	/// an area twice panWidth wide, and the horizontal distance must exceed half of panWidth, 365
	/// units at scale 1. Right to left goes to the next city, left to right to the previous one.
	/// </summary>
	private void OnFinishDrag ()
	{
		isDragStarted = false;
		Rect draggingRect = new Rect (cityFonX + 2, cityFonY, panWidth*2 * scaleForResolution, panHeight * scaleForResolution);
		controllerPosOnStartDrag.y = Screen.height - controllerPosOnStartDrag.y;
		controllerPosOnStopDrag.y = Screen.height - controllerPosOnStopDrag.y;
		if (draggingRect.Contains (controllerPosOnStartDrag) && draggingRect.Contains (controllerPosOnStopDrag)
			&& (Mathf.Abs (controllerPosOnStartDrag.x - controllerPosOnStopDrag.x) > panWidth * scaleForResolution / 2)) {
			if (controllerPosOnStartDrag.x > controllerPosOnStopDrag.x) {
				OnRightBtnClicked ();
			} else {
				OnLeftBtnClicked ();
			}
		}
	}
	#endregion
	
	/// <summary>
	/// All sprites and labels of one panel, plus its horizontal position. realPos is the panel's
	/// current centre x and targetPos its slot's centre x.
	/// </summary>
	private class ResButton
	{
		public int resId;
		public UISprite resfonSprite = null;
		public UISprite borderItemSprite = null;
		public UISprite borderItemCostExpSprite = null;
		public UISprite resSprite = null;
		public UISprite resSpriteForex = null;
		public UISprite resSpriteBonus = null;
		private float realPos = 0;
		private float targetPos = 0;

		public UISprite lockerSprite = null;
		public UISprite gearsSprite = null;
		public UISprite progressSprite = null;
		public UITextInstance titleLabel = null;
		public UITextInstance stateLabel = null;
		public UITextInstance decorBonus = null;
		public UITextInstance[] countLabel = null;
		public UITextInstance costexpLabel = null;
		public UIButton clickButton = null;
		
		/// <summary>
		/// Shifts every part by offset and records the shift. Update passes a negative step; if it
		/// would pass the target, the step is cut to the exact remaining distance. With realPos
		/// 300, target 150 and step -16, the panel moves to 284. A target to the right is reached
		/// in one step. Each part's anchor offset moves along with its position.
		/// </summary>
		public void move (int offset)
		{
			if (targetPos > realPos + offset) {
				offset = (int)(targetPos - realPos);
			}
			realPos += offset;
			
			UIAnchorInfo anchorInfo;
			if (countLabel != null) {
				for (int i = 0; i < 5; ++i) {
					countLabel [i].position = new Vector3 (countLabel [i].position.x + offset, countLabel [i].position.y, countLabel [i].position.z);
					anchorInfo = countLabel [i].anchorInfo;
					anchorInfo.OffsetX += offset;
					countLabel [i].anchorInfo = anchorInfo;
				}
			}
			if (lockerSprite != null) {
				lockerSprite.position = new Vector3 (lockerSprite.position.x + offset, lockerSprite.position.y, lockerSprite.position.z);
				anchorInfo = lockerSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				lockerSprite.anchorInfo = anchorInfo;
			}
			if (gearsSprite != null) {
				gearsSprite.position = new Vector3 (gearsSprite.position.x + offset, gearsSprite.position.y, gearsSprite.position.z);
				anchorInfo = gearsSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				gearsSprite.anchorInfo = anchorInfo;
			}
			if (progressSprite != null) {
				progressSprite.position = new Vector3 (progressSprite.position.x + offset, progressSprite.position.y, progressSprite.position.z);
				anchorInfo = progressSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				progressSprite.anchorInfo = anchorInfo;
			}
			if (stateLabel != null) {
				stateLabel.position = new Vector3 (stateLabel.position.x + offset, stateLabel.position.y, stateLabel.position.z);
				anchorInfo = stateLabel.anchorInfo;
				anchorInfo.OffsetX += offset;
				stateLabel.anchorInfo = anchorInfo;
			}
			if (resfonSprite != null) {
				resfonSprite.position = new Vector3 (resfonSprite.position.x + offset, resfonSprite.position.y, resfonSprite.position.z);
				anchorInfo = resfonSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				resfonSprite.anchorInfo = anchorInfo;
			}
			if (borderItemSprite != null) {
				borderItemSprite.position = new Vector3 (borderItemSprite.position.x + offset, borderItemSprite.position.y, borderItemSprite.position.z);
				anchorInfo = borderItemSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				borderItemSprite.anchorInfo = anchorInfo;
			}
			if (borderItemCostExpSprite != null) {
				borderItemCostExpSprite.position = new Vector3 (borderItemCostExpSprite.position.x + offset, borderItemCostExpSprite.position.y, borderItemCostExpSprite.position.z);
				anchorInfo = borderItemCostExpSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				borderItemCostExpSprite.anchorInfo = anchorInfo;
			}
			if (resSprite != null) {
				resSprite.position = new Vector3 (resSprite.position.x + offset, resSprite.position.y, resSprite.position.z);
				anchorInfo = resSprite.anchorInfo;
				anchorInfo.OffsetX += offset;
				resSprite.anchorInfo = anchorInfo;
			}
			if (resSpriteForex != null) {
				resSpriteForex.position = new Vector3 (resSpriteForex.position.x + offset, resSpriteForex.position.y, resSpriteForex.position.z);
				anchorInfo = resSpriteForex.anchorInfo;
				anchorInfo.OffsetX += offset;
				resSpriteForex.anchorInfo = anchorInfo;
			}
			if (resSpriteBonus != null) {
				resSpriteBonus.position = new Vector3 (resSpriteBonus.position.x + offset, resSpriteBonus.position.y, resSpriteBonus.position.z);
				anchorInfo = resSpriteBonus.anchorInfo;
				anchorInfo.OffsetX += offset;
				resSpriteBonus.anchorInfo = anchorInfo;
			}
			if (titleLabel != null) {
				titleLabel.position = new Vector3 (titleLabel.position.x + offset, titleLabel.position.y, titleLabel.position.z);
				anchorInfo = titleLabel.anchorInfo;
				anchorInfo.OffsetX += offset;
				titleLabel.anchorInfo = anchorInfo;
			}
			if (decorBonus != null) {
				decorBonus.position = new Vector3 (decorBonus.position.x + offset, decorBonus.position.y, decorBonus.position.z);
				anchorInfo = decorBonus.anchorInfo;
				anchorInfo.OffsetX += offset;
				decorBonus.anchorInfo = anchorInfo;
			}
			if (costexpLabel != null) {
				costexpLabel.position = new Vector3 (costexpLabel.position.x + offset, costexpLabel.position.y, costexpLabel.position.z);
				anchorInfo = costexpLabel.anchorInfo;
				anchorInfo.OffsetX += offset;
				costexpLabel.anchorInfo = anchorInfo;
			}
			if (clickButton != null) {
				clickButton.position = new Vector3 (clickButton.position.x + offset, clickButton.position.y, clickButton.position.z);
				anchorInfo = clickButton.anchorInfo;
				anchorInfo.OffsetX += offset;
				clickButton.anchorInfo = anchorInfo;
			}
		}
		
		/// <summary>
		/// Exact comparison; move's clamped last step brings realPos onto targetPos.
		/// </summary>
		public bool onPlace ()
		{
			return (targetPos == realPos);
		}
		
		/// <summary>
		/// Marks the panel as already at rc, so it will not slide.
		/// </summary>
		public void setRect (Rect rc)
		{
			realPos = rc.center.x;
		}
		
		/// <summary>
		/// Sets the destination; Update calls this each frame with the panel's slot.
		/// </summary>
		public void goToRect (Rect rc)
		{
			targetPos = rc.center.x;
		}
		
		/// <summary>
		/// Mirror of addToScroll. countLabel is passed as its whole array.
		/// </summary>
		public void removeFromScroll (UIScrollableHorisontalLayout scroller)
		{
			if (lockerSprite != null)
				scroller.removeChild (lockerSprite);
			if (resfonSprite != null)
				scroller.removeChild (resfonSprite);
			if (borderItemSprite != null)
				scroller.removeChild (borderItemSprite);
			if (borderItemCostExpSprite != null)
				scroller.removeChild (borderItemCostExpSprite);
			if (resSprite != null)
				scroller.removeChild (resSprite);
			if (resSpriteForex != null)
				scroller.removeChild (resSpriteForex);
			if (resSpriteBonus != null)
				scroller.removeChild (resSpriteBonus);
			if (titleLabel != null)
				scroller.removeChild (titleLabel);
			if (decorBonus != null)
				scroller.removeChild (decorBonus);
			if (countLabel != null)
				scroller.removeChild (countLabel);
			if (costexpLabel != null)
				scroller.removeChild (costexpLabel);
			if (clickButton != null)
				scroller.removeChild (clickButton);
			if (gearsSprite != null)
				scroller.removeChild (gearsSprite);
			if (progressSprite != null)
				scroller.removeChild (progressSprite);
			if (stateLabel != null)
				scroller.removeChild (stateLabel);
		}
		/// <summary>
		/// Adds each part that exists. Parts left null, such as the cost text on the special panel,
		/// are skipped.
		/// </summary>
		public void addToScroll (UIScrollableHorisontalLayout scroller)
		{
			if (lockerSprite != null)
				scroller.addChild (new UISprite[1] { lockerSprite });
			if (resfonSprite != null)
				scroller.addChild (new UISprite[1] { resfonSprite });
			if (borderItemSprite != null)
				scroller.addChild (new UISprite[1] { borderItemSprite });
			if (borderItemCostExpSprite != null)
				scroller.addChild (new UISprite[1] { borderItemCostExpSprite });
			if (resSprite != null)
				scroller.addChild (new UISprite[1] { resSprite });
			if (resSpriteForex != null)
				scroller.addChild (new UISprite[1] { resSpriteForex });
			if (resSpriteBonus != null)
				scroller.addChild (new UISprite[1] { resSpriteBonus });
			if (titleLabel != null)
				scroller.addChild (new UITextInstance[1] { titleLabel });
			if (decorBonus != null)
				scroller.addChild (new UITextInstance[1] { decorBonus });
			if (countLabel != null)
				scroller.addChild (countLabel);
			if (costexpLabel != null)
				scroller.addChild (new UITextInstance[1] { costexpLabel });
			if (clickButton != null)
				scroller.addChild (new UISprite[1] { clickButton });
			if (gearsSprite != null)
				scroller.addChild (new UISprite[1] { gearsSprite });
			if (progressSprite != null)
				scroller.addChild (new UISprite[1] { progressSprite });
			if (stateLabel != null)
				scroller.addChild (new UITextInstance[] { stateLabel });
		}

		/// <summary>
		/// Destroys and nulls each part. The countLabel elements are destroyed one by one before
		/// the array is dropped.
		/// </summary>
		public void destroy ()
		{
			if (lockerSprite != null) {
				lockerSprite.destroy ();
				lockerSprite = null;
			}
			if (gearsSprite != null) {
				gearsSprite.destroy ();
				gearsSprite = null;
			}
			if (progressSprite != null) {
				progressSprite.destroy ();
				progressSprite = null;
			}
			if (resfonSprite != null) {
				resfonSprite.destroy ();
				resfonSprite = null;
			}
			if (decorBonus != null) {
				decorBonus.destroy ();
				decorBonus = null;
			}
			if (resSpriteForex != null) {
				resSpriteForex.destroy ();
				resSpriteForex = null;
			}
			if (resSpriteBonus != null) {
				resSpriteBonus.destroy ();
				resSpriteBonus = null;
			}
			if (borderItemSprite != null) {
				borderItemSprite.destroy ();
				borderItemSprite = null;
			}
			if (borderItemCostExpSprite != null) {
				borderItemCostExpSprite.destroy ();
				borderItemCostExpSprite = null;
			}
			if (resSprite != null) {
				resSprite.destroy ();
				resSprite = null;
			}
			if (titleLabel != null) {
				titleLabel.destroy ();
				titleLabel = null;
			}
			if (countLabel != null) {
				for (int i = 0; i < countLabel.Length; ++i) {
					countLabel [i].destroy ();
				}
				countLabel = null;
			}
			if (stateLabel != null) {
				stateLabel.destroy ();
				stateLabel = null;
			}
			if (costexpLabel != null) {
				costexpLabel.destroy ();
				costexpLabel = null;
			}
			if (clickButton != null) {
				clickButton.destroy ();
				clickButton = null;
			}
		}
	}
}
