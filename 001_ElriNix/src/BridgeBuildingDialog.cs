/*
 * Shows a bridge under construction as three slots (material, worker and keeper), each with a
 * friend panel and a paid button, and lets the player fill a slot through a friend, a bot or a
 * payment. setBridge has to run before the dialog draws, because DialogInit and the click handlers
 * read the bridge. A friend-panel click hands off to a friend picker through the static fields
 * bridgeForChoiseFriend and typeRes, which the static friendSelected reads later. While the
 * "buildBridge" task runs on bridge 12, CheckClickPermission and ProcessArrow use the task's
 * LocalStep and localState to decide which clicks are allowed and where the guide arrow points.
 * Clicks create fireworks, which Update advances and DialogInit draws.
 */
using System.Collections;
using UnityEngine;
using System;

public class BridgeBuildingDialog : Dialog
{
	/// <summary>
	/// Dialog size. DialogPreInit also uses it to centre the window on a 1024-wide layout.
	/// </summary>
	int dlgWidth = 750;
	int dlgHeight = 520;
	Texture girl;

	Texture friendPanel;
	Texture addFriend;
	Texture avatarFriend1;
	Texture avatarFriend2;
	Texture avatarFriend3;

	Rect firstBtnRect;
	Rect secondBtnRect;
	Rect thirdBtnRect;

	/// <summary>
	/// Static because friendSelected is a static callback with no instance. It keeps the bridge
	/// between the friend-panel click and the picker's answer.
	/// </summary>
	static private BridgeBuildButton bridgeForChoiseFriend = null;
	private BridgeBuildButton bridge;
	/// <summary>
	/// Slot chosen for the friend picker: 1 material, 2 worker, 3 keeper. The friend*Clicked
	/// methods set it, and friendSelected reads it and also sends it in the friend message.
	/// </summary>
	private static int typeRes;
	
	GUIParticleSystem firework1;
	GUIParticleSystem firework2;
	GUIParticleSystem firework3;
	
	/// <summary>
	/// Firework positions for the three slots, applied when a click creates a firework.
	/// </summary>
	Vector2 newitemPos1;
	Vector2 newitemPos2;
	Vector2 newitemPos3;

	void Awake()
	{
		isNO = false;
		hasGirl = true;
		LoadTextures();
		girl = Core.loadTexture("GUI/girl/deta4ca03");
		addFriend = Core.loadTexture("GUI/buttons/menu/addFriend");
		friendPanel = Core.loadTexture("GUI/panels/friendPanel");
		
		typeDialog = DialogTypes.BRIDGE_BUILDING;
		width = dlgWidth;
		height = dlgHeight;

		title = _("BuildBridge");
		BasicStart();

		// Each button is 90% of btnGold1's width and 60% of its height. The slots sit at x 220,
		// 379 and 543 on the same row.
		firstBtnRect = new Rect(220, 444, btnGold1.width * 0.9f, btnGold1.height*0.6f);
		AddButton("ResBtn", firstBtnRect);
		secondBtnRect = new Rect(379, 444, btnGold1.width * 0.9f, btnGold1.height*0.6f);
		AddButton("BuilderBtn", secondBtnRect);
		thirdBtnRect = new Rect(543, 444, btnGold1.width * 0.9f, btnGold1.height*0.6f);
		AddButton("WatcherBtn", thirdBtnRect);

		newitemPos1 = new Vector2(350, 260);
		newitemPos2 = new Vector2(510, 260);
		newitemPos3 = new Vector2(630, 260);
	}
	
	public override void DialogPreInit(int wnd)
	{
		// Example: (1024 - 750) / 2 = 137, minus left, gives the x. Width and height shrink by 2
		// and 4 so the border fits inside.
		TopDialogRealrect = new Rect((1024 - dlgWidth)/2 - left, 10, dlgWidth-2, dlgHeight-4);
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	}

