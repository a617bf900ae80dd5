/*
 * Keeps a list of airship reward timers and shows a congratulations dialog as each one runs out.
 * GetTime loads the stored timers from DataServerCS on its first call, then turns each
 * "moneyForInvite" message into a timer that is added to timesToInvoke and saved to the data
 * server. Update checks every entry each frame, but only while startMonitor is set.
 */
using UnityEngine;
using System;
using System.Collections;

public class AirshipDialogsInvoker : MonoBehaviour {
	
	private static int AirshipTimeToInvoke;
	
	public static ArrayList timesToInvoke = new ArrayList();
	public static bool startMonitor = false;
	private static bool getTimesFromDataServer = false;
	
    public void Update(){
		if (startMonitor){
			for (int i = 0; i < timesToInvoke.Count; i ++){
				Hashtable tableTime = (Hashtable)(((Hashtable)timesToInvoke[i])["par"]);
				// Moves the message time by the client-server difference, then works out the
				// seconds left: with 10 minutes allowed and 200 seconds gone, 600 - 200 = 400.
				int time = Convert.ToInt32((string)tableTime["time"]) - (int) Core.getDifTimeBetweenClientServer();
				int timeFix = AirshipTimeToInvoke * 60 - ((int)(Core.getTime() / 1000) - time);
				if (timeFix <= 0){
					DataServerCS.RemoveAirshipTime((Hashtable)timesToInvoke[i]);
					DialogController.ShowAirshipCongratulationsResourceDialog((Hashtable)timesToInvoke[i]);
					timesToInvoke.RemoveAt(i);
				}
			}
		}
	}
	public static void TimesFromDataServer(){
		foreach(Hashtable time in DataServerCS.GetAirshipTimes()){
			timesToInvoke.Add(time);
		}
		getTimesFromDataServer = true;
		// Half the airship flight time in minutes, using integer division, so an AIRSHIP_TIME of
		// 25 gives 12.
		AirshipTimeToInvoke = (int) Core.getConstant("AIRSHIP_TIME")/2;
		ESDebug.Log("timesToInvoke.Count " + timesToInvoke.Count);
	}
	
	
	 public static void GetTime()
    {
		
		
		if (!getTimesFromDataServer){
			TimesFromDataServer();
		}
		
		
        ArrayList m = Core.GetCurrentMessages();
        if (m.Count != 0)
        {
            for (int i = 0; i < m.Count; i++)
            {
                Hashtable c = (Hashtable)m[i];
                if ((string)c["msgid"] == "moneyForInvite"){
                    Hashtable t = new Hashtable();
                    t["par"] = (Hashtable)JSON.JsonDecode((string)c["msgargs"]);
                    t["created"] = c["created"];
                    t["from"] = c["from"];
                    timesToInvoke.Add(t);
                    DataServerCS.SetAirshipTime(t);
                    Core.DeleteMessage(c);
					MenuPanel.Instance.ResetMessages();
                    // Steps back so the same index is checked again, which matters if deleting the
                    // message shifts the later entries down.
                    i--;
                }
            }
        }
	}
}
