/*
 * Runs the send-airship dialog for one station, where two slots must be filled before the airship
 * can fly: slot 0 by someone who brings the station's airship resource, and slot 1 by a friend.
 * setParams is expected before drawing, because every other member reads the static city it
 * stores. Each slot's state is a station string: empty, "bot" (paid for with gold), or a friend id
 * that may carry an "accept" or "reject" marker. The static picker callbacks write these strings
 * and reopen the dialog through selfInvoke. ReDrawElement then turns each string into visible
 * widgets. Closing with either button flies the airship once both slots have accepted or hold the
 * bot.
 */
using UnityEngine;
using System;
using System.Collections;
public class UISendAirshipDialog : UIDialog
{
    private int dlgWidth = 550;
    private int dlgHeight = 570;
	
	/// <summary>
	/// Each widget array holds one entry per slot: index 0 is the resource slot, read from
	/// city.airship_friend_resource, and index 1 is the friend slot, read from city.airship_friend.
	/// </summary>
	private UIButton[] faceBtn = new UIZoomButton[2];

	private UISprite[] taskComIcon = new UISprite[2];
	private UISprite[] faceSprite = new UISprite[2];
	
	private UIButton[] btn = new UIButton[2];
	private UISprite[] coinsSprite = new UISprite[2];
	private UISprite[] friendPanelSprite = new UISprite[2];
	private UITextInstance[] askKatyLabel = new UITextInstance[2];
	
    
	private UITextInstance[] friendNameLabel = new UITextInstance[2];
		
	
    private UITexture girl;
    private UITexture friendPanel;
    private UITexture addFriend;
    
	private UITexture botAva;
    private UITexture boyAva;
    private UITexture girlAva;
    private UITexture nobodyAva;
	
	private UITexture resourceFriendAvatar;
    private UITexture FriendAvatar;
    
	private UISprite[] resSprite = new UISprite[2];
	private UISprite[] resSpriteOn = new UISprite[2];
	
    private UITexture resource;
    private UITexture resourceActive;
    private UITexture friend;
    private UITexture friendActive;

    private Rect firstBtnRect;
    private Rect secondBtnRect;
    private Rect thirdBtnRect;
	
    /// <summary>
    /// These are static so the static picker callbacks can reach the station and the resource name
    /// while the dialog is deactivated.
    /// </summary>
    private static string resourceName;
    private static string resourceNameForLabel;
	private static Station city;
	private bool inited;
	private static bool invoke;
    /// <summary>
    /// One row per slot, holding the first five text instances that Label3D returns for the refused
    /// caption.
    /// </summary>
    private UITextInstance [,] refusedLavel = new UITextInstance[2,5];

    public void setParams(Station _params)
    {
        city= _params;
        ESDebug.Log("I set params");
        ESDebug.Log("I invoke dialog");
		// Textures are loaded here rather than in Start, and Activate repeats this loading when
		// the dialog is reopened through selfInvoke.
		girl = base.UILoadTexture(@"GUI/girl/deta4ca03");
        addFriend = base.UILoadTexture(@"GUI/buttons/menu/addFriend");
        friendPanel = base.UILoadTexture(@"GUI/panels/friendPanel");
        
		botAva = base.UILoadTexture(@"GUI/panels/avatar_bot");
        boyAva = base.UILoadTexture(@"GUI/panels/avatar_boy");
        girlAva = base.UILoadTexture(@"GUI/panels/avatar_girl");
        nobodyAva = base.UILoadTexture(@"GUI/panels/avatar_nobody");

		// A station without a resource gets one now, so a fresh station always lands in one of the
		// three branches below.
		if(city.airship_resource == 0)
		{
			getResource();
		}
		
        if (city.airship_resource == 1)
        {
            resource = UIDialog.Ballast;
            resourceActive = UIDialog.BalastActive;
			resourceNameForLabel= DialogBase._("Ballast");
			resourceName= "Ballast";
        }
        else if (city.airship_resource == 2)
        {
            resource = UIDialog.Diesel;
            resourceActive = UIDialog.DieselActive;
			resourceNameForLabel= DialogBase._("Diesel");
			resourceName= "Diesel";
        }
        else if (city.airship_resource == 3)
        {
            resource = UIDialog.Helium;
            resourceActive = UIDialog.HeliumActive;
			resourceNameForLabel= DialogBase._("Helium");
			resourceName= "Helium";
        }

        friend = UIDialog.Invitevisa;
        friendActive = UIDialog.InvitevisaActive;
		
		FriendHelper.GetAcceptsRejects();
    }

