/*
 * Shows a three-tab friends dialog for sent invites, a community list of other players and
 * incoming requests, with per-row actions on each list. Awake loads the textures, sizes the
 * window, adds the Scroll component and builds the button rects, then calls setTab to register the
 * bottom buttons for the starting tab. On every GUI pass, DialogInit picks the Core list for the
 * current tab, sizes the scroll content from its count, and draws the tab column, the bottom
 * buttons and one row per entry. Row clicks go through inPeopleBtnClicked, which sends a
 * friend-status change through DataServerCS on MenuPanel's coroutine runner. The paid community
 * refresh runs setUsrInfo and sets isRequst while it waits, so the dialog shows a loader.
 */
using System;
using System.Collections;
using UnityEngine;

public class InviteDialog : Dialog
{
	/// <summary>
	/// Copied from the scroller each frame while the content overflows. It is divided by
	/// scaleForResolution before BeginScrollView, and its y is compared with row tops to skip
	/// separators that are off screen.
	/// </summary>
	public Vector2 scrollPosition = Vector2.zero;

	/// <summary>
	/// Most of the layout is derived from these two sizes. For example, the list viewport is
	/// 590-190 = 400 wide and 470-155 = 315 tall.
	/// </summary>
	private int dlgWidth = 590;
	
	private int dlgHeight = 470;
	
	private Texture panel;
	
	private Texture Requests;
	private Texture invites;
	private Texture Community;
	
	private Texture RequestsOn;
	private Texture invitesOn;
	private Texture CommunityOn;	
	
	/// <summary>
	/// A row's "avatar" value chooses one of these: 0 gives nobody, 1 gives boy and 2 gives girl.
	/// </summary>
	private Texture girlAva, boyAva, avatar_nobody;
	
	/// <summary>
	/// The row pitch in the list is panel.height*verticalScale + indent. A 100-pixel panel gives 80
	/// + 4 = 84 pixels per entry.
	/// </summary>
	private float verticalScale = 0.8f;
	
	private int indent = 4;
	
	/// <summary>
	/// These are not loaded in Awake, yet DialogInit reads their sizes whenever the list overflows
	/// or the controller thumb is shown.
	/// </summary>
	public Texture arrowTop;
	public Texture arrowBottom;
	public Texture scrollButton;
	public Texture scrollBackground;
	
	private Texture InviteRefresh;
	private Texture InviteAdd;
	
	/// <summary>
	/// The hover handlers change these stored rects in place. The draw code in DialogInit reads
	/// them back every frame.
	/// </summary>
	private Rect btnInviteRefreshRect;
	private Rect btnInviteAddRect;
	
	private Rect btnCommunityRefreshRect;
	private Rect btnNoProfileRect;
	
	private Scroll scroller;
	/// <summary>
	/// Set by a paid community refresh and cleared when setUsrInfo finishes. While it is true, an
	/// empty community list shows the loader instead of the no-internet message.
	/// </summary>
	private bool isRequst = false;
	
	private TabState state = TabState.Community;
	
	/// <summary>
	/// Height of the scroll content. It is recomputed each frame from the list count and compared
	/// with the previous value to decide whether to re-target the scroller. When the list is
	/// shorter than the viewport it is clamped to 290.
	/// </summary>
	private float scrollRectSizeY = 600;
	
	private bool itsFirstTimeUse = false;
	
	/// <summary>
	/// Built lazily on the first DialogInit from the skin's fonts. Their colours are reset at the
	/// start of every menu pass because the nav section and the row loop recolour textStyle.
	/// </summary>
	private GUIStyle textStyle;
	private GUIStyle inactiveTextStyle;
	private GUIStyle shadowStyle;
	private GUIStyle inactiveShadowStyle;

	public void setFirstTimeUse(bool _itsFirstTimeUse) {
		itsFirstTimeUse = _itsFirstTimeUse;
	}
	
