/*
 * Shows a three-tab leaderboard dialog (overall, friends, weekly) with a scrolling list of player
 * rows. Awake loads the textures, sizes the dialog, creates a Scroll component and starts a
 * coroutine that fetches all top lists through DataServerCS. DialogInit runs on every GUI event.
 * It picks the Core list for the active tab, draws the tab buttons, and then shows one of two
 * things: a loader or message while the list is empty, or up to 30 rows inside a scroll view. The
 * content height is recomputed each pass and pushed to the scroller when it changes. The scroller
 * also drives the thumb and the up and down arrows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighscoreDialog : Dialog
{
	/// <summary>
	/// Selects which Core player list DialogInit shows; it starts at TopOverall, the enum's default
	/// value.
	/// </summary>
	private enum TabState
	{
		TopOverall,
		TopFriends,
		TopWeekly
	}

	public Vector2 scrollPosition = Vector2.zero;

	private Texture panel;

	private Texture TopWeekly;

	private Texture Top;

	private Texture TopFriends;

	private Texture TopWeeklyOn;

	private Texture TopOn;

	private Texture TopFriendsOn;

	private Texture girlAva;

	private Texture boyAva;

	private Texture avatar_nobody;

	public Texture arrowTop;

	public Texture arrowBottom;

	public Texture scrollButton;

	public Texture scrollBackground;

	private Scroll scroller;

	public GUISkin skinSmallFont;

	private GUIStyle textStyle;

	private GUIStyle inactiveTextStyle;

	private GUIStyle shadowStyle;

	private GUIStyle inactiveShadowStyle;

	private int dlgWidth = 590;

	private int dlgHeight = 480;

	/// <summary>
	/// Rebound on each DialogInit pass to one of Core's lists, so entries are read from Core's
	/// current data rather than a private copy.
	/// </summary>
	private ArrayList people = new ArrayList();

	private TabState state;

	/// <summary>
	/// Height taken from the dialog to get the list viewport: 480 - 90 = 390 px tall.
	/// </summary>
	private int scrollOffset = 90;

	private float verticalScale = 0.8f;

	private int indent = 4;

	private bool itsFirstTimeUse;

	/// <summary>
	/// True until the fetch coroutine finishes; while true, an empty list shows the loader instead
	/// of a message.
	/// </summary>
	private bool isRequst = true;

	private Rect btnNoProfileRect;

	/// <summary>
	/// Total content height of the list; it starts as the 390 px viewport height and is recomputed
	/// from the row count in DialogInit.
	/// </summary>
	private float scrollRectSizeY = 600f;

	public void setFirstTimeUse(bool _itsFirstTimeUse)
	{
		itsFirstTimeUse = _itsFirstTimeUse;
	}

	private void Awake()
	{
		Top = Core.loadTexture("GUI/buttons/friends/top_all");
		TopFriends = Core.loadTexture("GUI/buttons/friends/top_friends");
		TopWeekly = Core.loadTexture("GUI/buttons/friends/top_week");
		TopOn = Core.loadTexture("GUI/buttons/friends/top_all_on");
		TopFriendsOn = Core.loadTexture("GUI/buttons/friends/top_friends_on");
		TopWeeklyOn = Core.loadTexture("GUI/buttons/friends/top_week_on");
		panel = Core.loadTexture("GUI/panels/qwe");
		girlAva = Core.loadTexture("GUI/panels/avatar_girl");
		boyAva = Core.loadTexture("GUI/panels/avatar_boy");
		avatar_nobody = Core.loadTexture("GUI/panels/avatar_nobody");
		Dialog.LoadTextures();
		// The size fields are set before BasicStart so the base setup sees this dialog's 590x480
		// dimensions.
		typeDialog = 65;
		height = dlgHeight;
		width = dlgWidth;
		isNO = false;
		BasicStart();
		// The scroller's first target uses the viewport height as content height; DialogInit
		// retargets it once rows exist.
		scrollRectSizeY = dlgHeight - scrollOffset;
		scroller = base.gameObject.AddComponent<Scroll>();
		scroller.SetTarget(new Rect(270f, 260f, dlgWidth - 190, dlgHeight - scrollOffset), new Rect(0f, 0f, dlgWidth - 190, scrollRectSizeY));
		// The no-profile button sits at (285, 280) and is 20 px wider than the gold button texture
		// so its caption fits.
		btnNoProfileRect = new Rect(dlgWidth / 2 - 10, dlgHeight / 2 + 40, Dialog.btnGold1.width + 20, Dialog.btnGold1.height);
		StartCoroutine(setUsrInfo());
	}

	/// <summary>
	/// Waits for the server fetch of every top list to finish, then clears isRequst. This happens
	/// whether or not any rows arrived, so empty lists switch from the loader to a message.
	/// </summary>
	private IEnumerator setUsrInfo()
	{
		yield return StartCoroutine(DataServerCS.getAllTop());
		isRequst = false;
	}

	public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide layout: (1024 - 590) / 2 = 217, minus the base offset
		// left.
		TopDialogRealrect = new Rect((float)(1024 - dlgWidth) / 2f - (float)left, 10f, dlgWidth - 2, (float)dlgHeight + 8f);
		Dialog.DrawWindowCenter(TopDialogRealrect);
		Dialog.DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// The list viewport: 400 x 390 at (175, 70). It is reused below for the scroll view and
		// for the mouse hit test that decides whether the thumb is drawn.
		Rect rect = new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset);
		Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset), 8f, 8f, 8f, 8f, new Rect(8f, 8f, 16f, 16f), false);
		Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset), 8f, 8f, 8f, 8f);
		switch (state)
		{
		case TabState.TopOverall:
			title = _("topOverall");
			people = Core.topPlayers;
			break;
		case TabState.TopFriends:
			title = _("topFriends");
			people = Core.topFriendPlayers;
			break;
		case TabState.TopWeekly:
			title = _("topWeekly");
			people = Core.topWeeklyPlayers;
			break;
		}
		// The styles are built once, on the first pass, because they need the skin's fonts;
		// inactive tabs use the text-field font.
		if (textStyle == null)
		{
			textStyle = new GUIStyle();
			textStyle.alignment = TextAnchor.MiddleCenter;
			textStyle.font = skin.label.font;
			textStyle.normal.textColor = DialogBase.highlightColor;
			inactiveTextStyle = new GUIStyle();
			inactiveTextStyle.alignment = TextAnchor.MiddleCenter;
			inactiveTextStyle.font = skin.textField.font;
			inactiveTextStyle.normal.textColor = DialogBase.highlightColor;
		}
		if (shadowStyle == null)
		{
			shadowStyle = new GUIStyle();
			shadowStyle.alignment = TextAnchor.MiddleCenter;
			shadowStyle.font = skin.label.font;
			shadowStyle.normal.textColor = new Color(0f, 0f, 0f);
			inactiveShadowStyle = new GUIStyle();
			inactiveShadowStyle.alignment = TextAnchor.MiddleCenter;
			inactiveShadowStyle.font = skin.textField.font;
			inactiveShadowStyle.normal.textColor = new Color(0f, 0f, 0f);
		}
		// The colours are reassigned on every pass, so any change elsewhere to these shared style
		// objects lasts only until the next draw.
		textStyle.normal.textColor = DialogBase.highlightColor;
		shadowStyle.normal.textColor = new Color(0f, 0f, 0f);
		// Each tab draws either its "on" texture (active, not clickable) or a button that switches
		// state. The caption is drawn twice, 3 px apart, with the black style first so it shows as
		// a shadow beneath the highlight text.
		if (state == TabState.TopOverall)
		{
			GUI.DrawTexture(new Rect((float)(108 - TopOn.width / 2), (float)(150 - TopOn.height / 2), TopOn.width, TopOn.height), TopOn);
			GUI.Label(new Rect((float)(100 - Top.width), (float)(163 - Top.height / 2), Top.width * 2, Top.height), _("top"), shadowStyle);
			GUI.Label(new Rect((float)(100 - Top.width), (float)(160 - Top.height / 2), Top.width * 2, Top.height), _("top"), textStyle);
		}
		else
		{
			if (GUI.Button(new Rect((float)(108 - Top.width / 2), (float)(150 - Top.height / 2), Top.width, Top.height), Top))
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				state = TabState.TopOverall;
			}
			GUI.Label(new Rect((float)(100 - Top.width), (float)(163 - Top.height / 2), Top.width * 2, Top.height), _("top"), inactiveShadowStyle);
			GUI.Label(new Rect((float)(100 - Top.width), (float)(160 - Top.height / 2), Top.width * 2, Top.height), _("top"), inactiveTextStyle);
		}
		if (state == TabState.TopFriends)
		{
			GUI.DrawTexture(new Rect((float)(108 - TopFriendsOn.width / 2), (float)(250 - TopFriendsOn.height / 2), TopFriendsOn.width, TopFriendsOn.height), TopFriendsOn);
			GUI.Label(new Rect((float)(100 - TopFriends.width), (float)(263 - TopFriends.height / 2), TopFriends.width * 2, TopFriends.height), _("topFriends"), shadowStyle);
			GUI.Label(new Rect((float)(100 - TopFriends.width), (float)(260 - TopFriends.height / 2), TopFriends.width * 2, TopFriends.height), _("topFriends"), textStyle);
		}
		else
		{
			if (GUI.Button(new Rect((float)(108 - TopFriends.width / 2), (float)(250 - TopFriends.height / 2), TopFriends.width, TopFriends.height), TopFriends))
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				state = TabState.TopFriends;
			}
			GUI.Label(new Rect((float)(100 - TopFriends.width), (float)(263 - TopFriends.height / 2), TopFriends.width * 2, TopFriends.height), _("topFriends"), inactiveShadowStyle);
			GUI.Label(new Rect((float)(100 - TopFriends.width), (float)(260 - TopFriends.height / 2), TopFriends.width * 2, TopFriends.height), _("topFriends"), inactiveTextStyle);
		}
		if (state == TabState.TopWeekly)
		{
			GUI.DrawTexture(new Rect((float)(108 - TopWeeklyOn.width / 2), (float)(350 - TopWeeklyOn.height / 2), TopWeeklyOn.width, TopWeeklyOn.height), TopWeeklyOn);
			GUI.Label(new Rect((float)(100 - TopWeekly.width), (float)(363 - TopWeekly.height / 2), TopWeekly.width * 2, TopWeekly.height), _("topWeekly"), shadowStyle);
			GUI.Label(new Rect((float)(100 - TopWeekly.width), (float)(360 - TopWeekly.height / 2), TopWeekly.width * 2, TopWeekly.height), _("topWeekly"), textStyle);
		}
		else
		{
			if (GUI.Button(new Rect((float)(108 - TopWeekly.width / 2), (float)(350 - TopWeekly.height / 2), TopWeekly.width, TopWeekly.height), TopWeekly))
			{
				SoundManagerController.PlaySound(SoundType.onClick);
				state = TabState.TopWeekly;
			}
			GUI.Label(new Rect((float)(100 - TopWeekly.width), (float)(363 - TopWeekly.height / 2), TopWeekly.width * 2, TopWeekly.height), _("topWeekly"), inactiveShadowStyle);
			GUI.Label(new Rect((float)(100 - TopWeekly.width), (float)(360 - TopWeekly.height / 2), TopWeekly.width * 2, TopWeekly.height), _("topWeekly"), inactiveTextStyle);
		}
		// With no rows there are three outcomes: a spinner while the fetch runs, a connection
		// message if the user id passes Core.isValidBonusCode, or otherwise a prompt with a button
		// that opens the profile dialog. The method then returns without drawing the list.
		if (people.Count == 0)
		{
			if (isRequst)
			{
				DrawLoader(new Vector2(380 - Dialog.loader.width / 2, 250 - Dialog.loader.height / 2));
			}
			else if (Core.isValidBonusCode((string)((Hashtable)Core.getUserInfo()["user"])["userid"]))
			{
				GUI.Label(new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset), _("noInternetMsg"));
			}
			else
			{
				GUI.Label(new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset), _("noProfile"));
				GUI.DrawTexture(btnNoProfileRect, Dialog.btnGold1);
				// The global label colour is switched to labelColor for the button caption only
				// and then set back to highlightColor for the labels that follow.
				GUI.skin.label.normal.textColor = DialogBase.labelColor;
				GUI.Label(btnNoProfileRect, _("goToProfile"));
				GUI.skin.label.normal.textColor = DialogBase.highlightColor;
				if (GUI.Button(btnNoProfileRect, string.Empty))
				{
					SoundManagerController.PlaySound(SoundType.onClick);
					DialogController.ShowProfileDialog();
				}
			}
			return;
		}
		float num = scrollRectSizeY;
		// Each row takes panel.height * 0.8 + 4 px. For example, with panel.height 100 and 10
		// rows: 10 * 84 + 10 = 850 px.
		scrollRectSizeY = (float)people.Count * (panel.height * 0.8f + (float)indent) + 10f;
		// The scroller is retargeted only when the computed height differs from the previous pass,
		// which happens when the row count or the tab changes. Its rects are scaled by
		// scaleForResolution.
		if (scrollRectSizeY != num)
		{
			scroller.SetTarget(new Rect(270f * scaleForResolution, 210f * scaleForResolution, (float)(dlgWidth - 60) * scaleForResolution, (float)(dlgHeight - scrollOffset) * scaleForResolution), new Rect(0f, 0f, (float)(dlgWidth - 60) * scaleForResolution, scrollRectSizeY * scaleForResolution));
		}
		// Dragging is enabled only when the content overflows the 390 px viewport. Otherwise the
		// height is clamped up to 390 so the scroll view content is never shorter than its window.
		if (scrollRectSizeY > (float)(dlgHeight - scrollOffset))
		{
			scroller.ActivateMove();
			scrollPosition = scroller.GetScrollPosition();
		}
		else
		{
			scrollRectSizeY = dlgHeight - scrollOffset;
			scroller.DeactivateMove();
		}
		GUIStyle gUIStyle = new GUIStyle();
		gUIStyle.font = skinSmallFont.font;
		gUIStyle.alignment = TextAnchor.MiddleCenter;
		gUIStyle.normal.textColor = DialogBase.highlightColor;
		// The scroller reports positions in scaled units, so the position is divided by
		// scaleForResolution to get GUI units for the scroll view.
		scrollPosition = GUI.BeginScrollView(new Rect(175f, 70f, dlgWidth - 190, dlgHeight - scrollOffset), scrollPosition / scaleForResolution, new Rect(0f, 0f, dlgWidth - 190, scrollRectSizeY), false, true);
		// At most 30 rows are drawn, however long the list is.
		for (int i = 0; i < people.Count && i < 30; i++)
		{
			Hashtable hashtable = (Hashtable)people[i];
			// Separators are drawn only during Repaint and never above the first row. Each sits 5
			// px into its row, and it is skipped unless its y, relative to the scroll offset, lies
			// strictly inside the 0..390 px viewport.
			if (Event.current.type.Equals(EventType.Repaint) & (i != 0))
			{
				int num2 = (int)((float)i * (panel.height * 0.8f + (float)indent) + 5f);
				if ((float)num2 - scrollPosition.y > 0f && (float)num2 - scrollPosition.y < (float)(dlgHeight - scrollOffset))
				{
					Graphics.DrawTexture(new Rect(10f, num2, dlgWidth - 220, 1f), Dialog.backWnd, new Rect(10f, 0f, 90f, 1f), 0, 0, 0, 0);
				}
			}
			if (hashtable == null)
			{
				continue;
			}
			// Avatar codes 0, 1 and 2 select the nobody, boy and girl images; any other value
			// draws no avatar. A missing key falls back to the nobody image, placed 1 px higher.
			if (hashtable["avatar"] != null)
			{
				if (Convert.ToInt32(hashtable["avatar"]) == 0)
				{
					GUI.DrawTexture(new Rect(91f - panel.width * verticalScale / 2f, (float)i * (panel.height * verticalScale + (float)indent) + 11f, avatar_nobody.width, avatar_nobody.height), avatar_nobody);
				}
				else if (Convert.ToInt32(hashtable["avatar"]) == 1)
				{
					GUI.DrawTexture(new Rect(91f - panel.width * verticalScale / 2f, (float)i * (panel.height * verticalScale + (float)indent) + 11f, boyAva.width, boyAva.height), boyAva);
				}
				else if (Convert.ToInt32(hashtable["avatar"]) == 2)
				{
					GUI.DrawTexture(new Rect(91f - panel.width * verticalScale / 2f, (float)i * (panel.height * verticalScale + (float)indent) + 11f, girlAva.width, girlAva.height), girlAva);
				}
			}
			else
			{
				GUI.DrawTexture(new Rect(91f - panel.width * verticalScale / 2f, (float)i * (panel.height * verticalScale + (float)indent) + 10f, avatar_nobody.width, avatar_nobody.height), avatar_nobody);
			}
			GUI.DrawTexture(new Rect(88f - panel.width * verticalScale / 2f, (float)i * (panel.height * verticalScale + (float)indent) + 7f, panel.width * 0.79f, panel.height * 0.8f), panel);
			// The rank label is the 1-based index, so row i = 0 shows "1".
			GUI.Label(new Rect(2f, (float)i * (panel.height * verticalScale + (float)indent) + 27f, 50f, 30f), (i + 1).ToString());
			GUI.Label(new Rect(panel.width + 40, (float)i * (panel.height * verticalScale + (float)indent) + 17f, 250f, 30f), (string)hashtable["name"]);
			// An entry without experience shows a plain "0" in the default label style instead of
			// the labelled small-font text.
			if ((string)hashtable["exp"] != null)
			{
				GUI.Label(new Rect(panel.width + 40, (float)i * (panel.height * verticalScale + (float)indent) + 37f, 250f, 30f), _("experienceFull") + ": " + (string)hashtable["exp"], gUIStyle);
			}
			else
			{
				GUI.Label(new Rect(panel.width + 40, (float)i * (panel.height * verticalScale + (float)indent) + 37f, 250f, 30f), "0");
			}
		}
		GUI.EndScrollView();
		// The custom thumb is drawn only when GUIMouseHandler reports a non-zero position inside
		// the viewport. Its y is relative * (390 - thumb height) + 70; for example, 0.5 with a 28
		// px thumb gives 0.5 * 362 + 70 = 251.
		if (GUIMouseHandler.GetControllerPosition() != Vector2.zero && rect.Contains(GetLocalMousePosition()))
		{
			GUI.DrawTexture(new Rect(557f, scroller.GetRelativePosition().y * (rect.height - scrollButton.height * 0.7f) + rect.top, scrollButton.width * 0.7f, scrollButton.height * 0.7f), scrollButton);
			GUI.skin.verticalScrollbar.normal.background = (Texture2D)scrollBackground;
		}
		else
		{
			GUI.skin.verticalScrollbar.normal.background = null;
		}
		// The arrows appear only when the list overflows. Each one hides at its matching end and
		// moves the scroller by one full panel height per click.
		if (scrollRectSizeY > (float)(dlgHeight - scrollOffset))
		{
			if (!scroller.itsTopPos())
			{
				GUI.DrawTexture(new Rect(dlgWidth / 3 - arrowTop.width / 2 + 45, 45f, arrowTop.width * 2, arrowTop.height), arrowTop);
				if (GUI.Button(new Rect(dlgWidth / 3 - arrowTop.width / 2 + 45, 45f, arrowTop.width * 2, arrowTop.height), string.Empty))
				{
					scroller.OffsetBy(new Vector2(0f, 0f - panel.height));
				}
			}
			if (!scroller.itsBottomPos())
			{
				GUI.DrawTexture(new Rect(dlgWidth / 3 - arrowBottom.width / 2 + 45, dlgHeight - 20, arrowBottom.width * 2, arrowBottom.height), arrowBottom);
				if (GUI.Button(new Rect(dlgWidth / 3 - arrowBottom.width / 2 + 45, dlgHeight - 20, arrowBottom.width * 2, arrowBottom.height), string.Empty))
				{
					scroller.OffsetBy(new Vector2(0f, panel.height));
				}
			}
		}
	}

	/// <summary>
	/// Draws a gold "vizit" button whose y follows row i at panel.height * 0.79 per row. A click
	/// reports the fixed id 1 to OnVisitClicked.
	/// </summary>
	private void DrawVisitButton(int i)
	{
		GUI.DrawTexture(new Rect(420 - Dialog.btnGold1.width / 2, (float)i * (panel.height * 0.79f) + 20f, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.8f), Dialog.btnGold1);
		if (GUI.Button(new Rect(420 - Dialog.btnGold1.width / 2, (float)i * (panel.height * 0.79f) + 20f, Dialog.btnGold1.width * 0.8f, Dialog.btnGold1.height * 0.8f), string.Empty))
		{
			OnVisitClicked(1);
		}
		GUI.Label(new Rect(390f, (float)i * (panel.height * 0.79f) + 30f, 100f, 30f), _("vizit"), textStyle);
	}

	/// <summary>
	/// Writes the given id to the Unity log only.
	/// </summary>
	private void OnVisitClicked(int userId)
	{
		Debug.Log("OnVisitClicked : userId = " + userId);
	}
}
