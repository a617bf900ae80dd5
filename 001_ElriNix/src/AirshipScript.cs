/*
 * Moves one airship sprite. Start picks a random up-right or down-left heading, cuts that frame
 * out of an atlas, and detaches the object from its station parent so it flies in world space.
 * Every frame it bobs a little, and while flying it drifts along the heading until x or y goes
 * past 15. After setStartTime arms the timer and AIRSHIP_TIME minutes have passed, it is placed
 * back beside the station, the station's airship state is cleared and saved, and a return dialog
 * is shown.
 */
using UnityEngine;
using System;
using System.Collections;

public class AirshipScript : MonoBehaviour {
	
	private Vector2 startPoint;
	private Vector2 destinationPoint;
	
	public Transform station;
	
	private Vector2 speedVector;
	private float waveSpeedUpDown = 1.2f;
	private float waveSpeedLeftRight = 1.6f;
	
	public bool fly {
		get { return _fly; }
		set { 
			// The task signal fires only when the value changes from false to true; Fly and Update
			// write _fly directly and so never raise it.
			if (!_fly && value) { TaskSignalReceiver.OnAirshipFly(); } 
			_fly = value;
		}
	}
	
	private bool _fly;
	
	private bool wait;
	private int angle;
	private int AirshipTime; // time in minutes airship will fly
	private int start_airship_time;
	private float FlySpeed = 0.0033f;
	private float speedUp = 0.001f;
	
		
	private void GetTexture(){
		TextAsset res = (TextAsset)Resources.Load("GUI/Airship/LastAirshipAtlas", typeof(TextAsset));
		Hashtable array = (Hashtable)JSON.JsonDecode(res.text);
		Hashtable allIcons = (Hashtable)array["frames"];
		// Casting truncates toward zero, so draws in (-0.5, 1) give 0 and [1, 1.5) give 1; the
		// angle draws map [1, 2) to 1 and [2, 2.5) to 2.
		int randomWay = (int)UnityEngine.Random.Range(-0.49999f, 1.4999f); //-0,49999 ff 1,49999 - first to case
		if (randomWay == 0){
			int randomAngle = (int)UnityEngine.Random.Range(-0.49999f,2.4999f); //-0,49999 ff 2,49999- first to case
			if (randomAngle == 0) angle = 30;
			if (randomAngle == 1) angle = 45;
			if (randomAngle == 2) angle = 60;
		}
		else{
			int randomAngle = (int)UnityEngine.Random.Range(-0.49999f,2.4999f); //-0,49999 ff 2,49999- first to case
			if (randomAngle == 0) angle = 210;
			if (randomAngle == 1) angle = 225;
			if (randomAngle == 2) angle = 240;
		};
		Hashtable icon = (Hashtable)allIcons["direjabl" + angle + ".png"];
		Hashtable frameRect =  (Hashtable) icon["frame"];
		// World size is 0.7 of the frame's pixel size divided by 100, so a frame 200 pixels wide
		// gives 1.4 units.
		transform.localScale = new Vector3(Convert.ToInt32(frameRect["w"]) * 0.7f/100, Convert.ToInt32(frameRect["h"]) * 0.7f/100, 1);
		float OffsetX = (float) Convert.ToInt32( frameRect["x"]) / renderer.sharedMaterial.mainTexture.width;
		// Atlas y counts from the top and texture offsets from the bottom, so y is flipped;
		// subtracting SizeY below gives the bottom edge, e.g. y 0 with height 256 of 1024 gives
		// 0.75.
		float OffsetY = 1 -  (float) Convert.ToInt32(frameRect["y"]) / renderer.sharedMaterial.mainTexture.height;
		float SizeX =  (float)  Convert.ToInt32(frameRect["w"]) / renderer.sharedMaterial.mainTexture.width;
		float SizeY =  (float)  Convert.ToInt32(frameRect["h"]) / renderer.sharedMaterial.mainTexture.height;
		renderer.material.SetTextureScale("_MainTex", new Vector2(SizeX, SizeY));
		renderer.material.SetTextureOffset("_MainTex", new Vector2(OffsetX, OffsetY - SizeY));	
		
	}

	void Start(){
		// GetTexture must run first because it chooses the angle that getSpeedVector needs.
		GetTexture();
		AirshipTime = (int)Core.getConstant("AIRSHIP_TIME");
		getSpeedVector(angle);
		station = transform.parent;
		transform.parent = null;
	}
	
	public void setStartTime(int start_airship_time){
		ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! SetStartAirShipTime");
		this.start_airship_time = start_airship_time;
		wait = true;
	}
		
	private void getSpeedVector(int angle){
		// Converts degrees to radians.
		float x = 0.017453292f * angle;
		speedVector = new Vector2(FlySpeed * (float)Math.Cos(x), FlySpeed * (float)Math.Sin(x));
	}
	
	private void Fly() {
		transform.Translate(new Vector3(speedVector.x, speedVector.y, speedUp));
		if (transform.position.x > 15 || transform.position.y > 15) {
			_fly = false;
		}
	}
	
	void Update(){
	
		transform.Translate(new Vector3(0.0007f * (float) Math.Cos(waveSpeedLeftRight * Time.time), 0.0006f * (float) Math.Cos(waveSpeedUpDown * Time.time), 0));
		
		if (_fly) {
			Fly();
		}
		if (wait && start_airship_time != 0 && !Core.userInfoReset && SceneLoader.isInited) {
			// Seconds left: with AirshipTime 30 and 1000 seconds since the start, 1800 - 1000 =
			// 800.
			int time = AirshipTime * 60 - ((int)(Core.getTime() / 1000) - start_airship_time);
			if (time <= 0) {
				transform.position = new Vector3(station.position.x - 0.3f, station.position.y + 0.7f, station.position.z - 0.9f);
				Station s = station.GetComponent<Station>();
				// A thank-you message is sent only when the resource string contains "u", to that
				// id with any "accept" removed.
				if (s.airship_friend_resource.Contains("u")) {
					string resrc_id = s.airship_friend_resource;
					if(s.airship_friend_resource.Contains("accept")) {
						resrc_id = s.airship_friend_resource.Replace("accept", string.Empty);
					}
					Hashtable ahash = new Hashtable();
					Hashtable hash = Core.getUserInfo();
					ESDebug.Log(JSON.JsonEncode(hash));
					Hashtable userInfo = (Hashtable)hash["user"];
					ESDebug.Log(JSON.JsonEncode(userInfo));
					ahash["name"] = (string)userInfo["name"];
					ahash["ava"] = (string)userInfo["avatar"];
					ahash["text"] = "AirshipComeThankYou";
					ahash["lvl"] = (string)userInfo["level"];
					MenuPanel.Instance.StartCoroutine(DataServerCS.sendMessageToFriend(
												  resrc_id,
												  "moneyForResource",
												  JSON.JsonEncode(ahash)));
				}
				// Clearing both times keeps this branch from running again on later frames.
				s.airship_time = 0;
				start_airship_time = 0;
				s.saveStationState();
				_fly = false;
				if (!Core.userInfoReset){
					DialogController.ShowAirshipReturnDialog((object)s);
				}
			}
		}
	}
}
