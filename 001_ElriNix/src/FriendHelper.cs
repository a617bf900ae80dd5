/*
 * Turns the player's current messages into airship and gift dialogs and tracks which friends are
 * tied up in airship slots. formPeoplesList rebuilds requests from messages whose sender is a
 * known friend. GetAcceptsRejects marks each connected station's friend slot with an accept or
 * reject suffix and queues accepted answers in acceptrejectList, which InvokeDialogSignHere later
 * shows and drains. getMoneyForHelpResource raises congratulationsResource, and
 * InvokeDialogCongratulationsResource shows those messages and clears the flag. All state is
 * static and shared.
 */
using UnityEngine;
using System.Collections;

public class FriendHelper : MonoBehaviour 
{
	/// <summary>
	/// requests is rebuilt by formPeoplesList, and the two busy lists hold friend ids.
	/// acceptrejectList holds tables built by GetAcceptsRejects until InvokeDialogSignHere shows
	/// them.
	/// </summary>
	public static ArrayList requests = new ArrayList();
	public static ArrayList busyFriends = new ArrayList();
	public static ArrayList busyFriendsAirship = new ArrayList();
	public static ArrayList acceptrejectList = new ArrayList();
	
	/// <summary>
	/// Set by getMoneyForHelpResource and cleared only by InvokeDialogCongratulationsResource.
	/// </summary>
	public static bool congratulationsResource = false;
	
	public static void InvokeDialog()
	{
		DialogController.ShowBuyHelpFriendsDialog();
	}
	
	public static void InvokeDialogSignHere()
	{
		// RemoveAt inside the index loop shifts the next entry into slot i, so the index is
		// stepped back after each removal.
		for(int i=0;i<acceptrejectList.Count;i++)
		{
			// Each queued table is shown, passed to DeleteMessage and removed, and the menu's
			// message list is refreshed after every entry. The list is empty on return.
			DialogController.ShowSignHereDialog((Hashtable)acceptrejectList[i]);
			
			Core.DeleteMessage((Hashtable)acceptrejectList[i]);
			acceptrejectList.RemoveAt(i);
			i--;
			MenuPanel.Instance.ResetMessages();
		}
	}
	
	public static void InvokeDialogCongratulationsResource()
	{
		ArrayList messages = Core.GetCurrentMessages();
		// DeleteMessage removes the message from this list, so the index is stepped back; each
		// dialog gets its own table.
		for(int i=0;i<messages.Count;i++)
		{
			Hashtable mess = (Hashtable)messages[i];
			if((string)mess["msgid"] == "moneyForResource")
			{
				// The dialog gets the decoded msgargs JSON under "par", plus the message's
				// creation time and sender.
				Hashtable ht = new Hashtable();
				ht["par"]	   = (Hashtable)JSON.JsonDecode((string)mess["msgargs"]);
				ht["created"]  = mess["created"];
				ht["from"]	   = mess["from"];
				DialogController.ShowAirshipCongratulationsResourceDialog(ht);
				Core.DeleteMessage(mess);	
				i--;
			}
		}
		congratulationsResource = false;
		MenuPanel.Instance.ResetMessages();
	}
	
	public static void getMoneyForHelpResource()
	{
		ArrayList messages = Core.GetCurrentMessages();
		
		// Only ever sets the flag; with no matching message it keeps its previous value.
		if (messages.Count != 0)
		{
			for (int i=0;i<messages.Count;i++)
			{
				Hashtable mess = (Hashtable)messages[i];
				if((string)mess["msgid"] == "moneyForResource")
				{
					congratulationsResource = true;
				}
			}
		}
	}
	