	/// <summary>
	/// All three bottom-button names are removed first, so no button from the previous tab stays
	/// registered. Then only the buttons the new tab draws are added, using their current rects.
	/// Requests adds none.
	/// </summary>
	public void setTab(TabState _tabState) {
		state = _tabState;
		RemoveButton("InviteRefresh");
		RemoveButton("InviteAdd");
		RemoveButton("CommunityRefresh");
		switch(state){
		case TabState.Invites: 
			AddButton("InviteRefresh", btnInviteRefreshRect);
			AddButton("InviteAdd", btnInviteAddRect);
			break;
		case TabState.Community:
			AddButton("CommunityRefresh", btnCommunityRefreshRect);
			break;
		case TabState.Requests:
			break;
		}
	}
	
	/// <summary>
	/// Dialog.LoadTextures runs before the rects that read Dialog.btnGold1's size are built further
	/// down.
	/// </summary>
	private void Awake()
	{
		invites = Core.loadTexture("GUI/buttons/friends/1");
		Community = Core.loadTexture("GUI/buttons/friends/2");
		Requests = Core.loadTexture("GUI/buttons/friends/3");

		invitesOn = Core.loadTexture("GUI/buttons/friends/1-on");
		CommunityOn = Core.loadTexture("GUI/buttons/friends/2-on");
		RequestsOn = Core.loadTexture("GUI/buttons/friends/3-on");

		panel = Core.loadTexture("GUI/panels/qwe");
		girlAva = Core.loadTexture("GUI/panels/avatar_girl");
		boyAva = Core.loadTexture("GUI/panels/avatar_boy");
		avatar_nobody = Core.loadTexture("GUI/panels/avatar_nobody");
		
		InviteRefresh = Core.loadTexture("GUI/buttons/menu/InviteRefresh");
		InviteAdd = Core.loadTexture("GUI/buttons/menu/InviteAdd");
		
		Dialog.LoadTextures();
		
		typeDialog = 65;
		this.height = dlgHeight;
		this.width = dlgWidth;
		this.isNO = false;
		BasicStart();
		
		// The viewport height is 470-180 = 290. Content no taller than this does not scroll.
		scrollRectSizeY = dlgHeight-180;
		
		// The target set here is replaced in DialogInit as soon as the computed content height
		// differs from 290.
		scroller = this.gameObject.AddComponent<Scroll>();
		scroller.SetTarget(
			new Rect(370, 60*(1), (dlgWidth-190), (dlgHeight - 110)*(1)), 
			new Rect(0, 0, (dlgWidth-190), scrollRectSizeY*1), 
			false, 
			true
		);
		
		// Integer math makes 590*9/20 = 265, so the refresh button is centred on x=265. The add
		// button is centred on 16*590/20 = 472. Both sit at y = 470-55 = 415. The community
		// refresh button starts at the same x but is 50 wider, to fit its cost and coin icon.
		btnInviteRefreshRect = new Rect(dlgWidth*9/20 - Dialog.btnGold1.width/2, dlgHeight - 55, Dialog.btnGold1.width, Dialog.btnGold1.height);
		btnInviteAddRect = new Rect(16*dlgWidth/20 - Dialog.btnGold1.width/2, dlgHeight - 55, Dialog.btnGold1.width, Dialog.btnGold1.height);
		btnCommunityRefreshRect = new Rect(dlgWidth*9/20 - Dialog.btnGold1.width/2, dlgHeight - 55, Dialog.btnGold1.width+50, Dialog.btnGold1.height);
		
		// The no-profile button sits at (590/2-60, 470/2+20) = (235, 255) and is 20 wider than the
		// gold button texture.
		btnNoProfileRect = new Rect((dlgWidth / 2) - 60, (dlgHeight / 2) + 20, Dialog.btnGold1.width + 20, Dialog.btnGold1.height);
		
		// Runs after the rects exist so that the starting tab registers its buttons with real
		// rects rather than empty ones.
		setTab (state);
	}
	
	/// <summary>
	/// Passing by ref changes the stored field itself, so the next DialogInit draws the button with
	/// the changed rect.
	/// </summary>
	void InviteRefreshOnMouseEnter() {
		TransformBtnRect(ref btnInviteRefreshRect, true);
	}
	
	void InviteRefreshOnMouseOut() {
		TransformBtnRect(ref btnInviteRefreshRect, false);
	}
	
	void InviteAddOnMouseEnter() {
		TransformBtnRect(ref btnInviteAddRect, true);
	}
	
