/*
 * Shows a scrollable list of pending friend requests, one row per Hashtable in people, with an
 * avatar, name, message and accept or reject buttons chosen by the row's "typeId". Start sets up
 * textures, size and the scroller, and wires its touch events to RecalcPosForScroll, which moves a
 * hand-drawn scrollbar thumb and shows or hides the arrow buttons. DialogInit draws the frame and
 * scrollbar and builds the first rows. Gift rows are accepted on the spot; airship rows go through
 * the trySendMessage coroutine on MenuPanel.Instance. After each successful answer, every row is
 * rebuilt from people by updateScrollerData.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIHelpFriendsDialog : UIDialog {
	
	private UIScrollableVerticalLayout scroller;
	public UITexture arrowTop;
	public UITexture arrowBottom;
	public UITexture scrollButton;
	public UITexture scrollBackground;
	/// <summary>
	/// Only x is written here (to 50 in DialogInit); the thumb is placed from the scroller's own
	/// scrollPosition instead.
	/// </summary>
	public Vector2 scrollPosition = Vector2.zero;
	private UIButton arrowTopButton;
	private UIButton arrowBottomButton;
	private UISprite scrollButtonSprite;
	private UISprite scrollBackgroundTopSprite;
	private UISprite scrollBackgroundCenterSprite;
	private UISprite scrollBackgroundBottomSprite;
	private UITexture girlAva;
	private UITexture boyAva;
	private UITexture anon;
	private UITexture panel;
	private UITexture InviteClose;
	/// <summary>
	/// Bounds of the thumb's track, set in DialogInit: with the default size, max = min + 450 - 100
	/// - 16 = min + 334.
	/// </summary>
	private float scroollMinYPos;
	private float scroollMaxYPos;
	int dlgWidth = 700;
    int dlgHeight = 450;
	/// <summary>
	/// Each entry is a Hashtable read by key ("from", "reason", "typeId", "itemId", "avatar",
	/// "friendName", "message", "Texture"); a row's index k is its position here.
	/// </summary>
	private ArrayList people = new ArrayList();
	
	/// <summary>
	/// Starts true so that setting neadShow_ScrollBar to false at the end of DialogInit really
	/// hides the sprites, because the setter returns early when the value does not change.
	/// </summary>
	private bool _neadShow_ScrollBar = true;
	private bool needRefresh = false;
	/// <summary>
	/// True while trySendMessage runs; both click handlers return at once while it is set, so no
	/// second send or gift accept can start meanwhile.
	/// </summary>
	private bool isSending = false;
	
	/// <summary>
	/// Groups the widgets of one row; destroy null-checks each one and then nulls it, so calling it
	/// twice does nothing more.
	/// </summary>
	private class MessageInfoDraw {
		public UISprite backWnd = null;
		public UISprite panelSprite = null;
		public UISprite avaSprite = null;
		public UISprite infoSprite = null;
		public UITextInstance numberLabel = null;
		public UITextInstance friendNameLabel = null;
		public UITextInstance messageLabel = null;
		public UITextInstance acceptLabel = null;
		public UITextInstance rejectLabel = null;
		public UIButton acceptButton = null;
		public UIButton rejectButton = null;
		
		public void destroy () {
			if (backWnd != null) {
				backWnd.destroy ();
				backWnd = null;
			}
			if (panelSprite != null) {
				panelSprite.destroy ();
				panelSprite = null;
			}
			if (avaSprite != null) {
				avaSprite.destroy ();
				avaSprite = null;
			}
			if (infoSprite != null) {
				infoSprite.destroy ();
				infoSprite = null;
			}
			if (numberLabel != null) {
				numberLabel.destroy ();
				numberLabel = null;
			}
			if (friendNameLabel != null) {
				friendNameLabel.destroy ();
				friendNameLabel = null;
			}
			if (messageLabel != null) {
				messageLabel.destroy ();
				messageLabel = null;
			}
			if (acceptLabel != null) {
				acceptLabel.destroy ();
				acceptLabel = null;
			}
			if (rejectLabel != null) {
				rejectLabel.destroy ();
				rejectLabel = null;
			}
			if (acceptButton != null) {
				acceptButton.destroy ();
				acceptButton = null;
			}
			if (rejectButton != null) {
				rejectButton.destroy ();
				rejectButton = null;
			}			
		}
	}
	
	/// <summary>
	/// LoadTextures runs before the UILoadTexture calls, and width, height and title are set before
	/// BasicStart; the scroller is built after BasicStart and its position uses left and top.
	/// </summary>
	private void Start () {
		isNO = false;
		// Base initialization
		LoadTextures ();
		// Loading textures
		arrowTop = UILoadTexture ("GUI/buttons/arrowTop");
		arrowBottom = UILoadTexture ("GUI/buttons/arrowDown");
		scrollButton = UILoadTexture ("GUI/buttons/00");
		scrollBackground = UILoadTexture ("GUI/buttons/01");
		panel = UILoadTexture ("GUI/panels/oo01o");
		girlAva = UILoadTexture ("GUI/panels/avatar_girl");
		boyAva = UILoadTexture ("GUI/panels/avatar_boy");
		anon = UILoadTexture ("GUI/panels/avatar_nobody");		
		InviteClose = UILoadTexture ("InviteClose");
		// Declaring dialog size
		width = dlgWidth;
		height = dlgHeight;
		// setting header text
		title = DialogBase._("kakBtn");
		typeDialog = 121;
		// Basic initialization
		BasicStart ();
		// creating scrollable area
		scroller = new UIScrollableVerticalLayout (FirstToolkit (), 10);
		// Uses the same 55, 64 origin as the frame drawn in DialogInit, with y negated.
		scroller.position = new Vector3 (55 + left, -(64 + top), -50);
		scroller.baseOffsetChild = new Vector2 (left, top);
		scroller.baseMargin = new Vector4 (10, 0, 50, 0);
		// 624 by 350 with the default 700 by 450 dialog.
		scroller.setSize (dlgWidth - 76, dlgHeight - 100);
		// Touch and scrolling events show the scrollbar and re-place the thumb; only
		// onEndedScrollingHandler hides it, so the bar is visible just while the list moves.
		UIScrollableVerticalLayout.onSomeHandler downRecalc = new UIScrollableVerticalLayout.onSomeHandler (delegate () {
			RecalcPosForScroll ();
			neadShow_ScrollBar = true;
		});
		UIScrollableVerticalLayout.onSomeHandler upRecalc = new UIScrollableVerticalLayout.onSomeHandler (delegate () {
			RecalcPosForScroll ();
			neadShow_ScrollBar = false;
		});
		scroller.onTouchBeganHandler = downRecalc;
		scroller.onTouchMovedHandler = downRecalc;
		scroller.onTouchEndedHandler = downRecalc;
		scroller.onEndedScrollingHandler = upRecalc;
		scroller.onScrollingHandler = downRecalc;
		// Standart window processing
		Construct ();
	}
	
	public override void DialogPreInit (int wnd) {
		// Centers the dialog on a 1024-wide layout: (1024 - 700) / 2 = 162, minus left.
		TopDialogRealrect = new Rect ((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
		DrawWindowCenter (TopDialogRealrect);
		DrawWindowBorder (TopDialogRealrect);
	}
	
	public override void DialogInit (int wnd) {
		// Draw window for scroller
		Rect scrollerDest = new Rect (55, 64, dlgWidth - 76, dlgHeight - 100);
		DrawWindowCenter (backWnd, scrollerDest, 8/*width divisor. px*/, 8/*height divisor. px*/,
            8/*width divisor. percent*/, 8/*height divisor. percent*/,
            new Rect (8, 8, 16, 16)/*texture source rect*/, false);
		DrawWindowBorder (backWnd, scrollerDest, 8, 8, 8, 8);
		
		// Draw scrollbar background
		Rect scrollBackgroundTopDest = new Rect (55 + dlgWidth - 76 - 16, 64, 16, 8);
		Rect scrollBackgroundCenterDest = new Rect (55 + dlgWidth - 76 - 16, 72, 16, dlgHeight - 100 - 8 - 8);
		Rect scrollBackgroundBottomDest = new Rect (55 + dlgWidth - 76 - 16, 72 + dlgHeight - 100 - 8 - 8, 16, 8);
		// The source rects cut the background into a 12-row top cap, a 4-row middle slice that is
		// stretched, and a 12-row bottom cap starting at row 16.
		scrollBackgroundTopSprite = GraphicsDrawTexture (
			scrollBackgroundTopDest,
			scrollBackground, new Rect (0, 0, 29, 12));
		scrollBackgroundCenterSprite = GraphicsDrawTexture (
			scrollBackgroundCenterDest,
			scrollBackground, new Rect (0, 12, 29, 4));
		scrollBackgroundBottomSprite = GraphicsDrawTexture (
			scrollBackgroundBottomDest,
			scrollBackground, new Rect (0, 16, 29, 12));
		// Draw straight scroll button
		Rect scrollButtonDest = new Rect (55 + dlgWidth - 76 - 16, 64, 16, 16);
		scrollButtonSprite = GUIDrawTexture (scrollButtonDest, scrollButton);
		// The thumb is 16 px tall, so it can travel 350 - 16 = 334 px.
		scroollMinYPos = scrollButtonSprite.position.y;
		scroollMaxYPos = scroollMinYPos + dlgHeight - 100 - 16;
		
		scrollPosition.x = 50;
		// This assigns the shared list itself, and updateScrollerData writes a "num" key into each
		// of its Hashtables.
		people = FriendHelper.requests;

		updateScrollerData ();
		// Scroll up button
		arrowTopButton = GUIButton (new Rect (370 - arrowTop.width / 2, 36, arrowTop.width * 2, arrowTop.height), arrowTop, onArrowTop);
		// Scroll down button
		arrowBottomButton = GUIButton (new Rect (370 - arrowBottom.width / 2, 470, arrowBottom.width * 2, arrowBottom.height), arrowBottom, onArrowBottom);
		// Recalc all support spites
		RecalcPosForScroll ();
		neadShow_ScrollBar = false;
	}

    /// <summary>
    /// Reads "from" and "reason" before yielding, and sends answer joined with typeId, for example
    /// "accept" + "airship" gives "acceptairship". After the send, the connection is checked: with
    /// no connection an info dialog is shown and the list stays as it is; otherwise the message is
    /// deleted, all rows are rebuilt, and an accept also signals OnFriendHelped.
    /// </summary>
    IEnumerator trySendMessage (int i, string answer) {
		isSending = true;

		string ID = (string) (((Hashtable) people [i])["from"]);
		string r = (string) (((Hashtable) people [i])["reason"]);

		yield return MenuPanel.Instance.StartCoroutine (DataServerCS.sendMessageToFriend (ID, answer + (string) (((Hashtable) people [i])["typeId"]), r));

		Core.internetConnection ();
		// Core.internetConnection is called just before the flag it sets is read.
		if (!Core.isInternetConnection) {
			DialogController.ShowSpecialContractInfoDialog (Initializer.Localize ("noInternetMsg"), "deta4ca03", Initializer.Localize ("noInternetTitle"));
			needRefresh = false;
		} else {
			needRefresh = true;
		}

		isSending = false;
		if (needRefresh) {
			Core.DeleteMessage ((Hashtable) (people [i]));
			updateScrollerData ();
			MenuPanel.Instance.ResetMessages ();

			if (String.Compare (answer, "accept") == 0) {
				TaskSignalReceiver.OnFriendHelped ();
			}
		}
    }

    /// <summary>
    /// Gift collection rows are handled locally: "itemId" is turned into a collection id and an
    /// item id, the item is granted at screen center with collection id + 1, and then the wish and
    /// the message are deleted and the rows rebuilt. Airship rows start the send coroutine instead;
    /// any other typeId does nothing.
    /// </summary>
    public void onAcceptClicked (int i) {
		if (isSending) {
			return;
		}

        Hashtable msg = (Hashtable)(people[i]);
        if ((string)msg["typeId"] == "giftCillectionItem") {
            int id = WishInfo.getCollectionIdForWish(Convert.ToInt32(msg["itemId"].ToString()));
            int itemId = WishInfo.getItemIdForWish(Convert.ToInt32(msg["itemId"].ToString()));
			CollectionController.GetItem(id + 1, itemId, new Vector2(Screen.width / 2, Screen.height / 2), false);
            DataServerCS.deleteWish(Convert.ToInt32(msg["itemId"].ToString()));
            Core.DeleteMessage((Hashtable)(people[i]));
            updateScrollerData();
            MenuPanel.Instance.ResetMessages();
        } else if ((string)msg["typeId"] == "airship") {
			MenuPanel.Instance.StartCoroutine (trySendMessage (i, "accept"));
        }
    }

    /// <summary>
    /// Sends "reject" for any row, though updateScrollerData creates a reject button only on
    /// airship rows.
    /// </summary>
    public void onRejectClicked (int i) {
		if (isSending) {
			return;
		}

		MenuPanel.Instance.StartCoroutine (trySendMessage (i, "reject"));
	}
	
	/// <summary>
	/// Clears and rebuilds every row, with a row step of 72.8 px. A separator is drawn below every
	/// row but the last; for k = 0 its y is (int)(1 * 72.8) + 20 = 92. The number label for k = 2
	/// sits at 2 * 72.8 + 40 = 185.6.
	/// </summary>
	private void updateScrollerData () {
		scroller.clear (false, true);
		scroller.endUpdates ();
		for (int k = 0; k < people.Count; k++) {
			Hashtable prop = (Hashtable)(people[k]);
			// Stores the row's current index in its Hashtable.
			prop["num"] = k;
			MessageInfoDraw messageinfo = new MessageInfoDraw ();
			if (k != people.Count - 1) {
				int y=(int)((k+1)*(72.8f))+20;
				messageinfo.backWnd = GraphicsDrawTexture (new Rect (70, y, dlgWidth-110, 1), backWnd, new Rect (10, 0, 10, 1));
				scroller.addChild (messageinfo.backWnd);
			}
			messageinfo.numberLabel = GUILabel (new Rect (52, k*(72.8f)+40, 50, 30), (k+1).ToString ());
			scroller.addChild (messageinfo.numberLabel);

			if (prop!=null) {
				// Avatar 0 or 1 shows the boy image, 2 the girl image, and a missing key the
				// anonymous image; any other value leaves avaSprite unset.
				if (prop["avatar"]!=null) {
					if (Convert.ToInt32(prop["avatar"])==1 || Convert.ToInt32(prop["avatar"])==0) {
						messageinfo.avaSprite = GUIDrawTexture (new Rect (104.6f, k*(72.8f)+23, boyAva.width, boyAva.height), boyAva);
					} else if (Convert.ToInt32(prop["avatar"])==2) {
						messageinfo.avaSprite = GUIDrawTexture (new Rect (104.6f, k*(72.8f)+23, girlAva.width, girlAva.height), girlAva);
					}
				} else {
					messageinfo.avaSprite = GUIDrawTexture (new Rect (104.6f, k*(72.8f)+23, anon.width, anon.height), anon);
				}
				scroller.addChild (messageinfo.avaSprite);
			}
			messageinfo.panelSprite = GUIDrawTexture (new Rect (101.6f, k*(72.8f)+20, 71.89f, 72.8f), panel);
			scroller.addChild (messageinfo.panelSprite);

			messageinfo.friendNameLabel = GUILabel (new Rect (261, k*(72.8f)+19, 250, 30), ((string) (prop["friendName"])));
			scroller.addChild (messageinfo.friendNameLabel);
			
			messageinfo.messageLabel = GUILabel (new Rect (231, k*(72.8f)+45, 300, 60), ((string) (prop["message"])));
			scroller.addChild (messageinfo.messageLabel);

			if ((string)prop["typeId"] == "airship") {	
				// Loads the row's own "Texture" and draws it at 70% of its size next to the panel.
				Texture infoTexture = Core.loadTexture ((string)(prop["Texture"]));
				UITexture infoTextureUI = new UITexture (infoTexture);
				messageinfo.infoSprite = GUIDrawTexture (new Rect (171.6f, k*72.8f+17, infoTextureUI.width*0.7f, infoTextureUI.height*0.7f), infoTextureUI);
				scroller.addChild (messageinfo.infoSprite);
				
				UITextStyle debug = new UITextStyle (textStyle);
				debug.color = DialogBase.labelColor;
				// The loop variable k is one variable shared by all iterations, so each closure
				// captures its own copy in _i; without it every button would act on the final
				// value of k.
				int _i = k;
				// Button rows step by panel.height * 0.79 instead of the 72.8 used for the other
				// row widgets.
				messageinfo.acceptButton = GUIButton (new Rect (610-UIDialog.btnGold1.width/2, k*(panel.height *0.79f)+55f, UIDialog.btnGold1.width*0.85f, UIDialog.btnGold1.height*0.7f), UIDialog.btnGold1, delegate () {
					onAcceptClicked (_i);
				});
				messageinfo.acceptLabel = GUILabel (new Rect (545, k*(panel.height *0.79f)+60, 100, 30), DialogBase._("accept"), debug);
				messageinfo.rejectButton = GUIButton (new Rect (720-UIDialog.btnGold1.width/2, k*(panel.height *0.79f)+20f, InviteClose.width, InviteClose.height), InviteClose, delegate () {
					onRejectClicked (_i);
				});
				
				scroller.addChild (messageinfo.acceptLabel);
				scroller.addChild (messageinfo.acceptButton);
				scroller.addChild (messageinfo.rejectButton);
			} else if ((string)prop["typeId"]=="giftCillectionItem") {
				UITextStyle debug = new UITextStyle (textStyle);
				debug.color = DialogBase.labelColor;
				int _i = k;
				messageinfo.acceptButton = GUIButton (new Rect (610-UIDialog.btnGold1.width/2, k*(panel.height *0.79f)+55f, UIDialog.btnGold1.width*0.85f, UIDialog.btnGold1.height*0.7f), UIDialog.btnGold1, delegate () {
					onAcceptClicked (_i);
				});
				messageinfo.acceptLabel = GUILabel (new Rect (545, k*(panel.height *0.79f)+60, 100, 30), DialogBase._("accept"), debug);
				
				scroller.addChild (messageinfo.acceptLabel);
				scroller.addChild (messageinfo.acceptButton);
			}
		}
		// Closes the batch of updates and recomputes the scroll limits for the new content height.
		scroller.endUpdates ();
		scroller.calculateMinMaxInsets ();
	}

    public void onArrowTop () {
		// Scrolls 355 px, about one 350 px viewport, toward offset 0 (the top); onArrowBottom
		// moves the same distance the other way.
		scroller.scrollTo ((int) (scroller.scrollPosition.y + 355), true);
	}

    public void onArrowBottom () {
		scroller.scrollTo ((int) (scroller.scrollPosition.y - 355), true);
    }

    private void OnWindowClicked () {
    }

    public override void Activate () {
        onActivated ();
    }

    public override void Deactivate () {
		onDeactivated ();
    }

    private void RecalcPosForScroll () {
		Vector3 scrollButtonDest = new Vector3 (scrollButtonSprite.position.x, scrollButtonSprite.position.y, scrollButtonSprite.position.z);
		// Maps scroll offset linearly onto the thumb track: offset 0 puts the thumb at
		// scroollMinYPos, offset equal to contentSize.y minus touchFrame.height puts it at
		// scroollMaxYPos. If content is no taller than the frame the thumb stays at scroollMinYPos.
		float scrollSpan = scroller.contentSize.y - scroller.touchFrame.height;
		scrollButtonDest.y = scrollSpan > 0 ? scroollMinYPos - (scroollMinYPos - scroollMaxYPos) * scroller.scrollPosition.y / scrollSpan : scroollMinYPos;
		scrollButtonSprite.position = scrollButtonDest;
		if (arrowTopButton != null)  {
			// The top arrow is hidden within 5 px of the top (y >= -5); it is toggled only when
			// its state must change.
			if (arrowTopButton.hidden != (scroller.scrollPosition.y >= -5)) {
				arrowTopButton.hidden = !arrowTopButton.hidden;
			}
		}
		if (arrowBottomButton != null) {
			// The bottom arrow hides within 10 px of the lowest offset; for example, with 500 px
			// of content in a 350 px frame it hides once y < -140.
			if (arrowBottomButton.hidden != (scroller.scrollPosition.y < -scroller.contentSize.y + scroller.touchFrame.height + 10)) {
				arrowBottomButton.hidden = !arrowBottomButton.hidden;
			}
		}
	}
	
	public bool neadShow_ScrollBar {
		get {
			return _neadShow_ScrollBar;
		}
		// Shows or hides all four scrollbar sprites together; it must not be set before DialogInit
		// creates them.
		set {
			if (_neadShow_ScrollBar == value)
				return;
			_neadShow_ScrollBar = value;
			scrollBackgroundTopSprite.hidden = !value;
			scrollBackgroundCenterSprite.hidden = !value;
			scrollBackgroundBottomSprite.hidden = !value;
			scrollButtonSprite.hidden = !value;
		}
	}
}