	public static void GetAcceptsRejects()
	{
		// Works on a clone, so the indices collected in removedMessages still point at the same
		// messages when they are deleted after the loop.
		ArrayList messages = (ArrayList)Core.GetCurrentMessages().Clone();
		ESDebug.Log("messages=" + JSON.JsonEncode(messages));
		if(messages.Count != 0)
		{
			ArrayList removedMessages = new ArrayList();
			for(int j=0;j<messages.Count;j++)
			{
				Hashtable mess = (Hashtable)messages[j];
				Hashtable newMess = new Hashtable();
				// A station slot holds the friend's id, and appending "accept" or "reject" marks
				// it answered. Any further answer for an already-marked slot is queued for
				// deletion. Guest answers match airship_friend; all others match
				// airship_friend_resource.
				if((string)mess["msgid"] == "acceptairship")
				{
					foreach(Station s in AllStationsInfo.getConnectedCities())
					{
						if(s.airship_friend.Contains((string)mess["from"]) && string.Compare((string)mess["msgargs"], "guest") == 0)
						{
							if(!s.airship_friend.Contains("accept") && !s.airship_friend.Contains("reject"))
							{
								s.airship_friend += "accept";
								s.saveStationState();
								// Inside this branch msgargs is "guest", so the invite text and
								// visa texture are used.
								if(string.Compare((string)mess["msgargs"], "guest") == 0)
								{
									newMess["message"]  = Initializer.Localize("SendInviteAirship");
									newMess["Texture"]  = "GUI/Airship/Invitevisa";
									newMess["created"]   = mess["created"];
								}
								else
								{
									newMess["message"]  = string.Format(Initializer.Localize("SendResourceAirship"), (string)mess["msgargs"]);
									newMess["Texture"]  = "GUI/Airship/" + (string)mess["msgargs"];
									newMess["created"]   = mess["created"];
								}
								// Sender details are copied from the friends list. If no friend
								// matches, the table has no from, friendName or avatar.
								ArrayList friends = Core.GetFriends();
								foreach(Hashtable fr in friends)
								{
									if((string)fr["id"] == (string)mess["from"])
									{

										newMess["from"]   = fr["id"];
										newMess["friendName"]   = fr["name"];
										newMess["avatar"]   = fr["avatar"];
									}
								}
								ESDebug.Log("acceptrejectList=" + JSON.JsonEncode(acceptrejectList));
								// Queued here for InvokeDialogSignHere to show.
								acceptrejectList.Add(newMess);
								ESDebug.Log("acceptrejectList=" + JSON.JsonEncode(acceptrejectList));
							}
							else
							{
								removedMessages.Add(j);
							}	 
						}
						// Non-guest answers carry the resource name in msgargs, which picks the
						// texture path and fills the message with a trailing "!".
						if(s.airship_friend_resource.Contains((string)mess["from"]) && string.Compare((string)mess["msgargs"], "guest") != 0)
						{
							if(!s.airship_friend_resource.Contains("accept") && !s.airship_friend_resource.Contains("reject"))
							{
								s.airship_friend_resource += "accept";
								s.saveStationState();
								if(string.Compare((string)mess["msgargs"], "guest") == 0)
								{
									newMess["message"]  = Initializer.Localize("SendInviteAirship");
									newMess["Texture"]  = "GUI/Airship/Invitevisa";
									newMess["created"]   = mess["created"];
								}
								else
								{
									newMess["message"]  = string.Format(Initializer.Localize("SendResourceAirship"), ((string)mess["msgargs"])+"!");
									newMess["Texture"]  = "GUI/Airship/" + (string)mess["msgargs"];
									newMess["created"]   = mess["created"];
								}
								ArrayList friends = Core.GetFriends();
								foreach(Hashtable fr in friends)
								{
									if((string)fr["id"] == (string)mess["from"])
									{
										newMess["from"]   = fr["id"];
										newMess["friendName"]   = fr["name"];
										newMess["avatar"]   = fr["avatar"];
									}
								}
								ESDebug.Log("acceptrejectList=" + JSON.JsonEncode(acceptrejectList));
								acceptrejectList.Add(newMess);
								ESDebug.Log("acceptrejectList=" + JSON.JsonEncode(acceptrejectList));
							}
							else
							{
								removedMessages.Add(j);
							}
						}
					}
				}
				// Rejections mark the slot with "reject" and save the station in the same way,
				// using the same guest and resource split.
				if((string)mess["msgid"] == "rejectairship"){
					foreach(Station s in AllStationsInfo.getConnectedCities())
					{
						if(s.airship_friend.Contains((string)mess["from"]) && string.Compare((string)mess["msgargs"], "guest") == 0)
						{
							if(!s.airship_friend.Contains("reject") && !s.airship_friend.Contains("accept"))
							{
								s.airship_friend += "reject";
								s.saveStationState();
								if(string.Compare((string)mess["msgargs"], "guest") == 0)
								{
									newMess["message"]  = Initializer.Localize("SendInviteAirship");
									newMess["Texture"]  = "GUI/Airship/Invitevisa";
									newMess["created"]   = mess["created"];
								}
								else
								{
									newMess["message"]  = string.Format(Initializer.Localize("SendResourceAirship"), ((string)mess["msgargs"])+"!");
									newMess["Texture"]  = "GUI/Airship/" + (string)mess["msgargs"];
									newMess["created"]   = mess["created"];
								}
								ArrayList friends = Core.GetFriends();
								foreach(Hashtable fr in friends)
								{
									if((string)fr["id"] == (string)mess["from"])
									{
										newMess["from"]   = fr["id"];
										newMess["friendName"]   = fr["name"];
										newMess["avatar"]   = fr["avatar"];
									}
								}
							}
							else
							{
								removedMessages.Add(j);
							}	
						}
						if(s.airship_friend_resource.Contains((string)mess["from"]) && string.Compare((string)mess["msgargs"], "guest") != 0)
						{
							if(!s.airship_friend_resource.Contains("reject") && !s.airship_friend_resource.Contains("accept"))
							{
								s.airship_friend_resource += "reject";
								s.saveStationState();
								if(string.Compare((string)mess["msgargs"], "guest") == 0)
								{
									newMess["message"]  = Initializer.Localize("SendInviteAirship");
									newMess["Texture"]  = "GUI/Airship/Invitevisa";
									newMess["created"]   = mess["created"];
								}
								else
								{
									newMess["message"]  = string.Format(Initializer.Localize("SendResourceAirship"), ((string)mess["msgargs"])+"!");
									newMess["Texture"]  = "GUI/Airship/" + (string)mess["msgargs"];
									newMess["created"]   = mess["created"];
								}
								ArrayList friends = Core.GetFriends();
								foreach(Hashtable fr in friends)
								{
									if((string)fr["id"] == (string)mess["from"])
									{
										newMess["from"]   = fr["id"];
										newMess["friendName"]   = fr["name"];
										newMess["avatar"]   = fr["avatar"];
									}
								}
							}
							else
							{
								removedMessages.Add(j);
							}
						}
					}
				}
			}
			
			// Each j indexes the cloned snapshot, not the live message list.
			foreach(int j in removedMessages) 
			{
				Core.DeleteMessage((Hashtable)messages[j]);
			}
		}
	}
	