	public override void DialogInit(int wnd)
	{
		// Inner panel starting at x 180, 550 wide and 435 high, with the girl texture drawn at its
		// left.
		DrawWindowCenter(backWnd, new Rect(180, 60, dlgWidth-200, dlgHeight-85), 8,8,8,8, new Rect(8,8,16,16));
		DrawWindowBorder(backWnd, new Rect(180, 60, dlgWidth-200, dlgHeight-85), 8,8,8,8);
		GUI.DrawTexture(new Rect(0, 179, girl.width, girl.height), girl);

		GUI.Label(new Rect(200, 60, 500, 150), _("bridgeBuildText"));


		// Item icons sit centred on x ≈ 305, 467 and 630, with their bottom edge at y 320. State 2
		// swaps in the "On" texture, shifted 2 px left.
		if (bridge != null)
		{
			GUIStyle tempStyle = new GUIStyle();
			tempStyle.alignment = TextAnchor.UpperCenter;
			tempStyle.wordWrap = true;
			tempStyle.font = skin.label.font;
			tempStyle.normal.textColor = highlightColor;

			if (bridge.firstTex != null)
			{
				if (bridge.isRes == 2)
					GUI.DrawTexture(new Rect(303 - bridge.firstTexOn.width / 2, 320 - bridge.firstTexOn.height, bridge.firstTexOn.width, bridge.firstTexOn.height), bridge.firstTexOn);
				else
					GUI.DrawTexture(new Rect(305 - bridge.firstTex.width / 2, 320 - bridge.firstTex.height, bridge.firstTex.width, bridge.firstTex.height), bridge.firstTex);
				
				// The texture name doubles as the localization key. The label is twice the
				// texture's width and starts one width left of the slot's x.
				GUI.Label(new Rect(300 - bridge.firstTex.width, 310, bridge.firstTex.width * 2, 30), _(bridge.firstTex.name), tempStyle);
			}
			
			if (bridge.secondTex != null)
			{
				if (bridge.isBuilder == 2)
					GUI.DrawTexture(new Rect(465 - bridge.secondTexOn.width / 2, 320 - bridge.secondTexOn.height, bridge.secondTexOn.width, bridge.secondTexOn.height), bridge.secondTexOn);
				else
					GUI.DrawTexture(new Rect(467 - bridge.secondTex.width / 2, 320 - bridge.secondTex.height, bridge.secondTex.width, bridge.secondTex.height), bridge.secondTex);
				
				GUI.Label(new Rect(460 - bridge.secondTex.width, 310, bridge.secondTex.width * 2, 30), _(bridge.secondTex.name), tempStyle);
			}
			
			if (bridge.thirdTex != null)
			{
				if (bridge.isKeeper == 2)
					GUI.DrawTexture(new Rect(628 - bridge.thirdTexOn.width / 2, 320 - bridge.thirdTexOn.height, bridge.thirdTexOn.width, bridge.thirdTexOn.height), bridge.thirdTexOn);
				else
					GUI.DrawTexture(new Rect(630 - bridge.thirdTex.width / 2, 320 - bridge.thirdTex.height, bridge.thirdTex.width, bridge.thirdTex.height), bridge.thirdTex);
				
				GUI.Label(new Rect(625 - bridge.thirdTex.width, 310, bridge.thirdTex.width * 2, 30), _(bridge.thirdTex.name), tempStyle);
			}
		}


		// The button is drawn before the avatar and panel textures. IMGUI paints later draws on
		// top, so the textures cover it while it still receives clicks.
		if (GUI.Button(new Rect(260, 340, friendPanel.width, friendPanel.height), _("unlock")))
        {
			// State 0 means nobody is assigned, so the friend flow starts. Otherwise a cancel
			// dialog gets the bridge and the slot number (1 here).
			if (bridge.isRes == 0) {
				friendResClicked();
			} else {
				ArrayList data = new ArrayList();
				data.Add(bridge);
				data.Add(1);
				
				DialogController.ShowCancelAirshipDialog(true, data);
			}
        }
		
        if (GUI.Button(new Rect(422, 340, friendPanel.width, friendPanel.height), _("unlock")))
        {
			if (bridge.isBuilder == 0) {
				friendBuilderClicked();
			} else {
				ArrayList data = new ArrayList();
				data.Add(bridge);
				data.Add(2);
				
				DialogController.ShowCancelAirshipDialog(true, data);
			}
        }
		
		if (GUI.Button(new Rect(585, 340, friendPanel.width, friendPanel.height), _("unlock")))
        {
			if (bridge.isKeeper == 0) {
				friendWatcherClicked();
			} else {
				ArrayList data = new ArrayList();
				data.Add(bridge);
				data.Add(3);
				
				DialogController.ShowCancelAirshipDialog(true, data);
			}
        }

		// Any state above 0 shows the friend's avatar, and state 2 adds the completed icon. State
		// 0 shows the add-friend image instead.
		if (bridge.isRes > 0)
		{
			GUI.DrawTexture(new Rect(265, 343, avatarFriend1.width, avatarFriend1.height), avatarFriend1);
			GUI.DrawTexture(new Rect(260, 340, friendPanel.width, friendPanel.height), friendPanel);
			if (bridge.isRes == 2)
			{
				// The completed icon is centred on the avatar's lower-right corner: x = 265 +
				// avatar width − half the icon width.
				GUI.DrawTexture(new Rect(265 + avatarFriend1.width - taskCompletedIcon.width / 2, 343 + avatarFriend1.height - taskCompletedIcon.height / 2, taskCompletedIcon.width, taskCompletedIcon.height), taskCompletedIcon);
			}
		}
		else
		{
			GUI.DrawTexture(new Rect(265, 343, addFriend.width, addFriend.height), addFriend);
			GUI.DrawTexture(new Rect(260, 340, friendPanel.width, friendPanel.height), friendPanel);
		}

		if (bridge.isBuilder > 0)
		{
			GUI.DrawTexture(new Rect(427, 343, avatarFriend2.width, avatarFriend2.height), avatarFriend2);
			GUI.DrawTexture(new Rect(422, 340, friendPanel.width, friendPanel.height), friendPanel);
			if (bridge.isBuilder == 2)
			{
				GUI.DrawTexture(new Rect(427 + avatarFriend2.width - taskCompletedIcon.width / 2, 343 + avatarFriend2.height - taskCompletedIcon.height / 2, taskCompletedIcon.width, taskCompletedIcon.height), taskCompletedIcon);
			}
		}
		else
		{
			GUI.DrawTexture(new Rect(427, 343, addFriend.width, addFriend.height), addFriend);
			GUI.DrawTexture(new Rect(422, 340, friendPanel.width, friendPanel.height), friendPanel);
		}

		if (bridge.isKeeper > 0)
		{
			GUI.DrawTexture(new Rect(590, 343, avatarFriend3.width, avatarFriend3.height), avatarFriend3);
			GUI.DrawTexture(new Rect(585, 340, friendPanel.width, friendPanel.height), friendPanel);
			if (bridge.isKeeper == 2)
			{
				GUI.DrawTexture(new Rect(590 + avatarFriend3.width - taskCompletedIcon.width / 2, 343 + avatarFriend3.height - taskCompletedIcon.height / 2, taskCompletedIcon.width, taskCompletedIcon.height), taskCompletedIcon);
			}
		}
		else
		{
			GUI.DrawTexture(new Rect(590, 343, addFriend.width, addFriend.height), addFriend);
			GUI.DrawTexture(new Rect(585, 340, friendPanel.width, friendPanel.height), friendPanel);
		}

		// The style is rebuilt on every frame, so the centring done for bridge 12 below does not
		// carry over to later frames.
		GUIStyle buttonStyle = new GUIStyle();
		buttonStyle.normal.background = (Texture2D)btnGold1;
		buttonStyle.normal.textColor = labelColor;
		buttonStyle.hover.background = (Texture2D)btnGold2;
		buttonStyle.hover.textColor = labelColor;
		buttonStyle.alignment = TextAnchor.MiddleLeft;
		buttonStyle.contentOffset = new Vector2(4, 0);
		
		// A buy button shows only while its slot is below state 2.
		if (bridge.isRes < 2)
		{
			// Bridge 12 gets a centred label with no cost and no coin. Other bridges append the
			// cost constant and draw a coin.
			if(bridge.id == 12) {
				buttonStyle.contentOffset = Vector2.zero;
				buttonStyle.alignment =TextAnchor.MiddleCenter;
				if (GUI.Button(firstBtnRect, _("askKaty"), buttonStyle))
					buyResClicked();
			} else {
				if (GUI.Button(firstBtnRect, _("askKaty") + " " + Core.getConstant ("COST_BRIDGE_RES").ToString(), buttonStyle))
					buyResClicked();
				
				// The coin is drawn at 60% size, starting 55% of its width in from the button's
				// right edge, so it overlaps the edge slightly.
				GUI.DrawTexture(new Rect(firstBtnRect.x + firstBtnRect.width - coinsGold.width * 0.55f, firstBtnRect.y + 4, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold);
			}
		}

		if (bridge.isBuilder < 2)
		{
			if(bridge.id == 12) {
				buttonStyle.contentOffset = Vector2.zero;
				buttonStyle.alignment = TextAnchor.MiddleCenter;
				if (GUI.Button(secondBtnRect, _("askKaty"), buttonStyle))
					buyBuilderClicked();
			} else {
				if (GUI.Button(secondBtnRect, _("askKaty") + " " + Core.getConstant("COST_BRIDGE_BUILDER").ToString(), buttonStyle))
					buyBuilderClicked();
				
				GUI.DrawTexture(new Rect(secondBtnRect.x + secondBtnRect.width - coinsGold.width * 0.55f, secondBtnRect.y + 4, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold);
			}
		}

		if (bridge.isKeeper < 2)
		{
			if(bridge.id == 12) {
				buttonStyle.contentOffset =Vector2.zero;
				buttonStyle.alignment = TextAnchor.MiddleCenter;
				if (GUI.Button(thirdBtnRect, _("askKaty"), buttonStyle))
					buyWatcherClicked();
			} else {
				if (GUI.Button(thirdBtnRect, _("askKaty") + " " + Core.getConstant("COST_BRIDGE_KEEPER").ToString(), buttonStyle))
					buyWatcherClicked();
				
				GUI.DrawTexture(new Rect(thirdBtnRect.x + thirdBtnRect.width - coinsGold.width * 0.55f, thirdBtnRect.y + 4, coinsGold.width * 0.6f, coinsGold.height * 0.6f), coinsGold);
			}
		}

        // Fireworks are drawn last so they appear above everything else in the dialog.
        if (firework1 != null)
        {
            firework1.render();
        }

        if (firework2 != null)
        {
            firework2.render();
        }

        if (firework3 != null)
        {
			firework3.render();
        }
	}

	/// <summary>
	/// TransformBtnRect takes firstBtnRect by ref, so the hover change alters the rect used by
	/// later draws and clicks of the first buy button.
	/// </summary>
	public void ResBtnOnMouseEnter()
	{
		TransformBtnRect(ref firstBtnRect , true);
	}

	public void ResBtnOnMouseOut()
	{
		TransformBtnRect(ref firstBtnRect , false);
	}

	void Update()
	{
		if (TaskPointerArrowAnim != null)
		{
			TaskPointerArrowOffset = TaskPointerArrowAnim.DoStep("TaskArrow");
		}

        if (firework1 != null)
        {
            // Time.deltaTime is converted to whole milliseconds, for example 0.0166 s becomes 16.
            firework1.update((int)(Time.deltaTime * 1000));
        }

        if (firework2 != null)
        {
            firework2.update((int)(Time.deltaTime * 1000));
        }

        if (firework3 != null)
        {
			firework3.update((int)(Time.deltaTime * 1000));
        }
	}

    /// <summary>
    /// Sets the bridge and reloads the avatars. Must run before drawing, since DialogInit reads the
    /// bridge's slot states.
    /// </summary>
    public void setBridge(BridgeBuildButton _bridge)
    {
        bridge = _bridge;
		setAvatars();
    }
	
	/// <summary>
	/// For each slot, a "bot" id gets the bot avatar. Any other id is searched in the friend list,
	/// where the last match wins. An avatar code of 0, 1 or 2 picks a texture; any other code
	/// leaves the previous texture; no match gives the "nobody" avatar.
	/// </summary>
	public void setAvatars()
	{
		ArrayList friends = Core.GetFriends();
		
		Hashtable friend = null;
		
		if (bridge.idFirstFriend == "bot") {
			avatarFriend1 = Core.loadTexture("GUI/panels/avatar_bot");
		} else {
			for (int i = 0; i < friends.Count; i ++) {
				// object.Equals matches only when the stored id is equal to the string id. A
				// stored value of another type does not match.
				if (object.Equals(((Hashtable)friends[i])["id"], bridge.idFirstFriend)) {
					friend = (Hashtable)friends[i];
				}
			}
			
			if (friend != null) {
				switch (Convert.ToInt32(friend["avatar"])) {
				case 0: avatarFriend1 = Core.loadTexture("GUI/panels/avatar_nobody");	break;
				case 1: avatarFriend1 = Core.loadTexture("GUI/panels/avatar_boy");		break;
				case 2: avatarFriend1 = Core.loadTexture("GUI/panels/avatar_girl");		break;
				}
			} else {
				avatarFriend1 = Core.loadTexture("GUI/panels/avatar_nobody");
			}
			
			// Cleared so the next slot's lookup does not reuse this slot's match.
			friend = null;
		}
		
		if (bridge.idSecondFriend == "bot") {
			avatarFriend2 = Core.loadTexture("GUI/panels/avatar_bot");
		} else {
			for (int i = 0; i < friends.Count; i ++) {
				if (object.Equals(((Hashtable)friends[i])["id"], bridge.idSecondFriend)) {
					friend = (Hashtable)friends[i];
				}
			}
			
			if (friend != null) {
				switch (Convert.ToInt32(friend["avatar"])) {
				case 0: avatarFriend2 = Core.loadTexture("GUI/panels/avatar_nobody");	break;
				case 1: avatarFriend2 = Core.loadTexture("GUI/panels/avatar_boy");		break;
				case 2: avatarFriend2 = Core.loadTexture("GUI/panels/avatar_girl");		break;
				}
			} else {
				avatarFriend2 = Core.loadTexture("GUI/panels/avatar_nobody");
			}
			
			friend = null;
		}
		
		if (bridge.idThirdFriend == "bot") {
			avatarFriend3 = Core.loadTexture("GUI/panels/avatar_bot");
		} else {
			for (int i = 0; i < friends.Count; i ++) {
				if (object.Equals(((Hashtable)friends[i])["id"], bridge.idThirdFriend)) {
					friend = (Hashtable)friends[i];
				}
			}
			
			if (friend != null) {
				switch (Convert.ToInt32(friend["avatar"])) {
				case 0: avatarFriend3 = Core.loadTexture("GUI/panels/avatar_nobody");	break;
				case 1: avatarFriend3 = Core.loadTexture("GUI/panels/avatar_boy");		break;
				case 2: avatarFriend3 = Core.loadTexture("GUI/panels/avatar_girl");		break;
				}
			} else {
				avatarFriend3 = Core.loadTexture("GUI/panels/avatar_nobody");
			}
			
			friend = null;
		}
	}

    /// <summary>
    /// Pays for the material slot: checks the task gate, plays a sound, shows the guide text during
    /// the task, then tries buyOnRes.
    /// </summary>
    private void buyResClicked()
    {
        if (!CheckClickPermission(0))
            return;
        
        SoundManagerController.PlaySound(SoundType.onBuild);

        if (TaskController.CheckTaskName("buildBridge"))
        {
            Task task = TaskController.GetTask("buildBridge");

            if (task != null)
            {
                SetCustomArrow(false);
				DialogController.ShowSpecialContractInfoDialog(_("bridgeBuildingGuideKate"), null, null, false);
            }
        }

        // During the task on bridge 12, gold equal to the material cost is credited before
        // buyOnRes runs.
        if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12)
        {
            Core.addGold((int)Core.getConstant("COST_BRIDGE_RES") , true);
        }

        // Only a successful purchase signals the task and refreshes the avatars. The firework
        // below is created whatever the result.
        if (bridge.buyOnRes())
        {
            TaskSignalReceiver.OnBuyMaterial(bridge.id);
			setAvatars();
        }

        firework1 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
        firework1.setPosition(newitemPos1.x, newitemPos1.y);
    }

    private void buyBuilderClicked()
    {
        if (!CheckClickPermission(1))
            return;
        
        SoundManagerController.PlaySound(SoundType.onBuild);

        if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12)
        {
            Core.addGold((int)Core.getConstant("COST_BRIDGE_BUILDER"), true);
        }


        // Unlike the material purchase, success here also calls ProcessArrow to move the guide
        // arrow to the next step.
        if (bridge.buyOnBuilder())
        {
            TaskSignalReceiver.OnBuyWorker(bridge.id);
            ProcessArrow();
			setAvatars();
        }

        firework2 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
        firework2.setPosition(newitemPos2.x, newitemPos2.y);
    }