	void InviteAddOnMouseOut() {
		TransformBtnRect(ref btnInviteAddRect, false);
	}
	
	void CommunityRefreshOnMouseEnter() {
		TransformBtnRect(ref btnCommunityRefreshRect, true);
	}
	
	void CommunityRefreshOnMouseOut() {
		TransformBtnRect(ref btnCommunityRefreshRect, false);
	}
	
	// ========= CONTENT =======
	
	public override void DialogPreInit(int wnd)
	{
		// Centres the frame in a 1024-wide reference: (1024-590)/2 = 217, minus the base class's
		// left offset. The frame is 2 narrower and 8 taller than the dialog.
		TopDialogRealrect.x = (1024 - dlgWidth) / 2 - left;
		TopDialogRealrect.y = 10;
		TopDialogRealrect.width = dlgWidth  - 2;
		TopDialogRealrect.height = dlgHeight + 8;

		Dialog.DrawWindowCenter(TopDialogRealrect);
		Dialog.DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// Built once. The inactive text style differs only in using the skin's textField font,
		// while both shadow styles use the label font in black.
		if(textStyle == null) {
			textStyle = new GUIStyle();
			textStyle.alignment = TextAnchor.MiddleCenter;
			textStyle.font = skin.label.font;
			textStyle.normal.textColor = DialogBase.highlightColor;
			
			inactiveTextStyle = new GUIStyle();
			inactiveTextStyle.alignment = TextAnchor.MiddleCenter;
			inactiveTextStyle.font = skin.textField.font;
			inactiveTextStyle.normal.textColor = DialogBase.highlightColor;
		}
		
		if(shadowStyle == null) {
			shadowStyle = new GUIStyle();
			shadowStyle.alignment = TextAnchor.MiddleCenter;
			shadowStyle.font = skin.label.font;
			shadowStyle.normal.textColor = new Color(0, 0, 0);
			
			inactiveShadowStyle = new GUIStyle();
			inactiveShadowStyle.alignment = TextAnchor.MiddleCenter;
			inactiveShadowStyle.font = skin.label.font;
			inactiveShadowStyle.normal.textColor = new Color(0, 0, 0);
		}

		// Without a valid user name, the dialog only offers a button that opens the profile
		// dialog, then returns before any tab or list is drawn. The label colour is swapped for
		// the caption and then set back to highlightColor.
		if (!Core.isValidUserName(Core.getUserName())) {
			GUI.Label(new Rect((20), (120), dlgWidth, 200), DialogBase._("noProfile"));
			GUI.DrawTexture(btnNoProfileRect, Dialog.btnGold1);
			GUI.skin.label.normal.textColor = DialogBase.labelColor;
			GUI.Label(btnNoProfileRect, DialogBase._("goToProfile"));
			GUI.skin.label.normal.textColor = DialogBase.highlightColor;
			if (GUI.Button(btnNoProfileRect, "")) {
				SoundManagerController.PlaySound(SoundType.onClick);
				DialogController.ShowProfileDialog();
			}
			return;
		}
		float scrollRectSizeY_cache;
		// An empty default; every TabState case below replaces it with one of the three Core
		// lists.
		ArrayList invitedFriend = new ArrayList();
		
		switch(state){
		case TabState.Invites:
			this.title = DialogBase._("Invites");
			invitedFriend = Core.invitedFriends;
			scrollRectSizeY_cache = scrollRectSizeY;
			// For example, 5 entries with a 100-pixel panel give 5*(80+4)+10 = 430. The scroller
			// is re-targeted only when this differs from last frame's value, and its rects are
			// multiplied by scaleForResolution.
			scrollRectSizeY = Core.invitedFriends.Count*(panel.height*verticalScale + indent) + 10;
			if (scrollRectSizeY !=scrollRectSizeY_cache) {
				scroller.SetTarget(new Rect(270*(scaleForResolution), 260*scaleForResolution, (dlgWidth-60)*scaleForResolution, (dlgHeight - 180)*scaleForResolution), new Rect(0, 0, (dlgWidth-60)*scaleForResolution, scrollRectSizeY*scaleForResolution), false, true);
			}
			break;
		case TabState.Community:
			this.title = DialogBase._("Community");
			invitedFriend = Core.posibleInvitedFriends;
			scrollRectSizeY_cache = scrollRectSizeY;
			scrollRectSizeY = Core.posibleInvitedFriends.Count*(panel.height*verticalScale + indent) + 10;
			if (scrollRectSizeY !=scrollRectSizeY_cache) {
				scroller.SetTarget(new Rect(270*scaleForResolution, 260*scaleForResolution, (dlgWidth-60)*scaleForResolution, (dlgHeight - 180)*scaleForResolution), new Rect(0, 0, (dlgWidth-60)*scaleForResolution, scrollRectSizeY*scaleForResolution), false, true);
			}
			break;
		case TabState.Requests:
			this.title = DialogBase._("Requests");
			invitedFriend = Core.invitesFriends;
			scrollRectSizeY_cache = scrollRectSizeY;
			scrollRectSizeY = Core.invitesFriends.Count*(panel.height*verticalScale + indent) + 10;
			if (scrollRectSizeY !=scrollRectSizeY_cache) {
				scroller.SetTarget(new Rect(270*scaleForResolution, 260*scaleForResolution, (dlgWidth-60)*scaleForResolution, (dlgHeight - 180)*scaleForResolution), new Rect(0, 0, (dlgWidth-60)*scaleForResolution, scrollRectSizeY*scaleForResolution), false, true);
			}
			break;

		}
		
		// The list viewport in dialog coordinates. It is also used after the scroll view to
		// hit-test the mouse and place the scroll thumb.
		Rect from = new Rect(175, 70, (dlgWidth-190), (dlgHeight - 155));
		
		Dialog.DrawWindowCenter(Dialog.backWnd, new Rect(175, 70, (dlgWidth-190), (dlgHeight - 155)), 8, 8, 8, 8, new Rect(8, 8, 16, 16));
		
		Dialog.DrawWindowBorder(Dialog.backWnd, new Rect(175, 70, (dlgWidth-190), (dlgHeight - 155)), 8, 8, 8, 8);
		
		// Only content taller than the 290 viewport lets the scroller move. Otherwise the height
		// is pinned to the viewport and the scroller is frozen.
		if(scrollRectSizeY > dlgHeight - 180) {
			scroller.ActivateMove();
			scrollPosition = scroller.GetScrollPosition();
		
		} else {
			scrollRectSizeY = dlgHeight - 180;
			scroller.DeactivateMove();
		}
		// MENU
		
		textStyle.normal.textColor = DialogBase.highlightColor;
		// These resets are needed because the nav section and the row loop leave textStyle set to
		// shadowColor at the end of the previous pass.
		inactiveTextStyle.normal.textColor = DialogBase.highlightColor;
		shadowStyle.normal.textColor = new Color(0, 0, 0);
		inactiveShadowStyle.normal.textColor = new Color(0, 0, 0);
		
		// The active tab is drawn as its plain "-on" texture and cannot be clicked; inactive tabs
		// are buttons that switch the tab. Each caption is drawn twice, first as a black shadow 3
		// px right and down, then as the text.
		if(state == TabState.Invites) {
			GUI.DrawTexture(new Rect(108 - invitesOn.width/2, 120 - invitesOn.height/2, invitesOn.width, invitesOn.height), invitesOn);
			GUI.Label (new Rect (103 - invites.width, 133 - invites.height/2, invites.width*2, invites.height), DialogBase._("invites"), shadowStyle);
			GUI.Label (new Rect (100 - invites.width, 130 - invites.height/2, invites.width*2, invites.height), DialogBase._("invites"), textStyle);
		}
		else {
			if(GUI.Button(new Rect(108 - invites.width/2, 120 - invites.height/2, invites.width, invites.height), invites)) {
				SoundManagerController.PlaySound(SoundType.onClick);
				setTab(TabState.Invites);
			}
			GUI.Label (new Rect (103 - invites.width, 133 - invites.height/2, invites.width*2, invites.height), DialogBase._("invites"), inactiveShadowStyle);
			GUI.Label (new Rect (100 - invites.width, 130 - invites.height/2, invites.width*2, invites.height), DialogBase._("invites"), inactiveTextStyle);
		}
		
		if(state == TabState.Community) {
			GUI.DrawTexture(new Rect(108 - CommunityOn.width/2, 220 - CommunityOn.height/2, CommunityOn.width, CommunityOn.height), CommunityOn);
			GUI.Label (new Rect (103 - Community.width, 233 - Community.height/2, Community.width*2, Community.height), DialogBase._("community"), shadowStyle);
			GUI.Label (new Rect (100 - Community.width, 230 - Community.height/2, Community.width*2, Community.height), DialogBase._("community"), textStyle);
		}
		else {
			if(GUI.Button(new Rect(108 - Community.width/2, 220 - Community.height/2, Community.width, Community.height), Community)) {
				SoundManagerController.PlaySound(SoundType.onClick);
				setTab(TabState.Community);
			}
			GUI.Label (new Rect (103 - Community.width, 233 - Community.height/2, Community.width*2, Community.height), DialogBase._("community"), inactiveShadowStyle);
			GUI.Label (new Rect (100 - Community.width, 230 - Community.height/2, Community.width*2, Community.height), DialogBase._("community"), inactiveTextStyle);
		}
		
		if(state == TabState.Requests) {
			GUI.DrawTexture(new Rect(108 - RequestsOn.width/2, 320 - RequestsOn.height/2, RequestsOn.width, RequestsOn.height), RequestsOn);
			GUI.Label (new Rect (103 - Requests.width, 333 - Requests.height/2, Requests.width*2, Requests.height), DialogBase._("requests"), shadowStyle);
			GUI.Label (new Rect (100 - Requests.width, 330 - Requests.height/2, Requests.width*2, Requests.height), DialogBase._("requests"), textStyle);
		}
		else {
			if(GUI.Button(new Rect(108 - Requests.width/2, 320 - Requests.height/2, Requests.width, Requests.height), Requests)) {
				SoundManagerController.PlaySound(SoundType.onClick);
				// Switching to Requests also uploads the user's full info, encoded as JSON,
				// through setFullUserInfo before the tab changes.
				string param = JSON.JsonEncode(Core.getUserInfo());
				MenuPanel.Instance.StartCoroutine(DataServerCS.setFullUserInfo(param));
				setTab(TabState.Requests);
			}
			GUI.Label (new Rect (103 - Requests.width, 333 - Requests.height/2, Requests.width*2, Requests.height), DialogBase._("requests"), inactiveShadowStyle);
			GUI.Label (new Rect (100 - Requests.width, 330 - Requests.height/2, Requests.width*2, Requests.height), DialogBase._("requests"), inactiveTextStyle);
		}
		
		// NAV
		
		textStyle.alignment = TextAnchor.MiddleCenter;
		textStyle.font = skin.label.font;
		// Captions on the gold buttons use shadowColor. The colour stays set into the row loop
		// until the Invites case changes it.
		textStyle.normal.textColor = DialogBase.shadowColor;
		
		switch(state) {
			case(TabState.Invites):
				GUI.DrawTexture(btnInviteRefreshRect, Dialog.btnGold1);
				// The icon hangs a quarter of its width left of the button and is vertically
				// centred, then raised 3 px.
				GUI.DrawTexture(new Rect(btnInviteRefreshRect.x - InviteRefresh.width/4, btnInviteRefreshRect.y + (btnInviteRefreshRect.height - InviteRefresh.height)/2 - 3, InviteRefresh.width, InviteRefresh.height), InviteRefresh);
				if(GUI.Button(btnInviteRefreshRect, "")) {
					OnInviteRefreshClicked();
				}
				GUI.Label(new Rect(btnInviteRefreshRect.x + 10, btnInviteRefreshRect.y - 2, btnInviteRefreshRect.width, btnInviteRefreshRect.height), DialogBase._("refresh"), textStyle);
				
				GUI.DrawTexture(btnInviteAddRect, Dialog.btnGold1);
				GUI.DrawTexture(new Rect(btnInviteAddRect.x - InviteAdd.width/4, btnInviteAddRect.y + (btnInviteAddRect.height - InviteAdd.height)/2 - 3, InviteAdd.width, InviteAdd.height), InviteAdd);
				if(GUI.Button(btnInviteAddRect, "")) {
					OnInviteAddClicked();
				}
				GUI.Label(new Rect(btnInviteAddRect.x + 10, btnInviteAddRect.y - 2, btnInviteAddRect.width, btnInviteAddRect.height), DialogBase._("invite"), textStyle);
				break;
			case(TabState.Community):
				GUI.DrawTexture(btnCommunityRefreshRect, Dialog.btnGold1);
				GUI.DrawTexture(new Rect(btnCommunityRefreshRect.x - InviteRefresh.width/4, btnCommunityRefreshRect.y + (btnCommunityRefreshRect.height - InviteRefresh.height)/2 - 3, InviteRefresh.width, InviteRefresh.height), InviteRefresh);
				if(GUI.Button(btnCommunityRefreshRect, "")) {
					OnCommunityRefreshClicked();
				}
				// The caption appends the refresh cost constant, and a coin icon sits 5 px inside
				// the button's right edge.
				GUI.Label(new Rect(btnCommunityRefreshRect.x - 4, btnCommunityRefreshRect.y - 2, btnCommunityRefreshRect.width, btnCommunityRefreshRect.height), DialogBase._("refresh") + " " + Core.getConstant("GET_RANDOM_USER_COST"), textStyle);
				GUI.DrawTexture(new Rect(btnCommunityRefreshRect.xMax - Dialog.coinsGold.width - 5, btnCommunityRefreshRect.y + (btnCommunityRefreshRect.height - Dialog.coinsGold.height)/2 - 3, Dialog.coinsGold.width, Dialog.coinsGold.height), Dialog.coinsGold);
				break;
			case(TabState.Requests):
				break;
		}
		
		// --------
		
		if(invitedFriend.Count == 0 && state == TabState.Community) {
			if (isRequst) {
				DrawLoader(new Vector2((380) - (Dialog.loader.width / 2), (250) - (Dialog.loader.height / 2)));	
			} else {
		GUI.Label(new Rect(175, 70, (dlgWidth-190), (dlgHeight - 155)), DialogBase._("noInternetMsg"));
			}
			return;
		}
	
		// The scroller's targets are in scaled units, so its position is divided back by
		// scaleForResolution. The content rect uses the unscaled scrollRectSizeY.
		GUI.BeginScrollView(
			new Rect(175, 70, (dlgWidth-190), (dlgHeight - 155)),
			scrollPosition/(scaleForResolution), 
			new Rect(0, 0, (dlgWidth-60), scrollRectSizeY), false, true
		);

		for(int i=0 ; i<invitedFriend.Count ; i++) {
			Hashtable userInfo = (Hashtable)invitedFriend[i];

			// Separators are drawn only on Repaint, never above the first row, and only when their
			// top falls inside the 315-pixel band. With an 84 pitch, i=3 gives a=257: it is drawn
			// at scroll y=0 and skipped at y=300.
			if (Event.current.type == EventType.Repaint && i!=0)
			{
				int a = (int)(i*(panel.height*verticalScale + indent) + 5);
				if(a-scrollPosition.y >0 && a-scrollPosition.y < dlgHeight-155)
				{
					Graphics.DrawTexture(new Rect(8,a, dlgWidth-190-23, 1), Dialog.backWnd, new Rect(10, 0, 90, 1), 0, 0, 0, 0);
				}
			}	
			
			// Convert.ToInt32 returns 0 for null, so a row without an "avatar" entry shows the
			// nobody picture. Values other than 0, 1 and 2 show no avatar.
			if(System.Convert.ToInt32(userInfo["avatar"]) == 0) {
				GUI.DrawTexture(new Rect(83 - panel.width*0.79f/2, i*(panel.height*verticalScale + indent) + 10, avatar_nobody.width, avatar_nobody.height), avatar_nobody);
			}
			
			else{
				if(System.Convert.ToInt32(userInfo["avatar"]) == 1) {
					GUI.DrawTexture(new Rect(83 - panel.width*0.79f/2, i*(panel.height*verticalScale + indent) + 10, boyAva.width, boyAva.height), boyAva);
				}
				
				if(System.Convert.ToInt32(userInfo["avatar"]) == 2) {
					GUI.DrawTexture(new Rect(83 - panel.width*0.79f/2, i*(panel.height*verticalScale + indent) + 10, girlAva.width, girlAva.height), girlAva);
				}
			}
			
			// The frame is drawn after the avatar so it overlays it, scaled to 79% of the panel.
			// The avatar itself is offset 3 px right and down.
			GUI.DrawTexture(new Rect(80 - panel.width*0.79f/2, i*(panel.height*verticalScale + indent) + 7, panel.width*0.79f, panel.height*0.79f), panel);
			
			// Invites rows show the name above a Cancel button. On Community rows the button
			// itself carries the name and sends an invite. Requests rows have two half-height
			// buttons: accept calls inPeopleBtnClicked(i) and reject calls it with false.
			switch(state) {
				case(TabState.Invites):
					textStyle.normal.textColor = DialogBase.highlightColor;
					GUI.Label(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 8, 250, 20), (string)userInfo["name"], textStyle);
					textStyle.normal.textColor = DialogBase.shadowColor;
					GUI.DrawTexture(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 32, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.7f), Dialog.btnGold1);
					if(GUI.Button(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 32, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.7f), "")) {
						inPeopleBtnClicked(i);
					}
					GUI.Label(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 41, 250, 20), DialogBase._("Cancel"), textStyle);
					break;
			
				case(TabState.Community):
					GUI.DrawTexture(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 22, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.7f), Dialog.btnGold1);
					if(GUI.Button(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 22, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.7f), "")) {
						inPeopleBtnClicked(i);
					}
					GUI.Label(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 31, 250, 20), (string)userInfo["name"], textStyle);
					break;
			
				case(TabState.Requests):
					GUI.DrawTexture(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 12, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.5f), Dialog.btnGold1);
					if(GUI.Button(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 12, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.5f), "")) {
						inPeopleBtnClicked(i);
					}
					GUI.Label(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 17, Dialog.btnGold1.width*1.5f, 20), DialogBase._("accept"), textStyle);
				
					GUI.DrawTexture(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 47, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.5f), Dialog.btnGold1);
					if(GUI.Button(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 47, Dialog.btnGold1.width*1.5f, Dialog.btnGold1.height*0.5f), "")) {
						inPeopleBtnClicked(i, false);
					}
					GUI.Label(new Rect(220 - Dialog.btnGold1.width/2, i*(panel.height*verticalScale + indent) + 52, Dialog.btnGold1.width*1.5f, 20), DialogBase._("reject"), textStyle);
					break;
			}
		
			
		
		}
	
		GUI.EndScrollView();
		
		// The custom thumb appears only when the controller position is non-zero and the mouse is
		// over the viewport. Its y is relative*(315 - 0.7*thumbHeight) + 70, so a 40-pixel thumb
		// at relative 0.5 lands at 0.5*287 + 70 = 213.5.
		if(GUIMouseHandler.GetControllerPosition() != Vector2.zero && from.Contains(GetLocalMousePosition())) {
			GUI.DrawTexture(new Rect(dlgWidth-33, scroller.GetRelativePosition().y * (from.height - scrollButton.height*0.7f) + from.top, scrollButton.width*0.7f, scrollButton.height*0.7f), scrollButton);
			
			GUI.skin.verticalScrollbar.normal.background = (Texture2D)scrollBackground;
		} else {
			GUI.skin.verticalScrollbar.normal.background = null;
		}
		
		// The arrows step the scroller by one panel height, and each is hidden once the scroller
		// reaches its end.
		if(this.scrollRectSizeY > dlgHeight - 180) {
			if(!scroller.itsTopPos()) {
				GUI.DrawTexture(new Rect(dlgWidth/3 - arrowTop.width/2 + 37, 42, arrowTop.width*2, arrowTop.height), arrowTop);
				if(GUI.Button(new Rect(dlgWidth/3 - arrowTop.width/2 + 37, 42, arrowTop.width*2, arrowTop.height), "")) {
					 scroller.OffsetBy(new Vector2(0, -panel.height));
				}
			}
			
			if(!scroller.itsBottomPos()) {
				GUI.DrawTexture(new Rect(dlgWidth/3 - arrowBottom.width/2 + 37, dlgHeight-85, arrowBottom.width*2, arrowBottom.height), arrowBottom);
				if(GUI.Button(new Rect(dlgWidth/3 - arrowBottom.width/2 + 37, dlgHeight-85, arrowBottom.width*2, arrowBottom.height), "")) {
					scroller.OffsetBy(new Vector2(0, panel.height));
				}				
			}
		}

		
	}
	
	/// <summary>
	/// Builds args as [id, action] and indexes the same Core list the row loop drew from. Invites
	/// and Requests read the "id" key, while Community reads "userid". The (string) casts throw if
	/// those values are not strings. The f flag matters only for Requests.
	/// </summary>
	void inPeopleBtnClicked(int i, bool f = true) {
		SoundManagerController.PlaySound(SoundType.onClick);
		ArrayList args = new ArrayList();
		
		switch(state) {
			case(TabState.Invites):
				args.Add((string)((Hashtable)Core.invitedFriends[i])["id"]);
				args.Add("cancel");
		
				MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(args));
				
				// Invites are removed locally right away. The row loop re-reads Count on each
				// pass, so a removal during drawing shortens that loop instead of running past the
				// end.
				Core.invitedFriends.RemoveAt(i);
				
				break;
			
			case(TabState.Community):
args.Add((string)((Hashtable)Core.posibleInvitedFriends[i])["userid"]);
				args.Add("invite");

				MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(args));
				// A community invite leaves the entry in the list.
				break;
			
			case(TabState.Requests):
				args.Add((string)((Hashtable)Core.invitesFriends[i])["id"]);
				if (f) {
					args.Add("accept");
					MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(args));
				}
				else {
					args.Add("reject");
					MenuPanel.Instance.StartCoroutine(DataServerCS.setFriendStatus(args));
				}
				// GameObject.Find returns null when no object named "Fog" exists, and SendMessage
				// would then throw.
				MenuPanel.Instance.ResetMessages();
				GameObject.Find("Fog").SendMessage("extClouds");
				
				break;
		}
	}
	
	/// <summary>
	/// This refresh only plays the click sound.
	/// </summary>
	void OnInviteRefreshClicked() {
		SoundManagerController.PlaySound(SoundType.onClick);
	}
	
	void OnInviteAddClicked() {
		SoundManagerController.PlaySound(SoundType.onClick);
		DialogController.ShowBonusCodeDialog();
		
	}
	
	void OnCommunityRefreshClicked() {
		SoundManagerController.PlaySound(SoundType.onClick);
		// The cost is taken before the request, and the request starts only if addGold reports
		// success. setUsrInfo refunds the same constant when there is no connection.
		if(Core.addGold(-(int)Core.getConstant("GET_RANDOM_USER_COST"), true)) {
			isRequst = true;
			MenuPanel.Instance.StartCoroutine(setUsrInfo());
		}
	}

	/// <summary>
	/// Waits for getRandomUsers to finish before checking the connection flag. isRequst is cleared
	/// on both paths, so the loader stops whether or not the cost is refunded.
	/// </summary>
	IEnumerator setUsrInfo() {
			yield return MenuPanel.Instance.StartCoroutine(DataServerCS.getRandomUsers());
		if (!Core.isInternetConnection) {
			Core.addGold((int)Core.getConstant("GET_RANDOM_USER_COST"), true);
		DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
		}
		isRequst = false;
	}
	
	/// <summary>
	/// Both closing paths reset the menu messages before handing over to the base class.
	/// </summary>
	public override void OnOkBtnClicked()
	{
		MenuPanel.Instance.ResetMessages();
		base.OnOkBtnClicked();
	}
	
	public override void OnNoBtnClicked()
	{
		MenuPanel.Instance.ResetMessages();
		base.OnNoBtnClicked();
	}
	
	/// <summary>
	/// The explicit values fix each tab's number, starting from 0 for Invites.
	/// </summary>
	public enum TabState
	{
		Invites = 0,
		Community = 1,
		Requests = 2
	}
}
