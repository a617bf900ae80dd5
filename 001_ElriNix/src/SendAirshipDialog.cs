/*
 * Lets the player fill two helper slots for a station's airship, one for a resource and one for a
 * friend. Each slot is filled either by a friend picked from a list, who is sent a request
 * message, or by the paid bot. Slot state lives in the station's airship_friend_resource and
 * airship_friend strings and is read as containing "u" for a friend id, exactly "bot", containing
 * "accept" or "reject", or anything else for an empty slot. city, resourceName and invoke are
 * static because the static friend-choice callbacks use them and reopen the dialog through
 * selfInvoke. Closing through OK or No launches the airship when both slots hold "accept" or
 * "bot".
 */
using System;
using System.Collections;
using UnityEngine;

public class SendAirshipDialog : Dialog
{
	#region Variables

	private int dlgWidth = 550;
	private int dlgHeight = 520;
	
	private Rect firstBtnRect;
	private Rect secondBtnRect;
	private Rect thirdBtnRect;
	private static string resourceName;
	
	private Texture girl;
	private Texture friendPanel;
	private Texture addFriend;
	private Texture bot;
	private Texture boy;

	private Texture resourceFriendAvatar;
	private Texture FriendAvatar;

	private Texture resource;
	private Texture resourceActive;
	private Texture friend;
	private Texture friendActive;

	private static Station city;

	/// <summary>
	/// Set by selfInvoke; tells Activate to reload the textures for the station held in the static
	/// city.
	/// </summary>
	private static bool invoke;
	
	#endregion
	public SendAirshipDialog()
	{
	
	}

	#region Functions

	/// <summary>
	/// Must run before the dialog is drawn: it stores the station, loads the slot textures and, if
	/// the station has no resource yet, picks one.
	/// </summary>
	public void setParams(Station _params)
	{
		city = _params;
		
		Debug.Log("I set params");
		Debug.Log("I invoke dialog");
		
		girl = Core.loadTexture("GUI/girl/deta4ca03");
		addFriend = Core.loadTexture ("GUI/buttons/menu/addFriend");
		friendPanel = Core.loadTexture ("GUI/panels/friendPanel");
		bot = Core.loadTexture ("GUI/panels/avatar_bot");
		boy = Core.loadTexture("GUI/panels/avatar_boy");
		
		if (city.airship_resource == 0)
		{
			getResource ();
		}
		
		// Only the values 1 to 3 choose textures and a name; any other value leaves resource and
		// resourceActive unset.
		if (city.airship_resource == 1)
		{
			resource = Core.loadTexture ("GUI/Airship/Ballast");
			resourceActive = Core.loadTexture ("GUI/Airship/balast_on");
			resourceName = _("Ballast");
		} 
		else if(city.airship_resource == 2)
		{
			resource = Core.loadTexture ("GUI/Airship/Diesel");
			resourceActive = Core.loadTexture ("GUI/Airship/diesel_on");
			resourceName = _("Diesel");
		}
		else if(city.airship_resource == 3)
		{
			resource = Core.loadTexture ("GUI/Airship/Helium");
			resourceActive = Core.loadTexture ("GUI/Airship/Helium_on");
			resourceName = _("Helium");
		}
		
		friend = Core.loadTexture ("GUI/Airship/Invitevisa");
		friendActive =  Core.loadTexture ("GUI/Airship/invitevisa_on");

		FriendHelper.GetAcceptsRejects();

	} // setParams()
	
	private void getResource ()
	{
		if (city.airship_resource == 0)
		{
			// Range with float bounds returns a value in [1, 3.99] and the cast truncates it, so
			// the result is 1, 2 or 3; e.g. 3.7 becomes 3 (Helium). The choice is saved at once so
			// it survives reopening.
			city.airship_resource = (int)UnityEngine.Random.Range(1f,3.99f);
			city.saveStationState();
		}
		else
		{
			return;
		}
		
	} // getResource();
	
	private void Awake()
	{
		isNO = false;

		LoadTextures();
		typeDialog = 66;
		width = dlgWidth;
		height = dlgHeight;
		
		title = _("sendAirship");
		
		BasicStart();
	} // Awake()
	
