/*
 * Animates an airship sprite and shows the airship thank-you dialog from its per-frame update. On
 * Start it picks a random heading, cuts the matching frame out of a JSON atlas by setting texture
 * scale and offset, and turns the heading into a speed vector. Update adds a small bobbing sway
 * every frame. While fly is true, Update opens the dialog with paramsToDialog and then clears the
 * flag, so the dialog opens once unless something sets fly again.
 */
using UnityEngine;
using System.Collections;

public class AntiAirshipScript : MonoBehaviour{
	Vector2 startPoint;
	Vector2 destinationPoint;
	Vector2 speedVector;
	float waveSpeedUpDown = 1.3f;
	float waveSpeedLeftRight = 1.7f;
	float FlySpeed = 0.0021f;
	Vector2 offset = new Vector2(0.5f, 1f/3f);
	Vector2 size = new Vector2(0.5f, 1f/3f);
	public Station city; 
	public bool fly = true;
	public Hashtable paramsToDialog;
	bool wait;
	int angle;
	Vector2 intOffset = new Vector2();
	int AirshipTime;
	int start_airship_time;
	
	void GetTexture(){
		TextAsset text = (TextAsset)Resources.Load("GUI/Airship/LastAirshipAtlas", typeof(TextAsset));
		Hashtable fJson = (Hashtable)JSON.JsonDecode(text.text);
		Hashtable frames = (Hashtable)fJson["frames"];
		// Casting truncates toward zero, so values from −0.49999 up to 1 give 0 and values from 1
		// to 1.4999 give 1. Heading 0 (30–60°) therefore comes up about three times as often as
		// the 210–240° group.
		int direction = (int)Random.Range(-0.49999f,1.4999f); 
		if(direction == 0){
			// The same truncation weights the variants at about 1.5 : 1 : 0.5, so 30° (or 210°) is
			// the likeliest.
			int variant = (int)Random.Range(-0.49999f,2.4999f); 
			if(variant == 0){
				angle = 30;
			}
			if(variant == 1){
				angle = 45;
			}
			if(variant == 2){
				angle = 60;
			}
		}
		else{
			int variant = (int)Random.Range(-0.49999f,2.4999f); 
			if(variant == 0){
				angle = 210;
			}
			if(variant == 1){
				angle = 225;
			}
			if(variant == 2){
				angle = 240;
			}
		}
		// The atlas must contain a frame named from the angle, such as "direjabl45.png".
		Hashtable myFrame = (Hashtable)frames["direjabl" + angle.ToString () +".png"];
		Hashtable frame = (Hashtable)myFrame["frame"];
		// The sprite's world size is its pixel size × 0.8 / 100, so a 200 px wide frame becomes
		// 1.6 units.
		transform.localScale = new Vector3((System.Convert.ToInt32(frame["w"])*0.8f)/100,(System.Convert.ToInt32(frame["h"])*0.8f)/100, 1);
		float x =(float) System.Convert.ToInt32(frame["x"])/(float)this.renderer.sharedMaterial.mainTexture.width;
		// Atlas y is counted from the top and UV from the bottom, so the value is flipped;
		// subtracting height in the offset gives the frame's bottom edge.
		float y =1f -  (float)System.Convert.ToInt32(frame["y"])/(float)this.renderer.sharedMaterial.mainTexture.height;
		float width = (float) System.Convert.ToInt32(frame["w"])/(float)this.renderer.sharedMaterial.mainTexture.width;
		float height = (float)System.Convert.ToInt32(frame["h"])/(float)this.renderer.sharedMaterial.mainTexture.height;
		this.renderer.material.SetTextureScale("_MainTex",new Vector2(width,height));
		this.renderer.material.SetTextureOffset("_MainTex", new Vector2(x, y - height));

	}
	void  Start (){
		GetTexture();
		AirshipTime = (int)Core.getConstant("AIRSHIP_TIME");
		getSpeedVector(angle);
		setDestinationPoint();
		setStartPoint();
	}

	public void  setDestinationPoint (){
		destinationPoint = new Vector2(city.transform.position.x,city.transform.position.y);
	}

	public void  setStartPoint (){
		destinationPoint = new Vector2(city.transform.position.x,city.transform.position.y);
	}
	
	public void  setStartTime (int start_airship_time){
		this.start_airship_time = start_airship_time;
		wait = true;
	}

	void  getSpeedVector (int angle){
		// Converts degrees to radians: at 45° both components are about 0.00148, and angles from
		// 210° to 240° point down and left.
		float angleD = (float)Mathf.PI/180f * angle;
		speedVector = new Vector2(FlySpeed*Mathf.Cos(angleD), FlySpeed*Mathf.Sin(angleD));
	}
	
	void  Fly (){
		Debug.Log("pos x " + city.transform.position.x + "pos.y " + city.transform.position.x) ;
		transform.Translate(new Vector3(speedVector.x, speedVector.y, 0));
		
		if(destinationPoint.x - transform.position.x < 0.5f | destinationPoint.y - transform.position.y < 0.5f){
			fly = false;
		}
	}

	void  Update (){
		Debug.Log("pos x " + destinationPoint.x + "pos.y " + destinationPoint.y) ;
		// The sway depends only on Time.time, so its size per step does not depend on frame time.
		transform.Translate(new Vector3(0.0007f*Mathf.Cos(waveSpeedLeftRight * Time.time), 0.001f*Mathf.Cos(waveSpeedUpDown * Time.time), 0));
		if(fly)
		{
			DialogController.ShowAirshipCongratulationsResourceDialog(paramsToDialog);
			fly = false;
		}
	}
}
