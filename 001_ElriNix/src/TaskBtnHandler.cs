/*
 * Draws the left-hand column of task buttons and everything around it: scroll arrows, a chest
 * button, tutorial notification arrows with help bubbles, a popup notice, a visited friend's panel
 * with bag counters and a wake button, and badges on two menu icons. Tasks sit in a static
 * dictionary keyed by list position, and startIndex picks which run of maxBtnNumber entries is
 * visible. Per-slot sprite arrays are indexed by task index minus startIndex, and a sprite is
 * redrawn only when its slot moves, is hovered, or has been marked inactive. DrawTaskButtons does
 * the drawing on repaint events, while Update turns mouse or touch input into enter, over, exit
 * and up calls keyed by a slot number. Awake must run before the static methods that use Instance,
 * and Start must run before any drawing, because layout reads the textures it loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaskBtnHandler : UIDialog
{
	/// <summary>
	/// Vertical distance between button slots. Several drawing and hit-test expressions use the
	/// literal 90 instead, so changing this value alone does not move the slots.
	/// </summary>
	public const int btnYOffset = 90;

	public const float newMovePause = 0.4f;

	public const float newMoveDuration = 0.4f;

	public const float newMoveExtra = 0.2f;

	public const float newVisibleDuration = 10f;

	public const float newInvisibleDuration = 5f;

	public const float progressVisibleDuration = 5f;

	/// <summary>
	/// Enlargement factor for the hovered button background and the hovered chest. The scroll-arrow
	/// hit rectangles are built 1.15 times larger as well.
	/// </summary>
	private const float scale = 1.15f;

	/// <summary>
	/// Number of visible slots. Awake overwrites it from the screen size, and the slot numbers -1,
	/// maxBtnNumber and maxBtnNumber + 1 stand for the back arrow, the forward arrow and the chest.
	/// </summary>
	public static int maxBtnNumber = 5;

	/// <summary>
	/// Top-left corner of the first slot in layout space. Slot k starts at startY + 90 * k.
	/// </summary>
	public static int startX = 25;

	public static int startY = 140;

	public static int badge;

	/// <summary>
	/// Persisted in PlayerPrefs under "achiveBadge", loaded in Awake and rewritten by
	/// IconBadgeAchiveNotificatin.
	/// </summary>
	public static int achiveBadge;

	/// <summary>
	/// Assigned in Awake. The static methods LoadTaskPics, ClearBtns, SetTask and Release
	/// dereference it.
	/// </summary>
	public static TaskBtnHandler Instance;

	public static int btnWidth;

	private UnityEngine.Texture exclamationBadgeIcon;

	private UISprite blogExclamation;

	private UITextInstance blogExclamationLabel;

	private UISprite achiveExclamation;

	private UITextInstance achiveExclamationLabel;

	/// <summary>
	/// Latches after DrawWakePlayerButton has computed the sleep state, so that work happens only
	/// once.
	/// </summary>
	private bool wakingSetted;

	private bool needWaking;

	/// <summary>
	/// Sentinel for "no slot". removingIndex and increasedIndex are compared with the literal -2
	/// throughout.
	/// </summary>
	public const int NO_INDEX = -2;

	public static UnityEngine.Texture btnBackground;

	public static UnityEngine.Texture btnSpecialBackground;

	/// <summary>
	/// Set by SetVisibility. When false, DrawTaskButtons still draws the wake and bag controls but
	/// skips the task column.
	/// </summary>
	private static bool isVisible = true;

	/// <summary>
	/// Number of slots that Update hit-tests. SetTask and SetNumberOfBtns cap it at maxBtnNumber,
	/// and RemoveTaskObj decrements it.
	/// </summary>
	private static int btnNumber = TaskBtnHandler.maxBtnNumber;

	/// <summary>
	/// Square root of the height ratio to 768. It is used as the GUI matrix scale and as the
	/// dialog's normal scale. For example, a screen 1536 pixels high gives 1.414.
	/// </summary>
	private static float mScale = 1f;

	/// <summary>
	/// Linear height ratio to 768. Pointer positions are divided by it and multiplied by mScale to
	/// map pixels into layout space.
	/// </summary>
	private static float screenScale = 1f;

	private int arrowOffset = 95;

	/// <summary>
	/// Slot under the pointer: -2 for none, -1 for the back arrow, 0 to maxBtnNumber - 1 for a task
	/// slot, maxBtnNumber for the forward arrow and maxBtnNumber + 1 for the chest. Whatever it
	/// names is drawn enlarged.
	/// </summary>
	private int increasedIndex = -2;

	/// <summary>
	/// Time in milliseconds when the tutorial notification was last toggled. DrawArrow waits
	/// notificationEffectInterval past it before drawing the arrow.
	/// </summary>
	private static double notificationAppeared = 0.0;

	private static int notificationEffectInterval = 1500;

	/// <summary>
	/// Task index currently sliding out, or -2. RemoveTask sets it, and ProcessRemoving, Fix and
	/// ClearBtns clear it, so only one removal animates at a time.
	/// </summary>
	public static int removingIndex = -2;

	/// <summary>
	/// Keyed by list position. Loops index it with i &lt; Count, so they expect keys 0 to Count -
	/// 1. DrawTasks detects a missing key and rebuilds the dictionary through Fix.
	/// </summary>
	private static Dictionary<int, Task> tasks = new Dictionary<int, Task>();

	private static UITexture upListUI;

	private static UITexture downListUI;

	private static UnityEngine.Texture taskNew;

	private static UnityEngine.Texture taskProgress;

	private static UnityEngine.Texture taskGlow;

	private static UnityEngine.Texture arrowNotification;

	private static UITexture friendPanelItem;

	private static UITexture botAva;

	private static UITexture nobodyAva;

	private static UITexture girlAva;

	private static UITexture boyAva;

	/// <summary>
	/// Pictures for tasks that do not need special drawing, keyed like tasks.
	/// </summary>
	private static Dictionary<int, UITexture> taskPics = new Dictionary<int, UITexture>();

	private static bool isChestNotificationActive = false;

	private static bool isNotificationActive = false;

	private static bool isHelperActive = false;

	/// <summary>
	/// Stays false until the first achievement badge update. After that, an unchanged count is
	/// ignored.
	/// </summary>
	private static bool isFirstUpdateBadge = false;

	/// <summary>
	/// Milliseconds that the countdown text stays on the chest after the locked chest is clicked.
	/// </summary>
	private double timeChestTextShow = 10000.0;

	/// <summary>
	/// Countdown labels keyed by task index. They are destroyed on scrolling and after a removal,
	/// because the indices then point at different buttons.
	/// </summary>
	private Dictionary<int, UITextInstance[]> timeText;

	private UnityEngine.Texture _shadowTutorial;

	private UnityEngine.Texture _circleShadowTutorial;

	/// <summary>
	/// Decor id of the texture cached in decTex. -1 means nothing has been loaded yet.
	/// </summary>
	private int locDecId = -1;

	private float scaleForHd = 1f;

	private UISprite upListSprite;

	private UISprite downListSprite;

	/// <summary>
	/// Last tint drawn for each scroll arrow. The -1 start value forces the first draw, and after
	/// that an arrow sprite is redrawn only when its tint changes.
	/// </summary>
	private float prevBackAlpha = -1f;

	private float prevForwAlpha = -1f;

	private LinearAnimation TaskArrowAnim;

	private LinearAnimation TaskArrowAnim2;

	/// <summary>
	/// 0 or 1 flags. A release counts as a click only when the pointer is still over the control
	/// and the press was marked as a click.
	/// </summary>
	private int isOver;

	private int isClicked;

	/// <summary>
	/// Mouse button state from the previous frame, used to detect the press and release edges in
	/// Update.
	/// </summary>
	private bool isMouseDown;

	/// <summary>
	/// Current horizontal offsets of the two notification arrows, sampled from their animations in
	/// Update.
	/// </summary>
	private float arrowStep;

	private float arrowStep2;

	/// <summary>
	/// Each scroll arrow has an enlarged rectangle, used for hit tests and for drawing while
	/// hovered, and a normal rectangle for drawing.
	/// </summary>
	private Rect rectBackBtn;

	private Rect rectBackBtnToRender;

	private Rect rectForwardBtn;

	private Rect rectForwardBtnToRender;

	private Rect chestBtnRect;

	private int _startIndex;

	private static string helperText;

	/// <summary>
	/// Slot that currently glows and the direction it moves in. IncGlowIndex bounces it between the
	/// first and last visible slot.
	/// </summary>
	private int glowIndex;

	private bool isGlowDown = true;

	private UnityEngine.Texture sunduk;

	private UISprite sundukSprite;

	/// <summary>
	/// The per-slot arrays below all have maxBtnNumber entries and are indexed by task index minus
	/// startIndex.
	/// </summary>
	private UISprite[] glowSprites;

	private UISprite[] btnBackgroundSprites;

	/// <summary>
	/// A false entry forces the slot's background to be redrawn on the next repaint.
	/// </summary>
	private bool[] btnBackgroundSpritesActive;

	/// <summary>
	/// Records whether the cached background used the special texture, so a change in the task's
	/// flag forces a redraw.
	/// </summary>
	private bool[] btnBackgroundSpritesSpecial;

	private UISprite[] taskPicSprites;

	private bool[] taskPicSpritesActive;

	private UIDialog.StationPart[][] stationParts;

	private UISprite[] flagSprites;

	private UISprite[] completedSprites;

	/// <summary>
	/// Time of the last click on the locked chest, or 0 after a click on an openable chest.
	/// </summary>
	private double timeChestClicked;

	private UITextInstance[] textOnChest;

	private UISprite girlSprite;

	private UISprite btnSprite;

	private UISprite coinsSprite;

	private UITextInstance[] timeToRestartBagTextInst;

	private UITextInstance[] countBagTextInst;

	private UITextInstance[] dealBagTextInst;

	private UITextInstance resetBagTextInst;

	/// <summary>
	/// True while the bag limit is reached and the reset button is drawn. All reset handlers check
	/// it.
	/// </summary>
	private bool drawingResetBagBtn;

	private UISprite friendPanelSprite;

	private UITextInstance[] developerBuildLabel;

	private UITexture decTex;

	/// <summary>
	/// Read once in Awake. The label shows it multiplied by Core.deflatio.
	/// </summary>
	private float RESET_BAG_COST;

	private UnityEngine.Texture Zzz;

	private UITextStyle style;

	private UISprite notifiBackSprite;

	private UISprite notifiSprite;

	private UITextInstance notifiLabel;

	/// <summary>
	/// Only one popup notice is shown at a time. Update fades it using timeStartShowNotifi.
	/// </summary>
	private bool shownNotifi;

	private double timeStartShowNotifi;

	/// <summary>
	/// The task whose slot is being drawn. DrawTasks assigns it for each slot, and the Draw helpers
	/// read it, so they depend on being called from within that loop.
	/// </summary>
	private Task currentTask;

	private Rect sundukRect;

	private bool isGrowing;

	/// <summary>
	/// Set after a removal so that DrawTimeLeft rebuilds every countdown label on its next update.
	/// </summary>
	private bool needUpdateTimeText;

	/// <summary>
	/// True while the pointer pressed the reset bag button. Update then routes the release to
	/// OnResetCountBagClicked instead of OnMouseUp.
	/// </summary>
	private bool isResetBtn;

	/// <summary>
	/// True while the pointer is over the collection panel's button.
	/// </summary>
	private bool collectBtn;

	public static bool IsNotificationActive
	{
		get
		{
			return isNotificationActive;
		}
	}

	/// <summary>
	/// Loaded on first access and cached afterwards.
	/// </summary>
	private UnityEngine.Texture shadowTutorial
	{
		get
		{
			if (null == _shadowTutorial)
			{
				_shadowTutorial = Core.loadTexture("GUI/panels/shadow");
			}
			return _shadowTutorial;
		}
	}

	private UnityEngine.Texture circleShadowTutorial
	{
		get
		{
			if (null == _circleShadowTutorial)
			{
				_circleShadowTutorial = Core.loadTexture("GUI/panels/circle");
			}
			return _circleShadowTutorial;
		}
	}

	public int startIndex
	{
		get
		{
			return _startIndex;
		}
		set
		{
			_startIndex = value;
		}
	}

	/// <summary>
	/// Sizes the layout to the screen and allocates the per-slot arrays. maxBtnNumber must be final
	/// before the allocations, because every array length depends on it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		TaskBtnHandler.achiveBadge = PlayerPrefs.GetInt("achiveBadge", 0);
		TaskBtnHandler.Instance = this;
		// For example, a 1024 x 700 screen fails the first two width tests and is less than 768
		// high, so it gets 4 slots. A 2048 x 1536 screen gets 5.
		if (Screen.width <= 480)
		{
			TaskBtnHandler.maxBtnNumber = 2;
		}
		else if (Screen.width <= 960)
		{
			TaskBtnHandler.maxBtnNumber = 3;
		}
		else if (Screen.height < 768)
		{
			TaskBtnHandler.maxBtnNumber = 4;
		}
		else
		{
			TaskBtnHandler.maxBtnNumber = 5;
		}
		// The dialog scale grows with the square root of the height while pointer mapping uses the
		// linear ratio. For a 1536-high screen these are 1.414 and 2.
		TaskBtnHandler.mScale = Mathf.Sqrt(scaleForHd * (Screen.height / 768f));
		TaskBtnHandler.screenScale = scaleForHd * (Screen.height / 768f);
		keepOpenedOnTouchedOutside = true;
		LoadTextures();
		isScaledToMax = true;
		animationTime = 0.25f;
		scaleNorm = TaskBtnHandler.mScale;
		Appear();
		position = new Vector3(0f, 0f, 0f);
		UIUpdatePosition();
		glowSprites = new UISprite[TaskBtnHandler.maxBtnNumber];
		btnBackgroundSprites = new UISprite[TaskBtnHandler.maxBtnNumber];
		btnBackgroundSpritesActive = new bool[TaskBtnHandler.maxBtnNumber];
		btnBackgroundSpritesSpecial = new bool[TaskBtnHandler.maxBtnNumber];
		timeText = new Dictionary<int, UITextInstance[]>();
		taskPicSprites = new UISprite[TaskBtnHandler.maxBtnNumber];
		taskPicSpritesActive = new bool[TaskBtnHandler.maxBtnNumber];
		stationParts = new UIDialog.StationPart[TaskBtnHandler.maxBtnNumber][];
		flagSprites = new UISprite[TaskBtnHandler.maxBtnNumber];
		completedSprites = new UISprite[TaskBtnHandler.maxBtnNumber];
		RESET_BAG_COST = Core.getConstant("RESET_BAG_COST");
	}

	/// <summary>
	/// Places the scroll arrows above the first slot and below the last one, each pulled 45 units
	/// toward the column. Each hit rectangle is 15% larger and shifted by half the growth, so it
	/// stays centred on the drawn arrow. For example, a 40-wide arrow gets a 46-wide hit box
	/// starting 3 units further left.
	/// </summary>
	private void SetRects()
	{
		float offsetX = 90f;
		float offsetY = btnYOffset / 2f;
		rectBackBtn = new Rect(startX - upListUI.width * 0.15f / 2f + offsetX, startY - 47.7f - upListUI.height * 0.15f / 2f + offsetY, upListUI.width * 1.15f, upListUI.height * 1.15f);
		rectBackBtnToRender = new Rect(startX + offsetX, startY - 47.7f + offsetY, upListUI.width, upListUI.height);
		rectForwardBtn = new Rect(startX - downListUI.width * 0.15f / 2f + offsetX, (float)startY + btnYOffset * (maxBtnNumber - 1) + 83.7f - downListUI.height * 0.15f / 2f - offsetY + 6f, downListUI.width * 1.15f, downListUI.height * 1.15f);
		rectForwardBtnToRender = new Rect(startX + offsetX, (float)startY + btnYOffset * (maxBtnNumber - 1) + 83.7f - offsetY + 6f, downListUI.width, downListUI.height);
		chestBtnRect = new Rect(startX + 8, 60f, 40f, 40f);
	}

	/// <summary>
	/// LoadResources must come before SetRects, because SetRects reads the arrow texture sizes.
	/// </summary>
	private void Start()
	{
		LoadResources();
		SetRects();
		wakingSetted = false;
		needWaking = false;
		style = new UITextStyle(UIDialog.textStyle);
		style.alignment = TextAnchor.LowerCenter;
	}

	/// <summary>
	/// Fires a small firework at the button of a finished task, but only if its slot is visible.
	/// Index -1 is ignored.
	/// </summary>
	public void OnTaskCompleted(int index)
	{
		if (index == -1)
		{
			return;
		}
		if (index - startIndex >= 0 && index - startIndex < maxBtnNumber)
		{
			Vector2 btnCenter = new Vector2(startX + btnBackground.width * 0.5f, startY + 90f * (index - startIndex) + btnBackground.height * 0.5f);
			// Converts the button centre into screen-independent units. The x shift of 512 - 384 *
			// aspect is 0 at 4:3 and about -171 at 16:9.
			Vector2 scaledCenter = new Vector2(btnCenter.x * mScale / screenScale, btnCenter.y * mScale / screenScale);
			Fire(new Vector2(512f - 384f * Screen.width / Screen.height + scaledCenter.x, scaledCenter.y));
		}
	}

	/// <summary>
	/// Turning on starts the chest arrow animation, which Update samples into arrowStep2, and sets
	/// the help bubble text. Turning off also hides the bubble.
	/// </summary>
	public void ShowNotificationOnChest(bool show)
	{
		TaskBtnHandler.isChestNotificationActive = show;
		if (show)
		{
			TaskArrowAnim2 = new LinearAnimation();
			TaskArrowAnim2.Animate("ChestNotificationArrow", 0f, 0f, 8f, 32f, false, true);
			TaskBtnHandler.helperText = Initializer.Localize("tapToInvestigateChest");
			TaskBtnHandler.isHelperActive = true;
		}
		else
		{
			TaskBtnHandler.isHelperActive = false;
			if (TaskArrowAnim2 != null)
			{
				TaskArrowAnim2.Deactivate("ChestNotificationArrow");
			}
		}
	}

	/// <summary>
	/// Expects the keys "text" and "isSuccessfully". A missing key makes the unboxing cast throw.
	/// </summary>
	public void showNotification(Hashtable notifiParams)
	{
		showNotification((string)notifiParams["text"], (bool)notifiParams["isSuccessfully"]);
	}

	/// <summary>
	/// Shows a popup with a success or failure icon, a text label and a full-screen shadow. It is
	/// ignored while a popup is already up or before the scene is initialised. Update fades the
	/// popup in over one second, fades it out between three and four seconds, then destroys it.
	/// </summary>
	public void showNotification(string _text, bool isSuccessfully)
	{
		if (shownNotifi || !Initializer.isSceneInited)
		{
			return;
		}
		UITexture texture;
		if (isSuccessfully)
		{
			texture = UILoadTexture("checkbox_checked.png");
		}
		else
		{
			texture = UILoadTexture("newsmarker.png");
		}
		float heightScale = (float)Math.Sqrt(Screen.height / 768f);
		// Positions are in 1024 x 768 layout units. With a 64-wide icon, x = (1024 - 64 - 315) *
		// 1.15 / 2, which is about 371.
		notifiSprite = GUIDrawTexture(new Rect((1024 - texture.width - 315) * scale / 2f / scaleForHd, (768 - texture.height - 40) * heightScale / 2f / scaleForHd, texture.width * scale / scaleForHd, texture.height * scale / scaleForHd), texture, -9);
		UITextStyle style = new UITextStyle(new UIText("LATINOOUT", "LATINOOUT.png"))
		{
			alignment = TextAnchor.MiddleCenter
		};
		notifiLabel = GUILabel(new Rect(416.3f / scaleForHd, 718f * heightScale / 2f / scaleForHd, 345f / scaleForHd, 57.5f / scaleForHd), _text, style, -9);
		shownNotifi = true;
		timeStartShowNotifi = Core.getTime();
		UITexture shadowTexture = UILoadTexture("shadow.png");
		notifiBackSprite = GUIDrawTexture(new Rect(0f, 0f, 1177.6f / scaleForHd, 768f * heightScale), shadowTexture, -8);
	}

	/// <summary>
	/// Showing again while already active returns early, so the appearance time and the arrow
	/// animation are not restarted. Help text appears only in controller state 0, the tutorial.
	/// </summary>
	public void ShowNotification(bool show)
	{
		if (show)
		{
			if (isNotificationActive)
			{
				return;
			}
			notificationAppeared = Core.getTime();
			isNotificationActive = true;
			TaskArrowAnim = new LinearAnimation();
			TaskArrowAnim.Animate("NotificationArrow", 0f, 0f, 8f, 32f, false, true);
			if (TaskController.ControllerState == 0)
			{
				isHelperActive = true;
				helperText = Initializer.Localize("tapToOpenTutorialTask");
			}
			else
			{
				isHelperActive = false;
				helperText = string.Empty;
			}
		}
		else
		{
			isNotificationActive = false;
			isHelperActive = false;
			helperText = string.Empty;
			// Hiding also stamps the time, so the next show starts its delay from a fresh value.
			notificationAppeared = Core.getTime();
			if (TaskArrowAnim != null)
			{
				TaskArrowAnim.Deactivate("NotificationArrow");
			}
		}
	}

	/// <summary>
	/// Reads tasks by position, so a gap in the keys makes the indexer throw.
	/// </summary>
	public void DebugInfo()
	{
		for (int i = 0; i < tasks.Count; i++)
		{
			Debug.Log("tasks " + i + " : " + tasks[i].quest);
		}
		Debug.Log("removingIndex " + removingIndex);
	}

	private void LoadResources()
	{
		exclamationBadgeIcon = Core.loadTexture("GUI/buttons/marker");
		btnBackground = Core.loadTexture("GUI/task/iktutorial");
		btnSpecialBackground = Core.loadTexture("GUI/task/ikspecialtutorial");
		btnWidth = btnBackground.width;
		upListUI = UILoadTexture("GUI/task/uplist");
		downListUI = UILoadTexture("GUI/task/downlist");
		taskNew = Core.loadTexture("GUI/buttons/new_flag");
		taskProgress = Core.loadTexture("GUI/buttons/progress_flag");
		taskGlow = Core.loadTexture("GUI/task/iktutorialbg");
		arrowNotification = Core.loadTexture("GUI/task/task_arrow_hor");
		helpGirl = Core.loadTexture("GUI/task/helpGirl");
		friendPanelItem = UILoadTexture("GUI/panels/friendPanel");
		botAva = UILoadTexture("GUI/panels/avatar_bot");
		nobodyAva = UILoadTexture("GUI/panels/avatar_nobody");
		girlAva = UILoadTexture("GUI/panels/avatar_girl");
		boyAva = UILoadTexture("GUI/panels/avatar_boy");
		Zzz = Core.loadTexture("GUI/buttons/Zzz");
	}

	/// <summary>
	/// Rebuilds the picture cache from the current tasks and scrolls back to the top. Tasks that
	/// need special drawing get no entry here. Instance must already exist.
	/// </summary>
	public static void LoadTaskPics()
	{
		taskPics.Clear();
		foreach (int index in tasks.Keys)
		{
			if (tasks[index] != null && !tasks[index].needSpecialDrawing)
			{
				taskPics.Add(index, Instance.UILoadTexture(tasks[index].PictureSource));
			}
		}
		Instance.startIndex = 0;
	}

	/// <summary>
	/// Draws only on repaint events and only when no dialog is open. The tutorial notification
	/// takes precedence over the chest notification.
	/// </summary>
	private void DrawArrow()
	{
		if (!Event.current.type.Equals(EventType.Repaint))
		{
			return;
		}
		if (0 < DialogController.dialogCountCache)
		{
			return;
		}
		if (isNotificationActive)
		{
			Matrix4x4 savedMatrix = GUI.matrix;
			// Drawing happens in layout space scaled by mScale, and the previous matrix is
			// restored afterwards so other GUI code is unaffected.
			GUI.matrix = Matrix4x4.Scale(new Vector3(mScale, mScale, 1f));
			if (TaskController.ControllerState == 1)
			{
				notificationEffectInterval = 2200;
			}
			else
			{
				notificationEffectInterval = 1200;
			}
			// The arrow and bubble appear only after a delay: 2200 ms after the notification
			// appears in controller state 1, and 1200 ms otherwise.
			if (Core.getTime() - notificationAppeared > notificationEffectInterval)
			{
				Rect destRect = new Rect((float)startX + arrowOffset + arrowStep, startY, arrowNotification.width, arrowNotification.height);
				Rect source = new Rect(0f, 0f, arrowNotification.width, arrowNotification.height);
				MenuPanel.Instance.DrawTutorialShadow(startX + arrowOffset, startY, "notification");
				Graphics.DrawTexture(destRect, arrowNotification, Functions.PixelsToUV(source, arrowNotification), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 1f));
				if (isHelperActive)
				{
					Rect helpWindow = new Rect((float)startX + arrowOffset + arrowNotification.width * 1.5f, startY, 250f, 120f);
					HelpDrawer.DrawHelpWindow(helpWindow);
					Functions.Label3D(new Rect(helpWindow.x + 0.05f * helpWindow.width, helpWindow.y, helpWindow.width * 0.9f, helpWindow.height), helperText, Color.black, highlightColor);
					GUI.DrawTexture(new Rect(helpWindow.x - helpGirl.width / 2 - 5f, helpWindow.yMax - helpGirl.height / 2 - 10f, helpGirl.width, helpGirl.height), helpGirl);
				}
			}
			GUI.matrix = savedMatrix;
		}
		else if (isChestNotificationActive)
		{
			Matrix4x4 savedMatrix = GUI.matrix;
			GUI.matrix = Matrix4x4.Scale(new Vector3(mScale, mScale, 1f));
			Rect position = new Rect((float)startX + arrowOffset + arrowStep2, 55f, arrowNotification.width, arrowNotification.height);
			Rect sourceRect = new Rect(0f, 0f, arrowNotification.width, arrowNotification.height);
			if (Event.current.type.Equals(EventType.Repaint))
			{
				Graphics.DrawTexture(position, arrowNotification, Functions.PixelsToUV(sourceRect, arrowNotification), 0, 0, 0, 0, new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			if (isHelperActive)
			{
				Rect helpWindow = new Rect((float)startX + arrowOffset + arrowNotification.width * 1.5f, startY - 25, 250f, 120f);
				HelpDrawer.DrawHelpWindow(helpWindow);
				Functions.Label3D(new Rect(helpWindow.x + 0.05f * helpWindow.width, helpWindow.y, helpWindow.width * 0.9f, helpWindow.height), helperText, Color.black, highlightColor);
				GUI.DrawTexture(new Rect(helpWindow.x - helpGirl.width / 2 - 5f, helpWindow.yMax - helpGirl.height / 2 - 10f, helpGirl.width, helpGirl.height), helpGirl);
			}
			GUI.matrix = savedMatrix;
		}
	}

	/// <summary>
	/// Evaluates the viewed player's sleep state once, reports it to the server, and on that single
	/// call issues the wake button and the sleep marker. Every later call returns early until
	/// wakingSetted is cleared.
	/// </summary>
	public void DrawWakePlayerButton()
	{
		if (!Core.userInfoReset || !Initializer.isInited || MenuPanel.drawShadow)
		{
			return;
		}
		bool isSleeping = false;
		if (!wakingSetted)
		{
			isSleeping = !Core.IsPlayingLastDays();
			// The button is offered only to a sleeping player for whom the push check passes.
			needWaking = isSleeping && Core.IsUrbanAirshipIdAvaliable();
			wakingSetted = true;
			DataServerCS.refreshFriendPlayerSleepState((string)((Hashtable)Core.userInfo["user"])["userid"], isSleeping);
		}
		else
		{
			return;
		}
		if (needWaking)
		{
			Rect rect = new Rect(5f, 275f, 110f, 30f);
			UIZoomButton wakeButton = (UIZoomButton)GUIButton(rect, btnGold1, delegate
			{
				OnWakePlayer();
			});
			wakeButton.animationTargetScale = new Vector3(1.1f, 1.1f, 1.1f);
			GUILabel(rect, _("WakePlayerBtnText"), new UITextStyle(smallStyle)
			{
				color = labelColor
			});
		}
		if (isSleeping && Zzz != null)
		{
			GUIDrawTexture(new Rect(50f, 114f, Zzz.width, Zzz.height), new UITexture(Zzz));
		}
	}

	/// <summary>
	/// The permission check returns 0 when a push may be sent, 1 or 2 when a limit applies, and
	/// each case shows its own message. Any other value does nothing.
	/// </summary>
	public void OnWakePlayer()
	{
		string uid = (string)((Hashtable)Core.userInfo["user"])["userid"];
		int sendState = Profiles.CanSendPushToUser(uid);
		if (sendState == 0)
		{
			if (!string.IsNullOrEmpty(uid))
			{
				MenuPanel.Instance.StartCoroutine(DataServerCS.wakeFriend(uid));
			}
			Profiles.OnPushSentToUser(uid);
			DialogController.ShowSpecialContractInfoDialog(_("UrbanAirshipNotificationSent"));
		}
		else if (sendState == 1)
		{
			DialogController.ShowSpecialContractInfoDialog(_("UrbanAirshipLimitReached"));
		}
		else if (sendState == 2)
		{
			DialogController.ShowSpecialContractInfoDialog(_("UrbanAirshipLimitReachedForUser"));
		}
	}

	/// <summary>
	/// Manages the daily bag allowance for the viewed player. The record lives in the real user's
	/// "friendsWhoWeAlreadyGetBag" table, keyed by the viewed user's id.
	/// </summary>
	public void DrawResetBagCountBtn()
	{
		if (!Core.userInfoReset || !Initializer.isInited || MenuPanel.drawShadow)
		{
			return;
		}
		Hashtable realUser = (Hashtable)Core.getRealUserInfo()["user"];
		Hashtable friendsWithBag = (Hashtable)realUser["friendsWhoWeAlreadyGetBag"];
		string key = (string)((Hashtable)Core.userInfo["user"])["userid"];
		Hashtable bagInfo = null;
		if (friendsWithBag.Contains(key))
		{
			bagInfo = (Hashtable)friendsWithBag[key];
		}
		else
		{
			// On a first visit, a record is created that starts the window now with zero deals,
			// and it is stored back into the shared table.
			bagInfo = new Hashtable();
			bagInfo["lastBagTime"] = ((int)(Core.getTime() / 1000.0)).ToString();
			bagInfo["countDeals"] = "0";
			friendsWithBag[key] = bagInfo;
		}
		int nowSeconds = (int)(Core.getTime() / 1000.0);
		int lastBagTime = Convert.ToInt32(bagInfo["lastBagTime"]);
		// The window lasts 24 hours. With lastBagTime at 1000 and now at 87000, 86400 - 86000
		// leaves 400 seconds.
		double secondsLeft = 86400 - (nowSeconds - lastBagTime);
		string timeLeftText = Functions.TimeToShortString((int)secondsLeft);
		// Once the window has run out, the record restarts from now with zero deals.
		if (secondsLeft <= 0.0)
		{
			bagInfo["lastBagTime"] = ((int)(Core.getTime() / 1000.0)).ToString();
			bagInfo["countDeals"] = "0";
		}
		// The avatar, frame and name are created on the first call only. Avatar codes 0, 1 and 2
		// pick the nobody, boy and girl pictures, and the "bot" id gets its own picture.
		if (friendPanelSprite == null)
		{
			UITexture texture = null;
			Hashtable friendUser = (Hashtable)Core.getUserInfo()["user"];
			if ((string)friendUser["userid"] == "bot")
			{
				texture = botAva;
			}
			else
			{
				switch (Convert.ToInt32(friendUser["avatar"]))
				{
				case 0:
					texture = nobodyAva;
					break;
				case 1:
					texture = boyAva;
					break;
				case 2:
					texture = girlAva;
					break;
				}
			}
			float panelX = 10f;
			float panelBottom = 165f;
			float panelWidth = 100f;
			GUIDrawTexture(new Rect(panelX + (panelWidth - texture.width) / 2f + 1f, panelBottom - friendPanelItem.height + 4f, texture.width, texture.height), texture, 40);
			friendPanelSprite = GUIDrawTexture(new Rect(panelX + (panelWidth - friendPanelItem.width) / 2f, panelBottom - friendPanelItem.height, friendPanelItem.width, friendPanelItem.height), friendPanelItem, 40);
			string friendName = (string)friendUser["name"];
			if ((string)friendUser["userid"] == "bot")
			{
				friendName = _("katy");
			}
			else if (string.IsNullOrEmpty(friendName))
			{
				friendName = Functions.ToReadableBonusCode(friendUser["userid"].ToString().Substring(1));
			}
			else if (friendName.Length > 8)
			{
				friendName = friendName.Substring(0, 6) + "...";
			}
			GUILabel(new Rect(panelX, panelBottom - 25f, panelWidth, 25f), friendName, new UITextStyle(smallStyle)
			{
				color = labelColor
			}, 40);
		}
		int playerLevel = Convert.ToInt32((string)realUser["level"]);
		// The allowance is the smaller of the global bag maximum and the player's level. With a
		// maximum of 5 and level 3 it is 3, so after 1 bag, 2 remain.
		int count = Math.Min(Core.getCountMaxBag(), playerLevel);
		DataServerCS.refreshFriendPlayerState(key, count);
		// bagsLeft is the number of bags still available, shown in the deal label.
		int bagsLeft = count - DataServerCS.canGetBag(key);
		// When the bags taken reach the allowance, the countdown and the paid reset button replace
		// the count labels.
		drawingResetBagBtn = DataServerCS.canGetBag(key) >= Math.Min(Core.getCountMaxBag(), playerLevel);
		if (drawingResetBagBtn)
		{
			if (timeToRestartBagTextInst == null)
			{
				timeToRestartBagTextInst = Label3D(new Rect(110f, 70f, 150f, 100f), timeLeftText, Color.black, highlightColor, labelStyle, 1, 35);
			}
			else
			{
				timeToRestartBagTextInst = Label3D(timeToRestartBagTextInst, timeLeftText);
			}
			if (btnSprite != null)
			{
				btnSprite.hidden = false;
			}
			if (coinsSprite != null)
			{
				coinsSprite.hidden = false;
			}
			// The loops touch five entries of each label array returned by Label3D, so they rely
			// on those arrays having at least five entries.
			for (int i = 0; i < 5; i++)
			{
				if (countBagTextInst != null)
				{
					countBagTextInst[i].hidden = true;
				}
				if (dealBagTextInst != null)
				{
					dealBagTextInst[i].hidden = true;
				}
				if (timeToRestartBagTextInst != null)
				{
					timeToRestartBagTextInst[i].hidden = false;
				}
			}
			if (resetBagTextInst != null)
			{
				resetBagTextInst.hidden = false;
			}
			UITextStyle resetStyle = new UITextStyle(UIDialog.textStyle);
			resetStyle.color = new Color(0.291f, 0.227f, 0.007f, 1f);
			resetStyle.alignment = TextAnchor.UpperCenter;
			GUIDrawTexture(ref btnSprite, new Rect(126f, 130f, 110f, 30f), btnGold1, 40);
			GUIDrawTexture(ref coinsSprite, new Rect(220f, 132f, UIDialog.coinsGold.width * 0.6f, UIDialog.coinsGold.height * 0.6f), coinsGold, 40);
			if (resetBagTextInst == null)
			{
				// The displayed cost is truncated after scaling. A cost of 10 with deflatio 1.5
				// shows 15.
				resetBagTextInst = GUILabel(new Rect(100f, 132f, 150f, 30f), _("reset") + " " + (int)(RESET_BAG_COST * (float)Core.deflatio), resetStyle, 35);
			}
			else
			{
				resetBagTextInst = GUILabel(resetBagTextInst, _("reset") + " " + (int)(RESET_BAG_COST * (float)Core.deflatio));
			}
			return;
		}
		if (resetBagTextInst != null)
		{
			resetBagTextInst.hidden = true;
		}
		for (int j = 0; j < 5; j++)
		{
			if (countBagTextInst != null)
			{
				countBagTextInst[j].hidden = false;
			}
			if (timeToRestartBagTextInst != null)
			{
				timeToRestartBagTextInst[j].hidden = true;
			}
		}
		if (btnSprite != null)
		{
			btnSprite.hidden = true;
		}
		if (coinsSprite != null)
		{
			coinsSprite.hidden = true;
		}
		if (countBagTextInst == null)
		{
			countBagTextInst = Label3D(new Rect(85f, 100f, 150f, 30f), Initializer.Localize("countBag"), Color.black, highlightColor, labelStyle, 1, 35);
		}
		else
		{
			countBagTextInst = Label3D(countBagTextInst, Initializer.Localize("countBag"));
		}
		if (dealBagTextInst == null)
		{
			dealBagTextInst = Label3D(new Rect(85f, 120f, 150f, 30f), bagsLeft.ToString(), Color.black, highlightColor, labelStyle, 1, 35);
		}
		else
		{
			dealBagTextInst = Label3D(dealBagTextInst, bagsLeft.ToString());
		}
	}

	/// <summary>
	/// The wake and bag controls are drawn before the visibility check, so they appear even while
	/// the column is hidden. All column drawing shares one timestamp per repaint.
	/// </summary>
	public void DrawTaskButtons()
	{
		DrawWakePlayerButton();
		DrawResetBagCountBtn();
		if (!isVisible || !SceneLoader.isInited || !Initializer.isInited)
		{
			return;
		}
		if (Core.isDebug)
		{
			UITextStyle debugStyle = new UITextStyle(UIDialog.textStyle);
			debugStyle.color = new Color(1f, 1f, 1f, 1f);
			if (developerBuildLabel == null)
			{
				developerBuildLabel = Label3D(new Rect(10f, 40f, 200f, 20f), "TEST BUILD!!!", Color.black, debugStyle.color, debugStyle, 1, 30);
			}
		}
		if (Event.current.type.Equals(EventType.Repaint))
		{
			double time = Core.getTime();
			DrawArrow();
			DrawScrollButtons();
			DrawTasks(time);
			DrawTimedTask(time);
		}
	}

	/// <summary>
	/// Takes a task index and hides that slot's sprites only when the index falls inside the
	/// visible window.
	/// </summary>
	private void HideTaskButton(int i)
	{
		int slot = i - startIndex;
		if (slot >= 0 && slot < maxBtnNumber)
		{
			HideUIGlow(i);
			HideUITaskBackground(i);
			HideUITaskPic(i);
			HideUIFlag(i);
			HideUITaskCompleted(i);
		}
	}

	/// <summary>
	/// Runs when a slide-out finishes. The key is removed without renumbering, and a resulting gap
	/// is repaired by Fix on the next DrawTasks pass. The slot caches are invalidated, and the
	/// countdown labels are marked for rebuilding.
	/// </summary>
	private void ProcessRemoving(int i)
	{
		RemoveTaskObj(i);
		ReleaseSprites();
		needUpdateTimeText = true;
		ReleaseBackgroundSprites();
		removingIndex = -2;
		// The window steps back one place when the removed task was before it or at its start, or
		// when the window would now run past the end. For example, with 3 slots, 4 remaining
		// tasks, startIndex 2 and removed index 3, startIndex becomes 1. Removing index 0 never
		// scrolls.
		if (startIndex > 0 && i != 0)
		{
			if (startIndex > i)
			{
				startIndex--;
			}
			else if (startIndex < i && startIndex + maxBtnNumber > tasks.Count)
			{
				startIndex--;
			}
			else if (startIndex == i)
			{
				startIndex--;
			}
		}
		if (TaskController.ControllerState == 1)
		{
			TaskController.SetBtnPicture();
		}
		else if (TaskController.IsTutorial())
		{
			TaskController.OnSwitchTutorialTasks();
			if (!TaskController.isAfterTutorialState)
			{
				ArrowController.SetArrowOnQuests(true);
			}
		}
	}

	/// <summary>
	/// For each slot in the window, works out a horizontal offset from 0 (hidden at the left) to 1
	/// (in place). It then draws or hides the glow, background, picture, flag, countdown and
	/// completed mark for that slot.
	/// </summary>
	private void DrawTasks(double time)
	{
		bool needsFix = false;
		for (int taskIndex = startIndex; taskIndex < startIndex + maxBtnNumber; taskIndex++)
		{
			if (taskIndex >= tasks.Count)
			{
				HideTaskButton(taskIndex);
				continue;
			}
			bool isSettled = false;
			bool isOnScreen = false;
			bool isNew = false;
			// The default rectangle lies fully off-screen at x = -1.2 times the button width.
			Rect rect = new Rect(startX - (startX + btnBackground.width * 1.2f), startY + 90 * (taskIndex - startIndex), btnBackground.width, btnBackground.height);
			bool isMoving = true;
			if (tasks.ContainsKey(taskIndex) && tasks[taskIndex] != null)
			{
				currentTask = tasks[taskIndex];
				float offset = 0f;
				// A new task slides in during the first 800 ms: 400 ms of pause, then 400 ms of
				// motion.
				isMoving = currentTask.IsNew && 800.0 > time - currentTask.TimeTaskAppeared;
				if (removingIndex == taskIndex)
				{
					offset = BtnMoveOffset(currentTask.TimeTaskDisappeared, false, time);
					// A finished slide-out gives exactly 0, which triggers the removal.
					if (0.0 == offset)
					{
						ProcessRemoving(taskIndex);
						isMoving = false;
					}
					else
					{
						isMoving = true;
						currentTask.isMoving = true;
					}
				}
				else if (isMoving)
				{
					offset = BtnMoveOffset(currentTask.TimeTaskAppeared, true, time);
					currentTask.isMoving = true;
				}
				else
				{
					offset = 1f;
					// On the first settled frame, isMoving takes the task's previous moving flag.
					// Sprites are therefore redrawn once more at their final position before the
					// caches take over.
					isMoving = currentTask.isMoving;
					currentTask.isMoving = false;
					isSettled = true;
				}
				if (0.0 != offset)
				{
					// x runs from -1.2 times the width at offset 0 to startX at offset 1. With
					// startX 25 and width 100, offset 0.5 gives 25 - 145 * 0.5 = -47.5.
					rect = new Rect(startX - (startX + btnBackground.width * 1.2f) * (1f - offset), startY + 90 * (taskIndex - startIndex), btnBackground.width, btnBackground.height);
					isOnScreen = true;
					if (currentTask.IsNew)
					{
						isNew = true;
						// The new-quest sound plays once, as soon as the button is more than 80%
						// of the way in.
						if (!currentTask.IsNewSoundPlayed && offset > 0.8f)
						{
							SoundManagerController.PlaySound(SoundType.onNewQuest);
							currentTask.IsNewSoundPlayed = true;
						}
					}
				}
			}
			else
			{
				// A missing or null entry schedules a rebuild after the loop, so no later slot is
				// disturbed mid-frame.
				needsFix = true;
			}
			if (isSettled)
			{
				DrawGlow(taskIndex);
			}
			else
			{
				HideUIGlow(taskIndex);
			}
			if (isOnScreen)
			{
				DrawTaskBackground(taskIndex, rect, isMoving);
				DrawTaskPic(taskIndex, rect, isMoving);
				if (!currentTask.isMoving)
				{
					DrawTimerForAction(rect, rect, taskIndex);
				}
			}
			else
			{
				HideUITaskBackground(taskIndex);
				HideUITaskPic(taskIndex);
			}
			if (isNew)
			{
				DrawIsNewFlag(taskIndex, rect, time);
			}
			else if (isOnScreen)
			{
				DrawProgressFlag(taskIndex, rect, time);
			}
			else
			{
				HideUIFlag(taskIndex);
			}
			if (isOnScreen)
			{
				DrawTaskCompletedControls(taskIndex, rect);
			}
			else
			{
				HideUITaskCompleted(taskIndex);
			}
		}
		if (needsFix)
		{
			needsFix = false;
			Fix();
		}
	}

	/// <summary>
	/// Rebuilds tasks from the controller's current list with keys 0 to n-1, reloads the pictures,
	/// hides both notifications and scrolls to the top.
	/// </summary>
	private void Fix()
	{
		tasks.Clear();
		removingIndex = -2;
		List<Task> currentTasksObjects = TaskController.GetCurrentTasksObjects();
		for (int i = 0; i < currentTasksObjects.Count; i++)
		{
			tasks.Add(i, currentTasksObjects[i]);
		}
		LoadTaskPics();
		ShowNotification(false);
		ShowNotificationOnChest(false);
		startIndex = 0;
	}

	private void Fire(Vector2 pos)
	{
		ParticleController.createFireWork(pos, FireWorkType.smallWhite);
	}

	public void FireOnChest()
	{
		Rect rect = new Rect(startX + 8, 60f, 60f, 60f);
		Fire(new Vector2(rect.x - 90f, rect.y + 80f));
	}

	/// <summary>
	/// Loads the chest picture with the given suffix. It returns false when the picture is missing,
	/// in which case the old hit rectangle is kept and the chest is not drawn.
	/// </summary>
	public bool LoadChest(int index)
	{
		sunduk = Core.loadTexture("GUI/task/sunduk" + index);
		if (sunduk != null)
		{
			chestBtnRect = new Rect(startX + 8, 60f, sunduk.width, sunduk.height);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Draws the chest only in controller state 1 when chests are enabled. It shows the countdown
	/// for 10 seconds after a click on the locked chest, or "tapToOpen" when the chest can be
	/// opened.
	/// </summary>
	private void DrawTimedTask(double time)
	{
		if (TaskController.ControllerState != 1 || TaskController.canUseChests != 1)
		{
			return;
		}
		if (sunduk == null)
		{
			if (sundukSprite != null)
			{
				sundukSprite.hidden = false;
			}
			return;
		}
		Rect taskRect = new Rect(startX + 8, 60f, sunduk.width, sunduk.height);
		// When hovered, the chest grows by the scale factor around its centre. A 60-wide chest
		// becomes 69 wide and moves 4.5 units left.
		if (increasedIndex == maxBtnNumber + 1)
		{
			taskRect.x += taskRect.width * (1f - scale) / 2f;
			taskRect.y += taskRect.height * (1f - scale) / 2f;
			taskRect.width *= scale;
			taskRect.height *= scale;
		}
		GUIDrawTexture(ref sundukSprite, taskRect, sunduk, 27);
		Rect rc;
		if (increasedIndex == maxBtnNumber + 1)
		{
			rc = new Rect(chestBtnRect.x - chestBtnRect.width / 2f - 3f, chestBtnRect.y, sunduk.width * 2, sunduk.height);
		}
		else
		{
			rc = new Rect(taskRect.x - taskRect.width / 2f - 3f, taskRect.y, sunduk.width * 2, sunduk.height);
		}
		string text = null;
		if (TimeQuest.isActive && !TimeQuest.canTouchSunduk && time < timeChestClicked + timeChestTextShow)
		{
			text = TimeQuest.Instance.GetTimeCounter();
		}
		if (!TimeQuest.isActive && TimeQuest.canTouchSunduk)
		{
			text = Initializer.Localize("tapToOpen");
		}
		if (!string.IsNullOrEmpty(text))
		{
			DisplayTextOnChest(text, rc);
		}
		else
		{
			HideTextOnChest();
		}
	}

	/// <summary>
	/// Plays the click sound only when the click has a visible effect: the locked chest whose
	/// countdown is not showing, or an openable chest. Recording the time on a locked chest starts
	/// the countdown display.
	/// </summary>
	private void OnChestClicked()
	{
		if (isChestNotificationActive)
		{
			ShowNotificationOnChest(false);
		}
		if ((TimeQuest.isActive && !TimeQuest.canTouchSunduk && Core.getTime() >= timeChestClicked + timeChestTextShow) || (!TimeQuest.isActive && TimeQuest.canTouchSunduk))
		{
			SoundManagerController.PlaySound(SoundType.onClick);
		}
		if (!TimeQuest.canTouchSunduk)
		{
			timeChestClicked = Core.getTime();
		}
		else
		{
			timeChestClicked = 0.0;
		}
		TimeQuest.Instance.OnSundukClicked();
	}

	private void DisplayTextOnChest(string text, Rect rc)
	{
		if (textOnChest == null)
		{
			textOnChest = Label3D(rc, text, Color.black, highlightColor, labelStyle, 1, 25);
		}
		else
		{
			textOnChest = Label3D(textOnChest, text);
		}
	}

	private void HideTextOnChest()
	{
		if (textOnChest != null)
		{
			for (int i = 0; i < textOnChest.Length; i++)
			{
				textOnChest[i].hidden = true;
			}
		}
	}

	/// <summary>
	/// Number of visible slots: the task count capped at maxBtnNumber.
	/// </summary>
	private int getIndexCount()
	{
		if (tasks.Count > maxBtnNumber)
		{
			return maxBtnNumber;
		}
		return tasks.Count;
	}

	/// <summary>
	/// Moves glowIndex back and forth across the visible slots. With 3 slots it goes 0, 1, 2, 1, 0,
	/// 1, and with a single slot it stays at 0.
	/// </summary>
	private void IncGlowIndex()
	{
		if (isGlowDown)
		{
			if (glowIndex < getIndexCount() - 1)
			{
				glowIndex++;
			}
			else if (glowIndex == getIndexCount() - 1)
			{
				glowIndex--;
				isGlowDown = false;
			}
		}
		else if (glowIndex > 0)
		{
			glowIndex--;
		}
		else if (glowIndex == 0)
		{
			glowIndex++;
			isGlowDown = true;
		}
		if (getIndexCount() == 1)
		{
			glowIndex = 0;
		}
	}

	private void HideUIGlow(int i)
	{
		i -= startIndex;
		if (i >= 0 && i < maxBtnNumber && glowSprites[i] != null)
		{
			glowSprites[i].hidden = true;
		}
	}

	/// <summary>
	/// Time.time drives a pulse: in even seconds x rises from 0 to 1, and in odd seconds it falls
	/// back. Each switch to rising advances glowIndex, so the glow moves to the next slot every two
	/// seconds. Only the task whose index equals glowIndex is drawn.
	/// </summary>
	private void DrawGlow(int i)
	{
		int wholeSeconds = (int)Time.time;
		float x;
		bool growing;
		if (wholeSeconds % 2 == 0)
		{
			x = Time.time - wholeSeconds;
			growing = true;
		}
		else
		{
			x = 1f - (Time.time - wholeSeconds);
			growing = false;
		}
		if (growing != isGrowing)
		{
			if (growing)
			{
				IncGlowIndex();
			}
			isGrowing = growing;
		}
		if (i != glowIndex)
		{
			HideUIGlow(i);
			return;
		}
		// The glow extends 15 * x units past each edge of the button. At x = 0.5 it is 7.5 units
		// wider on every side.
		GUIDrawTexture(ref glowSprites[i - startIndex], new Rect(startX - x * 15f, startY + 90f * (i - startIndex) - x * 15f, btnBackground.width + x * 30f, btnBackground.height + x * 30f), taskGlow, 29);
	}

	private void HideUITaskBackground(int i)
	{
		i -= startIndex;
		if (i >= 0 && i < maxBtnNumber && btnBackgroundSprites[i] != null)
		{
			btnBackgroundSprites[i].hidden = true;
		}
	}

	/// <summary>
	/// Skips the redraw while the slot is still and its cached sprite is up to date. A hovered slot
	/// is redrawn on every repaint until ReleaseBackground on exit clears its active flag, which
	/// restores the normal size.
	/// </summary>
	private void DrawTaskBackground(int i, Rect taskRect, bool isMoving)
	{
		if (isMoving || btnBackgroundSprites[i - startIndex] == null || increasedIndex == i - startIndex || !btnBackgroundSpritesActive[i - startIndex] || btnBackgroundSpritesSpecial[i - startIndex] != currentTask.hasSpecialBackground)
		{
			if (increasedIndex == i - startIndex)
			{
				// A hovered background is 15% larger and shifted up and left by half the extra
				// width. A 100-wide button becomes 115 wide and moves 7.5 units.
				taskRect.x += btnBackground.width * (1f - scale) / 2f;
				taskRect.y += btnBackground.width * (1f - scale) / 2f;
				taskRect.width *= scale;
				taskRect.height *= scale;
			}
			if (currentTask.hasSpecialBackground)
			{
				GUIDrawTexture(ref btnBackgroundSprites[i - startIndex], taskRect, btnSpecialBackground, 28);
			}
			else
			{
				GUIDrawTexture(ref btnBackgroundSprites[i - startIndex], taskRect, btnBackground, 28);
			}
			btnBackgroundSpritesActive[i - startIndex] = true;
			btnBackgroundSpritesSpecial[i - startIndex] = currentTask.hasSpecialBackground;
		}
	}

	/// <summary>
	/// Tint is 0 when everything fits, 0.2 for an arrow that cannot scroll and 0.5 for one that
	/// can. Alpha is twice the tint, so 0.4 or 1.0, and tint 0 draws no texture.
	/// </summary>
	private void DrawScrollButtons()
	{
		Rect backRect = ((increasedIndex != -1) ? rectBackBtnToRender : rectBackBtn);
		Rect forwardRect = ((increasedIndex != maxBtnNumber) ? rectForwardBtnToRender : rectForwardBtn);
		float backTint = 0f;
		float forwardTint = 0f;
		if (tasks.Count > maxBtnNumber)
		{
			// With exactly one extra task, only window positions 0 and 1 exist, so each arrow
			// checks its own end.
			if (tasks.Count == maxBtnNumber + 1)
			{
				backTint = ((startIndex == 1) ? 0.5f : 0.2f);
				forwardTint = ((startIndex == 0) ? 0.5f : 0.2f);
			}
			else
			{
				backTint = ((startIndex <= 0) ? 0.2f : 0.5f);
				forwardTint = ((startIndex >= tasks.Count - maxBtnNumber) ? 0.2f : 0.5f);
			}
		}
		if (prevBackAlpha == -1f || prevBackAlpha != backTint)
		{
			prevBackAlpha = backTint;
			GUIDrawTexture(ref upListSprite, backRect, (!(backTint <= 0f)) ? upListUI : null, new Color(1f, 1f, 1f, 2f * backTint), 25);
		}
		if (prevForwAlpha == -1f || prevForwAlpha != forwardTint)
		{
			prevForwAlpha = forwardTint;
			GUIDrawTexture(ref downListSprite, forwardRect, (!(forwardTint <= 0f)) ? downListUI : null, new Color(1f, 1f, 1f, 2f * forwardTint), 25);
		}
	}

	/// <summary>
	/// Loads the decoration texture only when the decor id changes. It scales the picture by the
	/// given factors and centres it in the button, removing any station render that occupied the
	/// slot. Decor id 2 is shifted 4 units right.
	/// </summary>
	private void DrawDecoration(Rect dstRect, int i, float coefX, float coefY)
	{
		int decorId = currentTask.decorId;
		if (decTex == null || locDecId != decorId)
		{
			decTex = UILoadTexture("decor_" + Decorations.ids[decorId] + ".png");
			locDecId = decorId;
		}
		if (!(decTex == null))
		{
			float areaWidth = btnBackground.width;
			float areaHeight = btnBackground.height;
			float shiftX = ((decorId != 2) ? 0 : 4);
			float picWidth = decTex.width * coefX;
			float picHeight = decTex.height * coefY;
			Rect area = new Rect(dstRect.x + shiftX, dstRect.y, areaWidth, areaHeight);
			destroyStation(ref stationParts[i - startIndex]);
			GUIDrawTexture(ref taskPicSprites[i - startIndex], new Rect(area.x + (area.width - picWidth) * 0.5f, area.y + (area.height - picHeight) * 0.5f, picWidth, picHeight), decTex, 27);
		}
	}

	/// <summary>
	/// Destroys, rather than hides, the slot's picture sprite and station render, so the next draw
	/// rebuilds them.
	/// </summary>
	private void HideUITaskPic(int i)
	{
		i -= startIndex;
		if (i >= 0 && i < maxBtnNumber)
		{
			destroyStation(ref stationParts[i]);
			if (taskPicSprites[i] != null)
			{
				taskPicSprites[i].destroy();
				taskPicSprites[i] = null;
			}
		}
	}

	/// <summary>
	/// Picks per-task picture scale factors. The first chain is exclusive, but the later checks by
	/// quest name override it. For example, an action task named "NewFathersDaySale" ends up at 1.6
	/// rather than 1.33. Only two cases change xOffset.
	/// </summary>
	private void SetOffsetParams(ref float coefW, ref float coefH, ref float xOffset, int i)
	{
		if (currentTask.IsDaily && currentTask.DailyId == "unlockTrain")
		{
			coefW = 0.55f;
			coefH = 0.55f;
			xOffset = 0f;
		}
		else if (currentTask.IsDaily && currentTask.DailyId == "unlockRails")
		{
			coefW = 0.8f;
			coefH = 0.8f;
		}
		else if (currentTask.quest == "NewRedsDaySale")
		{
			coefW = 0.8f;
			coefH = 0.8f;
		}
		else if (currentTask.quest == "SocialQuest")
		{
			coefW = 0.8f;
			coefH = 0.8f;
		}
		else if (currentTask.isAction)
		{
			coefW = 1.3333334f;
			coefH = 1.3333334f;
		}
		else if (currentTask.IsDaily && currentTask.DailyId == "trollQuest")
		{
			coefW = 0.75f;
			coefH = 0.75f;
		}
		if (currentTask.quest == "NewIndependentDaySale")
		{
			coefW = 0.65f;
			coefH = 0.65f;
		}
		if (currentTask.quest == "NewElvisDaySale")
		{
			coefW = 0.65f;
			coefH = 0.65f;
		}
		if (currentTask.quest == "old_NewYearSale")
		{
			coefW = 0.75f;
			coefH = 0.75f;
		}
		if (currentTask.quest == "ArtistsMoveDaySale")
		{
			coefW = 0.75f;
			coefH = 0.75f;
		}
		if (currentTask.quest == "ValentineMoveDaySale")
		{
			coefW = 0.75f;
			coefH = 0.75f;
		}
		if (currentTask.quest == "VictoryDaySale1")
		{
			coefW = 0.62f;
			coefH = 0.62f;
		}
		if (currentTask.quest == "old_GroundhogDaySale")
		{
			coefW = 0.75f;
			coefH = 0.75f;
		}
		if (currentTask.quest == "FirstSpringDaySale")
		{
			coefW = 0.7f;
			coefH = 0.7f;
		}
		if (currentTask.quest == "PatrickDaySale")
		{
			coefW = 0.65f;
			coefH = 0.65f;
		}
		if (currentTask.quest == "AprilFoolsDaySale")
		{
			coefW = 0.65f;
			coefH = 0.65f;
		}
		if (currentTask.quest == "NewFathersDaySale")
		{
			coefW = 1.6f;
			coefH = 1.6f;
		}
		if (currentTask.quest == "NewGrandparentsSale")
		{
			coefW = 1f;
			coefH = 1f;
			xOffset = 10f;
		}
	}

	/// <summary>
	/// Draws one of four picture kinds: a cached picture, a decoration, a resource icon or a
	/// station. Each branch redraws only when the slot is moving, empty or marked inactive.
	/// </summary>
	private void DrawTaskPic(int i, Rect taskRect, bool isMoving)
	{
		if (!currentTask.needSpecialDrawing && taskPics[i] != null)
		{
			if (taskPicSprites[i - startIndex] != null && !isMoving && taskPicSpritesActive[i - startIndex])
			{
				return;
			}
			Rect rect = taskRect;
			float coefW = 1f;
			float coefH = 1f;
			float xOffset = 0f;
			SetOffsetParams(ref coefW, ref coefH, ref xOffset, i);
			// The picture is drawn at 75% of its size times the factor and centred on the button.
			// A 120-wide picture on a 100-wide button becomes 90 wide and shifts 5 units right.
			float picWidth = 0.75f * taskPics[i].width * coefW;
			float picHeight = 0.75f * taskPics[i].height * coefH;
			rect.x += 0.5f * (btnBackground.width - picWidth) + xOffset;
			rect.y += 0.5f * (btnBackground.height - picHeight);
			rect.width = picWidth;
			rect.height = picHeight;
			destroyStation(ref stationParts[i - startIndex]);
			// An existing sprite showing the same texture name is reused. Any other sprite is
			// destroyed before the texture is loaded again, and the cached picture is used if that
			// load fails.
			if (taskPicSprites[i - startIndex] != null && taskPicSprites[i - startIndex].sourceTexture is UITexture)
			{
				UITexture shownTexture = (UITexture)taskPicSprites[i - startIndex].sourceTexture;
				if (shownTexture.name == taskPics[i].name)
				{
					GUIDrawTexture(ref taskPicSprites[i - startIndex], rect, shownTexture, 27);
				}
				else
				{
					taskPicSprites[i - startIndex].destroy();
					taskPicSprites[i - startIndex] = null;
				}
			}
			else if (taskPicSprites[i - startIndex] != null && taskPicSprites[i - startIndex].sourceTexture is Texture)
			{
				taskPicSprites[i - startIndex].destroy();
				taskPicSprites[i - startIndex] = null;
			}
			UITexture loadedTexture = UILoadTexture(taskPics[i].name);
			if (loadedTexture != null)
			{
				GUIDrawTexture(ref taskPicSprites[i - startIndex], rect, loadedTexture, 27);
			}
			else
			{
				GUIDrawTexture(ref taskPicSprites[i - startIndex], rect, taskPics[i], 27);
			}
			taskPicSpritesActive[i - startIndex] = true;
		}
		else if (currentTask.needSpecialDrawingForDecoration)
		{
			if (isMoving || taskPicSprites[i - startIndex] == null || !taskPicSpritesActive[i - startIndex])
			{
				DrawDecoration(taskRect, i, 0.6f, 0.6f);
				taskPicSpritesActive[i - startIndex] = true;
			}
		}
		else if (currentTask.specificValue != -1 && !tasks[i].needSpecialDrawingForStation)
		{
			if (isMoving || taskPicSprites[i - startIndex] == null || !taskPicSpritesActive[i - startIndex])
			{
				Rect resRect = new Rect(taskRect.x + 10f, taskRect.y + 10f, taskRect.width * 0.75f, taskRect.height * 0.75f);
				float fitWidth = resRect.width;
				float fitHeight = resRect.height;
				Rect resFrame = (Rect)AllStationsInfo.imageNameOfResourse[currentTask.specificValue];
				float frameAspect = resFrame.width / resFrame.height;
				if (frameAspect > fitWidth / fitHeight)
				{
					fitHeight = fitWidth / frameAspect;
				}
				else
				{
					fitWidth = fitHeight * frameAspect;
				}
				resRect.x += (resRect.width - fitWidth) / 2f;
				resRect.y += (resRect.height - fitHeight) / 2f;
				resRect.width = fitWidth;
				resRect.height = fitHeight;
				destroyStation(ref stationParts[i - startIndex]);
				GraphicsDrawTexture(ref taskPicSprites[i - startIndex], resRect, resTexture, resFrame, 0, 0, 0, 0, 27);
				taskPicSpritesActive[i - startIndex] = true;
			}
		}
		else
		{
			// Tasks with no station show nothing. Farm-type stations get an icon chosen by station
			// level, which is cached on the task so the load happens once.
			if (currentTask.stationId == -1)
			{
				return;
			}
			float width = btnBackground.width * 0.95f;
			float height = btnBackground.height * 0.95f;
			Rect stationRect = new Rect(taskRect.x + btnBackground.width * 0.5f, taskRect.y + btnBackground.height * 0.5f, width, height);
			Station station = AllStationsInfo.getStation(currentTask.stationId);
			if (station == null)
			{
				return;
			}
			if (!station.isCity && currentTask.specialIcon == null)
			{
				if (station.libraryItemName == "Agfarm")
				{
					currentTask.specialIcon = Core.loadTexture("GUI/task/agfarm" + station.getLevel());
				}
				else if (station.libraryItemName == "Farm")
				{
					currentTask.specialIcon = Core.loadTexture("GUI/task/farm" + station.getLevel());
				}
			}
			if (currentTask.specialIcon != null)
			{
				if (isMoving || taskPicSprites[i - startIndex] == null || !taskPicSpritesActive[i - startIndex])
				{
					float shiftX = (station.isCity ? 7 : 0);
					float shiftY = (station.isCity ? (-2) : 0);
					Vector2 center = new Vector2(stationRect.x + shiftX, stationRect.y + shiftY);
					Vector2 maxSize = new Vector2(stationRect.width, stationRect.height);
					Vector2 iconSize = new Vector2(currentTask.specialIcon.width, currentTask.specialIcon.height);
					float ratioX = iconSize.x / maxSize.x;
					float ratioY = iconSize.y / maxSize.y;
					// Icons only shrink, never grow. A 200 x 100 icon in a 95 x 76 area has ratios
					// of about 2.1 and 1.3, so it is divided by 2.1 to about 95 x 48 and centred
					// on the button's middle.
					float shrink = ((ratioX > ratioY) ? ratioX : ratioY);
					if (shrink < 1f)
					{
						shrink = 1f;
					}
					Vector2 drawSize = new Vector2(iconSize.x / shrink, iconSize.y / shrink);
					Rect iconRect = new Rect(center.x - drawSize.x / 2f, center.y - drawSize.y / 2f, drawSize.x, drawSize.y);
					destroyStation(ref stationParts[i - startIndex]);
					GUIDrawTexture(ref taskPicSprites[i - startIndex], iconRect, currentTask.specialIcon, 27);
					taskPicSpritesActive[i - startIndex] = true;
				}
			}
			else
			{
				// Without an icon, the station's 3D model is rendered into the slot, and any flat
				// sprite is destroyed first.
				if (taskPicSprites[i - startIndex] != null)
				{
					taskPicSprites[i - startIndex].destroy();
					taskPicSprites[i - startIndex] = null;
				}
				if (isMoving || stationParts[i - startIndex] == null || !taskPicSpritesActive[i - startIndex])
				{
					float shiftX = (station.isCity ? 7 : 0);
					float shiftY = (station.isCity ? (-2) : 0);
					Vector2 pos = new Vector2(stationRect.x + shiftX, stationRect.y + shiftY);
					Vector2 size = new Vector2(stationRect.width, stationRect.height);
					destroyStation(ref stationParts[i - startIndex]);
					stationParts[i - startIndex] = renderStationOnGUI(station.gameObject, pos, size, false, 27);
					taskPicSpritesActive[i - startIndex] = true;
				}
			}
		}
	}

	/// <summary>
	/// Keeps the start and finish times of action or timed tasks filled in, draws the countdown
	/// while time remains, and removes expired tasks. "mapQuest" and the first start are excluded.
	/// </summary>
	private void DrawTimerForAction(Rect taskRect, Rect rc, int i)
	{
		if ((!currentTask.isAction && !currentTask.hasTimer) || !(currentTask.quest != "mapQuest") || TaskController.isFirstStart)
		{
			return;
		}
		bool copyFromNews = false;
		// Missing times are filled in as follows. Timed tasks get an empty news table, and a
		// "SocialQuest" with no times gets 48 hours from server time. Other tasks copy the times
		// from the latest news of the same quest.
		if (!currentTask.TimeForActionsSetted() || currentTask.news == null)
		{
			copyFromNews = true;
			if (currentTask.quest == "NewGrandparentsSale")
			{
				if (PromoActions.IsGrandparentsLastStep())
				{
					currentTask.news = new Hashtable();
					copyFromNews = false;
				}
				else
				{
					copyFromNews = true;
				}
			}
			if (currentTask.hasTimer)
			{
				copyFromNews = false;
				if (!currentTask.TimeForActionsSetted() && currentTask.DailyId == "SocialQuest")
				{
					currentTask.start = Core.getServerTime();
					currentTask.finish = Core.getServerTime() + 172800.0;
					TaskController.SaveTask(currentTask);
				}
				currentTask.news = new Hashtable();
			}
			else
			{
				currentTask.news = Core.GetLatestNews(currentTask.quest);
			}
			if (currentTask.news != null && copyFromNews)
			{
				currentTask.start = Convert.ToDouble(currentTask.news["start"]);
				currentTask.finish = Convert.ToDouble(currentTask.news["finish"]);
				TaskController.SaveTask(currentTask);
			}
		}
		if (currentTask.news == null && !currentTask.TimeForActionsSetted())
		{
			DestroyTimeText();
			return;
		}
		// While a news table is attached, its start and finish entries override the stored times.
		if (currentTask.news != null && currentTask.start != Convert.ToDouble(currentTask.news["start"]))
		{
			currentTask.start = Convert.ToDouble(currentTask.news["start"]);
		}
		if (currentTask.news != null && currentTask.finish != Convert.ToDouble(currentTask.news["finish"]))
		{
			currentTask.finish = Convert.ToDouble(currentTask.news["finish"]);
		}
		if (copyFromNews && currentTask.news != null)
		{
			currentTask.start = Convert.ToDouble(currentTask.news["start"]);
			currentTask.finish = Convert.ToDouble(currentTask.news["finish"]);
			TaskController.SaveTask(currentTask);
		}
		if (!currentTask.TimeForActionsSetted())
		{
			return;
		}
		double start = currentTask.start;
		double finish = currentTask.finish;
		double serverTime = Core.getServerTime();
		// Still running: the countdown is placed just under the button, slightly wider than it.
		if (serverTime <= finish)
		{
			rc = new Rect(taskRect.x - 22f, taskRect.y + 52f, taskRect.width + 40f, taskRect.height + 2f);
			DrawTimeLeft(serverTime, finish, rc, i);
			return;
		}
		// The first expiry of this quest extends it by 24 hours, marks the last step and reopens
		// its dialog. The next expiry removes it.
		if (currentTask.quest == "NewGrandparentsSale")
		{
			if (PromoActions.IsGrandparentsLastStep())
			{
				TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
				DestroyTimeText();
				GameInfo.OnRemoveThanksgivingSellQuest();
				return;
			}
			currentTask.start = Core.getServerTime();
			currentTask.finish = Core.getServerTime() + 86400.0;
			PromoActions.SetGrandparentsLastStep();
			if (!UITaskDialog.isActive)
			{
				TaskController.ActivateDialog(currentTask);
			}
			else
			{
				TaskController.OnSwitchDialogTasksByObj(currentTask);
			}
			TaskController.SaveTask(currentTask);
			return;
		}
		if (currentTask.quest == "NewRedsDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveThanksgivingSellQuest();
			return;
		}
		if (currentTask.quest == "old_GroundhogDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveGroundhogDayQuest();
			return;
		}
		if (currentTask.quest == "PatrickDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveThanksgivingSellQuest();
			return;
		}
		if (currentTask.quest == "AprilFoolsDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveThanksgivingSellQuest();
			return;
		}
		if (currentTask.quest == "FirstSpringDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveThanksgivingSellQuest();
			return;
		}
		if (currentTask.quest == "ValentineMoveDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveValentineDayQuest();
			return;
		}
		if (currentTask.quest == "VictoryDaySale1")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveVictoryDayQuest();
			return;
		}
		if (currentTask.quest == "NewElvisDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			GameInfo.OnRemoveNewElvisQuest();
			return;
		}
		if (currentTask.quest == "NewFathersDaySale")
		{
			TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
			DestroyTimeText();
			return;
		}
		TaskController.ScheduleForRemoval(currentTask.quest, currentTask.DailyId);
		DestroyTimeText();
	}

	/// <summary>
	/// Updates at most once per second, only on frames where the whole-second value of Time.time
	/// changes.
	/// </summary>
	private void DrawTimeLeft(double now, double finish, Rect rc, int i)
	{
		if ((int)Time.time == (int)(Time.time - Time.deltaTime))
		{
			return;
		}
		TimeSpan timeSpan = TimeSpan.FromSeconds(finish - now);
		style.alignment = TextAnchor.UpperCenter;
		string text;
		// One hour or more uses H:MM:SS, so 3725 seconds shows "1:02:05". Less than an hour uses
		// MM:SS, so 65 seconds shows "01:05". Days are folded into the hours, so 26 hours shows
		// "26:00:00".
		if (timeSpan.TotalHours >= 1.0)
		{
			text = Math.Floor(timeSpan.TotalHours) + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
		}
		else
		{
			text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
		}
		if (needUpdateTimeText)
		{
			needUpdateTimeText = false;
			DestroyTimeText();
		}
		bool updated = false;
		UITextInstance[] existing;
		if (timeText.TryGetValue(i, out existing) && existing != null)
		{
			timeText[i] = Label3D(timeText[i], text);
			updated = true;
		}
		if (!updated)
		{
			timeText.Add(i, Label3D(rc, text, shadowColor, highlightColor, style, 0, 20));
		}
	}

	public void DestroyTimeText()
	{
		if (timeText != null)
		{
			foreach (UITextInstance[] labels in timeText.Values)
			{
				foreach (UITextInstance label in labels)
				{
					label.destroy();
				}
			}
			timeText.Clear();
		}
	}

	private void HideUIFlag(int i)
	{
		i -= startIndex;
		if (i >= 0 && i < maxBtnNumber && flagSprites[i] != null)
		{
			flagSprites[i].hidden = true;
		}
	}

	/// <summary>
	/// While the task appeared after its last click, the flag slides in and stays for up to 20
	/// seconds without sliding back. After a click, it slides away from the click time. When the
	/// offset drops to 0 or below, the task stops counting as new.
	/// </summary>
	private void DrawIsNewFlag(int i, Rect taskRect, double time)
	{
		float offset;
		if (currentTask.timeTaskAppeared > currentTask.timeTaskClicked)
		{
			offset = CalculateMovementOffset(currentTask.timeTaskAppeared, 20f, true, time);
		}
		else
		{
			offset = BtnMoveOffset(currentTask.timeTaskClicked, false, time);
		}
		if (offset <= 0f)
		{
			tasks[i].IsNew = false;
		}
		Rect destRect = new Rect(startX + ((float)btnBackground.width - taskNew.width) * 0.5f - (startX + btnBackground.width * 1.2f) * (1f - offset), taskRect.y + btnBackground.height * 0.63f, taskNew.width, taskNew.height);
		GUIDrawTexture(ref flagSprites[i - startIndex], destRect, taskNew, 25);
	}

	/// <summary>
	/// Shows the progress flag only while the task asks for progress notice and is no longer new. A
	/// new task not waiting for progress is treated as clicked now, so it is not reported later.
	/// </summary>
	private void DrawProgressFlag(int i, Rect taskRect, double time)
	{
		if (!currentTask.needProgressNotify)
		{
			HideUIFlag(i);
		}
		else
		{
			if (currentTask.IsNew && !currentTask.waitForProgress)
			{
				if (currentTask.timeTaskAppeared > currentTask.timeTaskClicked)
				{
					currentTask.timeTaskClicked = time;
				}
				HideUIFlag(i);
				return;
			}
			if (currentTask.IsNew)
			{
				HideUIFlag(i);
				return;
			}
			if (-1 == currentTask.currentValToComplete || currentTask.IsDone())
			{
				// For complete tasks the progress time is moved at least 5 seconds into the past.
				// The flag then skips its 5-second display and at most plays the closing slide.
				double latestProgress = time - 5000.0;
				if (currentTask.timeTaskProgress > latestProgress)
				{
					currentTask.timeTaskProgress = latestProgress;
				}
			}
			float offset = CalculateMovementOffset(currentTask.timeTaskProgress, 5f, false, time);
			// A fully shown flag that was clicked after the progress slides away. Once gone, it
			// stops asking for notice.
			if (1f == offset && currentTask.timeTaskProgress < currentTask.timeTaskClicked)
			{
				offset = BtnMoveOffset(currentTask.timeTaskClicked, false, time);
				if (0.0 == offset)
				{
					currentTask.needProgressNotify = false;
				}
			}
			Rect destRect = new Rect(startX + ((float)btnBackground.width - taskProgress.width) * 0.5f - (startX + btnBackground.width * 1.2f) * (1f - offset), taskRect.y + btnBackground.height * 0.63f, taskProgress.width, taskProgress.height);
			GUIDrawTexture(ref flagSprites[i - startIndex], destRect, taskProgress, 25);
		}
	}

	private void HideUITaskCompleted(int i)
	{
		i -= startIndex;
		if (i >= 0 && i < maxBtnNumber && completedSprites[i] != null)
		{
			completedSprites[i].hidden = true;
		}
	}

	/// <summary>
	/// Action tasks never get the completed mark. Other tasks get it when they are complete or
	/// marked with -1.
	/// </summary>
	private void DrawTaskCompletedControls(int i, Rect taskRect)
	{
		if (!currentTask.isAction)
		{
			if (-1 == currentTask.currentValToComplete || currentTask.IsDone())
			{
				GUIDrawTexture(ref completedSprites[i - startIndex], new Rect(taskRect.x + btnBackground.width - UIDialog.taskCompletedIcon.width + 4f, taskRect.y + btnBackground.height - UIDialog.taskCompletedIcon.height + 4f, UIDialog.taskCompletedIcon.width, UIDialog.taskCompletedIcon.height), UIDialog.taskCompletedIcon, 24);
			}
			else
			{
				HideUITaskCompleted(i);
			}
		}
	}

	/// <summary>
	/// Slides in from time, holds until visibleDuration seconds have passed, then slides out over
	/// 0.4 seconds. The slide-out start is set 0.4 seconds early to absorb BtnMoveOffset's pause.
	/// With 5 seconds, the flag slides out between 5.0 and 5.4 seconds and then returns 0, or 1
	/// when doNotGoBack is set.
	/// </summary>
	private float CalculateMovementOffset(double time, float visibleDuration, bool doNotGoBack, double curTime)
	{
		float elapsed = (float)(curTime - time) / 1000f;
		if (elapsed < 0.4f + visibleDuration - 0.4f)
		{
			return BtnMoveOffset(time, true, curTime);
		}
		if (elapsed < 0.4f + visibleDuration)
		{
			if (doNotGoBack)
			{
				return 1f;
			}
			return BtnMoveOffset(time + (visibleDuration - 0.4f) * 1000f, false, curTime);
		}
		if (doNotGoBack)
		{
			return 1f;
		}
		return 0f;
	}

	/// <summary>
	/// Eases with overshoot after a 400 ms pause. At 483 ms the offset is sqrt(0.25) / 0.8 = 0.625.
	/// It peaks at 1.25 at 733 ms and settles at exactly 1 from 800 ms onward. Backward motion
	/// returns 1 minus this, ending at exactly 0.
	/// </summary>
	private float BtnMoveOffset(double time, bool forward, double curTime)
	{
		float progress = (float)(curTime - time) / 1000f;
		progress = ((progress < 0.4f) ? 0f : (progress - 0.4f));
		if (progress < 0.4f)
		{
			float split = 0.3333333f;
			if (progress < split)
			{
				progress /= split;
				progress = Mathf.Sqrt(progress);
			}
			else
			{
				progress = (progress - split) / (0.4f - split);
				progress = 1f - progress * progress * 0.2f;
			}
			progress /= 0.8f;
		}
		else
		{
			progress = 1f;
		}
		if (forward)
		{
			return progress;
		}
		return 1f - progress;
	}

	/// <summary>
	/// Ignored in controller state 3. Scrolling invalidates the picture caches and destroys the
	/// countdown labels, because every slot now shows another task.
	/// </summary>
	private void OnForwardBtnClicked()
	{
		if (TaskController.ControllerState == 3)
		{
			return;
		}
		if (ShowForwardBtn())
		{
			ReleaseSprites();
			startIndex++;
			DestroyTimeText();
		}
	}

	private void OnBackBtnClicked()
	{
		if (TaskController.ControllerState == 3)
		{
			return;
		}
		if (ShowBackBtn())
		{
			ReleaseSprites();
			startIndex--;
			DestroyTimeText();
		}
	}

	private void ReleaseSprites()
	{
		for (int i = 0; i < taskPicSpritesActive.Length; i++)
		{
			taskPicSpritesActive[i] = false;
		}
	}

	private void ReleaseBackgroundSprites()
	{
		for (int i = 0; i < btnBackgroundSpritesActive.Length; i++)
		{
			btnBackgroundSpritesActive[i] = false;
			btnBackgroundSpritesSpecial[i] = false;
		}
	}

	/// <summary>
	/// Out-of-range values, such as the arrow and chest slot numbers or -2, are ignored.
	/// </summary>
	private void ReleaseBackground(int index)
	{
		if (index >= 0 && index < btnBackgroundSpritesActive.Length)
		{
			btnBackgroundSpritesActive[index] = false;
			btnBackgroundSpritesSpecial[index] = false;
		}
	}

	/// <summary>
	/// With 3 slots and 6 tasks, forward is allowed while startIndex is below 3. With 3 slots and 4
	/// tasks, it is allowed only at position 0.
	/// </summary>
	private bool ShowForwardBtn()
	{
		bool result = false;
		if (tasks.Count > maxBtnNumber)
		{
			if (tasks.Count == maxBtnNumber + 1)
			{
				if (startIndex == 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else if (startIndex < tasks.Count - maxBtnNumber)
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	private bool ShowBackBtn()
	{
		bool result = false;
		if (tasks.Count > maxBtnNumber)
		{
			if (tasks.Count == maxBtnNumber + 1)
			{
				if (startIndex == 1)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else if (startIndex > 0)
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Ignored in controller state 3, or during the tutorial for a task that is sliding out. The
	/// click time is stamped before the blocked-input check, so flags start sliding away even when
	/// the click goes no further.
	/// </summary>
	private void OnTaskBtnClicked(int _index)
	{
		if (TaskController.ControllerState == 3 || (TaskController.IsTutorial() && removingIndex == _index))
		{
			return;
		}
		if (_index >= tasks.Count || tasks[_index] == null)
		{
			return;
		}
		ShowNotification(false);
		Task task;
		if (tasks.TryGetValue(_index, out task) && task != null)
		{
			task.timeTaskClicked = Core.getTime();
			if (!UITaskDialog.isActive)
			{
				if (GUIMouseHandler.blocked || MouseHandler.blocked)
				{
					return;
				}
				// A value of -1 marks a completed task, which is sent to the completion handler
				// instead of being opened.
				if (task.currentValToComplete == -1)
				{
					TaskController.OnCompletedTaskClicked(task);
				}
				else
				{
					TaskController.OnTaskBtnClicked(task);
				}
			}
			else
			{
				TaskController.OnSwitchDialogTasks(task);
			}
		}
	}

	public static void ClearBtns()
	{
		tasks.Clear();
		taskPics.Clear();
		removingIndex = -2;
		Instance.DestroyTimeText();
	}

	/// <summary>
	/// Caps the hit-tested slot count at the visible maximum.
	/// </summary>
	public static void SetNumberOfBtns(int _number)
	{
		if (_number > maxBtnNumber)
		{
			_number = maxBtnNumber;
		}
		btnNumber = _number;
	}

	public static void SetVisibility(bool _isVisible)
	{
		isVisible = _isVisible;
	}

	/// <summary>
	/// Replaces or adds the task at a position, updates the hit-tested count and forces every slot
	/// to redraw.
	/// </summary>
	public static void SetTask(Task _task, int _index)
	{
		if (!tasks.ContainsKey(_index))
		{
			tasks.Add(_index, _task);
		}
		else
		{
			tasks.Remove(_index);
			tasks.Add(_index, _task);
		}
		btnNumber = tasks.Count;
		if (btnNumber > maxBtnNumber)
		{
			btnNumber = maxBtnNumber;
		}
		Instance.ReleaseSprites();
		Instance.ReleaseBackgroundSprites();
	}

	/// <summary>
	/// Returns the task's visible slot clamped to 0 to btnNumber - 1, and 0 when the quest is
	/// absent. For example, startIndex 2, position 6 and btnNumber 3 give 2.
	/// </summary>
	public int TaskIndexOf(string quest)
	{
		if (tasks == null)
		{
			return 0;
		}
		for (int i = 0; i < tasks.Count; i++)
		{
			if (tasks[i].quest == quest)
			{
				int slot = i - startIndex;
				if (slot < 0)
				{
					return 0;
				}
				if (slot >= btnNumber)
				{
					return btnNumber - 1;
				}
				return slot;
			}
		}
		return 0;
	}

	/// <summary>
	/// Never yields. It only starts the slide-out by marking the first task with the same quest
	/// name and stamping its disappear time. A second call before the first removal finishes
	/// replaces removingIndex.
	/// </summary>
	public static IEnumerator RemoveTask(Task tsk)
	{
		if (tsk == null)
		{
			yield break;
		}
		if (tasks.ContainsValue(tsk))
		{
			int index = -2;
			foreach (KeyValuePair<int, Task> kvp in tasks)
			{
				if (kvp.Value.quest == tsk.quest)
				{
					index = kvp.Key;
					break;
				}
			}
			if (index != -2)
			{
				removingIndex = index;
				tasks[index].TimeTaskDisappeared = Core.getTime();
			}
		}
	}

	/// <summary>
	/// Removes the entry without renumbering the other keys.
	/// </summary>
	public static void RemoveTaskObj(int index)
	{
		btnNumber--;
		tasks.Remove(index);
		taskPics.Remove(index);
	}

	public static void Release()
	{
		tasks.Clear();
		taskPics.Clear();
		Instance.ShowNotification(false);
		Instance.ShowNotificationOnChest(false);
		Instance.sunduk = null;
	}

	/// <summary>
	/// Blocks pointer handling while the camera is locked outside the tutorial, or while it follows
	/// the train during the tutorial. The index is not consulted.
	/// </summary>
	private bool CheckClickPermission(int index)
	{
		if ((CameraController.Instance.IsLocked() && TaskController.ControllerState != 0) || (TaskCamera.followTrain && TaskController.ControllerState == 0))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Passes -2, which leaves increasedIndex unchanged.
	/// </summary>
	private void OnMouseEnter()
	{
		OnMouseEnter(-2);
	}

	/// <summary>
	/// Handles task slots only when Core.userInfoReset is false, whereas the bag reset handlers
	/// require it to be true, so the two sets of controls never respond at the same time. Camera
	/// movement is suspended while a control is held.
	/// </summary>
	private void OnMouseEnter(int index)
	{
		if (!Core.userInfoReset && ((!MouseHandler.blocked && !CameraState.isDragged) || UITaskDialog.isActive) && CheckClickPermission(index))
		{
			SoundManagerController.PlaySound(SoundType.onOver);
			if (index >= -1)
			{
				increasedIndex = index;
			}
			isClicked = 1;
			isOver = 1;
			CameraController.Instance.DeactivateMove();
		}
	}

	private void OnMouseOver()
	{
		OnMouseOver(-2);
	}

	private void OnMouseOver(int index)
	{
		// An active hover (isOver) keeps the state alive even while other input is blocked, so a
		// drag can stay on a button.
		if (!Core.userInfoReset && ((!MouseHandler.blocked && !CameraState.isDragged) || UITaskDialog.isActive || isOver != 0) && CheckClickPermission(index))
		{
			if (index >= -1)
			{
				increasedIndex = index;
			}
			isClicked = 1;
			isOver = 1;
		}
	}

	private void OnMouseExit()
	{
		OnMouseExit(-2);
	}

	private void OnMouseExit(int index)
	{
		if (!Core.userInfoReset)
		{
			ReleaseBackground(increasedIndex);
			increasedIndex = -2;
			CameraController.Instance.ActivateMove();
			isClicked = 0;
			isOver = 0;
		}
	}

	/// <summary>
	/// Dispatches on increasedIndex: a task slot maps to startIndex + slot, followed by the back
	/// arrow, the forward arrow and the chest. After arrow and chest clicks, camera movement is
	/// turned back on.
	/// </summary>
	private void OnMouseUp()
	{
		if (Core.userInfoReset || (MouseHandler.blocked && !UITaskDialog.isActive && isClicked == 0 && isOver == 0))
		{
			return;
		}
		SoundManagerController.PlaySound(SoundType.onClick);
		isClicked = 0;
		isOver = 0;
		if (increasedIndex != -2)
		{
			if (increasedIndex >= 0 && increasedIndex < maxBtnNumber)
			{
				OnTaskBtnClicked(startIndex + increasedIndex);
			}
			else if (increasedIndex == -1)
			{
				OnBackBtnClicked();
			}
			else if (increasedIndex == maxBtnNumber)
			{
				OnForwardBtnClicked();
			}
			else if (increasedIndex == maxBtnNumber + 1)
			{
				OnChestClicked();
			}
			if (increasedIndex == -1 || increasedIndex == maxBtnNumber || increasedIndex == maxBtnNumber + 1)
			{
				CameraController.Instance.ActivateMove();
			}
			ReleaseBackground(increasedIndex);
			increasedIndex = -2;
		}
	}

	/// <summary>
	/// Charges the reset cost in gold and restarts the bag window only if the charge succeeds. The
	/// pointer state is cleared either way.
	/// </summary>
	private void OnResetCountBagClicked()
	{
		if (Core.userInfoReset && Initializer.isInited && !MenuPanel.drawShadow && drawingResetBagBtn)
		{
			SoundManagerController.PlaySound(SoundType.onClick);
			Hashtable friendsWithBag = (Hashtable)((Hashtable)Core.getRealUserInfo()["user"])["friendsWhoWeAlreadyGetBag"];
			string key = (string)((Hashtable)Core.userInfo["user"])["userid"];
			if (friendsWithBag.Contains(key))
			{
				Hashtable bagInfo = (Hashtable)friendsWithBag[key];
				if (Core.addGold((int)(0.0 - Core.getConstant("RESET_BAG_COST")), 1103))
				{
					bagInfo["lastBagTime"] = ((int)(Core.getTime() / 1000.0)).ToString();
					bagInfo["countDeals"] = "0";
				}
			}
			isResetBtn = false;
			isClicked = 0;
			isOver = 0;
			CameraController.Instance.ActivateMove();
		}
	}

	private void OnResetCountBagOver()
	{
		if (Core.userInfoReset && Initializer.isInited && !MenuPanel.drawShadow && drawingResetBagBtn)
		{
			isResetBtn = true;
			isOver = 1;
			isClicked = 1;
			CameraController.Instance.DeactivateMove();
		}
	}

	private void OnResetCountBagEnter()
	{
		if (Core.userInfoReset && Initializer.isInited && !MenuPanel.drawShadow && drawingResetBagBtn)
		{
			CameraController.Instance.DeactivateMove();
			isOver = 1;
		}
	}

	private void OnResetCountBagExit()
	{
		if (Core.userInfoReset && Initializer.isInited && !MenuPanel.drawShadow && drawingResetBagBtn)
		{
			CameraController.Instance.ActivateMove();
			isOver = 0;
			isResetBtn = false;
		}
	}

	private void OnCollectBtnEnter()
	{
		CameraController.Instance.DeactivateMove();
		collectBtn = true;
	}

	private void OnCollectBtnExit()
	{
		CameraController.Instance.ActivateMove();
		collectBtn = false;
	}

	/// <summary>
	/// Fades the popup in over the first second and out between three and four seconds, then
	/// destroys it. At 3500 ms every channel is 0.5. It then steps the arrow animations and handles
	/// pointer input.
	/// </summary>
	public override void Update()
	{
		if (shownNotifi)
		{
			float elapsed = (float)(Core.getTime() - timeStartShowNotifi);
			if (elapsed < 1000f)
			{
				notifiSprite.color = new Color(elapsed / 1000f, elapsed / 1000f, elapsed / 1000f, elapsed / 1000f);
				notifiLabel.color = new Color(elapsed / 1000f, elapsed / 1000f, elapsed / 1000f, elapsed / 1000f);
				notifiBackSprite.color = new Color(elapsed / 1000f, elapsed / 1000f, elapsed / 1000f, elapsed / 1000f);
			}
			else if (elapsed > 3000f && elapsed < 4000f)
			{
				float fadeElapsed = elapsed - 3000f;
				notifiSprite.color = new Color(1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f);
				notifiLabel.color = new Color(1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f);
				notifiBackSprite.color = new Color(1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f, 1f - fadeElapsed / 1000f);
			}
			else if (elapsed > 4000f)
			{
				shownNotifi = false;
				notifiSprite.destroy();
				notifiLabel.destroy();
				notifiBackSprite.destroy();
			}
		}
		if (isNotificationActive && TaskArrowAnim != null)
		{
			arrowStep = TaskArrowAnim.DoStep("NotificationArrow");
		}
		if (isChestNotificationActive && TaskArrowAnim2 != null)
		{
			arrowStep2 = TaskArrowAnim2.DoStep("ChestNotificationArrow");
		}
		if (Core.isMobile)
		{
			if (Input.touchCount <= 0)
			{
				return;
			}
			Vector2 touchPos = new Vector2();
			// Input has its origin at the bottom left, so y is flipped. Pixels then map into
			// layout space, so with screenScale 2 and mScale 1.414, pixel x 400 becomes about 283.
			touchPos.x = Input.GetTouch(0).position.x / screenScale * mScale;
			touchPos.y = (Screen.height - Input.GetTouch(0).position.y) / screenScale * mScale;
			// When a touch begins, enter and over are sent to every control under the finger. Task
			// slots are tested as k = 0 to btnNumber - 1.
			if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
			{
				for (int i = 0; i < btnNumber; i++)
				{
					if (new Rect(startX, (float)startY + 90 * i, btnBackground.width, btnBackground.height).Contains(touchPos))
					{
						OnMouseEnter(i);
						OnMouseOver(i);
					}
				}
				if (new Rect(126f, 130f, 110f, 30f).Contains(touchPos))
				{
					OnResetCountBagOver();
					OnResetCountBagEnter();
				}
				if (CollectionPanelBase.instance.isPanelShowing() && CollectionPanelBase.btnRect.Contains(touchPos))
				{
					OnCollectBtnEnter();
				}
				if (rectBackBtn.Contains(touchPos))
				{
					OnMouseEnter(-1);
					OnMouseOver(-1);
				}
				if (rectForwardBtn.Contains(touchPos))
				{
					OnMouseEnter(maxBtnNumber);
					OnMouseOver(maxBtnNumber);
				}
				if (chestBtnRect.Contains(touchPos))
				{
					OnMouseEnter(maxBtnNumber + 1);
					OnMouseOver(maxBtnNumber + 1);
				}
			}
			// While the finger moves, hover is kept on the control under it, and slots it has left
			// are released or exited.
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				for (int j = 0; j < btnNumber; j++)
				{
					if (new Rect(startX, (float)startY + 90 * j, btnBackground.width, btnBackground.height).Contains(touchPos))
					{
						if (0 == isOver)
						{
							OnMouseEnter(j);
						}
						OnMouseOver(j);
						continue;
					}
					ReleaseBackground(j);
					if (isOver == 0)
					{
						isClicked = 0;
					}
					else if (increasedIndex == j)
					{
						OnMouseExit(j);
					}
				}
				if (collectBtn)
				{
					if (CollectionPanelBase.btnRect.Contains(touchPos))
					{
						OnCollectBtnEnter();
					}
					else
					{
						OnCollectBtnExit();
					}
				}
				if (isResetBtn)
				{
					if (new Rect(126f, 130f, 110f, 30f).Contains(touchPos))
					{
						if (0 == isOver)
						{
							OnResetCountBagEnter();
						}
						OnResetCountBagOver();
					}
					else if (1 == isOver)
					{
						OnResetCountBagExit();
					}
				}
				if (rectBackBtn.Contains(touchPos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(-1);
					}
					OnMouseOver(-1);
				}
				else if (1 == isOver && increasedIndex == -1)
				{
					OnMouseExit(maxBtnNumber);
				}
				if (rectForwardBtn.Contains(touchPos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(maxBtnNumber);
					}
					OnMouseOver(maxBtnNumber);
				}
				else if (1 == isOver && increasedIndex == maxBtnNumber)
				{
					OnMouseExit(maxBtnNumber);
				}
				if (chestBtnRect.Contains(touchPos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(maxBtnNumber + 1);
					}
					OnMouseOver(maxBtnNumber + 1);
				}
				else if (1 == isOver && increasedIndex == maxBtnNumber + 1)
				{
					OnMouseExit(maxBtnNumber + 1);
				}
			}
			// Lifting the finger while over a control clicks it if it was pressed there. Otherwise
			// the control is exited.
			if (Input.GetTouch(0).phase == TouchPhase.Ended && isOver == 1)
			{
				if (isClicked == 1)
				{
					if (isResetBtn)
					{
						OnResetCountBagClicked();
					}
					else
					{
						OnMouseUp();
					}
				}
				else if (isResetBtn)
				{
					OnResetCountBagExit();
				}
				else if (collectBtn)
				{
					OnCollectBtnExit();
				}
				else
				{
					OnMouseExit();
				}
			}
			return;
		}
		if (Input.GetMouseButton(0))
		{
			Vector2 mousePos = new Vector2();
			mousePos.x = Input.mousePosition.x / screenScale * mScale;
			mousePos.y = (Screen.height - Input.mousePosition.y) / screenScale * mScale;
			// Press edge: only the first task slot hit is taken, and the arrows respond only when
			// they can scroll.
			if (!isMouseDown)
			{
				isMouseDown = true;
				for (int k = 0; k < btnNumber; k++)
				{
					if (new Rect(startX, (float)startY + 90 * k, btnBackground.width, btnBackground.height).Contains(mousePos))
					{
						OnMouseEnter(k);
						OnMouseOver(k);
						k = btnNumber;
					}
				}
				if (new Rect(126f, 130f, 110f, 30f).Contains(mousePos))
				{
					OnResetCountBagOver();
					OnResetCountBagEnter();
				}
				if (CollectionPanelBase.instance.isPanelShowing() && CollectionPanelBase.btnRect.Contains(mousePos))
				{
					OnCollectBtnEnter();
				}
				if (rectBackBtn.Contains(mousePos) && ShowBackBtn())
				{
					OnMouseEnter(-1);
					OnMouseOver(-1);
				}
				if (rectForwardBtn.Contains(mousePos) && ShowForwardBtn())
				{
					OnMouseEnter(maxBtnNumber);
					OnMouseOver(maxBtnNumber);
				}
				if (chestBtnRect.Contains(mousePos))
				{
					OnMouseEnter(maxBtnNumber + 1);
					OnMouseOver(maxBtnNumber + 1);
				}
				return;
			}
			// While the button is held, hover follows the pointer the same way as touch movement
			// does.
			for (int l = 0; l < btnNumber; l++)
			{
				if (new Rect(startX, (float)startY + 90 * l, btnBackground.width, btnBackground.height).Contains(mousePos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(l);
					}
					OnMouseOver(l);
					continue;
				}
				ReleaseBackground(l);
				if (isOver == 0)
				{
					isClicked = 0;
				}
				else if (increasedIndex == l)
				{
					OnMouseExit(l);
				}
			}
			if (isResetBtn)
			{
				if (new Rect(126f, 130f, 110f, 30f).Contains(mousePos))
				{
					if (0 == isOver)
					{
						OnResetCountBagEnter();
					}
					OnResetCountBagOver();
				}
				else if (1 == isOver)
				{
					OnResetCountBagExit();
				}
			}
			if (collectBtn)
			{
				if (CollectionPanelBase.btnRect.Contains(mousePos))
				{
					OnCollectBtnEnter();
				}
				else
				{
					OnCollectBtnExit();
				}
			}
			if (ShowBackBtn())
			{
				if (rectBackBtn.Contains(mousePos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(-1);
					}
					OnMouseOver(-1);
				}
				else if (1 == isOver && increasedIndex == -1)
				{
					OnMouseExit(-1);
				}
			}
			if (ShowForwardBtn())
			{
				if (rectForwardBtn.Contains(mousePos))
				{
					if (0 == isOver)
					{
						OnMouseEnter(maxBtnNumber);
					}
					OnMouseOver(maxBtnNumber);
				}
				else if (1 == isOver && increasedIndex == maxBtnNumber)
				{
					OnMouseExit(maxBtnNumber);
				}
			}
			if (chestBtnRect.Contains(mousePos))
			{
				if (0 == isOver)
				{
					OnMouseEnter(maxBtnNumber + 1);
				}
				OnMouseOver(maxBtnNumber + 1);
			}
			else if (1 == isOver && increasedIndex == maxBtnNumber + 1)
			{
				OnMouseExit(maxBtnNumber + 1);
			}
		}
		else if (isMouseDown)
		{
			isMouseDown = false;
			if (isOver == 1)
			{
				if (isClicked == 1)
				{
					if (isResetBtn)
					{
						OnResetCountBagClicked();
					}
					else
					{
						OnMouseUp();
					}
				}
				else if (isResetBtn)
				{
					OnResetCountBagExit();
				}
				else if (collectBtn)
				{
					OnCollectBtnExit();
				}
				else
				{
					OnMouseExit();
				}
			}
		}
	}

	/// <summary>
	/// Non-numeric input is ignored. The badge sits at the horizontal centre of the icon's screen
	/// rectangle, converted to layout space. A count of zero or less hides it, counts above 9 show
	/// "9", and other counts show the string as given.
	/// </summary>
	public void IconBadgeNotificatin(string number)
	{
		int parsedVal;
		GameObject blogIcon = GameObject.Find("k_blog_noanim");
		if (int.TryParse(number, out parsedVal))
		{
			badge = parsedVal;
			if (blogExclamationLabel != null)
			{
				blogExclamationLabel.clear();
			}
			if (blogIcon != null && exclamationBadgeIcon != null)
			{
				Rect screenRect = blogIcon.guiTexture.GetScreenRect();
				Rect badgeRect = new Rect((screenRect.x + screenRect.width / 2f) * mScale / screenScale, (Screen.height - screenRect.y - screenRect.height) * mScale / screenScale, exclamationBadgeIcon.width / 1.5f, exclamationBadgeIcon.height / 1.5f);
				UITextStyle badgeStyle = new UITextStyle(UIDialog.labelStyle);
				badgeStyle.scale = 0.8f;
				badgeStyle.color = Color.white;
				if (null == blogExclamation)
				{
					blogExclamation = GUIDrawTexture(badgeRect, exclamationBadgeIcon, 2);
					if (0 >= parsedVal)
					{
						blogExclamation.hidden = true;
						blogExclamationLabel = GUILabel(badgeRect, string.Empty, badgeStyle, 1);
					}
					else if (parsedVal > 9)
					{
						blogExclamation.hidden = false;
						blogExclamationLabel = GUILabel(badgeRect, "9", badgeStyle, 1);
					}
					else
					{
						blogExclamation.hidden = false;
						blogExclamationLabel = GUILabel(badgeRect, number, badgeStyle, 1);
					}
				}
				else if (0 >= parsedVal)
				{
					blogExclamation.hidden = true;
					blogExclamationLabel = GUILabel(badgeRect, string.Empty, badgeStyle, 1);
				}
				else if (parsedVal > 9)
				{
					blogExclamation.hidden = false;
					blogExclamationLabel = GUILabel(badgeRect, "9", badgeStyle, 1);
				}
				else
				{
					blogExclamation.hidden = false;
					blogExclamationLabel = GUILabel(badgeRect, number, badgeStyle, 1);
				}
			}
		}
	}

	/// <summary>
	/// Runs only when Core.deflatio is above 1. After the first update, an unchanged count is
	/// skipped, and every accepted count is saved to PlayerPrefs before the badge is drawn the same
	/// way as the blog badge.
	/// </summary>
	public void IconBadgeAchiveNotificatin(string number)
	{
		if (!(Core.deflatio <= 1.0))
		{
			int parsedVal;
			GameObject achiveIcon = GameObject.Find("j_gamecenter_noanim");
			if (int.TryParse(number, out parsedVal))
			{
				if (achiveBadge == parsedVal && isFirstUpdateBadge)
				{
					return;
				}
				isFirstUpdateBadge = true;
				achiveBadge = parsedVal;
				PlayerPrefs.SetInt("achiveBadge", achiveBadge);
				if (achiveExclamationLabel != null)
				{
					achiveExclamationLabel.clear();
				}
				if (achiveIcon != null && exclamationBadgeIcon != null)
				{
					Rect screenRect = new Rect(achiveIcon.guiTexture.GetScreenRect());
					Rect badgeRect = new Rect((screenRect.x + screenRect.width / 2f) * mScale / screenScale, (Screen.height - screenRect.y - screenRect.height) * mScale / screenScale, exclamationBadgeIcon.width / 1.5f, exclamationBadgeIcon.height / 1.5f);
					UITextStyle badgeStyle = new UITextStyle(UIDialog.labelStyle);
					badgeStyle.scale = 0.8f;
					badgeStyle.color = Color.white;
					if (null == achiveExclamation)
					{
						achiveExclamation = GUIDrawTexture(badgeRect, exclamationBadgeIcon, 2);
						if (0 >= parsedVal)
						{
							achiveExclamation.hidden = true;
							achiveExclamationLabel = GUILabel(badgeRect, string.Empty, badgeStyle, 1);
						}
						else if (parsedVal > 9)
						{
							achiveExclamation.hidden = false;
							achiveExclamationLabel = GUILabel(badgeRect, "9", badgeStyle, 1);
						}
						else
						{
							achiveExclamation.hidden = false;
							achiveExclamationLabel = GUILabel(badgeRect, number, badgeStyle, 1);
						}
					}
					else if (0 >= parsedVal)
					{
						achiveExclamation.hidden = true;
						achiveExclamationLabel = GUILabel(badgeRect, string.Empty, badgeStyle, 1);
					}
					else if (parsedVal > 9)
					{
						achiveExclamation.hidden = false;
						achiveExclamationLabel = GUILabel(badgeRect, "9", badgeStyle, 1);
					}
					else
					{
						achiveExclamation.hidden = false;
						achiveExclamationLabel = GUILabel(badgeRect, number, badgeStyle, 1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Forwards to OnWakePlayer.
	/// </summary>
	private void hu()
	{
		OnWakePlayer();
	}
}
