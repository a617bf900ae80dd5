/*
 * Runs a prize wheel dialog: a spin button starts the wheel, physics in FixedUpdate slows it to a
 * stop, and the resting angle picks one of ten prizes, which GetPrize awards and draws in the
 * right-hand panel. GetVelocity chooses a target prize by weighted draw and derives the launch
 * speed from the angle still to travel. A barometer (barometerScale, spinAmount) grows with each
 * spin and unlocks doubling stages that make GetPrize run a second time. Those counters and a
 * window start time are kept in the user info table and cleared once that window has expired. Gold
 * spins, free spins and the free-rotation prize share the canTakeGold and canRotateForGold flags.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIFortuneWheelDialog : UIDialog
{
	/// <summary>
	/// Angle offset of the wheel's rest position. The same value appears as the literal -5f in
	/// DrawMainSprites, DrawFactors, RatchetCollides and AlignSector, so it must be changed in all
	/// of them together.
	/// </summary>
	private const float rouletteAngleOffset = -5f;

	/// <summary>
	/// 360 divided by this count equals the 18° peg spacing hard-coded in RatchetCollides.
	/// </summary>
	private const float rouletteIndentCount = 20f;

	/// <summary>
	/// Angle the barometer arrow sweeps toward. It grows by 36 per finished spin and is overwritten
	/// from saved user info in DialogInit, so this initial value is only used until that happens.
	/// </summary>
	public float barometerScale = 36f;

	/// <summary>
	/// The wheel keeps decelerating past zero into this negative speed, so it briefly turns
	/// backwards before it is allowed to stop.
	/// </summary>
	private float rouletteMinVelocity = -4f;

	/// <summary>
	/// Same values as the literals 0.5f and 0.1f that FixedUpdate uses to reset and grow
	/// velocitySlowdown.
	/// </summary>
	public const float velocitySlowdownStart = 0.5f;

	public const float velocitySlowdownInc = 0.1f;

	/// <summary>
	/// Amount removed from rouletteVelocity on each non-ratchet physics step. It grows by 0.1 per
	/// step once the speed is negative and is reset to 0.5 when the wheel stops, so GetVelocity
	/// always sees 0.5.
	/// </summary>
	private float velocitySlowdown = 0.5f;

	/// <summary>
	/// FixedUpdate adds ratchetTime * 15 per step to dt, the Lerp factor that returns the ratchet
	/// to rest.
	/// </summary>
	public float ratchetTime = 1E-06f;

	public bool runFromPanel;

	/// <summary>
	/// When nonzero, GetVelocity aims at this prize instead of the random one.
	/// </summary>
	public int prizeNum;

	/// <summary>
	/// Spins counted since the barometer window last expired. ShowFactors reads it to pick the
	/// doubling stage, and GetPrize makes a second award call once it exceeds 1.
	/// </summary>
	public int spinAmount;

	/// <summary>
	/// Angle the barometer arrow has already turned in this dialog. It is not saved, so each time
	/// the dialog opens the arrow sweeps again from 0 up to the restored barometerScale.
	/// </summary>
	public float barAngle;

	/// <summary>
	/// Prize GetVelocity aimed for. The prize actually awarded is read afterwards from the real
	/// stop angle by PrizeNumber.
	/// </summary>
	public int neededPrize;

	/// <summary>
	/// Total angle turned during the current spin. GetVelocity resets it and FixedUpdate adds to
	/// it.
	/// </summary>
	public float realL;

	public float rouletteVelocity;

	/// <summary>
	/// Offset inside the current peg gap (0 to 9) recorded by RatchetCollides. It keeps its last
	/// value between collisions and drives the ratchet tilt at 5° per unit.
	/// </summary>
	public float rouletteX;

	private Texture _silver;

	private Texture _gold;

	private Texture _sheriffStar;

	private Texture _collection;

	private Texture _experience;

	private Texture _factor;

	/// <summary>
	/// Lerp factor for easing the ratchet back. It is set to 0 on each peg contact.
	/// </summary>
	private float dt;

	/// <summary>
	/// Lets RotateForMoney switch the button to the paid spin. The free-rotation prize clears it
	/// after FixedUpdate has set it, which keeps the next spin free.
	/// </summary>
	private bool canRotateForGold = true;

	private const int rotationCost = 2;

	private const int dlgWidth = 800;

	private const int dlgHeight = 550;

	private Rect prizeTextRect = new Rect(510f, 245f, 250f, 350f);

	private Texture roulette;

	private Texture ratchet;

	private Texture sector;

	private Texture highlight;

	private Texture barometer;

	private Texture barometerArrow;

	private bool isRotating;

	/// <summary>
	/// True when the next spin costs gold. It starts false and is set by
	/// ShowRouletteDialogFromPanel or RotateForMoney.
	/// </summary>
	private bool canTakeGold;

	/// <summary>
	/// Set when a paid spin was requested without enough gold. OnRotateRoulette and GetPrize both
	/// skip their work while it is set and canTakeGold is true.
	/// </summary>
	private bool isNoGold;

	/// <summary>
	/// The three stage flags come from spinAmount in ShowFactors (above 0, 4 and 8). The first is
	/// cleared when the second starts, but the second stays set during the third.
	/// </summary>
	private bool firstFactorStage;

	private bool secondFactorStage;

	private bool thirdFactorStage;

	/// <summary>
	/// Toggles between the upper (-50) and lower (+25) slots when a doubled boost or decoration
	/// draws two icons across the two GetPrize calls.
	/// </summary>
	private bool upperPrizeIconIsDraw;

	/// <summary>
	/// Prize number 1 to 10 from PrizeNumber, read by GetPrize and GetTrain.
	/// </summary>
	private int prize;

	private float barometerArrowRangeMin;

	private float barometerArrowRangeMax;

	private UISprite rouletteSprite;

	private UISprite ratchetSprite;

	private UISprite sectorSprite;

	private UISprite highlightSprite;

	private UISprite barometerArrowSprite;

	private UISprite barometerSprite;

	private UISprite factorSprite1;

	private UISprite factorSprite2;

	private UISprite factorSprite3;

	private UISprite factorSprite5;

	private UISprite factorSprite6;

	private UISprite factorSprite7;

	private UISprite factorSprite8;

	private UISprite factorSprite9;

	private UISprite prizeIconSprite;

	private UISprite prizeIconSpriteUp;

	private UIButton silverButton;

	private UIButton goldButton;

	private UITextInstance prizeTextWin;

	private UITextInstance buttonText;

	private UITextInstance prizeText;

	private UITextInstance prizeTextUp;

	private UITextInstance buttonWithMoneyText;

	private UITextInstance buttonWithMoneyCostText;

	private UISprite buttonWithMoneySprite;

	/// <summary>
	/// The sprite arrays that DrawAllWindows returns for the prize panel, so that ShowPrizeWindow
	/// can hide or show the panel as a group.
	/// </summary>
	private UISprite[] prizeBorder;

	private UISprite[] prizeCenter;

	/// <summary>
	/// Choices made on the first GetPrize call, so the second call can pick a different boost or
	/// decoration.
	/// </summary>
	private int firstBoost;

	private int firstDecoration;

	/// <summary>
	/// Mirrors the PlayerPrefs flag "firstTimeWheelRotate". It makes the first spin opened from the
	/// panel free of charge.
	/// </summary>
	private bool isFirstTimeRotate;

	/// <summary>
	/// Each icon texture below is loaded on first access and cached in its backing field.
	/// </summary>
	private Texture silver
	{
		get
		{
			if (_silver == null)
			{
				_silver = Core.loadTexture("GUI/buttons/coins_silver");
			}
			return _silver;
		}
	}

	private Texture gold
	{
		get
		{
			if (_gold == null)
			{
				_gold = Core.loadTexture("GUI/buttons/coins_gold");
			}
			return _gold;
		}
	}

	private Texture sheriffStar
	{
		get
		{
			if (_sheriffStar == null)
			{
				_sheriffStar = Core.loadTexture("GUI/buttons/sherif");
			}
			return _sheriffStar;
		}
	}

	private Texture collection
	{
		get
		{
			if (_collection == null)
			{
				_collection = Core.loadTexture("GUI/buttons/menu/collections");
			}
			return _collection;
		}
	}

	private Texture experience
	{
		get
		{
			if (_experience == null)
			{
				_experience = Core.loadTexture("GUI/icons/exp");
			}
			return _experience;
		}
	}

	private Texture factor
	{
		get
		{
			if (_factor == null)
			{
				_factor = Core.loadTexture("GUI/roulette/x2");
			}
			return _factor;
		}
	}

	/// <summary>
	/// Total spins ever, kept as a string in the user info table. A missing key reads as 0. Each
	/// set triggers a save, so totalSpinAmount++ does a read, a write and a save.
	/// </summary>
	public int totalSpinAmount
	{
		get
		{
			Hashtable realUserInfo = Core.getRealUserInfo();
			if (realUserInfo.ContainsKey("totalSpinAmount"))
			{
				return Convert.ToInt32(realUserInfo["totalSpinAmount"]);
			}
			return 0;
		}
		set
		{
			Core.getRealUserInfo()["totalSpinAmount"] = value.ToString();
			DataServerCSHelper.DoSaveUserCoroutine();
		}
	}

	private bool collision
	{
		get;
		set;
	}

	/// <summary>
	/// Loads the wheel textures and sets the 800 × 550 size before BasicStart, then builds the
	/// dialog with Construct.
	/// </summary>
	private void Start()
	{
		isNO = false;
		keepOpenedOnTouchedOutside = true;
		// A missing key defaults to 1, so a player who has never spun counts as a first-time
		// spinner.
		isFirstTimeRotate = (PlayerPrefs.GetInt("firstTimeWheelRotate", 1) == 1);
		base.audio.mute = SoundManagerController.Instance.audio.mute;
		roulette = Core.loadTexture("GUI/roulette/roulette");
		ratchet = Core.loadTexture("GUI/roulette/ratchet");
		sector = Core.loadTexture("GUI/roulette/sector");
		highlight = Core.loadTexture("GUI/roulette/roulette_highlight");
		barometer = Core.loadTexture("GUI/roulette/barometer");
		barometerArrow = Core.loadTexture("GUI/roulette/barometer_arrow");
		height = 550f;
		width = 800f;
		BasicStart();
		title = _("FortuneWheelTitle");
		Construct();
	}

	/// <summary>
	/// Draws the outer frame and records its rectangle in TopDialogRealrect through the chained
	/// assignment.
	/// </summary>
	public override void DialogPreInit(int wnd)
	{
		Rect dRect = TopDialogRealrect = new Rect(112f - left, 10f, 798f, 546f);
		DrawWindowCenter(dRect);
		DrawWindowBorder(dRect);
	}

	/// <summary>
	/// The order matters. DrawAllWindows creates the prize panel arrays that ShowPrizeWindow hides,
	/// and DrawMainSprites must run before DrawFactors because the factor overlays copy the wheel
	/// position.
	/// </summary>
	public override void DialogInit(int wnd)
	{
		DrawAllWindows();
		ShowPrizeWindow(value: false);
		DrawMainSprites();
		DrawFactors();
		DrawButtons();
		// Restores spinAmount before ShowFactors reads it. A missing key converts to 0.
		GetLastBarometerScale();
		ShowFactors();
		// Runs after ShowFactors, so an expired window hides the overlays that ShowFactors has
		// just revealed.
		CheckLastTimeRoulette();
		if (runFromPanel)
		{
			ShowRouletteDialogFromPanel();
		}
	}

	/// <summary>
	/// Creates the wheel, sector, highlight, ratchet and barometer sprites. With their origins
	/// centred, the wheel, sector and highlight can spin in place around the shared point (300,
	/// -305).
	/// </summary>
	private void DrawMainSprites()
	{
		rouletteSprite = GUIDrawTexture(new Rect(50f, 60f, roulette.width, roulette.height), roulette);
		rouletteSprite.gameObjectOriginInCenter = true;
		rouletteSprite.updateVertPositions();
		rouletteSprite.position = new Vector3(300f, -305f, -1f);
		// Subtracting -5 turns the wheel to +5°, the rest offset that GetVelocity, RatchetCollides
		// and AlignSector all assume.
		rouletteSprite.eulerAngles = new Vector3(rouletteSprite.eulerAngles.x, rouletteSprite.eulerAngles.y, rouletteSprite.eulerAngles.z - -5f);
		sectorSprite = GUIDrawTexture(new Rect(50f, 60f, sector.width, sector.height), sector, -2);
		sectorSprite.gameObjectOriginInCenter = true;
		sectorSprite.updateVertPositions();
		// The sector marker is hidden until a spin ends. AlignSector then sets its angle to mark
		// the winning slice.
		sectorSprite.position = rouletteSprite.position;
		sectorSprite.hidden = true;
		highlightSprite = GUIDrawTexture(new Rect(50f, 60f, highlight.width, highlight.height), highlight, -3);
		highlightSprite.gameObjectOriginInCenter = true;
		highlightSprite.updateVertPositions();
		highlightSprite.position = rouletteSprite.position;
		highlightSprite.eulerAngles = new Vector3(highlightSprite.eulerAngles.x, highlightSprite.eulerAngles.y, highlightSprite.eulerAngles.z - 35f);
		ratchetSprite = GUIDrawTexture(new Rect(60f, 60f, ratchet.width, ratchet.height), ratchet, -3);
		ratchetSprite.gameObjectOriginInCenter = true;
		ratchetSprite.updateVertPositions();
		ratchetSprite.position = new Vector3(495f, -305f, -1f);
		barometerSprite = GUIDrawTexture(new Rect(0f, 0f, barometer.width, barometer.height), barometer, -3);
		highlightSprite.gameObjectOriginInCenter = true;
		highlightSprite.updateVertPositions();
		barometerSprite.position = new Vector3(390f, -440f, -1f);
		barometerArrowSprite = GUIDrawTexture(new Rect(60f, 60f, barometerArrow.width, barometerArrow.height), barometerArrow, -4);
		barometerArrowSprite.gameObjectOriginInCenter = true;
		barometerArrowSprite.updateVertPositions();
		barometerArrowSprite.position = new Vector3(453f, -529f, -1f);
	}

	private void DrawAllWindows()
	{
		DrawWindowCenter(backWnd, new Rect(40f, 55f, 392f, 460f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect(40f, 55f, 392f, 460f), 8f, 8f, 8f, 8f);
		DrawWindowCenter(backWnd, new Rect(445f, 55f, 345f, 210f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		DrawWindowBorder(backWnd, new Rect(445f, 55f, 345f, 210f), 8f, 8f, 8f, 8f);
		GUILabel(new Rect(470f, 60f, 300f, 200f), _("FortuneWheelText"));
		prizeCenter = DrawWindowCenter(backWnd, new Rect(445f, 280f, 345f, 235f), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f));
		prizeBorder = DrawWindowBorder(backWnd, new Rect(445f, 280f, 345f, 235f), 8f, 8f, 8f, 8f);
	}

	private void DrawButtons()
	{
		// The button shown while the wheel spins. Its click does nothing, and its hover handler
		// suppresses the zoom, so it only fills the spot of the gold button.
		silverButton = GUIButton(new Rect(70f, 420f, 200f, 60f), btnSilver1, delegate
		{
		}, RotateRouletteOnMouseEnter);
		silverButton.hidden = true;
		// The only control that starts a spin. Both buttons share the same rectangle, and the code
		// toggles which one is hidden.
		goldButton = GUIButton(new Rect(70f, 420f, 200f, 60f), btnGold1, OnRotateRoulette);
		buttonText = GUILabel(new Rect(90f, 420f, 150f, 60f), _("FortuneWheelButton"), new UITextStyle(labelStyle)
		{
			color = new Color(0.23f, 0.13f, 0.15f, 1f)
		});
		buttonWithMoneyText = GUILabel(new Rect(80f, 421f, 150f, 60f), _("FortuneWheelButton"), new UITextStyle(labelStyle)
		{
			color = new Color(0.23f, 0.13f, 0.15f, 1f)
		});
		buttonWithMoneySprite = GUIDrawTexture(new Rect(240f, 420f, coinsGold.width + 10, coinsGold.height + 10), coinsGold);
		// The displayed price is 2 scaled by Core.deflatio and truncated to an int.
		buttonWithMoneyCostText = GUILabel(new Rect(158f, 420f, 150f, 60f), ((int)(2.0 * Core.deflatio)).ToString(), new UITextStyle(labelStyle)
		{
			color = new Color(0.23f, 0.13f, 0.15f, 1f)
		});
		buttonText.hidden = true;
		buttonWithMoneySprite.hidden = true;
		buttonWithMoneyCostText.hidden = true;
	}

	/// <summary>
	/// Builds the eight "x2" overlays on top of the wheel, all hidden. Each is turned by the -5
	/// offset plus 36° times (its number − 1). There are none for numbers 4 and 10, at 108° and
	/// 324°.
	/// </summary>
	private void DrawFactors()
	{
		factorSprite1 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite1.gameObjectOriginInCenter = true;
		factorSprite1.updateVertPositions();
		factorSprite1.position = rouletteSprite.position;
		factorSprite1.hidden = false;
		factorSprite1.eulerAngles = new Vector3(factorSprite1.eulerAngles.x, factorSprite1.eulerAngles.y, factorSprite1.eulerAngles.z - -5f);
		factorSprite1.hidden = true;
		factorSprite2 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite2.gameObjectOriginInCenter = true;
		factorSprite2.updateVertPositions();
		factorSprite2.position = rouletteSprite.position;
		factorSprite2.hidden = false;
		factorSprite2.eulerAngles = new Vector3(factorSprite2.eulerAngles.x, factorSprite2.eulerAngles.y, factorSprite2.eulerAngles.z - -5f - 36f);
		factorSprite2.hidden = true;
		factorSprite3 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite3.gameObjectOriginInCenter = true;
		factorSprite3.updateVertPositions();
		factorSprite3.position = rouletteSprite.position;
		factorSprite3.hidden = false;
		factorSprite3.eulerAngles = new Vector3(factorSprite3.eulerAngles.x, factorSprite3.eulerAngles.y, factorSprite3.eulerAngles.z - -5f - 72f);
		factorSprite3.hidden = true;
		factorSprite5 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite5.gameObjectOriginInCenter = true;
		factorSprite5.updateVertPositions();
		factorSprite5.position = rouletteSprite.position;
		factorSprite5.hidden = false;
		factorSprite5.eulerAngles = new Vector3(factorSprite5.eulerAngles.x, factorSprite5.eulerAngles.y, factorSprite5.eulerAngles.z - -5f - 144f);
		factorSprite5.hidden = true;
		factorSprite6 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite6.gameObjectOriginInCenter = true;
		factorSprite6.updateVertPositions();
		factorSprite6.position = rouletteSprite.position;
		factorSprite6.hidden = false;
		factorSprite6.eulerAngles = new Vector3(factorSprite6.eulerAngles.x, factorSprite6.eulerAngles.y, factorSprite6.eulerAngles.z - -5f - 180f);
		factorSprite6.hidden = true;
		factorSprite7 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite7.gameObjectOriginInCenter = true;
		factorSprite7.updateVertPositions();
		factorSprite7.position = rouletteSprite.position;
		factorSprite7.hidden = false;
		factorSprite7.eulerAngles = new Vector3(factorSprite7.eulerAngles.x, factorSprite7.eulerAngles.y, factorSprite7.eulerAngles.z - -5f - 216f);
		factorSprite7.hidden = true;
		factorSprite8 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite8.gameObjectOriginInCenter = true;
		factorSprite8.updateVertPositions();
		factorSprite8.position = rouletteSprite.position;
		factorSprite8.hidden = false;
		factorSprite8.eulerAngles = new Vector3(factorSprite8.eulerAngles.x, factorSprite8.eulerAngles.y, factorSprite8.eulerAngles.z - -5f - 252f);
		factorSprite8.hidden = true;
		factorSprite9 = GUIDrawTexture(new Rect(50f, 60f, factor.width, factor.height), factor, -2);
		factorSprite9.gameObjectOriginInCenter = true;
		factorSprite9.updateVertPositions();
		factorSprite9.position = rouletteSprite.position;
		factorSprite9.hidden = false;
		factorSprite9.eulerAngles = new Vector3(factorSprite9.eulerAngles.x, factorSprite9.eulerAngles.y, factorSprite9.eulerAngles.z - -5f - 288f);
		factorSprite9.hidden = true;
	}

	public void runRoulettefromPanel()
	{
		runFromPanel = true;
	}

	/// <summary>
	/// Turns each overlay by the same per-step amount as the wheel in FixedUpdate, so they stay
	/// attached to their slices.
	/// </summary>
	private void RotateFactors()
	{
		factorSprite1.eulerAngles = new Vector3(factorSprite1.eulerAngles.x, factorSprite1.eulerAngles.y, factorSprite1.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite2.eulerAngles = new Vector3(factorSprite2.eulerAngles.x, factorSprite2.eulerAngles.y, factorSprite2.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite3.eulerAngles = new Vector3(factorSprite3.eulerAngles.x, factorSprite3.eulerAngles.y, factorSprite3.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite5.eulerAngles = new Vector3(factorSprite5.eulerAngles.x, factorSprite5.eulerAngles.y, factorSprite5.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite6.eulerAngles = new Vector3(factorSprite6.eulerAngles.x, factorSprite6.eulerAngles.y, factorSprite6.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite7.eulerAngles = new Vector3(factorSprite7.eulerAngles.x, factorSprite7.eulerAngles.y, factorSprite7.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite8.eulerAngles = new Vector3(factorSprite8.eulerAngles.x, factorSprite8.eulerAngles.y, factorSprite8.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		factorSprite9.eulerAngles = new Vector3(factorSprite9.eulerAngles.x, factorSprite9.eulerAngles.y, factorSprite9.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
	}

	/// <summary>
	/// The stages build up. spinAmount 1–4 shows one overlay, 5–8 shows four, and 9 or more shows
	/// all eight. The stage flags set here decide which prizes GetPrize doubles.
	/// </summary>
	private void ShowFactors()
	{
		if (spinAmount > 0)
		{
			firstFactorStage = true;
			factorSprite2.hidden = false;
		}
		if (spinAmount > 4)
		{
			secondFactorStage = true;
			firstFactorStage = false;
			factorSprite5.hidden = false;
			factorSprite9.hidden = false;
			factorSprite7.hidden = false;
		}
		if (spinAmount > 8)
		{
			thirdFactorStage = true;
			factorSprite1.hidden = false;
			factorSprite3.hidden = false;
			factorSprite6.hidden = false;
			factorSprite8.hidden = false;
		}
	}

	/// <summary>
	/// Starts a spin. For a paid spin it checks the gold balance, then clears the previous result.
	/// The wheel starts only when the spin is free or the balance check passed.
	/// </summary>
	private void OnRotateRoulette()
	{
		SoundManagerController.PlaySound(SoundType.onClick);
		PlayerPrefs.SetInt("firstTimeWheelRotate", 0);
		isFirstTimeRotate = false;
		// The prize panel, sector marker, fireworks and prize sprites are cleared here and again
		// in the block below. The second clearing covers free spins.
		if (canTakeGold)
		{
			if (Core.getGold() < 2.0)
			{
				isNoGold = true;
			}
			else
			{
				isNoGold = false;
			}
			Core.addGold(-2.0, 2901);
			sectorSprite.hidden = true;
			DestroyPrizeInfo();
			ParticleController.stopManyFireWork();
			ShowPrizeWindow(value: false);
		}
		// Same condition as in GetPrize. It rejects only a paid spin with isNoGold set.
		if (!canTakeGold || (canTakeGold && !isNoGold))
		{
			rouletteVelocity = GetVelocity();
			audio.Play();
			ShowPrizeWindow(value: false);
			isRotating = true;
			goldButton.hidden = true;
			silverButton.hidden = false;
			sectorSprite.hidden = true;
			DestroyPrizeInfo();
			ParticleController.stopManyFireWork();
		}
	}

	/// <summary>
	/// Destroys each prize label and icon that exists and nulls its field, so calling it repeatedly
	/// or with nothing drawn does nothing.
	/// </summary>
	private void DestroyPrizeInfo()
	{
		if (prizeText != null)
		{
			prizeText.destroy();
			prizeText = null;
		}
		if (prizeTextUp != null)
		{
			prizeTextUp.destroy();
			prizeTextUp = null;
		}
		if (prizeIconSprite != null)
		{
			prizeIconSprite.destroy();
			prizeIconSprite = null;
		}
		if (prizeIconSpriteUp != null)
		{
			prizeIconSpriteUp.destroy();
			prizeIconSpriteUp = null;
		}
		if (prizeTextWin != null)
		{
			prizeTextWin.destroy();
			prizeTextWin = null;
		}
	}

	/// <summary>
	/// Adds one 36° step unless the scale is already past 320. From 0 it climbs 36, 72 … 324 and
	/// stops there.
	/// </summary>
	private void Barometer()
	{
		if (!(barometerScale > 320f))
		{
			barometerScale += 36f;
		}
	}

	/// <summary>
	/// Turns the arrow 0.8° per call until barAngle reaches barometerScale. For example, a scale of
	/// 72 takes 90 calls. The else branch only clears the x and y angles and leaves z as it is.
	/// </summary>
	private void MoveBarometerArrow()
	{
		if (barometerScale > 342f && barAngle > 0f)
		{
			return;
		}
		if (barAngle < barometerScale)
		{
			barAngle += 0.8f;
			barometerArrowSprite.eulerAngles = new Vector3(barometerArrowSprite.eulerAngles.x, barometerArrowSprite.eulerAngles.y, barometerArrowSprite.eulerAngles.z - 0.8f);
		}
		else
		{
			barometerArrowSprite.eulerAngles = new Vector3(0f, 0f, barometerArrowSprite.eulerAngles.z);
		}
	}

	/// <summary>
	/// After each spin, switches to the paid gold button unless the free-rotation prize has cleared
	/// canRotateForGold for this round.
	/// </summary>
	private void RotateForMoney()
	{
		if (canRotateForGold)
		{
			silverButton.hidden = true;
			goldButton.hidden = false;
			canTakeGold = true;
			buttonText.hidden = true;
			buttonWithMoneyText.hidden = false;
			buttonWithMoneySprite.hidden = false;
			buttonWithMoneyCostText.hidden = false;
		}
	}

	/// <summary>
	/// Picks the target prize and returns a launch speed meant to carry the wheel 3 or 4 full turns
	/// to that prize's slice. The side effects are setting neededPrize and clearing realL.
	/// </summary>
	private float GetVelocity()
	{
		// The int cast floors the draw, so 4 turns occur only when the draw falls in [4, 4.1),
		// about one time in eleven.
		int fullTurns = (int)UnityEngine.Random.Range(3f, 4.1f);
		int targetPrize = 0;
		// Weights for prizes 1 to 10, summing to 1.0. Subtracting them from a uniform draw selects
		// prize i+1 with probability weights[i].
		float[] weights = new float[10]
		{
			0.05f,
			0.25f,
			0.05f,
			0.1f,
			0.14f,
			0.1f,
			0.2f,
			0.05f,
			0.05f,
			0.01f
		};
		if (!ObstaclesController.IsBanditsIntroduced())
		{
			// Prize 1 has zero weight until bandits are introduced. The draw then covers only
			// the remaining weights.
			weights[0] = 0f;
		}
		// Drawing from 0.02 up to the live sum keeps the walk inside the weights. For example,
		// 0.32 passes prize 1 (0.27 left), then prize 2 (0.02 left), and lands on prize 3. If no
		// weight catches the roll, targetPrize stays 0 and targetAngle stays 0.
		float roll = UnityEngine.Random.Range(0.02f, weights.Sum());
		float targetAngle = 0f;
		for (int i = 0; i < 10; i++)
		{
			if (roll > weights[i])
			{
				roll -= weights[i];
				continue;
			}
			targetPrize = i + 1;
			break;
		}
		// The overrides run in order. The first spin ever always aims at prize 3, prize 10 becomes
		// prize 2 before 40 total spins, and a nonzero prizeNum overrides both.
		if (totalSpinAmount == 0)
		{
			targetPrize = 3;
		}
		if (totalSpinAmount < 40 && targetPrize == 10)
		{
			targetPrize = 2;
		}
		if (prizeNum != 0)
		{
			targetPrize = prizeNum;
		}
		// Prize 1's slice straddles 0°, so the target is drawn within 9° on one side or the other.
		if (targetPrize == 1)
		{
			if (UnityEngine.Random.value < 0.5)
			{
				targetAngle = UnityEngine.Random.Range(351f, 360f);
			}
			else
			{
				targetAngle = UnityEngine.Random.Range(0f, 9f);
			}
		}
		else if (targetPrize > 1 && targetPrize < 11)
		{
			// Prize k's slice is centred on (k − 1) × 36. For prize 2, minAngle = 36 − 18 + 9 =
			// 27, so the target falls in 27–54.
			float minAngle = (targetPrize - 1) * 36 - 18f + 9f;
			targetAngle = UnityEngine.Random.Range(minAngle, minAngle + 36f - 9f);
		}
		neededPrize = targetPrize;
		// The wheel angle falls by the distance travelled. Starting from z, a stop after exactly
		// this distance lands at targetAngle − 9 modulo 360. Adding 360 when short keeps at least
		// one full turn without changing the landing angle.
		float distance = 360 * fullTurns - targetAngle + 9f;
		distance -= 360f - rouletteSprite.eulerAngles.z;
		if (distance < 360f)
		{
			distance += 360f;
		}
		realL = 0f;
		ESDebug.Log("Needed angle = " + distance);
		// This simplifies to 5 × sqrt(2 × distance × velocitySlowdown). With 0.5 that is 5 ×
		// sqrt(distance), so a distance of 900 gives 150.
		return velocitySlowdown * Mathf.Sqrt(2f * distance / velocitySlowdown) * 5f;
	}

	/// <summary>
	/// Maps the wheel angle into peg space, offset by the same -5°. It reports contact when the
	/// angle lies in the first half (0–9°) of an 18° gap and records that depth in rouletteX for
	/// the ratchet tilt.
	/// </summary>
	private bool RatchetCollides(float angle)
	{
		angle = 360f - angle - -5f;
		float pegSpacing = 18f;
		float gapPhase = (float)Functions.RealModulus(angle, pegSpacing);
		float gapOffset = gapPhase;
		gapPhase /= pegSpacing;
		if (gapPhase < 0.5f)
		{
			rouletteX = gapOffset;
		}
		return gapPhase < 0.5f;
	}

	/// <summary>
	/// Returns the angle congruent to the wheel angle modulo 36 that lies within ±18° of 365. For
	/// example, z = 100 gives 265 mod 36 = 13, returning 352 (100 + 7 × 36). This puts the sector
	/// overlay on the slice at the pointer.
	/// </summary>
	private float AlignSector(float angle)
	{
		angle = 360f - angle - -5f;
		float sectorWidth = 36f;
		float remainder = (float)Functions.RealModulus(angle, sectorWidth);
		if (remainder >= 18f)
		{
			remainder -= sectorWidth;
		}
		return 360f - remainder - -5f;
	}

	/// <summary>
	/// Slice k covers angles from (k−1)×36−18 (exclusive) to (k−1)×36+18. For example, 100° gives
	/// ceil(118 / 36) = 4. Angles above 342 give 11 and wrap to prize 1, which also owns 0–18.
	/// </summary>
	private int PrizeNumber(float angle)
	{
		int sectorIndex = Mathf.CeilToInt((angle + 18f) / 36f);
		return (sectorIndex > 10) ? 1 : sectorIndex;
	}

	/// <summary>
	/// Shows or hides every border and centre piece of the prize panel together.
	/// </summary>
	private void ShowPrizeWindow(bool value)
	{
		UISprite[] windowSprites = prizeBorder;
		foreach (UISprite windowSprite in windowSprites)
		{
			windowSprite.hidden = !value;
		}
		windowSprites = prizeCenter;
		foreach (UISprite windowSprite in windowSprites)
		{
			windowSprite.hidden = !value;
		}
	}

	/// <summary>
	/// Configures the button when the dialog is opened from the panel. The first visit makes one
	/// spin free and clears the saved first-time flag at once. Later visits charge gold.
	/// </summary>
	public void ShowRouletteDialogFromPanel()
	{
		if (isFirstTimeRotate)
		{
			buttonWithMoneyCostText.hidden = true;
			buttonWithMoneySprite.hidden = true;
			canTakeGold = false;
			PlayerPrefs.SetInt("firstTimeWheelRotate", 0);
			isFirstTimeRotate = false;
		}
		else
		{
			canTakeGold = true;
			buttonWithMoneyCostText.hidden = false;
			buttonWithMoneySprite.hidden = false;
		}
		canRotateForGold = true;
		goldButton.hidden = false;
		silverButton.hidden = true;
		buttonText.hidden = true;
		buttonWithMoneyText.hidden = false;
	}

	/// <summary>
	/// Awards the current prize and draws it. FixedUpdate calls this with secondCall false, then
	/// again with true once spinAmount exceeds 1. Prizes 1–4 and 7 return on the second call and
	/// show doubling within the first call. Boosts, collections, decorations and trains grant a
	/// second item on the second call.
	/// </summary>
	private void GetPrize(bool secondCall)
	{
		if (!canTakeGold || (canTakeGold && !isNoGold))
		{
			if (prizeTextWin != null)
			{
				prizeTextWin.destroy();
				prizeTextWin = null;
			}
			prizeTextWin = GUILabel(new Rect(470f, 140f, 300f, 350f), _("FortuneWheelYouWin"));
			// Ten sheriff stars, or twenty during the third stage, shown as "10 x 2 = 20".
			if (prize == 1)
			{
				if (secondCall)
				{
					return;
				}
				int stars = 10;
				string starsText = stars.ToString();
				UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
				labelStyle.alignment = TextAnchor.MiddleCenter;
				float iconOffsetX = 50f;
				if (thirdFactorStage)
				{
					stars = 20;
					starsText = stars / 2 + " x 2 = " + stars;
					iconOffsetX = 100f;
				}
				DataServerCS.SetSheriffStarsCount(DataServerCS.GetSheriffStarsCount() + stars);
				Statistics.AddEvent(2900, 0, 3.0, (int)Core.getServerTime());
				prizeText = GUILabel(prizeTextRect, starsText, labelStyle);
				prizeIconSprite = GUIDrawTexture(new Rect(prizeText.xPos - iconOffsetX, 390f, 50f, 56f), sheriffStar);
			}
			if (prize == 2)
			{
				if (secondCall)
				{
					return;
				}
				// Level × floor(√level) × an integer from 500 to 1499, passed to Functions.Round
				// with 100. For example, level 16 with a draw of 1000 gives 16 × 4 × 1000 = 64000.
				int silverAmount = Core.getLevel() * (int)Mathf.Sqrt(Core.getLevel()) * UnityEngine.Random.Range(500, 1500);
				silverAmount = Functions.Round(silverAmount, 100);
				string silverText = silverAmount.ToString();
				float iconOffsetX = 60f;
				UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
				labelStyle.alignment = TextAnchor.MiddleCenter;
				// Silver doubles from the second spin of the window on, not at a factor stage.
				if (spinAmount > 1)
				{
					silverAmount *= 2;
					silverText = silverAmount / 2 + " x 2 = " + silverAmount;
					iconOffsetX = 120f;
				}
				Core.addMoney(silverAmount, 2902);
				prizeText = GUILabel(prizeTextRect, silverText, labelStyle);
				prizeIconSprite = GUIDrawTexture(new Rect(prizeText.xPos - iconOffsetX, 400f, 46f, 42f), silver);
			}
			if (prize == 3)
			{
				if (secondCall)
				{
					return;
				}
				// Grants 3 gold, or 6 during the third stage. The label shows these amounts scaled
				// by Core.deflatio.
				int goldAmount = 3;
				int shownGold = (int)(goldAmount * Core.deflatio);
				string goldText = shownGold.ToString();
				float iconOffsetX = 30f;
				UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
				labelStyle.alignment = TextAnchor.MiddleCenter;
				if (thirdFactorStage)
				{
					goldText = shownGold + " x 2 = " + shownGold * 2;
					goldAmount *= 2;
					iconOffsetX = 85f;
				}
				Core.addGold(goldAmount, 2901);
				prizeText = GUILabel(prizeTextRect, goldText, labelStyle);
				prizeIconSprite = GUIDrawTexture(new Rect(prizeText.xPos - iconOffsetX, 395f, 46f, 42f), gold);
			}
			if (prize == 4)
			{
				if (secondCall)
				{
					return;
				}
				UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
				labelStyle.alignment = TextAnchor.MiddleCenter;
				// Free rotation puts the plain gold button back with no price. Clearing
				// canRotateForGold here, after FixedUpdate has set it, stops RotateForMoney from
				// switching back to the paid button.
				canTakeGold = false;
				canRotateForGold = false;
				goldButton.hidden = false;
				silverButton.hidden = true;
				buttonText.hidden = false;
				buttonWithMoneyCostText.hidden = true;
				buttonWithMoneySprite.hidden = true;
				buttonWithMoneyText.hidden = true;
				prizeText = GUILabel(prizeTextRect, _("FortuneWheelFreeRotation"), labelStyle);
			}
			// In the first stage, one boost is drawn at the middle offset on the first call. In
			// the second stage, the first call draws at -50 and the second call at +25, with the
			// flag toggling between them. The boost is only bought when a branch runs.
			if (prize == 5)
			{
				if (firstFactorStage && !secondCall)
				{
					DrawBoost(GetBoost(secondCall), 0f);
				}
				else if (secondFactorStage && !upperPrizeIconIsDraw)
				{
					DrawBoost(GetBoost(secondCall), -50f);
					upperPrizeIconIsDraw = true;
				}
				else if (secondFactorStage && upperPrizeIconIsDraw)
				{
					DrawBoost(GetBoost(secondCall), 25f);
					upperPrizeIconIsDraw = false;
				}
			}
			// The first call grants one collection item immediately. Once spinAmount exceeds 8,
			// the second call grants another after the coroutine's 7-second wait. The coroutine
			// runs on MenuPanel.Instance, not on this dialog.
			if (prize == 6)
			{
				if (!secondCall)
				{
					MenuPanel.Instance.StartCoroutine(GetCollection(secondCall));
					DrawCollection();
				}
				else if (spinAmount > 8)
				{
					MenuPanel.Instance.StartCoroutine(GetCollection(secondCall));
				}
			}
			if (prize == 7)
			{
				if (secondCall)
				{
					return;
				}
				DrawExperience(GetExperience());
			}
			// Up to 8 spins, one decoration is drawn at the middle offset. In the third stage, the
			// two calls draw in the upper and lower slots.
			if (prize == 8)
			{
				if (spinAmount <= 8 && !secondCall)
				{
					DrawDecoration(GetDecoration(secondCall), 0f);
				}
				else if (thirdFactorStage && !upperPrizeIconIsDraw)
				{
					DrawDecoration(GetDecoration(secondCall), -50f);
					upperPrizeIconIsDraw = true;
				}
				else if (thirdFactorStage && upperPrizeIconIsDraw)
				{
					DrawDecoration(GetDecoration(secondCall), 25f);
					upperPrizeIconIsDraw = false;
				}
			}
			// Prize 10, or prize 9 before spin 5, grants one train on the first call and returns.
			if (prize == 9 || prize == 10)
			{
				if (spinAmount < 5 || prize == 10)
				{
					if (!secondCall)
					{
						DrawTrain(GetTrain());
						return;
					}
				}
				// In the second stage, prize 9 buys a train on both calls but draws only on the
				// first. DrawTrain's " x 2" label reflects this.
				if (secondFactorStage && prize != 10)
				{
					int trainId = GetTrain();
					if (!secondCall)
					{
						DrawTrain(trainId);
					}
				}
			}
		}
	}

	/// <summary>
	/// Picks boost index 0, 2 or 4 and buys that boost. On the second call a repeat of the first
	/// pick is rotated (4→2, 2→0, 0→4), so a doubled prize always gives two different boosts.
	/// </summary>
	private BoostType GetBoost(bool secondCall)
	{
		// The floored draw times 2 gives 0 or 2 for draws below 2 and 4 for draws from 2 to 2.4,
		// about one time in six.
		int boostIndex = (int)UnityEngine.Random.Range(0f, 2.4f) * 2;
		if (!secondCall)
		{
			firstBoost = boostIndex;
		}
		else if (boostIndex == firstBoost)
		{
			if (boostIndex == 4)
			{
				boostIndex = 2;
			}
			else if (boostIndex == 2)
			{
				boostIndex = 0;
			}
			else
			{
				boostIndex = 4;
			}
		}
		BoostType boostType = BoostController.GetBoostTypeByIndex(boostIndex);
		DataServerCS.buyBoost(boostType);
		Statistics.AddEvent(2903, 10000, 0.0, (int)Core.getServerTime());
		return boostType;
	}

	/// <summary>
	/// Draws a boost label with its icon to the left. Any draw made while upperPrizeIconIsDraw is
	/// false is also copied into the "Up" fields, so DestroyPrizeInfo can remove the upper icon
	/// after the lower one has replaced prizeText.
	/// </summary>
	private void DrawBoost(BoostType bstType, float yOffset)
	{
		Rect pos = new Rect(600f, 260f + yOffset, 200f, 350f);
		string text = null;
		UITexture texture = null;
		UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
		labelStyle.alignment = TextAnchor.MiddleLeft;
		if (bstType == BoostType.spade)
		{
			texture = spade;
			text = _("Spade");
		}
		if (bstType == BoostType.oil_can)
		{
			texture = oil;
			text = _("Oil Can");
		}
		if (bstType == BoostType.brown_coal)
		{
			texture = bur;
			text = _("Brown Coal");
		}
		prizeText = GUILabel(pos, text, labelStyle);
		prizeIconSprite = GUIDrawTexture(new Rect(pos.x - texture.width - 5f, 390f + yOffset, texture.width, texture.height), texture);
		if (!upperPrizeIconIsDraw)
		{
			prizeTextUp = prizeText;
			prizeIconSpriteUp = prizeIconSprite;
		}
	}

	/// <summary>
	/// Grants a random collection item numbered 1 to 19 and logs it. On the second call it first
	/// waits 7 seconds.
	/// </summary>
	private IEnumerator GetCollection(bool secondCall)
	{
		if (secondCall)
		{
			yield return new WaitForSeconds(7f);
		}
		CollectionController.GetNewRandomItemForCollection((int)UnityEngine.Random.Range(0f, 18.99f) + 1, new Vector2(350f, 300f), true);
		Statistics.AddEvent(2904, 0, 2.0, (int)Core.getServerTime());
	}

	/// <summary>
	/// Uses the x2 text whenever the third stage is active or spinAmount exceeds 8.
	/// </summary>
	private void DrawCollection()
	{
		string text = _("FortuneWheelCollection");
		if (thirdFactorStage || spinAmount > 8)
		{
			text = _("FortuneWheelCollectionX2");
		}
		prizeIconSprite = GUIDrawTexture(new Rect(500f, 403f, 70f, 73f), collection);
		prizeText = GUILabel(new Rect(570f, 260f, 200f, 350f), text);
	}

	/// <summary>
	/// Grants a tenth of the experience still missing on the current level, doubled from the second
	/// stage on. For example, 5000 max and 2000 current gives 300, or 600 when doubled. Level 60
	/// gets a fixed 10000000.
	/// </summary>
	private long GetExperience()
	{
		int level = Core.getLevel();
		long exp = Convert.ToInt64(Core.getMaxExpOnLevel(level) - Core.GetUserCurrentExp()) / 10L;
		if (secondFactorStage)
		{
			exp *= 2;
		}
		if (level == 60)
		{
			exp = 10000000L;
		}
		Core.addExp(exp, 2907);
		return exp;
	}

	/// <summary>
	/// The icon gap grows above level 45, which leaves room for longer numbers.
	/// </summary>
	private void DrawExperience(long exp)
	{
		UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
		labelStyle.alignment = TextAnchor.MiddleCenter;
		float iconGap = 10f;
		if (Core.getLevel() > 45)
		{
			iconGap = 25f;
		}
		prizeText = GUILabel(prizeTextRect, exp.ToString(), labelStyle);
		prizeIconSprite = GUIDrawTexture(new Rect(prizeText.xPos - experience.width - iconGap, 390f, experience.width, experience.height), experience);
		MenuPanel.Instance.VisualBonus(this, exp, 0.0, false, 0f);
	}

	/// <summary>
	/// Picks one of 14 decoration ids, buys it, adds to its count and selects it in the menu. The
	/// second call avoids repeating the first call's pick.
	/// </summary>
	private uint GetDecoration(bool secondCall)
	{
		uint[] decorIds = new uint[14]
		{
			32u,
			34u,
			35u,
			40u,
			58u,
			69u,
			70u,
			73u,
			74u,
			76u,
			79u,
			80u,
			82u,
			83u
		};
		// The integer Range excludes the upper bound, so the draw is 0 to 12. Index 13 is
		// reachable only by the bump below.
		int pickIndex = UnityEngine.Random.Range(0, 13);
		if (!secondCall)
		{
			firstDecoration = pickIndex;
		}
		else if (pickIndex == firstDecoration)
		{
			// A repeat moves one index forward. A repeat of 12 becomes 13 and then returns to 12.
			if (pickIndex >= 0 && pickIndex <= 12)
			{
				pickIndex++;
			}
			if (pickIndex == 13)
			{
				pickIndex--;
			}
		}
		uint decorId = decorIds[pickIndex];
		int decorIndex = Decorations.GetIndexById(decorId);
		DataServerCS.buyDecor(decorId);
		Decorations.counts[decorIndex]++;
		MenuPanel.Instance.updateDecorCount();
		MenuPanel.Instance.SelectDecor(decorIndex);
		Statistics.AddEvent(2905, 0, 3.0, (int)Core.getServerTime());
		return decorId;
	}

	/// <summary>
	/// Decoration icons shrink by 10 pixels whenever they are drawn in the upper or lower slot, not
	/// the middle one.
	/// </summary>
	private void DrawDecoration(uint decorId, float yOffset)
	{
		float sizeReduction = 0f;
		if (yOffset != 0f)
		{
			sizeReduction = 10f;
		}
		UITexture decorTexture = UILoadTexture("GUI/buttons/menu/decors/decor_" + decorId);
		UITextStyle labelStyle = new UITextStyle(UIDialog.labelStyle);
		labelStyle.alignment = TextAnchor.MiddleCenter;
		string text = Decorations.titles[Decorations.GetIndexById(decorId)];
		prizeText = GUILabel(new Rect(580f, 250f + yOffset, 200f, 350f), text, labelStyle);
		prizeIconSprite = GUIDrawTexture(new Rect(prizeText.xPos - decorTexture.width - 70f, 390f + yOffset, decorTexture.width - sizeReduction, decorTexture.height - sizeReduction), decorTexture);
		if (!upperPrizeIconIsDraw)
		{
			prizeTextUp = prizeText;
			prizeIconSpriteUp = prizeIconSprite;
		}
	}

	/// <summary>
	/// Prize 9 gives train 7 above level 17 and train 4 otherwise. Prize 10 gives train 10. The
	/// chosen id is reported to the task system and bought with its broken time before being
	/// logged.
	/// </summary>
	private int GetTrain()
	{
		int trainId;
		int statValue;
		if (prize == 9)
		{
			trainId = ((Core.getLevel() > 17) ? 7 : 4);
			statValue = ((trainId == 7) ? 5 : 1);
		}
		else
		{
			trainId = 10;
			statValue = 50;
		}
		ArrayList buyArgs = new ArrayList();
		buyArgs.Add(trainId);
		buyArgs.Add(Train.getBrokenTime(trainId));
		TaskSignalReceiver.OnTrainBought(trainId);
		DataServerCS.buyTrain(buyArgs);
		MenuPanel.Instance.updateTrainCount();
		Statistics.AddEvent(2906, 0, statValue, (int)Core.getServerTime());
		return trainId;
	}

	/// <summary>
	/// The icon is drawn 70 pixels smaller than its texture in both dimensions.
	/// </summary>
	private void DrawTrain(int idTrain)
	{
		UITexture trainTexture = UILoadTexture("GUI/trains/parr" + idTrain);
		Rect pos = new Rect(490f, 390f, trainTexture.width - 70, trainTexture.height - 70);
		Rect pos2 = new Rect(500f, 250f, 340f, 350f);
		string text = _("train" + idTrain + "Title").ToString();
		if (secondFactorStage && idTrain != 10)
		{
			text += " x 2";
		}
		prizeIconSprite = GUIDrawTexture(pos, trainTexture);
		prizeText = GUILabel(pos2, text);
	}

	/// <summary>
	/// Saves the barometer and spin count as strings. FixedUpdate calls it after every spin, which
	/// also stores any reset made by CleanBarometerVariables.
	/// </summary>
	private void SetLastBarometerScale()
	{
		Hashtable realUserInfo = Core.getRealUserInfo();
		realUserInfo["barometerScale"] = barometerScale.ToString();
		realUserInfo["spinAmount"] = spinAmount.ToString();
		DataServerCSHelper.SaveAll();
	}

	/// <summary>
	/// A key that has never been stored reads as null, and Convert turns that into 0.
	/// </summary>
	private void GetLastBarometerScale()
	{
		Hashtable realUserInfo = Core.getRealUserInfo();
		barometerScale = (float)Convert.ToDouble(realUserInfo["barometerScale"]);
		spinAmount = Convert.ToInt32(realUserInfo["spinAmount"]);
	}

	/// <summary>
	/// Returns 0 when no time has been stored yet, so the first check always finds the window
	/// expired.
	/// </summary>
	private double GetLastTimeRoulette()
	{
		return Convert.ToDouble(Core.getRealUserInfo()["rouletteTime"]);
	}

	/// <summary>
	/// Stamped only when the previous window has expired. The value marks the start of the current
	/// window, not the latest spin.
	/// </summary>
	private void SetLastTimeRoulette()
	{
		Core.getRealUserInfo()["rouletteTime"] = Core.getTime().ToString();
		DataServerCSHelper.SaveAll();
	}

	/// <summary>
	/// A window older than 86400000 in Core.getTime units clears the barometer in memory. The
	/// cleared values are saved after the next spin.
	/// </summary>
	private void CheckLastTimeRoulette()
	{
		if (Core.getTime() - GetLastTimeRoulette() > 86400000.0)
		{
			CleanBarometerVariables();
		}
	}

	/// <summary>
	/// Resets the counters and stage flags and hides every overlay, undoing what ShowFactors
	/// revealed.
	/// </summary>
	private void CleanBarometerVariables()
	{
		spinAmount = 0;
		barometerScale = 0f;
		firstFactorStage = false;
		secondFactorStage = false;
		thirdFactorStage = false;
		factorSprite1.hidden = true;
		factorSprite2.hidden = true;
		factorSprite3.hidden = true;
		factorSprite5.hidden = true;
		factorSprite6.hidden = true;
		factorSprite7.hidden = true;
		factorSprite8.hidden = true;
		factorSprite9.hidden = true;
	}

	/// <summary>
	/// Shakes the arrow by a random fraction of a degree on each physics step. The shake is wider
	/// while spinAmount is between 1 and 9.
	/// </summary>
	private void TrebleBarometerArrow()
	{
		if (spinAmount == 0 || spinAmount > 9)
		{
			barometerArrowRangeMin = -0.1f;
			barometerArrowRangeMax = 0.1f;
		}
		else
		{
			barometerArrowRangeMin = -0.5f;
			barometerArrowRangeMax = 0.5f;
		}
		barometerArrowSprite.eulerAngles = new Vector3(0f, 0f, barometerArrowSprite.eulerAngles.z - UnityEngine.Random.Range(barometerArrowRangeMin, barometerArrowRangeMax));
	}

	/// <summary>
	/// Runs the wheel on every physics step. The barometer arrow updates even when idle. A spin
	/// turns the wheel, animates the ratchet, decelerates, and on stopping awards the prize and
	/// saves the state.
	/// </summary>
	public void FixedUpdate()
	{
		TrebleBarometerArrow();
		MoveBarometerArrow();
		if (!isRotating || rouletteSprite == null || ratchetSprite == null)
		{
			return;
		}
		// The highlight jitters by up to a 120th of the speed, so the flicker fades as the wheel
		// slows.
		highlightSprite.eulerAngles = new Vector3(0f, 0f, highlightSprite.eulerAngles.z - UnityEngine.Random.Range(0f - rouletteVelocity / 120f, rouletteVelocity / 120f));
		// A second call, so the arrow advances at double speed during a spin.
		MoveBarometerArrow();
		// The spin sound's pitch follows the speed, for example 95 gives a pitch of 1.
		audio.pitch = rouletteVelocity / 95f;
		rouletteSprite.eulerAngles = new Vector3(rouletteSprite.eulerAngles.x, rouletteSprite.eulerAngles.y, rouletteSprite.eulerAngles.z - rouletteVelocity * Time.fixedDeltaTime);
		realL += rouletteVelocity * Time.fixedDeltaTime;
		RotateFactors();
		// collision is not assigned here and stays false, so this branch runs whenever the wheel
		// is in a peg's first half-gap with a positive offset. The ratchet snaps to that tilt and
		// no deceleration happens on that step.
		if (RatchetCollides(rouletteSprite.eulerAngles.z) != collision && rouletteX > 0f)
		{
			dt = 0f;
			ratchetSprite.eulerAngles = new Vector3(ratchetSprite.eulerAngles.x, ratchetSprite.eulerAngles.y, rouletteX * 5f);
		}
		else
		{
			// Away from a peg, the ratchet eases back toward 0 and the wheel decelerates.
			dt += ratchetTime * 15f;
			ratchetSprite.eulerAngles = new Vector3(0f, 0f, Mathf.Lerp(rouletteX * 5f, 0f, dt));
			// Once the speed turns negative, the slowdown grows by 0.1 per step, which speeds the
			// backward swing toward rouletteMinVelocity.
			if (rouletteVelocity < 0f)
			{
				velocitySlowdown += 0.1f;
			}
			if (rouletteVelocity > rouletteMinVelocity)
			{
				rouletteVelocity -= velocitySlowdown;
			}
			// The spin ends only when the speed has reached -4 or below and the ratchet has
			// settled under 0.5°.
			if (!(rouletteVelocity <= rouletteMinVelocity) || !(ratchetSprite.eulerAngles.z < 0.5f))
			{
				return;
			}
			rouletteVelocity = 0f;
			audio.Stop();
			isRotating = false;
			// The counters go up before ShowFactors and GetPrize, so the spin that just ended
			// already counts toward the doubling stages.
			spinAmount++;
			totalSpinAmount++;
			velocitySlowdown = 0.5f;
			// Places the sector overlay on the slice under the pointer.
			sectorSprite.eulerAngles = new Vector3(rouletteSprite.eulerAngles.x, rouletteSprite.eulerAngles.y, AlignSector(rouletteSprite.eulerAngles.z));
			sectorSprite.hidden = false;
			// Set before GetPrize so that prize 4 can clear it before RotateForMoney reads it.
			canRotateForGold = true;
			// The award comes from the real resting angle. Because of the backward swing and the
			// per-step deceleration, it can differ from neededPrize.
			prize = PrizeNumber(rouletteSprite.eulerAngles.z);
			ESDebug.Log("Giving prize = " + prize + " for angle " + rouletteSprite.eulerAngles.z);
			ShowPrizeWindow(value: true);
			ShowFactors();
			GetPrize(secondCall: false);
			// From the second spin of a window, the prize is awarded a second time with secondCall
			// true.
			if (spinAmount > 1)
			{
				GetPrize(secondCall: true);
			}
			Barometer();
			RotateForMoney();
			SetLastBarometerScale();
			// Starts a new window only when the old one has expired.
			if (Core.getTime() - GetLastTimeRoulette() > 86400000.0)
			{
				SetLastTimeRoulette();
			}
			SoundManagerController.PlaySound(SoundType.onClick);
			ParticleController.startManyFireWork(new Vector2(800f, 550f), FireWorkType.bigBang, 300.0);
		}
	}

	/// <summary>
	/// Closing is ignored while the wheel spins. Fireworks stop on every click.
	/// </summary>
	public override void OnOkBtnClicked()
	{
		ParticleController.stopManyFireWork();
		if (!isRotating)
		{
			onDeactivated();
		}
	}

	/// <summary>
	/// The OK button gets no zoom while the wheel spins.
	/// </summary>
	protected override void OkBtnOnMouseEnter(UIButton button)
	{
		if (isRotating)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
		}
		else
		{
			((UIZoomButton)button).animationTargetScale = buttonZoom;
			base.OkBtnOnMouseEnter(button);
		}
	}

	/// <summary>
	/// Hover handler for the in-spin button. It stays at normal size while spinning.
	/// </summary>
	protected void RotateRouletteOnMouseEnter(UIButton button)
	{
		if (isRotating)
		{
			((UIZoomButton)button).animationTargetScale = Vector3.one;
		}
		else
		{
			((UIZoomButton)button).animationTargetScale = buttonZoom;
		}
	}

	public override void Activate()
	{
		onActivated();
	}

	public override void Deactivate()
	{
	}
}