    private void buyWatcherClicked()
    {
        if (!CheckClickPermission(2))
            return;
        
        SoundManagerController.PlaySound(SoundType.onBuild);

        // Same task-time credit as the material purchase, using the keeper cost constant.
        if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12)
        {
            Core.addGold((int)Core.getConstant("COST_BRIDGE_KEEPER"), true);

            Task task = TaskController.GetTask("buildBridge");
            if (task != null && task.localState == 2)
            {
                
            }
        }

        if (bridge.buyOnKeeper())
        {
            TaskSignalReceiver.OnBuyKeeper(bridge.id);
            ProcessArrow();
			setAvatars();
        }

        firework3 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
        firework3.setPosition(newitemPos3.x, newitemPos3.y);
    }

	/// <summary>
	/// Friend-panel click for the material slot. During the task on bridge 12 it only moves the
	/// guide forward. Otherwise it opens the friend picker and hides this dialog.
	/// </summary>
	void friendResClicked(){
		if (!CheckClickPermission(0, true)) return;
		
		SoundManagerController.PlaySound(SoundType.onBuild);
		if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12) {
			Task task = TaskController.GetTask("buildBridge");
			if (task != null)
			{
				// Step 0, state 0 moves to state 1, which ProcessArrow then reads to point at the
				// material buy button.
				if (task.LocalStep == 0 && task.localState == 0)
				{
					task.localState = 1;
					SetCustomArrow(false);
					DialogController.ShowSpecialContractInfoDialog(_("bridgeBuildingGuideFriendsMaterial"), null, null, false);
				}
			}
		} else {
			// The static bridge and slot are stored for the static callback, then the dialog
			// deactivates while the picker is open.
			MenuPanel.Instance.ActivateFriendChoice(new someFunc(friendSelected));
			bridgeForChoiseFriend = bridge;
			typeRes = 1;
			
			Deactivate();
		}
		
		firework1 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
		firework1.setPosition(newitemPos1.x, newitemPos1.y);
	}

	void friendBuilderClicked(){
		if (!CheckClickPermission(1, true)) return;
		
		SoundManagerController.PlaySound(SoundType.onBuild);
		if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12) {
			Task task = TaskController.GetTask("buildBridge");
			if (task != null)
			{
				if (task.LocalStep == 1 && task.localState == 0)
				{
					task.localState = 1;
					SetCustomArrow(false);
					DialogController.ShowSpecialContractInfoDialog(_("bridgeBuildingGuideFriendsWorker"), null, null, false);
				}
			}
		} else {
			MenuPanel.Instance.ActivateFriendChoice(new someFunc(friendSelected));
			bridgeForChoiseFriend = bridge;
			typeRes = 2;
			
			Deactivate();
		}
		
		firework2 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
		firework2.setPosition(newitemPos2.x, newitemPos2.y);
	}

	void friendWatcherClicked(){
		if (!CheckClickPermission(2, true)) return;
		
		SoundManagerController.PlaySound(SoundType.onBuild);
		if (TaskController.CheckTaskName("buildBridge") && bridge.id == 12) {
			Task task = TaskController.GetTask("buildBridge");
			if (task != null)
			{
				// Step 2 moves state 1 to 2, unlike the other slots (0 to 1), because ProcessArrow
				// raises step 2's state from 0 to 1.
				if (task.LocalStep == 2 && task.localState == 1)
				{
					task.localState = 2;
					SetCustomArrow(false);
					DialogController.ShowSpecialContractInfoDialog(_("bridgeBuildingGuideFriendsKeeper"), null, null, false);
				}
			}
		} else {
			MenuPanel.Instance.ActivateFriendChoice(new someFunc(friendSelected));
			bridgeForChoiseFriend = bridge;
			typeRes = 3;
			
			Deactivate();
		}
		
		firework3 = GUIParticleIO.loadConfiguredSystem("fireworks1", Color.black);
		firework3.setPosition(newitemPos3.x, newitemPos3.y);
	}
	
	/// <summary>
	/// Runs when the picker returns a friend id. It reopens the bridge dialog, then either reports
	/// a busy friend, buys the slot for "bot", or records the friend and messages them. An empty id
	/// changes nothing but the avatar refresh.
	/// </summary>
	public static void friendSelected(string friendId) {
		GameObject bridgeDialog = bridgeForChoiseFriend.InvokeBridgeDialog();
		
		if (FriendHelper.isFriendBusy(friendId)) {
			bridgeForChoiseFriend.InvokeBridgeDialog();
			DialogController.ShowFriendBusyDialog();
		} else {
			if (friendId == "bot") {
				
				// For "bot", typeRes picks which buy method runs. A value outside 1–3 buys
				// nothing.
				switch (typeRes) {
				case 1: bridgeForChoiseFriend.buyOnRes(); break;
				case 2: bridgeForChoiseFriend.buyOnBuilder(); break;
				case 3: bridgeForChoiseFriend.buyOnKeeper(); break;
				}
			} else if (friendId != string.Empty) {
				// Both fields take the slot texture's name, which is also the item label's
				// localization key.
				string nameString = string.Empty;
				string nameRes = string.Empty;
				switch (typeRes) {
				case 1: 
					{
						bridgeForChoiseFriend.clickOnRes(friendId);
						nameString = bridgeForChoiseFriend.firstTex.name;
						nameRes = bridgeForChoiseFriend.firstTex.name;
						break;
					}
				case 2: 
					{
						bridgeForChoiseFriend.clickOnBuilder(friendId);
						nameString = bridgeForChoiseFriend.secondTex.name;
						nameRes = bridgeForChoiseFriend.secondTex.name;
						break;
					}
				case 3: 
					{
						bridgeForChoiseFriend.clickOnKeeper(friendId);
						nameString = bridgeForChoiseFriend.thirdTex.name;
						nameRes = bridgeForChoiseFriend.thirdTex.name;
						break;
					}
				}
				
				// The payload is built by concatenation. Example: typeRes 2 with texture "x" gives
				// {"typeRes":"2", "nameTex":"x", "nameRes":"x"}.
				MenuPanel.Instance.StartCoroutine(
					DataServerCS.sendMessageToFriend(
						friendId, 
						"buildBridgeRequest", 
						"{" +
						"\"typeRes\":\"" + typeRes + "\", " +
						"\"nameTex\":\"" + nameString + "\", " +
						"\"nameRes\":\"" + nameRes + "\"" +
						"}"
						)
					);
			}
			
			// Asks the reopened dialog's GameObject to reload avatars. DontRequireReceiver keeps
			// Unity from logging an error if no component handles it.
			bridgeDialog.SendMessage("setAvatars", SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// On activation during the "buildBridge" task, step 0 resets localState to 0 and shows the
	/// intro guide. Later steps only place the arrow.
	/// </summary>
	public override void Activate()
	{
		base.onActivated();
		
		if (TaskController.CheckTaskName("buildBridge")) {
			Task task = TaskController.GetTask("buildBridge");
			
			if (task != null)
			{
				if (task.LocalStep == 0)
				{
					task.localState = 0;
					DialogController.ShowSpecialContractInfoDialog(_("bridgeBuildingGuide"), null, null, false);
				}
				else
				{
					ProcessArrow();
				}
			}
		}
	}
	
	/// <summary>
	/// Index 0 and 1 pick the first two buy buttons; any other index falls to the third. The arrow
	/// points at 17% of the rect width, 10 px above it.
	/// </summary>
	public static void SetArrowOnPanel(int panelIndex, string text_1, string text_2)
	{
		Rect panelRect;

		if (panelIndex == 0)
			panelRect = new Rect(250, 370, btnGold1.width * 0.6f, btnGold1.height * 0.6f);
		else
			if (panelIndex == 1)
				panelRect = new Rect(410, 370, btnGold1.width * 0.6f, btnGold1.height * 0.6f);
			else
				panelRect = new Rect(570, 370, btnGold1.width * 0.6f, btnGold1.height * 0.6f);
		
		SetCustomArrowParameters(new Vector2(panelRect.x + panelRect.width * 0.17f, panelRect.y - 10f), text_1, text_2, 0f,-1);
	}
	
	/// <summary>
	/// Points at the item area above a friend panel. Indexes outside 0–2 return without setting an
	/// arrow.
	/// </summary>
	public static void SetArrowOnFriendPanel(int panelIndex, string text_1, string text_2)
	{
		Vector2 availableMat;

		if (panelIndex == 0)
			availableMat = new Vector2(265, 250);
		else 
			if (panelIndex == 1)
				availableMat = new Vector2(427, 250);
			else
			if (panelIndex == 2)
				availableMat = new Vector2(590, 250);
			else
				return;
		
		SetCustomArrowParameters(availableMat, text_1, text_2, 0f,-1);
	}

	/// <summary>
	/// Maps the task's (LocalStep, localState) to an arrow target. In steps 0 and 1, state 0 points
	/// at the friend panel and state 1 at the buy button. Step 2 uses states 1 and 2 instead. Other
	/// bridges get no arrow.
	/// </summary>
	private void ProcessArrow(bool isPopUp = false){

		if (TaskController.CheckTaskName("buildBridge")) {
			if(bridge.id != 12) return;
			ArrowController.HideArrows();
			Task task = TaskController.GetTask("buildBridge");
			if(task.LocalStep == 0){
				if(task.localState == 0) {
					SetCustomArrow(true);
					SetArrowOnFriendPanel(0, _("Clickon"), _("bridgeFriendPanel"));
				} else if(task.localState == 1){
					SetCustomArrow(true);
					SetArrowOnPanel(0, _("clickOnTheButton"), _("bridgeGetMaterial"));
				}
			} else if(task.LocalStep == 1){
				if(task.localState == 0) {
					SetCustomArrow(true);
					SetArrowOnFriendPanel(1, _("Clickon"), _("bridgeFriendPanel"));
				} else if(task.localState == 1){
					SetCustomArrow(true);
					SetArrowOnPanel(1, _("clickOnTheButton"), _("bridgeGetWorker"));
				}
			} else if(task.LocalStep == 2 && task.currentValToComplete != -1){
				// Step 2 starts at state 1, so a state of 0 is raised first. This is what
				// friendWatcherClicked and CheckClickPermission expect.
				if (task.localState == 0) task.localState = 1;
				if(task.localState == 1) {
					SetArrowOnFriendPanel(2, _("Clickon"), _("bridgeKeeperPanel"));
					SetCustomArrow(true);
				} else if(task.localState == 2){
					SetArrowOnPanel(2, _("clickOnTheButton"), _("bridgeGetKeeper"));
					SetCustomArrow(true);
				}
			} else if (task.currentValToComplete == -1) { // BRIDGE BUILDED
				SetCustomArrow(false);
				if(isPopUp) SetArrowOnOk(true);
			}
		}
	}

	/// <summary>
	/// Outside the task, or on any bridge but 12, every click is allowed. Otherwise each button is
	/// allowed only at its step and state: friend panels at (0,0), (1,0) and (2,1); buy buttons at
	/// (0,1), any state of step 1, and (2,2).
	/// </summary>
	bool CheckClickPermission(int btnIndex, bool isFriendPanel = false){
		if (TaskController.CheckTaskName("buildBridge")) {
			if(bridge.id != 12) return true;
			Task task = TaskController.GetTask("buildBridge");
			if(isFriendPanel){
				if(btnIndex == 0 && task.LocalStep == 0 && task.localState == 0) return true;
				if(btnIndex == 1 && task.LocalStep == 1 && task.localState == 0) return true;
				if(btnIndex == 2 && task.LocalStep == 2 && task.localState == 1) return true;
			} else {
				if(btnIndex == 0 && task.LocalStep == 0 && task.localState == 1) return true;
				if(btnIndex == 1 && task.LocalStep == 1) return true;
				if(btnIndex == 2 && task.LocalStep == 2 && task.localState == 2) return true;
			}
			return false;
		}
		return true;
	}

    public override void OnOkBtnClicked()
    {
		// Switches the menu to the rails state unless it is already showing rails.
		if (MenuPanel.curState != menuStates.Rails || !MenuPanel.IsShowing()) {
			MenuPanel.Instance.ActivateState("menuRailsBtn");
		}

        DialogController.SuppressUnload();

        // Reselects the railway that was last chosen for building before the dialog closes.
        RailWay.setRailWayForBuild(RailWay.lastSelectedForBuild);
        
        if (bridge.id == 12)
        {
            if (TaskController.CheckTaskName("connectSpecificStationB"))
            {
                Task task = TaskController.GetTask("connectSpecificStationB");
                // If the connect task's get-it-done was clicked, the build buttons are shown for
                // the selected railway, but only when the rails menu is showing and a railway is
                // selected.
                if (task.isGetItDoneClicked == true)
                {
                    if (MenuPanel.curState == menuStates.Rails && MenuPanel.IsShowing() && RailWay.SelectedForBuild != null)
                    {
                        GameInfo.Instance.OnShowBuildButtons(RailWay.SelectedForBuild.name, true);
                    }
                }
            }
        }
        
        base.OnOkBtnClicked();
    }
	
	/// <summary>
	/// The only caller that passes isPopUp true, which lets a finished guide put its arrow on the
	/// OK button.
	/// </summary>
	public override void onPopUp(){
		ProcessArrow(true);
	}
}