    private void getResource()
    {
        // The resource is drawn and saved only while none is set, so the choice persists for the
        // station; any nonzero value is left as it is.
        if (city.airship_resource == 0)
        {
            // The integer overload excludes its upper bound, so the resource index is 1, 2 or 3.
            city.airship_resource = UnityEngine.Random.Range(1, 4);
            city.saveStationState();
        }
        else
        {
            return;
        }
	}

    private void Start()
    {
        isNO = false;
        base.LoadTextures();
        typeDialog = 66;
        // The window size comes from dlgWidth and dlgHeight, which DialogPreInit also uses to
        // place the frame.
        width = dlgWidth;
        height = dlgHeight;
        title = DialogBase._("sendAirship");
        base.BasicStart();
        base.Construct();
    }
  
    /// <summary>
    /// Callback for the friend picker opened from the resource slot. A busy friend shows the busy
    /// dialog and blocks the rest. "bot" costs COST_SEND_AirShip_1 gold, and an id containing "u"
    /// needs an internet connection and sends a help request. Each branch reopens this dialog
    /// through selfInvoke.
    /// </summary>
    public static void resourceFriendSelected(string friendId)
    {
		bool ok = true;
        // An empty id matches every busy entry, since Contains with an empty string is true; it
        // then only reopens the dialog, without the busy message.
        foreach (String str in FriendHelper.busyFriendsAirship)
        {
            if (str.Contains(friendId) && String.Compare(friendId, "bot") != 0)
            {
                selfInvoke();
                if (String.Compare(friendId, String.Empty) != 0)
                {
                    DialogController.ShowFriendBusyDialog();
                    ok = false;
                }
            }
        }
        if (friendId.Contains("bot") && ok)
        {
            // When addGold reports failure, the top-up dialog is asked for the cost minus current
            // gold; for example, a cost of 10 and 4 gold asks for 6.
            if (Core.addGold(-(int)Core.getConstant("COST_SEND_AirShip_1"), 2303))
            {
                selfInvoke();
                city.airship_friend_resource = "bot";
                city.saveStationState();
            }
            else
            {
                selfInvoke();
                DialogController.ShowUpsDialog(true, (int)Core.getConstant("COST_SEND_AirShip_1") - Core.getGold());
            }
        }
        // Friend ids are recognised by containing "u", and the request carries resourceName as its
        // payload. The id is stored and marked busy only when a connection exists, so an offline
        // pick leaves the slot unchanged.
        if (friendId.Contains("u") && ok)
        {
            Core.internetConnection();
            if (Core.isInternetConnection)
            {
                MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendId, "helpWithAirship", resourceName));
                city.airship_friend_resource = friendId;
                city.saveStationState();
                FriendHelper.addBusyFriendAirship(friendId);
                selfInvoke();
            }
            else
            {
                selfInvoke();
                DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"), "deta4ca03", Initializer.Localize("noInternetTitle"));
            }
        }
    }
	
	/// <summary>
	/// Same flow as resourceFriendSelected, but for the friend slot: it writes city.airship_friend,
	/// sends "guest" as the payload and stops scanning at the first busy match.
	/// </summary>
	public static void friendSelected(string friendId)
	{
        bool ok = true;
	    foreach (String str in FriendHelper.busyFriendsAirship)
	    {
	        if (str.Contains(friendId) && String.Compare(friendId, "bot") != 0)
	        {
	            selfInvoke();
                if (String.Compare(friendId, String.Empty) != 0)
                {
                    DialogController.ShowFriendBusyDialog();
                    ok = false;
	                break;
	            }
	        }
	    }
		if(friendId.Contains("bot"))
		{
			if(Core.addGold(-(int)Core.getConstant("COST_SEND_AirShip_1"), 2304))
			{
				city.airship_friend= "bot";
				city.saveStationState();
				selfInvoke();
			}
			else
			{
				selfInvoke();
				DialogController.ShowUpsDialog(true, (int)Core.getConstant("COST_SEND_AirShip_1") - Core.getGold());
			}
		}
		else if (friendId.Contains("u") && ok)
		{
			Core.internetConnection();
			if(Core.isInternetConnection)
			{
				MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendId,"helpWithAirship","guest"));
				city.airship_friend= friendId;
				city.saveStationState();
                FriendHelper.addBusyFriendAirship(friendId);
				selfInvoke();
			}
			else
			{
                selfInvoke();
				DialogController.ShowSpecialContractInfoDialog(Initializer.Localize("noInternetMsg"),"deta4ca03", Initializer.Localize("noInternetTitle"));
			}
		}
	}
	
	/// <summary>
	/// The static invoke flag is set before showing, so Activate reloads the textures and the
	/// resource art for the station.
	/// </summary>
	public static void selfInvoke()
	{
		invoke = true;
		DialogController.ShowSendAirshipDialog();
	}
	
	public override  void DialogPreInit(int wnd)
	{
		 // Centres the frame in a 1024-wide layout, with left subtracted; with dlgWidth 550, x is
		 // 237 minus left.
		 TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10, dlgWidth - 2, dlgHeight - 4);
         base.DrawWindowCenter(TopDialogRealrect);
         base.DrawWindowBorder(TopDialogRealrect);
	}
	
	/// <summary>
	/// Picks the avatar texture for a slot string. Accept and reject markers are removed first, so
	/// "u5accept" matches friend id "u5". A friend id maps avatar 0, 1 and 2 to nobody, boy and
	/// girl; an unknown id or another code falls back to nobodyAva. "bot" gives the bot avatar, and
	/// anything else, such as an empty slot, gives the add-friend button.
	/// </summary>
	private UITexture getTexture(string id)
	{
		if(id.Contains("accept"))
		{
			id=id.Replace("accept", String.Empty);
		}
		if(id.Contains("reject"))
		{
			id=id.Replace("reject", String.Empty);
		}
		if(id.Contains("u"))
		{
			ArrayList friends = Core.GetFriends();
			for(int i = 0; i <friends.Count; i++)
			{
				Hashtable friend = (Hashtable)friends[i];
				if(friend["id"].ToString()==id)
				{
					switch(Convert.ToInt32(friend["avatar"]))
					{
					    case 0:
					   		 {
					   		 	return nobodyAva;
					    	}
					    case 1:
					   		 {
					   		 	return boyAva;
					    	}
					    case 2:
					   		 {
					   		 	return girlAva;
					    	}
				    }
				}
			}
			return nobodyAva;
		}
		if(String.Compare(id,"bot") == 0)
		{
			return botAva;
		}
		return addFriend;
	}
	
	/// <summary>
	/// True when a slot is filled, either by a friend id (any string containing "u") or by exactly
	/// "bot"; an empty string gives false.
	/// </summary>
	private bool have_some(string id)
	{
		if(id.Contains("u") || String.Compare(id,"bot") == 0)
			return true;
		return false;
	}
	
	/// <summary>
	/// Builds every widget of one slot with all of them hidden except the name label, so
	/// ReDrawElement can later show the right subset. Rect sizes come from the bot avatar, so the
	/// face button keeps one size whatever avatar is shown.
	/// </summary>
	private void CreateElevent(Vector2 position, int itemId)
	{
		
		ESDebug.Log(" ------- CreateElevent itemId = " +itemId);
		faceBtn[itemId] = GUIButton(
			new Rect(position.x, position.y, getTexture("bot").width, getTexture("bot").height)
			, string.Empty,
			delegate {
				// A filled slot opens the cancel dialog with the station and whether this is the
				// resource slot. An empty slot opens the friend picker with the matching static
				// callback and deactivates this dialog, which the callback later reopens.
				if(have_some(itemId==0?city.airship_friend_resource:city.airship_friend))
				{
					ArrayList list = new ArrayList();
					list.Add(city);
					list.Add(itemId==0);
					DialogController.ShowCancelAirshipDialog(false,list);
				}
				else if(itemId==0)
				{
	                MenuPanel.Instance.ActivateFriendChoice(resourceFriendSelected);
	                Deactivate();
				}
				else
				{
					MenuPanel.Instance.ActivateFriendChoice(friendSelected);
	                Deactivate();
				}
			}
		);
		faceSprite[itemId] = GUIDrawTexture(
			new Rect(position.x, position.y, getTexture("bot").width, getTexture("bot").height),
			getTexture("bot"));

		faceSprite[itemId].hidden = true;
		((UITouchableSprite)faceBtn[itemId]).hidden = true;
		
		friendPanelSprite[itemId]= GUIDrawTexture(
			new Rect(position.x-5, position.y-5, friendPanel.width, friendPanel.height),
			friendPanel);
		
		friendPanelSprite[itemId].hidden = true;
		
		taskComIcon[itemId] = GUIDrawTexture(
			new Rect(position.x + botAva.width-taskCompletedIcon.width/2, position.y + botAva.height-taskCompletedIcon.height/2, taskCompletedIcon.width, taskCompletedIcon.height),
			taskCompletedIcon);
		taskComIcon[itemId].hidden = true;
		
		// The gold button assigns "bot" to this slot and then redraws the slot.
		btn[itemId]= GUIButton(
			new Rect(position.x -45, position.y + 90, UIDialog.btnGold1.width*0.9f, UIDialog.btnGold1.height*0.6f),
			UIDialog.btnGold1,
			delegate {
				if(itemId==0)
				{
					if(Core.addGold(-(int)Core.getConstant("COST_SEND_AirShip_1"), 2303))
					{
				   		city.airship_friend_resource= "bot";
						city.saveStationState();
					}
					else
					{
				    	DialogController.ShowUpsDialog(true, (int)Core.getConstant("COST_SEND_AirShip_1") - Core.getGold());
				    }
				}
				else
				{
					if(Core.addGold(-(int)Core.getConstant("COST_SEND_AirShip_1"), 2304))
					{
				   		city.airship_friend = "bot";
						city.saveStationState();
					}
					else
					{
				    	DialogController.ShowUpsDialog(true, (int)Core.getConstant("COST_SEND_AirShip_1") - Core.getGold());
				    }
					   city.saveStationState();
				}
				// These positions must match the ones DialogInit and onPopUp use, or the slot
				// would move after paying.
				int tmp = 0;
				Vector2 pos;
				if(itemId == 0)
				{
					pos = new Vector2(260f,363f);
					tmp = 0;
				}
				else
				{
					 pos = new Vector2(422f,363f);
					tmp = 1;
				}
				ReDrawElement(pos, tmp);
			}
		);
		
		((UITouchableSprite)btn[itemId]).hidden = true;
		
		
		coinsSprite[itemId]= GUIDrawTexture(
			new Rect(position.x + 79, position.y + 93, UIDialog.coinsGold.width*0.7f, UIDialog.coinsGold.height*0.6f),
			UIDialog.coinsGold);
		
		
		coinsSprite[itemId].hidden = true;
		
		// The shown price is the constant times Core.deflatio, cut to an int; a cost of 10 with
		// deflatio 1.5 displays 15.
		askKatyLabel[itemId]=GUILabel(new Rect(position.x-49, position.y + 90, UIDialog.btnGold1.width*0.9f, UIDialog.btnGold1.height*0.6f),
			DialogBase._("askKaty")+ " " + ((int)(Core.getConstant("COST_SEND_AirShip_1")*Core.deflatio)).ToString(),
			new UITextStyle(UIDialog.textStyle){color=DialogBase.labelColor});

		askKatyLabel[itemId].hidden = true;
		
		string nameFriend= String.Empty;
		// The name comes from the friends-list entry whose id equals the slot string exactly, so a
		// string carrying a marker finds no entry and the name stays empty; "bot" uses the
		// localized name instead.
		string friendKey = itemId == 0?city.airship_friend_resource:city.airship_friend;
		
		ArrayList friends = Core.GetFriends();
		foreach(Hashtable friend in friends)
		{
			if(friendKey == (string)friend["id"])
			{
				nameFriend = (string)friend["name"];
			}
		}
		if(friendKey == "bot")
		{
			nameFriend = DialogBase._("katy");
		}
		friendNameLabel[itemId]=GUILabel(new Rect(left + position.x-220, top + position.y +4, getTexture(friendKey).width, getTexture(friendKey).height),nameFriend);
		
        friendNameLabel[itemId].hidden = false;

        UITextInstance[] labels = Label3D(new Rect(position.x + botAva.width - taskCompletedIcon.width / 2 - 65, position.y + botAva.height - taskCompletedIcon.height / 2 - 30, 100, 50),
                                       DialogBase._("refused"),
                                       Color.black);

        for (int i = 0; i < 5; i++)
        {
            refusedLavel[itemId, i] = labels[i];
            refusedLavel[itemId, i].hidden = true;

        }

	}
	
	/// <summary>
	/// Sets one slot's visibility from its slot string. Everything is reset first and the face is
	/// drawn with the slot's avatar. "bot" shows the completed icon; a string without "u" (empty
	/// slot) shows the gold button, price and coins and hides the name; a friend hides the face
	/// button. An "accept" marker adds the completed icon, and a "reject" marker restores the face
	/// button and shows the refused caption. Finally, the icon above the slot switches between its
	/// plain and active texture.
	/// </summary>
	private void ReDrawElement(Vector2 position, int itemId)
	{
		ESDebug.Log(" ------- ReDrawElement itemId = " +itemId);
		((UITouchableSprite)faceBtn[itemId]).hidden = false;
		((UITouchableSprite)btn[itemId]).hidden = true;
		askKatyLabel[itemId].hidden = true;
		friendNameLabel[itemId].hidden = false;
		coinsSprite[itemId].hidden = true;
		taskComIcon[itemId].hidden = true;
		
		faceSprite[itemId].hidden = false;
		friendPanelSprite[itemId].hidden = false;
		string friendKey = itemId == 0?city.airship_friend_resource:city.airship_friend;
		
        for (int i = 0; i < 5; i++)
        {
            refusedLavel[itemId, i].hidden = true;
        }

		// Unlike the rects given to GUIDrawTexture in CreateElevent, this frame adds left and top
		// to the position.
		faceSprite[itemId].setFrame(new Rect(left + position.x, top + position.y, getTexture(friendKey).width, getTexture(friendKey).height),
				getTexture(friendKey));
		
		if(String.Compare(friendKey,"bot")==0)
		{
			taskComIcon[itemId].hidden = false;
			friendNameLabel[itemId].hidden = false;
		}
		else if(!friendKey.Contains("u"))
		{
			((UITouchableSprite)btn[itemId]).hidden = false;
			askKatyLabel[itemId].hidden = false;
			coinsSprite[itemId].hidden = false;
			friendNameLabel[itemId].hidden = true;
		}
		else
		{
			((UITouchableSprite)faceBtn[itemId]).hidden = true;
		}
        
        if((itemId==0?city.airship_friend_resource:city.airship_friend).Contains("accept"))
        {
            taskComIcon[itemId].hidden = false;
            friendNameLabel[itemId].hidden = false;
        }

        if ((itemId == 0 ? city.airship_friend_resource : city.airship_friend).Contains("reject"))
        {
            friendNameLabel[itemId].hidden = false;
            ((UITouchableSprite)faceBtn[itemId]).hidden = false;
            for (int i = 0; i < 5; i++)
            {
                refusedLavel[itemId, i].hidden = false;
            }
        }

		// The plain icon is shown first and hidden again below if the slot is filled.
		if(resSprite[itemId]!=null)
			resSprite[itemId].hidden = false;
		
		if(have_some(itemId==0?city.airship_friend_resource:city.airship_friend))
		{
			if(itemId==0)
			{
				if(resSprite[itemId]!=null)
				    resSprite[itemId].hidden = true;
				
				// Icons are created on first need and only toggled afterwards, so repeated redraws
				// add no sprites; the position is then set with the y value negated.
				if(resSpriteOn[itemId]==null)
				{
		           	resSpriteOn[itemId] = GUIDrawTexture(new Rect(left + 240, top + 230, resourceActive.width, resourceActive.height), resourceActive);
		           	resSpriteOn[itemId].position = new Vector3(left + 240,-top - 230, 0);
				}
				else
				{
					resSpriteOn[itemId].hidden =false;
				}
			}
			else
			{
				if(resSprite[itemId]!=null)
				    resSprite[itemId].hidden = true;
				if(resSpriteOn[itemId]==null)
				{
		           	resSpriteOn[itemId] = GUIDrawTexture(new Rect(left + 402, top + 230, friendActive.width, friendActive.height), friendActive);
		           	resSpriteOn[itemId].position = new Vector3(left + 402,-top - 230, 0);
				}
				else
				{
					resSpriteOn[itemId].hidden =false;
				}
			}
			return;
		}
		// For an unfilled slot the plain icon replaces the active one: the resource art at x 240
		// for slot 0, and the visa art at x 402 for slot 1.
		if(itemId==0)
		{
			if(resSpriteOn[itemId]!=null)
				resSpriteOn[itemId].hidden = true;
				
			if(resSprite[itemId]==null)
			{
		       	resSprite[itemId] = GUIDrawTexture(new Rect(left + 240, top + 230, resource.width, resource.height), resource);
		       	resSprite[itemId].position = new Vector3(left + 240,-top - 230, 0);
			}
			else
			{
				resSprite[itemId].hidden =false;
			}
		}
		else 
		{
			if(resSpriteOn[itemId]!=null)
				resSpriteOn[itemId].hidden =true;
			
			if(resSprite[itemId]==null)
			{
		       	resSprite[itemId] = GUIDrawTexture(new Rect(left + 402, top + 230, friend.width, friend.height), friend);
		       	resSprite[itemId].position = new Vector3(left + 402,-top - 230, 0);
			}
			else
			{
				resSprite[itemId].hidden =false;
			}
		}
		
	}

    /// <summary>
    /// Both slots are created before they are redrawn, because ReDrawElement only toggles widgets
    /// that CreateElevent built.
    /// </summary>
    public override void DialogInit(int wnd)
    {
        ESDebug.Log(" ------- UISendAitshipDialog.DialogInit");
        base.DrawWindowCenter(UIDialog.backWnd, new Rect(180, 60, dlgWidth - 200, dlgHeight-85), 8f, 8f, 8f, 8f, new Rect(8, 8, 16, 16));
        base.DrawWindowBorder(UIDialog.backWnd, new Rect(180, 60, dlgWidth - 200, dlgHeight-85), 8f, 8f, 8f, 8f);

		UITextStyle newStyle = new UITextStyle(UIDialog.labelStyle);
		newStyle.alignment=TextAnchor.UpperCenter; 
		
        base.GUIDrawTexture(new Rect(0, 223, girl.width, girl.height), girl);
		base.GUILabel(new Rect(200, 70, 320, 150), DialogBase._("SendAirshipInfo"));
		
		CreateElevent(new Vector2(260f, 363f), 0);
		CreateElevent(new Vector2(422f, 363f), 1);
		ReDrawElement(new Vector2(260f, 363f), 0);
		ReDrawElement(new Vector2(422f, 363f), 1);
		
		// Set only after the slots exist, so onPopUp never redraws widgets that were not built
		// yet.
		inited = true;

        base.GUILabel(new Rect(235, 330, 110, 30), resourceNameForLabel, newStyle);
        base.GUILabel(new Rect(412, 330, 80, 80), DialogBase._("Friend"), newStyle);
		
    }

    /// <summary>
    /// Both the OK and No buttons try to send the airship before the base handler runs.
    /// </summary>
    public override void OnOkBtnClicked()
    {
        OnTrySendAirship();
        base.OnOkBtnClicked();

    }

	/// <summary>
	/// Redraws both slots when the dialog comes back on top, showing any slot strings changed
	/// meanwhile.
	/// </summary>
	public override void onPopUp()
	{
		if(inited)
		{
			ReDrawElement(new Vector2(260f, 363f), 0);
			ReDrawElement(new Vector2(422f, 363f), 1);
		}
		base.onPopUp();
	}

    public override void OnNoBtnClicked()
    {
        OnTrySendAirship();
        base.OnNoBtnClicked();
    }

    /// <summary>
    /// Flies only when each slot holds an accept marker or "bot". The friend slot's id, with any
    /// marker removed, then gets a "moneyForInvite" message with the player's name, avatar, level
    /// and a time.
    /// </summary>
    private void OnTrySendAirship()
    {
        if (city.airship_friend_resource.Contains("accept") || city.airship_friend_resource.Contains("bot") )
        {
            if (city.airship_friend.Contains("accept") || city.airship_friend.Contains("bot"))
            {
                city.FlyAirship();
                string friendId = city.airship_friend;
                if (city.airship_friend.Contains("accept"))
                {
                    friendId = city.airship_friend.Replace("accept", String.Empty);
                }

                    Hashtable toFriend = new Hashtable();
                    Hashtable userInfo = Core.getUserInfo();
                    ESDebug.Log(JSON.JsonEncode(userInfo));
                    Hashtable user = (Hashtable)userInfo["user"];
                    ESDebug.Log(JSON.JsonEncode(user));
                    toFriend["name"] = (string)user["name"];
                    toFriend["ava"] = (string)user["avatar"];
                    toFriend["text"] = "AirshipBackThankYou";
                    toFriend["lvl"] = (string)user["level"];
                    // The time is city.airship_time plus the server time difference, which is
                    // parsed as a double and cut toward zero; 1000 plus 30.7 gives "1030".
                    toFriend["time"] = (city.airship_time + (int)Convert.ToDouble(((Hashtable)userInfo["user"])
                        ["timeDifferenceForServer"].ToString())).ToString();

                    MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendId, "moneyForInvite", JSON.JsonEncode(toFriend)));
                    ESDebug.Log(JSON.JsonEncode(toFriend));
            }
        }
    }

    /// <summary>
    /// Reloads textures and resource art only when the dialog was reopened through selfInvoke.
    /// Unlike setParams, it neither draws a random resource nor refreshes accepts and rejects.
    /// </summary>
    public override void Activate()
    {
         ArrowController.ShowArrowOnRes(false);
        if (invoke)
        {
            girl = base.UILoadTexture(@"GUI/girl/deta4ca03");
            addFriend = base.UILoadTexture(@"GUI/buttons/menu/addFriend");
            friendPanel = base.UILoadTexture(@"GUI/panels/friendPanel");

            botAva = base.UILoadTexture(@"GUI/panels/avatar_bot");
            boyAva = base.UILoadTexture(@"GUI/panels/avatar_boy");
            girlAva = base.UILoadTexture(@"GUI/panels/avatar_girl");
            nobodyAva = base.UILoadTexture(@"GUI/panels/avatar_nobody");
            if (city.airship_resource == 1)
            {
                resource = UIDialog.Ballast;
                resourceActive = UIDialog.BalastActive;
                resourceName = "Ballast";
                resourceNameForLabel = DialogBase._("Ballast");
            }
            else if (city.airship_resource == 2)
            {
                resource = UIDialog.Diesel;
                resourceActive = UIDialog.DieselActive;
                resourceName = "Diesel";
                resourceNameForLabel = DialogBase._("Diesel");
            }
            else if (city.airship_resource == 3)
            {
                resource = UIDialog.Helium;
                resourceActive = UIDialog.HeliumActive;
                resourceName = "Helium";
                resourceNameForLabel = DialogBase._("Helium");
            }

            friend = UIDialog.Invitevisa;
            friendActive = UIDialog.InvitevisaActive;
        }
        base.onActivated();
    }

    /// <summary>
    /// Calls onDeactivated directly instead of the base Deactivate.
    /// </summary>
    public override void Deactivate()
    {
        onDeactivated();
    }
}
