/*
 * Floats a text object upward after Shot; once fadeDelay seconds pass, its tint alpha drops from
 * 0.5 at fadeSpeed per second, and the object is destroyed when alpha reads below 0.05.
 */
using UnityEngine;

public class PopUpText : MonoBehaviour {
	float fadeSpeed = 0.5f;
	float fadeDelay = 1f;
	float flySpeed = 0.3f;
	
	bool isAnimated;
	float startTime;
	
	public void Shot() {
		isAnimated = true;
		renderer.material.SetColor("_TintColor", new Color(0.5f,0.5f,0.5f,0.5f));
		startTime = Time.time;
	}
	
	private void Update () {
		if(!isAnimated) {
			return;
		}
		transform.Translate(0, Time.deltaTime*flySpeed, 0);
		 
		if(Time.time-startTime < fadeDelay) {
			return;	
		}
		Color color = renderer.material.GetColor("_TintColor");
		renderer.material.SetColor("_TintColor", new Color(color.r,color.g,color.b,color.a-fadeSpeed*Time.deltaTime));
		if(color.a < .05f) {
			Destroy(gameObject);
		}
	}
}