	public static void resourceFriendSelected(string friendId)
	{
		bool need_self_rejects = true;

		// For a non-bot id that matches a busy entry, an empty id only reopens the dialog. A real
		// id reopens it, shows the busy notice and blocks the request below.
		foreach (string stringValue in FriendHelper.busyFriendsAirship)
		{
			if (stringValue.Contains(friendId) || stringValue.Contains (friendId))
			{
				if (string.Compare("bot", friendId) != 0)
				{
					if (string.Compare(string.Empty,friendId) == 0)
					{
						selfInvoke ();
					}
					else
					{
						selfInvoke ();
						DialogController.ShowFriendBusyDialog();
						need_self_rejects = false;
					}
				}
			}
		}
		if (friendId.Contains ("bot") && need_self_rejects)
		{
			// The bot charges COST_SEND_AirShip_1 gold. On success the resource slot becomes "bot"
			// and is saved; otherwise the shortfall goes to ShowUpsDialog, e.g. a cost of 10 with
			// 4 gold passes 6.
			if (Core.addGold(-(int)Core.getConstant("COST_SEND_AirShip_1"),false)) 
			{
				selfInvoke ();
				city.airship_friend_resource = "bot";
				city.saveStationState();
			}
			else
			{
				selfInvoke ();
				DialogController.ShowUpsDialog(true, (int)Core.getConstant("COST_SEND_AirShip_1") - Core.getGold());
			}
		}
		if(friendId.Contains("u") && need_self_rejects)
		{
			// Sends the helpWithAirship request with the resource name, records the friend in the
			// resource slot, marks the friend busy, then reopens the dialog.
			MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(friendId, "helpWithAirship", resourceName)); // Посылаем запрос на получения ресурса другу
			city.airship_friend_resource = friendId;
			city.saveStationState();
			FriendHelper.addBusyFriendAirship (friendId);
			selfInvoke();
		}
	} //resourceFriendSelected (...)
	
	public static void friendSelected(string friendId)
	{
		bool need_self_rejects = true;
		
		foreach (string stringValue in FriendHelper.busyFriendsAirship)
		{
			if (stringValue.Contains(friendId) || stringValue.Contains (friendId))
			{
				if (string.Compare("bot", friendId) != 0)
				{
					if (string.Compare(string.Empty,friendId) == 0)
					{
						selfInvoke ();
					}
					else
					{
						selfInvoke ();
						DialogController.ShowFriendBusyDialog();
						need_self_rejects = false;
					}
				}
			}
		}
		// This bot branch runs without checking need_self_rejects, and the friend request below
		// carries "guest" instead of a resource name.
		if (friendId.Contains ("bot"))
		{
			if (Core.addGold (-(int)Core.getConstant ("COST_SEND_AirShip_1"), false)) 
			{
				selfInvoke ();
				city.airship_friend = "bot";
				city.saveStationState ();
			}
			else
			{
				selfInvoke ();
				DialogController.ShowUpsDialog(true, (int)Core.getConstant ("COST_SEND_AirShip_1") - Core.getGold ());
			}
		} 
		else if (friendId.Contains ("u") && need_self_rejects)
		{
			MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend (friendId, "helpWithAirship", "guest")); // Посылаем запрос на помощь другу
			city.airship_friend = friendId;
			city.saveStationState ();
			FriendHelper.addBusyFriendAirship (friendId);
			selfInvoke();
		}
		
	} //friendSelected (...)

	private static void selfInvoke()
	{
		// The dialog is shown with null instead of a station, so this flag is what makes Activate
		// rebuild its textures from the static city.
		invoke = true;
		DialogController.ShowSendAirshipDialog(null);
	} // selfInvoke ()
	
	public override void DialogPreInit(int wnd)
	{
		TopDialogRealrect = new Rect((1024 - dlgWidth) / 2 - left, 10f, dlgWidth - 2, dlgHeight - 4);
		
		DrawWindowCenter(TopDialogRealrect);
		DrawWindowBorder(TopDialogRealrect);
	} // DialogPreInit ()
	
	private Texture getTexture (string id)
	{
		// Friend ids are tested first, so any id containing "u" gets the boy avatar; exactly "bot"
		// gets the bot avatar, and anything else gets the add-friend picture.
		if (id.Contains("u")) {return boy;}
		if (string.Compare(id, "bot") == 0){return bot;}
		return addFriend;
	} // getTexture (string id)
	
	private bool have_some (string id)
	{
		if (id.Contains ("u") || string.Compare (id, "bot") == 0) {return true;}
		return false;
		
	} // bool have_some (string id)
	
	private void DrawElement (Vector2 position, string id, bool res)
	{
		// Clicking a filled slot opens the cancel dialog with [city, res]. Clicking an empty slot
		// opens the friend chooser with the static callback for that slot and closes this dialog.
		if(GUI.Button (new Rect(position.x, position.y, getTexture(id).width, getTexture(id).height), getTexture(id)))
		{
			if (have_some (id))
			{
				ArrayList tmp = new ArrayList();
				tmp.Add(city);
				tmp.Add(res);
				DialogController.ShowCancelAirshipDialog(false, tmp);
			}
			else if(res)
			{
				MenuPanel.Instance.ActivateFriendChoice(resourceFriendSelected);
				Deactivate ();
			}
			else
			{
				MenuPanel.Instance.ActivateFriendChoice(friendSelected);
				Deactivate ();
			}
		}
		GUI.DrawTexture(new Rect(position.x-5, position.y - 5, friendPanel.width, friendPanel.height), friendPanel);
		if (string.Compare(id, "bot") == 0)
		{
			GUI.DrawTexture(new Rect(position.x + bot.width - taskCompletedIcon.width/2, position.y + bot.height - taskCompletedIcon.height/2, taskCompletedIcon.width, taskCompletedIcon.height), taskCompletedIcon);
		}
		else if (!id.Contains ("u"))
		{
			// Empty slots, neither "bot" nor a friend id, get a paid button. It fills the slot
			// with the bot directly, spending COST_SEND_AirShip_1 and writing to the resource or
			// friend field according to res.
			GUIStyle btnGoldStyle = new GUIStyle();
			btnGoldStyle.normal.background = (Texture2D)btnGold1;
			btnGoldStyle.normal.textColor = labelColor;
			btnGoldStyle.hover.background = (Texture2D)btnGold2;
			btnGoldStyle.hover.textColor = labelColor;
			btnGoldStyle.alignment = TextAnchor.MiddleLeft;
			btnGoldStyle.contentOffset = new Vector2(4f, 0);
			
			if (GUI.Button(new Rect(position.x - 45, position.y + 90, btnGold1.width * 0.9f, btnGold1.height * 0.6f), _("askKaty") + " " + Core.getConstant ("COST_SEND_AirShip_1"), btnGoldStyle))
			{
				if (res)
				{
					if (Core.addGold (-(int)Core.getConstant ("COST_SEND_AirShip_1"), false))
					{
						city.airship_friend_resource = "bot";
						city.saveStationState();
					}
					else
					{
						DialogController.ShowUpsDialog(true, (int)Core.getConstant ("COST_SEND_AirShip_1") - Core.getGold ());
					}
				}
				else
				{
					if (Core.addGold (-(int)Core.getConstant ("COST_SEND_AirShip_1"), false))
					{
						city.airship_friend = "bot";
						city.saveStationState();
					}
					else
					{
						DialogController.ShowUpsDialog(true, (int)Core.getConstant ("COST_SEND_AirShip_1") - Core.getGold ());
					}
					city.saveStationState();
				}
			}
			GUI.DrawTexture(new Rect(position.x + 82, position.y + 93, coinsGold.width * 0.7f, coinsGold.height * 0.6f), coinsGold);
		}
		
		// An accepted slot shows the completed icon at the avatar's lower right, in the same spot
		// used for the bot.
		if (id.Contains ("accept"))
		{
			GUI.DrawTexture(new Rect(position.x + bot.width - taskCompletedIcon.width/2, position.y + bot.height - taskCompletedIcon.height/2, taskCompletedIcon.width, taskCompletedIcon.height), taskCompletedIcon);
		}
		
		if (id.Contains ("reject"))
		{
			GUIStyle label3DStyle = new GUIStyle();
			// This sets the label colour on the shared GUI skin before the refusal label is drawn.
			GUI.skin.label.normal.textColor = highlightColor;
			Functions.Label3D(new Rect(position.x + bot.width - taskCompletedIcon.width/2 - 65, position.y + bot.height - taskCompletedIcon.height/2 - 30, 100, 50), _("refused"), Color.black);
		}

		// The large icons at fixed x 240 for the resource and 402 for the friend switch to their
		// active versions once the slot holds a friend id or the bot.
		if (have_some (id))
		{
			if (res)
			{
				GUI.DrawTexture(new Rect(240, 200, resourceActive.width,resourceActive.height) ,resourceActive);
			}
			else
			{
				GUI.DrawTexture(new Rect(402, 200, friendActive.width,friendActive.height) ,friendActive);
			}
		}
		else
		{
			if (res)
			{
				GUI.DrawTexture(new Rect (240, 200, resource.width,resource.height) , resource);
			}
			else
			{
				GUI.DrawTexture(new Rect (402, 200, friend.width,friend.height) , friend);
			}
		}
			
	} //DrawElement (...)

	public override void DialogInit(int wnd)
	{
		DrawWindowCenter(backWnd,
			new Rect(180, 60, dlgWidth - 200, dlgHeight - 85), 8f, 8f, 8f, 8f,
						new Rect(8f, 8f, 16f, 16f));
		
		DrawWindowBorder(backWnd,
						new Rect(180, 60, dlgWidth - 200, dlgHeight - 85), 8f, 8f, 8f, 8f);
		
		GUIStyle label3DStyle = new GUIStyle();
		label3DStyle.alignment = TextAnchor.UpperCenter;
		label3DStyle.wordWrap = true;
		label3DStyle.font = skin.label.font;
		label3DStyle.normal.textColor = highlightColor;
		
		GUI.DrawTexture(new Rect(0,179, girl.width, girl.height), girl);
		GUI.Label(new Rect(200f, 60f, 320f, 150f), _("SendAirshipInfo"));
		
		// res is true for the resource slot and false for the friend slot. It decides which
		// station field, callback and icon each slot uses.
		DrawElement (new Vector2(260,343), city.airship_friend_resource, true);
		DrawElement (new Vector2(422,343), city.airship_friend, false);
		GUI.Label(new Rect(235, 310, 110,30), resourceName, label3DStyle);
		GUI.Label(new Rect(412, 310, 80,80), _("Friend"), label3DStyle);
	} //DialogInit()

	public override void OnOkBtnClicked()
	{
		// Both OK and No try to launch before closing, so closing either way can send the airship.
		OnTrySendAirship();
		base.OnOkBtnClicked();
	}// OnOkBtnClicked()

	public override void OnNoBtnClicked()
	{
		OnTrySendAirship();
		base.OnNoBtnClicked();
	}// OnNoBtnClicked()

	private void OnTrySendAirship()
	{
		// A launch needs both slots to contain "accept" or "bot"; otherwise closing changes
		// nothing.
		if (city.airship_friend_resource.Contains ("accept") || city.airship_friend_resource.Contains ("bot"))
		{
			if (city.airship_friend.Contains ("accept") || city.airship_friend.Contains ("bot"))
			{
				AirshipScript airship = city.AirshipObj.GetComponent<AirshipScript>();
				airship.fly = true; // Посылаем аэроплан по дороге
				// Core.getTime() divided by 1000 is stored on both the airship and the station,
				// and the station is saved.
				airship.setStartTime((int)(Core.getTime()/1000));
				city.airship_time = (int)(Core.getTime()/1000); // Сохраняем время отправки
				city.saveStationState();
				
				/* Отправляем сообщение с благодарностью за ускорения доставок */
				string toFriend = city.airship_friend;
				// Removing the "accept" marker gives the recipient id; a bot slot leaves "bot" as
				// the recipient.
				if (city.airship_friend.Contains("accept"))
				{
					toFriend = city.airship_friend.Replace("accept", String.Empty);
				}
				Hashtable para = new Hashtable();
				Hashtable resultInfo = Core.getUserInfo();
				Debug.Log(JSON.JsonEncode(resultInfo));
				
				// The user info must hold a "user" table with string name, avatar and level
				// values; a value of another type makes its cast throw.
				Hashtable data = (Hashtable)resultInfo["user"];
				Debug.Log (JSON.JsonEncode(data));
				
				para ["name"] = (string)data ["name"];
				para ["ava"] = (string)data ["avatar"];
				para ["text"] = Initializer.Localize("AirshipBackThankYou");
				para ["lvl"] = (string)data ["level"];
				para["time"] = city.airship_time.ToString();
				
				MenuPanel.Instance.StartCoroutine (DataServerCS.sendMessageToFriend (toFriend, "moneyForInvite", JSON.JsonEncode (para)));
				Debug.Log(JSON.JsonEncode(para));
			}
		}
	} // OnTrySendAirship()

	public override void Activate()
	{	
		ArrowController.ShowArrowOnRes (false);
		
		// When reopened through selfInvoke, this repeats the texture and name loading from
		// setParams for the static city.
		if (invoke)
		{
			girl = Core.loadTexture("GUI/girl/deta4ca03");
			addFriend = Core.loadTexture ("GUI/buttons/menu/addFriend");
			friendPanel = Core.loadTexture ("GUI/panels/friendPanel");
			bot = Core.loadTexture ("GUI/panels/avatar_bot");
			boy = Core.loadTexture("GUI/panels/avatar_boy");
			
			if (city.airship_resource == 1)
			{
				resource = Core.loadTexture ("GUI/Airship/Ballast");
				resourceActive = Core.loadTexture ("GUI/Airship/balast_on");
				resourceName = _("Ballast");
			} 
			else if(city.airship_resource == 2)
			{
				resource = Core.loadTexture ("GUI/Airship/Diesel");
				resourceActive = Core.loadTexture ("GUI/Airship/diesel_on");
				resourceName = _("Diesel");
			}
			else if(city.airship_resource == 3)
			{
				resource = Core.loadTexture ("GUI/Airship/Helium");
				resourceActive = Core.loadTexture ("GUI/Airship/Helium_on");
				resourceName = _("Helium");
			}
			
			friend = Core.loadTexture ("GUI/Airship/Invitevisa");
			friendActive =  Core.loadTexture ("GUI/Airship/invitevisa_on");
		}
		base.onActivated ();
		
	} //Activate()

	public override void Deactivate()
	{
		// This only calls onDeactivated.
		base.onDeactivated ();
	}

	#endregion
}// class SendAirshipDialog