	public static void GetAcceptsRejectsBridge()
	{
	}
	
	/// <summary>
	/// Rebuilds requests from scratch. Only messages from a known friend that end up with a
	/// "message" entry are kept, so message types other than gifts and airship help are dropped.
	/// </summary>
	public static void formPeoplesList()
	{
		requests.Clear();
		ArrayList messages = Core.GetCurrentMessages();
		if (messages.Count != 0)
		{
			for (int i=0;i<messages.Count;i++)
			{
				Hashtable mess = (Hashtable)messages[i];
				ArrayList friends = Core.GetFriends();
				foreach(Hashtable fr in friends)
				{
					if((string)fr["id"] == (string)mess["from"])
					{
						Hashtable request = new Hashtable();
						request["created"]   = mess["created"];
						request["from"]   = fr["id"];
						request["friendName"]   = fr["name"];
						request["avatar"]   = fr["avatar"];
						Hashtable ht = mess;
						for(int j = 0; j < messages.Count; j++)
						{
							Hashtable mes = (Hashtable)messages[j];
							if(string.Compare(mes["msgid"].ToString(), "helpWithAirship") == 0 && string.Compare(mes["from"].ToString(), ht["from"].ToString()) == 0)
							{
								
								int uptime =  System.Convert.ToInt32(mess["created"]);
								int downtime =  System.Convert.ToInt32(mes["created"]);
								if(downtime > uptime)
								{
								}
							}
						}
						if((string)mess["msgid"] == "giftCillectionItem")
						{
							
							request["typeId"]   = "giftCillectionItem";
							// msgargs is a wish id. The item name key uses one-based collection
							// and item numbers, so collection 0 and item 2 give "itemName1_3".
							int colId = WishInfo.getCollectionIdForWish(System.Convert.ToInt32(ht["msgargs"].ToString()));
							int itemId = WishInfo.getItemIdForWish(System.Convert.ToInt32(ht["msgargs"].ToString()));
							string itemName = Initializer.Localize("itemName"+(colId+1).ToString()+"_"+(itemId+1));
							request["message"]  = string.Format(Initializer.Localize("giftCollectionItemMessage"), itemName);
							request["itemId"]   = (string)ht["msgargs"];
							request["reason"]   = "gift";
							
						}
						else if(string.Compare(mess["msgid"].ToString(), "helpWithAirship") == 0)
						{
							request["typeId"]   = "airship";
							// For guest help the reason is "guest". Otherwise msgargs names the
							// resource, which is used in the message text and the texture path.
							if(string.Compare((string)ht["msgargs"], "guest") == 0)
							{
								request["message"]  = Initializer.Localize("InviteFriend");
								request["Texture"]  = "GUI/Airship/Invitevisa";
								request["reason"]  = (string)ht["msgargs"];

							}
							else
							{
								request["message"]  = Initializer.Localize("AskAirshipResource1")+(string)ht["msgargs"]+Initializer.Localize("AskAirshipResource2");
								request["Texture"]  = "GUI/Airship/" + (string)ht["msgargs"];
								request["reason"]  = (string)ht["msgargs"];
							}
						}
						if(request.Contains("message"))
							requests.Add(request);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the id from each station slot containing "u" to busyFriendsAirship, with any accept or
	/// reject suffix removed. The list is not cleared first.
	/// </summary>
	public static void getFriendsBusyOnAirships()
	{
		foreach(Station s in AllStationsInfo.getConnectedCities())
		{
			if(s.airship_friend_resource!=null && s.airship_friend_resource.Contains("u"))
			{
				string resUserId = s.airship_friend_resource;
				
				if(s.airship_friend_resource.Contains("accept"))
				{
					resUserId = s.airship_friend_resource.Replace("accept", "");
				}
				
				if(s.airship_friend_resource.Contains("reject"))
				{
					resUserId = s.airship_friend_resource.Replace("reject", "");
				}
				
				addBusyFriendAirship(resUserId);
			}
			if(s.airship_friend!=null && s.airship_friend.Contains("u"))
			{
				string guestUserId = s.airship_friend;
				
				if(s.airship_friend.Contains("accept"))
				{
					guestUserId = s.airship_friend.Replace("accept", "");
				}
				
				if(s.airship_friend.Contains("reject"))
				{
					guestUserId = s.airship_friend.Replace("reject", "");
				}
				
				addBusyFriendAirship(guestUserId);
			}
		}
	}
	
	/// <summary>
	/// The "bot" id never counts as busy, even when it is listed.
	/// </summary>
	public static bool isFriendBusy(string _id)
	{
		return busyFriends.Contains(_id) && (_id != "bot");
	}
	
	public static void addBusyFriend(string _id)
	{
		busyFriends.Add(_id);
	}
	
	/// <summary>
	/// ArrayList.Remove drops only the first matching id.
	/// </summary>
	public static void removeBusyFriend(string _id)
	{
		busyFriends.Remove(_id);
	}
	
	public static bool isFriendBusyAirship(string _id)
	{
		return busyFriendsAirship.Contains(_id) && (_id != "bot");
	}
	
	public static void addBusyFriendAirship(string _id)
	{
		busyFriendsAirship.Add(_id);
	}
	
	public static void removeBusyFriendAirship(string _id)
	{
		busyFriendsAirship.Remove(_id);
	}
}
