
/*
 * Shows a leaderboard dialog with four tabs (overall, friends, weekly and richest), whose rows are
 * Hashtables taken from lists on Core. Start loads textures, sets up the scrolling list and starts
 * a coroutine that waits on DataServerCS.getAllTop. DialogInit draws the frame, the scroll track,
 * the tab buttons with their paired labels and the fallback messages. Update spins a loader until
 * that request ends, then takes the list for the current tab and either fills the scroller or
 * shows a no-internet or no-profile message. Tab clicks change state and rebuild the rows through
 * UpdatePeople and UpdateScrollerData, while scroll events move the thumb and toggle the arrow
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;


using UnityEngine;


public class UIHighscoreDialog : UIDialog
{
	/// <summary>
	/// Selects which Core list UpdatePeople loads and which title it sets; TopRich also switches
	/// the score column from experience to wealth.
	/// </summary>
	enum TabState
	{
		TopOverall = 0,
		TopFriends,
		TopWeekly,
		TopRich
	}
	
	
	#region ui elements
	
	/// <summary>
	/// Set only by UpdatePeople (true just for the TopRich tab); UpdateScrollerData reads it to
	/// pick the "wealth" key and prefix instead of "exp".
	/// </summary>
	public bool TopRichActive = false;
	
	/// <summary>
	/// Each tab has a plain button and an "On" twin; the tab handlers keep exactly one "On" image
	/// visible and hide that tab's plain button, so the selected tab cannot be clicked again.
	/// </summary>
	private UIButton TopWeeklyButton;
	private UIButton TopWeeklyButtonOn;
	
	private UIButton TopButton;
	private UIButton TopButtonOn;
	
	private UIButton TopFriendsButton;
	private UIButton TopFriendsButtonOn;
	
	private UIButton TopRichButton;
	private UIButton TopRichButtonOn;

	/// <summary>
	/// Each tab label comes as an SS/TS pair drawn at the same spot, the SS one 3 pixels lower in
	/// black, under the TS text. There are separate active and inactive pairs, and LabelsInactive
	/// plus the tab handlers show one pair per tab.
	/// </summary>
	private UITextInstance TopButtonLabel_activeSS;
	private UITextInstance TopButtonLabel_activeTS;
	private UITextInstance TopButtonLabel_inactiveSS;
	private UITextInstance TopButtonLabel_inactiveTS;

	private UITextInstance TopFriendsButtonLabel_activeSS;
	private UITextInstance TopFriendsButtonLabel_activeTS;
	private UITextInstance TopFriendsButtonLabel_inactiveSS;
	private UITextInstance TopFriendsButtonLabel_inactiveTS;
	
	private UITextInstance TopWeeklyButtonLabel_activeSS;
	private UITextInstance TopWeeklyButtonLabel_activeTS;
	private UITextInstance TopWeeklyButtonLabel_inactiveSS;
	private UITextInstance TopWeeklyButtonLabel_inactiveTS;

	private UITextInstance TopRichButtonLabel_activeSS;
	private UITextInstance TopRichButtonLabel_activeTS;
	private UITextInstance TopRichButtonLabel_inactiveSS;
	private UITextInstance TopRichButtonLabel_inactiveTS;
	
	/// <summary>
	/// Shown by Update when the request has finished with no rows and Core.isValidBonusCode accepts
	/// the current user's id.
	/// </summary>
	private UITextInstance noInternetMsgLabel;
	
	/// <summary>
	/// Shown, with goToProfileButton and its label, when no rows arrived and the user's id fails
	/// Core.isValidBonusCode.
	/// </summary>
	private UITextInstance noProfileLabel;
	private UIButton goToProfileButton;
	private UITextInstance goToProfileButtonLabel;
	
	/// <summary>
	/// Spun by Update while isRequst is true and the list is still empty.
	/// </summary>
	private UISprite loaderSprite;
	
	// textures
	
	UITexture panel;
	UITexture TopWeekly;
	UITexture Top;
	UITexture TopFriends;
	UITexture TopRich;
	UITexture TopRichOn;
	
	UITexture TopWeeklyOn;
	UITexture TopOn;
	UITexture TopFriendsOn;
	
	UITexture girlAva;
	UITexture boyAva;
	UITexture avatar_nobody;
	
	// dialgo
	
	private int dlgWidth = 630;
	private int dlgHeight = 480;
	
	/// <summary>
	/// Height taken off dlgHeight to get the list area: 480 - 90 = 390, which is the scroller
	/// height and, plus 6, the height of the panel behind it.
	/// </summary>
	private int scrollOffset = 90;
	
	private UIScrollableVerticalLayout scroller;
	
	/// <summary>
	/// Starts on TopOverall, which matches the default button visibility set at the end of
	/// DrawButtons.
	/// </summary>
	private TabState state = TabState.TopOverall;
	
	/// <summary>
	/// Rows for the current tab; UpdatePeople reassigns it to one of the Core lists, and Update
	/// treats Count 0 as "nothing to show yet".
	/// </summary>
	private ArrayList people = new ArrayList();
	public Vector2 scrollPosition = Vector2.zero;
	
	/// <summary>
	/// verticalScale and indent set the row pitch: 91 * 0.8 + 10 = 82.8 pixels per row in
	/// UpdateScrollerData.
	/// </summary>
	private float verticalScale = 0.8f;
	private int indent = 10;
	
	/// <summary>
	/// Shared by goToProfileButton and its label so the text sits on the button; it is built in
	/// Start from UIDialog.btnGold1's size, before DialogInit reads it.
	/// </summary>
	Rect btnNoProfileRect;
	
	// скроллинг вертикаль
	
	public UITexture arrowTop;
	public UITexture arrowBottom;
	public UITexture scrollButton;
	public UITexture scrollBackground;

	private UIButton arrowTopButton;
	private UIButton arrowBottomButton;
	private UISprite scrollButtonSprite;
	private UISprite scrollBackgroundTopSprite;
	private UISprite scrollBackgroundCenterSprite;
	private UISprite scrollBackgroundBottomSprite;
	
	/// <summary>
	/// Thumb track ends set in DialogInit: the minimum is the thumb's starting y and the maximum is
	/// 380 further (480 - 90 + 6 - 16), the track length minus the 16-pixel thumb.
	/// </summary>
	private float scroollMinYPos;
	private float scroollMaxYPos;
	
	/// <summary>
	/// True until the setUsrInfo coroutine finishes; while it is true and people is empty, Update
	/// shows the loader instead of any message.
	/// </summary>
	private bool isRequst = true;
	
	#endregion
	
	#region methods
	
	/// <summary>
	/// Called on every scroll event and after each rebuild, so the thumb and arrows follow the
	/// scroller offset.
	/// </summary>
	void RecalcPosForScroll()
	{
		Vector3 newPos = new Vector3(scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
		
		// Maps the scroller offset onto the thumb track. At offset 0 the thumb sits at
		// scroollMinYPos, and at -(contentSize.y - touchFrame.height) it sits at scroollMaxYPos.
		// Scroll offsets grow more negative going down the list. If the content is no taller than
		// the frame, the thumb stays at scroollMinYPos.
		float scrollSpan = scroller.contentSize.y-scroller.touchFrame.height;
		newPos.y = scrollSpan > 0 ? scroollMinYPos - (scroollMinYPos-scroollMaxYPos)*scroller.scrollPosition.y/scrollSpan : scroollMinYPos;
		
		scrollButtonSprite.position = newPos;

		// The top arrow is hidden once the offset is 5 or fewer units from the top (y >= -5); it
		// is toggled only when its state differs.
		if (arrowTopButton != null)
		{
			if (arrowTopButton.hidden != (scroller.scrollPosition.y >= -5))
			{
				arrowTopButton.hidden = !arrowTopButton.hidden;
			}
		}
		
		// The bottom arrow is hidden within 10 units of the end. Example: content 1000 tall in a
		// 390 frame hides it when y < -1000 + 390 + 10 = -600.
		if (arrowBottomButton != null)
		{
			if (arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height + 10))
			{
				arrowBottomButton.hidden = !arrowBottomButton.hidden;
			}
		}
	}

	private bool _neadShow_ScrollBar = true;
	/// <summary>
	/// The setter returns early when the value is unchanged. Otherwise it shows or hides all four
	/// scrollbar sprites together, so it needs DialogInit to have created them before the value
	/// first changes.
	/// </summary>
	public bool neadShow_ScrollBar
	{
		get
		{
			return _neadShow_ScrollBar;
		}
		set
		{
			if (_neadShow_ScrollBar == value) return;
			
			_neadShow_ScrollBar = value;

			scrollBackgroundTopSprite.hidden = !value;
			scrollBackgroundCenterSprite.hidden = !value;
			scrollBackgroundBottomSprite.hidden = !value;
			scrollButtonSprite.hidden = !value;
		}
	}
	
	/// <summary>
	/// Moves up 355 units; offsets are negative below the top, so adding moves toward 0.
	/// </summary>
	public void onArrowTop()
	{
		scroller.scrollTo((int)(scroller.scrollPosition.y+355), true);
	}

	public void onArrowBottom()
	{
		scroller.scrollTo((int)(scroller.scrollPosition.y-355), true);
	}
	
	public void setFirstTimeUse(bool _itsFirstTimeUse)
	{
	}
	
	/// <summary>
	/// The textures loaded here, plus btnNoProfileRect, are read later by DialogInit, so they must
	/// be set before Construct runs at the end.
	/// </summary>
	void Start()
	{
		LoadTextures();
		
		title = _("topWeekly");
		
		Top = UILoadTexture("GUI/buttons/friends/top_all");
		TopFriends = UILoadTexture("GUI/buttons/friends/top_friends");
		TopWeekly = UILoadTexture("GUI/buttons/friends/top_week");

		TopOn = UILoadTexture("GUI/buttons/friends/top_all_on");
		TopFriendsOn = UILoadTexture("GUI/buttons/friends/top_friends_on");
		TopWeeklyOn = UILoadTexture("GUI/buttons/friends/top_week_on");
		
		
		TopRich = UILoadTexture("GUI/buttons/friends/top_gold");
		TopRichOn = UILoadTexture("GUI/buttons/friends/top_gold_on");
		
		
		panel = UILoadTexture("GUI/panels/oo01o");
		girlAva = UILoadTexture("GUI/panels/avatar_girl");
		boyAva = UILoadTexture("GUI/panels/avatar_boy");
		avatar_nobody = UILoadTexture("GUI/panels/avatar_nobody");
		
		
		typeDialog = 65;
		height = dlgHeight;
		width = dlgWidth;
		isNO = false;
		
		// внешний вид для приложения
		
		BasicStart();
		
		arrowTop = UILoadTexture("GUI/buttons/arrowTop");
		arrowBottom = UILoadTexture("GUI/buttons/arrowDown");
		
		scrollButton = UILoadTexture("GUI/buttons/00");
		scrollBackground = UILoadTexture("GUI/buttons/01");
		
		// The scroller frame is 440 x 390 (630 - 190 by 480 - 90), placed at x 175 to sit over the
		// panel that DialogInit draws at the same x.
		scroller = new UIScrollableVerticalLayout(FirstToolkit(), 10);
		scroller.position = new Vector3(175+left, -(70+top), -50);
		scroller.baseOffsetChild = new Vector2(left, top);
		scroller.baseMargin = new Vector4(10, 0, 10, 0);
		scroller.setSize(dlgWidth-190, dlgHeight-scrollOffset);
		
		// While touching or scrolling, the bar follows scroller.needScrollbar; when scrolling ends
		// it is hidden, so the bar appears only during movement.
		UIScrollableVerticalLayout.onSomeHandler onScroll = delegate()
		{
			RecalcPosForScroll();
			neadShow_ScrollBar = scroller.needScrollbar;
		};
		
		UIScrollableVerticalLayout.onSomeHandler onEndedScroll = delegate()
		{
			RecalcPosForScroll();
			neadShow_ScrollBar = false; 
		};
		
		scroller.onTouchBeganHandler = onScroll;
		scroller.onTouchMovedHandler = onScroll;
		scroller.onTouchEndedHandler = onScroll;
		scroller.onEndedScrollingHandler = onEndedScroll;
		scroller.onScrollingHandler = onScroll;
		
		// Centered-ish below the middle of the dialog: x = 630/2 - 10 = 305, y = 480/2 + 40 = 280.
		btnNoProfileRect = new Rect( dlgWidth / 2 - 10, dlgHeight / 2 + 40, UIDialog.btnGold1.width + 20, UIDialog.btnGold1.height );
		
		StartCoroutine( this.setUsrInfo() );
		
		Construct();
	}
	
	#region Load/Save Data Methods
	
	/// <summary>
	/// Runs the shared top-list request to completion, then clears isRequst; Update then stops the
	/// loader and reads the Core lists.
	/// </summary>
	IEnumerator setUsrInfo()
	{
		yield return StartCoroutine( DataServerCS.getAllTop() );
		
		isRequst = false;
	}
	
	public override void DialogPreInit (int wnd)
	{
		// Centers the outer window in a 1024-wide area: (1024 - 630) / 2 = 197, shifted by left.
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth-2, dlgHeight + 8);
		
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	#endregion
	
	bool internalUpdate = false;
	/// <summary>
	/// internalUpdate is true for the whole body, so any tab handler triggered from here plays no
	/// click sound.
	/// </summary>
	public override void Update ()
	{
		base.Update();
		
		internalUpdate = true;
		
 		// Only the empty-list case does any work. Once rows exist, UpdateScrollerData has already
 		// built them, and later changes come from the tab handlers.
 		if (people.Count == 0)
		{
			if (isRequst) 
			{
				loaderSprite.hidden = false;
				// Turns the loader by 540 degrees a second, based on frame time.
				Vector3 vv = new Vector3(loaderSprite.eulerAngles.x, loaderSprite.eulerAngles.y, loaderSprite.eulerAngles.z - 540 * Time.deltaTime);
				loaderSprite.eulerAngles = vv;

				
				noProfileLabel.hidden = true;
				noInternetMsgLabel.hidden = true;
				goToProfileButton.hidden = true;
				goToProfileButtonLabel.hidden = true;
			}
			else
			{
				loaderSprite.hidden = true;
				
				// Repeats every frame while the list stays empty, so rows that arrive later in the
				// Core lists are still picked up.
				UpdatePeople();
				
				if (people.Count == 0)
				{
					// Decides which empty-state message to show based on whether the stored user
					// id passes Core.isValidBonusCode.
					if (Core.isValidBonusCode(((Hashtable)(Core.getUserInfo()["user"]))["userid"] as string))
					{
						noInternetMsgLabel.hidden = false;
					}
					else
					{
						noProfileLabel.hidden = false;
						goToProfileButton.hidden = false;
						goToProfileButtonLabel.hidden = false;
					}
				}
				else
				{
					UpdateScrollerData();
				}
			}
		}
		else
		{
			noProfileLabel.hidden = true;
			noInternetMsgLabel.hidden = true;
			goToProfileButton.hidden = true;
			goToProfileButtonLabel.hidden = true;

			loaderSprite.hidden = true;
		}
		
		internalUpdate = false;
	}
	
	/// <summary>
	/// Sets the dialog title, TopRichActive and people from state; it draws nothing, so
	/// UpdateScrollerData must follow to change the rows.
	/// </summary>
	void UpdatePeople()
	{
		switch (state)
		{
			case TabState.TopOverall:
				setTitleText_Base(_("topOverall"));
				TopRichActive = false;
				people = Core.topPlayers;
				break;
			case TabState.TopFriends:
				setTitleText_Base(_("topFriends"));
				TopRichActive = false;
				people = Core.topFriendPlayers;
				break;
			case TabState.TopWeekly:
				setTitleText_Base(_("topWeekly"));
				TopRichActive = false;
				people = Core.topWeeklyPlayers;
				break;
			case TabState.TopRich:
				setTitleText_Base(_("topRich"));
				TopRichActive = true;
				people = Core.topRichPlayers;
				break;
		}		
	}
	
	/// <summary>
	/// Clears the scroller and rebuilds one row per entry, at most 30. Each row gets a separator
	/// line, an avatar, a score panel, a rank label, a name and a score, and the current user's row
	/// is highlighted. With no rows it hides the scroller, the arrows and the bar instead.
	/// </summary>
	public void UpdateScrollerData()
	{
		scroller.clear (false, true);
		
		if ( people.Count > 0 )
		{
			UITextStyle style0 = new UITextStyle( labelStyle );
			style0.alignment = TextAnchor.MiddleCenter;
			
			UITextStyle style1 = new UITextStyle( smallStyle );
			style1.alignment = TextAnchor.MiddleCenter;
			
			UITextStyle style2 = new UITextStyle( labelStyle );
			style2.alignment = TextAnchor.MiddleCenter;
			style2.color = Color.white;
			
			UITextStyle style3 = new UITextStyle( smallStyle );
			style3.alignment = TextAnchor.MiddleCenter;
			style3.color = Color.white;
			
			scroller.hidden = false;
			
			scroller.beginUpdates();
			
			// The i < 30 bound caps the rows drawn, whatever the list length.
			for( int i = 0; i < people.Count && i < 30; ++i )
			{
				float scaleGreenBlock = 91;
				float heightString = 91;
				
				Hashtable dict = ( Hashtable )people[ i ];
				
				// Separator below row i. For i = 0 this gives (int)(82.8 + 1) = 83, and for i = 1
				// (int)(165.6 + 1) = 166.
				int yLine = (int) ((i+1) * (heightString * 0.8f + indent) + 5 - 4);
				
				UISprite black_line = GraphicsDrawTexture(new Rect(185, yLine, dlgWidth - 220, 1), backWnd, new Rect(10, 0, 10, 1), 0, 0, 0, 0);
				scroller.addChild(black_line);
				
				// A null entry still gets its separator, but the rest of that row is skipped,
				// leaving a gap.
				if (dict == null)
				{
					continue;
				}

				UISprite av = null;
				
				// Avatar code 0 draws the nobody image, 1 the boy and 2 the girl; any other value
				// draws no avatar. A missing key also draws the nobody image, 1 pixel higher. Row
				// i's avatar top is i * 82.8 + 11, e.g. 176.6 for i = 2.
				if (dict["avatar"] != null)
				{
					if (Convert.ToInt32(dict["avatar"]) == 0)
					{
						av = GUIDrawTexture( new Rect(301 - scaleGreenBlock*verticalScale/2, i*(heightString*verticalScale+indent) + 11,avatar_nobody.width, avatar_nobody.height), avatar_nobody );
					}
					else if (Convert.ToInt32(dict["avatar"]) == 1)
					{
						av = GUIDrawTexture( new Rect(301 - scaleGreenBlock*verticalScale/2, i*(heightString*verticalScale+indent) + 11,boyAva.width, boyAva.height), boyAva );
					}
					else if (Convert.ToInt32(dict["avatar"]) == 2)
					{
						av = GUIDrawTexture( new Rect(301 - scaleGreenBlock*verticalScale/2, i*(heightString*verticalScale+indent) + 11,girlAva.width, girlAva.height), girlAva );
					}
				}
				else
				{
					av = GUIDrawTexture( new Rect(301 - scaleGreenBlock*verticalScale/2, i*(heightString*verticalScale+indent) + 10,avatar_nobody.width, avatar_nobody.height), avatar_nobody );
				}

				if (av != null)
				{
					scroller.addChild(av);
				}
				
				bool imMe = false;
				
				// Both sides are typed string, so == compares text; a match marks the current
				// player's row.
				if ( dict[ "userid" ] as string == ( ( Hashtable )( Core.getUserInfo()[ "user" ] ) )[ "userid" ] as string )
				{
					
					imMe = true;
					
					// Draws a bordered backing window behind the player's row, wider than the
					// score panel, before the panel itself is added so it sits underneath.
					Rect rBackWnd = new Rect  (263 - scaleGreenBlock*verticalScale/2 - 42, i*(heightString*verticalScale+indent) + 7 - 2, 393, (scaleGreenBlock*0.79f)+4);
					
					UISprite[] backWndMeList = DrawWindowCenter( backWnd, rBackWnd, 8, 8, 8, 8, new Rect(8, 8, 16, 16), false );
					
					UISprite[] upWndMeList = DrawWindowBorder( backWnd, rBackWnd, 8, 8, 8, 8 );
					
					scroller.addChild( backWndMeList );
					scroller.addChild( upWndMeList );
					
					
				}
				
				UISprite greenscore = GUIDrawTexture( new Rect (298 - scaleGreenBlock*verticalScale/2,i*(heightString*verticalScale+indent) + 7,scaleGreenBlock*0.79f,heightString*0.8f), panel );
				
				if (imMe)
				{
					// Tints the current player's score panel yellow to stand out.
					greenscore.color = new Color(1f, 1f, 0.3f);
				}
				
				scroller.addChild( greenscore );
									
				// On the overall tab, the player's own row shows their "rank" value shortened by
				// Functions.numberToShortStr; every other row, and every row on the other tabs,
				// shows its list position i + 1.
				UITextInstance t = GUILabel( 
				                            		new Rect(197, i * ( heightString * verticalScale + indent ) + 27, 50, 30), 
				                            		 state == TabState.TopOverall ? (dict["userid"].ToString() == ( ( Hashtable )( Core.getUserInfo()[ "user" ] ) )[ "userid" ] as string ? Functions.numberToShortStr(Convert.ToDouble(dict[ "rank" ].ToString())):(i + 1).ToString()) : (i + 1).ToString(), 
													!imMe ? style0 : style2 
				                );
				
				scroller.addChild( t );
										
				string name = dict[ "name" ] as string;

				// The player's own name comes from Core.getUserName when Core.isValidUserName
				// accepts it, otherwise the localized "noPlayerName".
				if ( dict[ "userid" ] as string == ( ( Hashtable )( Core.getUserInfo()[ "user" ] ) )[ "userid" ] as string )
				{
					name = Core.isValidUserName( Core.getUserName() ) ? Core.getUserName() : _( "noPlayerName" );
				}
				
				// Rows with no name fall back to the user id minus its first character, passed
				// through Functions.ToReadableBonusCode.
				if (String.IsNullOrEmpty(name))
				{
					name = Functions.ToReadableBonusCode( dict[ "userid" ].ToString().Substring( 1 ) );
				}
				
				UITextInstance userNameLabel = GUILabel(
				                                  		new Rect( ( 205 + (scaleGreenBlock) + 40 ) , i * ( heightString * verticalScale + indent ) + 17, 250,30), 
				                                  		name, 
														!imMe ? style0 : style2
				                            );
				
				scroller.addChild( userNameLabel );
				
				// Score shows experience by default, or wealth on the rich tab. A missing value
				// prints a plain "0" in the larger style instead of "prefix: value".
				string key = "exp";
				string prefix = _("experienceFull");
				
				if ( TopRichActive )
				{
					key = "wealth";
					prefix = _( "wealth" );
				}
				
				UITextInstance scoreLabel = null;
				
				if ( dict[ key ] != null )
				{
					
					scoreLabel = GUILabel(
								 		new Rect(  ( 205 + (scaleGreenBlock) + 40 ) , i * ( heightString * verticalScale + indent) + 37, 250,30), 
										prefix + ": " +  dict[ key ].ToString(), 
										 !imMe ? style1 : style3 
								);
				}
				else
				{
					scoreLabel = GUILabel(
								 		new Rect(  ( 205 + (scaleGreenBlock) + 40 ) , i * ( heightString * verticalScale + indent ) + 37, 250,30), 
										"0", 
										 !imMe ? style0 : style2 
								);
				}
				
				if ( scoreLabel != null )
				{
					scroller.addChild( scoreLabel );	
				}
			
			}
			
			// Once the batch ends, the insets are recomputed for the new content height; then the
			// thumb and arrows are repositioned and the bar hidden until the next scroll.
			scroller.endUpdates();
			
			scroller.calculateMinMaxInsets();
			
			RecalcPosForScroll();
			neadShow_ScrollBar = false;
		
		}
		else
		{
			scroller.hidden = true;
			
			// These need arrowTopButton and arrowBottomButton from DialogInit; they are not
			// null-checked here.
			arrowTopButton.hidden = true;
			arrowBottomButton.hidden = true;
			
			neadShow_ScrollBar = false;
		}
		
	}

	/// <summary>
	/// Builds the static parts in order: the list panel, the three-part scroll track and thumb, the
	/// arrows, the tab buttons, the 16 tab labels, the empty-state messages and the loader. Then it
	/// loads the current tab's rows. DrawButtons runs before the labels exist, so its handlers work
	/// only once this method has finished.
	/// </summary>
	public override void DialogInit (int wnd)
	{
		DrawWindowCenter(backWnd, new Rect(175, 67,dlgWidth-190, dlgHeight - scrollOffset + 6), 8, 8, 8, 8, new Rect(8, 8, 16, 16), false);
        DrawWindowBorder(backWnd, new Rect(175, 67,dlgWidth-190, dlgHeight - scrollOffset + 6), 8, 8, 8, 8);

		// The track is cut into a top cap of 8, a stretched middle and a bottom cap of 8. The
		// middle spans 390 + 6 - 16 = 380 from y 75, so the bottom cap starts at 455.
		Rect r1 = new Rect(175 + dlgWidth - 190 - 16, 67, 16, 8);
		Rect r2 = new Rect(175 + dlgWidth -190 - 16, 75, 16, dlgHeight - scrollOffset + 6 - 8 - 8);
		Rect r3 = new Rect(175 + dlgWidth -190 - 16, 75 + dlgHeight - scrollOffset + 6 - 8 - 8, 16, 8);
		
		// Slices the track texture by rows: 0-12 for the top cap, 12-16 stretched for the middle,
		// 16-28 for the bottom cap.
		scrollBackgroundTopSprite = GraphicsDrawTexture(r1, scrollBackground, new Rect(0,  0, 29, 12), 0, 0, 0, 0);
		scrollBackgroundCenterSprite = GraphicsDrawTexture(r2, scrollBackground, new Rect(0, 12, 29,  4), 0, 0, 0, 0);
		scrollBackgroundBottomSprite = GraphicsDrawTexture(r3, scrollBackground, new Rect(0, 16, 29, 12), 0, 0, 0, 0);

		Rect r4 = new Rect(175 + dlgWidth -190 - 16, 67, 16, 16);
		
		scrollButtonSprite = GUIDrawTexture(r4, scrollButton);
		
		// The thumb's initial y becomes the top of its travel; the bottom is 380 lower in value,
		// matching the middle track length.
		scroollMinYPos = scrollButtonSprite.position.y;
		scroollMaxYPos = scroollMinYPos + dlgHeight - scrollOffset + 6 - 16;
		
		scrollPosition.x = 50;
		
		arrowTopButton = GUIButton(new Rect(dlgWidth/3 - arrowTop.width/2 + 45,42, 
		                                    arrowTop.width * 2,arrowTop.height), 
		                           arrowTop, onArrowTop);
		arrowBottomButton = GUIButton(new Rect(dlgWidth/3 - arrowBottom.width/2 + 45,dlgHeight - 20 + 3, 
		                                       arrowBottom.width * 2,arrowBottom.height), 
		                              arrowBottom, onArrowBottom);
		
		UpdatePeople();

		UITextStyle bb = new UITextStyle( labelStyle );
		bb.alignment = TextAnchor.MiddleCenter;
		bb.color = highlightColor;
		
		UITextStyle cc = new UITextStyle( textStyle );
		cc.alignment = TextAnchor.MiddleCenter;
		cc.color = highlightColor;
		
		UITextStyle a = new UITextStyle( labelStyle );
		a.alignment = TextAnchor.MiddleCenter;
		a.color = new Color( 0f, 0f, 0f );
		
		UITextStyle b = new UITextStyle( textStyle );
		b.alignment = TextAnchor.MiddleCenter;
		b.color = new Color( 0f, 0f, 0f );
		
		DrawButtons();
		
		// Top tab starts active: its active pair is visible and its inactive pair hidden, while
		// the other three tabs start the opposite way.
		TopButtonLabel_activeSS = GUILabel(new Rect(100 - Top.width, 120 - Top.height / 2 + 3, Top.width * 2, Top.height), _( "top" ), a, -1);
		TopButtonLabel_activeTS = GUILabel(new Rect(100 - Top.width, 120 - Top.height / 2, Top.width * 2, Top.height), _( "top" ), bb, -1);
		
		TopButtonLabel_inactiveSS = GUILabel(new Rect(100 - Top.width, 120 - Top.height / 2 + 3, Top.width * 2, Top.height), _( "top" ), b, -1);
		TopButtonLabel_inactiveTS = GUILabel(new Rect(100 - Top.width, 120 - Top.height / 2, Top.width * 2, Top.height), _( "top" ), cc, -1);
		
		TopButtonLabel_inactiveSS.hidden = true;
		TopButtonLabel_inactiveTS.hidden = true;
		
		TopFriendsButtonLabel_activeSS = GUILabel(new Rect(100 - TopFriends.width, 220 - TopFriends.height / 2 + 3, TopFriends.width * 2, TopFriends.height), _( "topFriends" ), a, -1);
		TopFriendsButtonLabel_activeTS = GUILabel(new Rect(100 - TopFriends.width, 220 - TopFriends.height / 2, TopFriends.width * 2, TopFriends.height), _( "topFriends" ), bb, -1);
		
		TopFriendsButtonLabel_activeSS.hidden = true;
		TopFriendsButtonLabel_activeTS.hidden = true;
		
		TopFriendsButtonLabel_inactiveSS = GUILabel(new Rect(100 - TopFriends.width, 220 - TopFriends.height / 2 + 3, TopFriends.width * 2, TopFriends.height), _( "topFriends" ), b, -1);
		TopFriendsButtonLabel_inactiveTS = GUILabel(new Rect(100 - TopFriends.width, 220 - TopFriends.height / 2, TopFriends.width * 2, TopFriends.height), _( "topFriends" ), cc, -1);
		
		TopWeeklyButtonLabel_activeSS = GUILabel(new Rect(100 - TopWeekly.width, 320 - TopWeekly.height / 2 + 3, TopWeekly.width * 2, TopWeekly.height), _( "topWeekly" ), a, -1);
		TopWeeklyButtonLabel_activeTS = GUILabel(new Rect(100 - TopWeekly.width, 320 - TopWeekly.height / 2, TopWeekly.width * 2, TopWeekly.height), _( "topWeekly" ), bb, -1);
		
		TopWeeklyButtonLabel_activeSS.hidden = true;
		TopWeeklyButtonLabel_activeTS.hidden = true;

		TopWeeklyButtonLabel_inactiveSS = GUILabel(new Rect(100 - TopWeekly.width, 320 - TopWeekly.height / 2 + 3, TopWeekly.width * 2, TopWeekly.height), _( "topWeekly" ), b, -1);
		TopWeeklyButtonLabel_inactiveTS = GUILabel(new Rect(100 - TopWeekly.width, 320 - TopWeekly.height / 2, TopWeekly.width * 2, TopWeekly.height), _( "topWeekly" ), cc, -1);

		TopRichButtonLabel_activeSS = GUILabel(new Rect(100 - TopRich.width, 420 - TopRich.height / 2 + 3, TopRich.width * 2, TopRich.height), _( "topRich" ), a, -1);
		TopRichButtonLabel_activeTS = GUILabel(new Rect(100 - TopRich.width, 420 - TopRich.height / 2, TopRich.width * 2, TopRich.height), _( "topRich" ), bb, -1);
		
		TopRichButtonLabel_activeSS.hidden = true;
		TopRichButtonLabel_activeTS.hidden = true;
		
		TopRichButtonLabel_inactiveSS = GUILabel(new Rect(100 - TopRich.width, 420 - TopRich.height / 2 + 3, TopRich.width * 2, TopRich.height), _( "topRich" ), b, -1);
		TopRichButtonLabel_inactiveTS = GUILabel(new Rect(100 - TopRich.width, 420 - TopRich.height / 2, TopRich.width * 2, TopRich.height), _( "topRich" ), cc, -1);
		
		
		
		internalUpdate = true;
		internalUpdate = false;
		
		noInternetMsgLabel = GUILabel(new Rect( 175 , 70, dlgWidth - 190, dlgHeight - scrollOffset ), 
	   		_("noInternetMsg") );
		noInternetMsgLabel.hidden = true;
		
		
		noProfileLabel = GUILabel(new Rect( 175 , 70, dlgWidth - 190, dlgHeight - scrollOffset ), 
   		   					      _("noProfile"));
		
		noProfileLabel.hidden = true;
		
		goToProfileButton = GUIButton(btnNoProfileRect, UIDialog.btnGold1,
	  								  delegate {
	                      						SoundManagerController.PlaySound(SoundType.onClick);
		                      					DialogController.ShowProfileDialog();
		                  					});
		
		goToProfileButton.hidden = true;
		
		goToProfileButtonLabel = GUILabel(btnNoProfileRect, _("goToProfile"), buttonStyle);
		goToProfileButtonLabel.hidden = true;
		
		// The loader is centered on (410, 250); its origin is moved to its center so the rotation
		// in Update spins it in place.
		loaderSprite = GUIDrawTexture(new Rect(410 - UIDialog.loader.width/2, 250 - UIDialog.loader.height/2, UIDialog.loader.width, UIDialog.loader.height), UIDialog.loader);
				
		loaderSprite.hidden = true;
		loaderSprite.gameObjectOriginInCenter = true;
		loaderSprite.updateVertPositions();
		
		// Initial fill for the default tab; if the lists are still empty this hides the scroller
		// and arrows until Update finds rows.
		UpdatePeople();
		UpdateScrollerData();
		RecalcPosForScroll();
		neadShow_ScrollBar = false;
	}
	
	#region Navigating

	/// <summary>
	/// Creates the four tab buttons and their "On" twins. Each plain button's handler marks its
	/// labels active and shows only its own "On" image. It then hides itself, sets state and
	/// rebuilds the list. The "On" buttons have empty handlers, so they only display the selected
	/// state.
	/// </summary>
	private void DrawButtons()
	{
		TopButton = GUIButton(new Rect(108 - TopOn.width / 2 + 6, 120 - TopOn.height / 2, Top.width - 30, Top.height - 30), 
								Top,
								delegate
								{
									// Resets all four tabs to inactive labels first, so the next
									// lines only need to activate this tab's pair.
									LabelsInactive();
									
									TopButtonLabel_activeSS.hidden = false;
									TopButtonLabel_activeTS.hidden = false;
									TopButtonLabel_inactiveSS.hidden = true;
									TopButtonLabel_inactiveTS.hidden = true;
									
									TopButtonOn.hidden = false;
									TopFriendsButtonOn.hidden = true;
									TopWeeklyButtonOn.hidden = true;
									TopRichButtonOn.hidden = true;
									
									TopButton.hidden = true;
									TopFriendsButton.hidden = false;
									TopWeeklyButton.hidden = false;
									TopRichButton.hidden = false;
									
									// Skips the click sound while internalUpdate is set by Update.
									if (!internalUpdate)
									{
										SoundManagerController.PlaySound(SoundType.onClick);
									}
									state = TabState.TopOverall;
									
									UpdatePeople();
									UpdateScrollerData();
								},
								this.BtnOnMouseEnter);
		
		TopButtonOn = GUIButton ( new Rect( 108 - TopOn.width / 2, 110 - TopOn.height / 2, TopOn.width - 10, TopOn.height - 10 ), TopOn, 
								delegate ()
								{
								},
								this.BtnOnMouseEnter);
		
		// top all friends
		
		TopFriendsButton = GUIButton(new Rect(108 - TopFriendsOn.width / 2 + 6, 220 - TopFriendsOn.height / 2, TopFriends.width - 30, TopFriends.height - 30), 
                          TopFriends,
                          delegate
		                  {

										LabelsInactive();
		
      									TopFriendsButtonLabel_activeSS.hidden = false;
		                      			TopFriendsButtonLabel_activeTS.hidden = false;
		                      			TopFriendsButtonLabel_inactiveSS.hidden = true;
		                      			TopFriendsButtonLabel_inactiveTS.hidden = true;

	                      				TopButtonOn.hidden = true;
	                      				TopFriendsButtonOn.hidden = false;
		                      			TopWeeklyButtonOn.hidden = true;
	                      				TopRichButtonOn.hidden = true;

		                      			TopButton.hidden = false;
		                      			TopFriendsButton.hidden = true;
	                      				TopWeeklyButton.hidden = false;
		                      			TopRichButton.hidden = false;
		
		                      			if (!internalUpdate)
		                      			{
		                      				SoundManagerController.PlaySound(SoundType.onClick);
		                      			}
		                      			state = TabState.TopFriends;
		                      			UpdatePeople();
		                      			UpdateScrollerData();
                  					},
				   				this.BtnOnMouseEnter);

		TopFriendsButtonOn = GUIButton ( new Rect( 108 - TopFriendsOn.width / 2, 220 - TopFriendsOn.height / 2, 
									TopFriendsOn.width - 10, TopFriendsOn.height - 10 ), TopFriendsOn, 
        						delegate ()
        						{
			  					},
				   				this.BtnOnMouseEnter);
		
		// top
             
		TopWeeklyButton = GUIButton(new Rect(108 - TopWeeklyOn.width / 2 + 6, 320 - TopWeeklyOn.height / 2, TopWeekly.width - 10, TopWeekly.height - 10), 
                          TopWeekly,
                          delegate
		                  {
								LabelsInactive();
								
      							TopWeeklyButtonLabel_activeSS.hidden = false;
		                      	TopWeeklyButtonLabel_activeTS.hidden = false;
		                      	TopWeeklyButtonLabel_inactiveSS.hidden = true;
		                      	TopWeeklyButtonLabel_inactiveTS.hidden = true;
   					
      							TopButtonOn.hidden = true;
      							TopFriendsButtonOn.hidden = true;
		                      	TopWeeklyButtonOn.hidden = false;
      							TopRichButtonOn.hidden = true;

	                      		TopButton.hidden = false;
	                      		TopFriendsButton.hidden = false;
      							TopWeeklyButton.hidden = true;
	                      		TopRichButton.hidden = false;
			
	                      		if (!internalUpdate)
	                      		{
	                      			SoundManagerController.PlaySound(SoundType.onClick);
	                      		}
	                      		state = TabState.TopWeekly;
	                      		UpdatePeople();
	                      		UpdateScrollerData();
                  			},
				   			this.BtnOnMouseEnter);

		TopWeeklyButtonOn = GUIButton ( new Rect( 108 - TopWeeklyOn.width / 2, 320 - TopWeeklyOn.height / 2, 
								TopWeeklyOn.width - 5, TopWeeklyOn.height - 5 ), TopWeeklyOn, 
        						delegate ()
        						{
			  					},
				   				this.BtnOnMouseEnter);


		// top
		
		TopRichButton = GUIButton(new Rect(98 - TopRichOn.width / 2 + 6, 440 - TopRichOn.height / 2, TopRich.width - 20, TopRich.height - 35), 
                          TopRich,
                          delegate
		                  {
									LabelsInactive();
		
      								TopRichButtonLabel_activeSS.hidden = false;
		                      		TopRichButtonLabel_activeTS.hidden = false;
		                      		TopRichButtonLabel_inactiveSS.hidden = true;
		                      		TopRichButtonLabel_inactiveTS.hidden = true;
		
                      				TopButtonOn.hidden = true;
                      				TopFriendsButtonOn.hidden = true;
		                      		TopWeeklyButtonOn.hidden = true;
                      				TopRichButtonOn.hidden = false;

	                      			TopButton.hidden = false;
	                      			TopFriendsButton.hidden = false;
	                      			TopWeeklyButton.hidden = false;
      								TopRichButton.hidden = true;
		

		                      		if (!internalUpdate)
		                      		{
		                      			SoundManagerController.PlaySound(SoundType.onClick);
		                      		}
		                      		state = TabState.TopRich;
		                      		UpdatePeople();
		                      		UpdateScrollerData();
                  				},
				   				this.BtnOnMouseEnter);

		TopRichButtonOn = GUIButton ( new Rect( 108 - TopRichOn.width / 2, 430 - TopRichOn.height / 2, 
						TopRichOn.width - 10, TopRichOn.height - 10 ), TopRichOn, 
        						delegate ()
        						{
			  					},
				   				this.BtnOnMouseEnter);

		// default top
		
		TopButtonOn.hidden = false;
		TopFriendsButtonOn.hidden = true;
		TopWeeklyButtonOn.hidden = true;
		TopRichButtonOn.hidden = true;
		
		TopButton.hidden = true;
		TopFriendsButton.hidden = false;
		TopWeeklyButton.hidden = false;
		TopRichButton.hidden = false;
	}

	/// <summary>
	/// Shows every tab's inactive label pair and hides every active pair; each tab handler calls it
	/// before activating its own labels.
	/// </summary>
	private void LabelsInactive()
	{
		TopButtonLabel_activeSS.hidden = true;
		TopButtonLabel_activeTS.hidden = true;
		TopButtonLabel_inactiveSS.hidden = false;
		TopButtonLabel_inactiveTS.hidden = false;

		TopFriendsButtonLabel_activeSS.hidden = true;
		TopFriendsButtonLabel_activeTS.hidden = true;
		TopFriendsButtonLabel_inactiveSS.hidden = false;
		TopFriendsButtonLabel_inactiveTS.hidden = false;
		
		TopWeeklyButtonLabel_activeSS.hidden = true;
		TopWeeklyButtonLabel_activeTS.hidden = true;
		TopWeeklyButtonLabel_inactiveSS.hidden = false;
		TopWeeklyButtonLabel_inactiveTS.hidden = false;
		
		TopRichButtonLabel_activeSS.hidden = true;
		TopRichButtonLabel_activeTS.hidden = true;
		TopRichButtonLabel_inactiveSS.hidden = false;
		TopRichButtonLabel_inactiveTS.hidden = false;
	}

	/// <summary>
	/// On hover, sets the zoom button's animation target scale to 1; the button is cast to
	/// UIZoomButton before use.
	/// </summary>
	protected void BtnOnMouseEnter( UIButton button )
    {
		UIZoomButton b = button as UIZoomButton;
		
		b.animationTargetScale = Vector3.one;
    }

	#endregion
	
	#endregion
}
