/*
 * Animates a heart sprite that springs up beside its parent and fades. BeginAnim restores the tint
 * and the first shader seen, picks a side at random, places the sprite above the parent and
 * assigns the next texture in turn. Update then moves it along a curve for 1.6 s and switches to
 * an alpha-blended shader to fade it after 0.7 s. StopAnim hides it and empties the texture list,
 * so the next BeginAnim loads it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeartSaluteScript : MonoBehaviour
{
	private bool startBang = false;
	private float saluteSpeed = 1.1f;
	
	private int LeftRight;
	
	private const float fadeSpeed = 2.5f;
	private List<Texture> noteTextures = null;
	
	private int lastNoteIndex = -1;
	
	private Vector2 startPos = new Vector2();
	
	private float t;
	
	private Renderer myRenderer = null;
	
	private Transform myTransform = null;
	
	private Shader baseShader = null;
	
	private void LoadResources(){
		if (noteTextures == null)
			noteTextures = new List<Texture>();
		if(noteTextures.Count == 0)
			for(int i = 1; i < 5; i++){
				noteTextures.Add(Core.loadTexture("GUI/task/ActValentinesDay/Heart"));
			}
	}	
	
	public void StopAnim() {
		startBang = false;
		if (noteTextures != null)
			noteTextures.Clear();
		if (myRenderer != null)
			myRenderer.enabled = false;
	}	

	public void BeginAnim(){
		if (myRenderer == null)
			myRenderer = renderer;
		if (myTransform == null)
			myTransform = transform;
		LoadResources();
		myRenderer.enabled = true;
		
		if(baseShader == null)
			baseShader = myRenderer.material.shader;
		myRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		// Puts back the shader Update swapped for the fade, with the tint at half alpha again.
		myRenderer.material.shader = baseShader;
		t = 0;
		
		float rand = UnityEngine.Random.Range(0,10f);
		if(rand >= 5){
			LeftRight = 0;
		}else{
			LeftRight = 1;
		}
		
		Vector3 posdance = myTransform.parent.position;
		if(LeftRight == 0){
			myTransform.position = new Vector3( posdance.x - 0.1f, posdance.y + 0.8f, posdance.z - 0.36f);
		}else{
			myTransform.position = new Vector3( posdance.x + 0.35f, posdance.y + 0.8f, posdance.z - 0.3f);
		}
		startPos =  new Vector2(myTransform.position.x, myTransform.position.z);	
		startBang = true;
		// The index wraps round the list, so with four entries it goes 0, 1, 2, 3, 0.
		if(lastNoteIndex == noteTextures.Count - 1)
			lastNoteIndex = -1;
		lastNoteIndex ++;
		myRenderer.sharedMaterial.mainTexture = noteTextures[lastNoteIndex];
		if(lastNoteIndex==0)
			myTransform.localScale = new Vector3(0.17f,0.2f,0.2f);
		else
			myTransform.localScale = new Vector3(0.2f,0.2f,0.2f);
	}
	
	private void Update() {
		if(startBang){
			int direction = 1;
			if (LeftRight == 0)
				direction = -1;
			t += Time.deltaTime;		
			float upCoef = saluteSpeed * t;
			// At t = 1, upCoef is 1.1 and the sideways offset is 0.4 × 1.21 = 0.484; z drops by
			// upCoef because startPos.y holds z.
			float leftRightCoef = direction * 0.4f * (upCoef * upCoef);
			myTransform.position = new Vector3(startPos.x+leftRightCoef, base.transform.position.y, startPos.y-upCoef);
			if(t >0.7f){
				myRenderer.material.shader = Shader.Find("Particles/Alpha Blended");
				Color cc = myRenderer.material.GetColor("_TintColor");
				// Alpha starts at 0.5 and falls by 2.5 per second, so it reaches 0 about 0.2 s
				// after the fade starts, near t = 0.9.
				myRenderer.material.SetColor("_TintColor", new Color(cc.r, cc.g, cc.b, cc.a - ( fadeSpeed * Time.deltaTime )));
			}
			if(t >1.6f){
				startBang = false;
			}
		}	
			
	}
}
