/*
 * Animates one music-note sprite that flies away from its parent and fades out. BeginAnim loads
 * four note textures and places the object to the left or right of the parent. It also picks the
 * next texture in rotation and resets the timer. Update then moves the note along a curve and
 * fades it until 1.6 seconds have passed. StopAnim halts the motion, hides the renderer and
 * empties the texture list, so the next BeginAnim loads the textures again.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicSaluteScript : MonoBehaviour {
	private const float fadeSpeed = 1f;
	private bool startBang = false;
	private int LeftRight;
	private List<Texture> noteTextures;
	private Vector2 startPos;
	private float t;
	private Renderer myRenderer;
	private Transform myTransform;
	private Shader baseShader;
	private float saluteSpeed = 1.1f;
	private int lastNoteIndex = -1;
	
	private void LoadResources () {
		if (noteTextures == null) {
			noteTextures = new List<Texture>();
		}
		// Loads textures only when the list is empty, so repeated starts reuse them until StopAnim
		// clears the list.
		if (noteTextures.Count == 0) {
			for (int i = 1; i < 5; i++) {
				noteTextures.Add(Core.loadTexture("GUI/task/ActElvis/note_0" + i));
			}
		}
	}
	
	public void StopAnim () {
		startBang = false;
		if (noteTextures != null) {
			noteTextures.Clear();
		}
		if (myRenderer != null) {
			myRenderer.enabled = false;
		}
	}
	
	public void BeginAnim () {
		if (myRenderer == null) {
			myRenderer = this.renderer;
		}
		if (myTransform == null) {
			myTransform = this.transform;
		}
		LoadResources();
		myRenderer.enabled = true;
		if (baseShader == null) {
			baseShader = myRenderer.material.shader;
		}
		// Each start restores half alpha and the original shader, undoing the shader swap and
		// alpha drop left by the previous run's fade.
		myRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
		myRenderer.material.shader = baseShader;
		t = 0.0f;
		// A roll of 5 or more picks LeftRight 0, the left offset, and Update then drifts the note
		// toward negative x.
		float tmp = UnityEngine.Random.Range(0.0f, 10.0f);
		if (tmp >= 5)
			LeftRight = 0;
		else
			LeftRight = 1;
		var p = myTransform.parent.position;
		if (LeftRight == 0) {
			myTransform.position = new Vector3(p.x - 0.1f, p.y + 0.8f, p.z - 0.36f);
		} else {
			myTransform.position = new Vector3(p.x + 0.35f, p.y + 0.8f, p.z - 0.30f);
		}
		startPos = new Vector2(myTransform.position.x, myTransform.position.z);
		startBang = true;
		// Cycles the index 0, 1, 2, 3, 0. At the last index it resets to -1 so the increment gives
		// 0.
		if (lastNoteIndex == noteTextures.Count - 1) {
			lastNoteIndex = -1;
		}
		lastNoteIndex += 1;
		// Sets the texture on the shared material, so every renderer that shares this material
		// shows the same note.
		myRenderer.sharedMaterial.mainTexture = noteTextures[lastNoteIndex];
		if (lastNoteIndex == 0) {
			myTransform.localScale = new Vector3(0.17f, 0.2f, 0.2f);
		} else {
			myTransform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		}
	}

	// Update is called once per frame
	private void Update () {
		if (startBang) {
			int direction = 1;
			if (LeftRight == 0)
				direction = -1;
			t += Time.deltaTime;
			float T = saluteSpeed * t;
			// The sideways offset grows with T squared while z falls linearly. At t = 0.5, T =
			// 0.55, so x moves by 0.4 × 0.3025 ≈ 0.121 and z drops by 0.55.
			float x = direction * 0.4f * (T * T);
			myTransform.position = new Vector3(startPos.x + x, this.transform.position.y, startPos.y - T);
			
			// After 0.7 s the material switches to an alpha-blended shader and loses fadeSpeed
			// alpha per second. Starting from 0.5, it reaches zero about half a second later.
			if (t > 0.7f) {
				myRenderer.material.shader = Shader.Find("Particles/Alpha Blended");
				Color tmp = myRenderer.material.GetColor("_TintColor");
				myRenderer.material.SetColor("_TintColor", new Color(tmp.r, tmp.g, tmp.b, tmp.a - fadeSpeed * Time.deltaTime));
			}
			// Motion stops after 1.6 s, but the renderer stays enabled until StopAnim runs.
			if (t > 1.6f) {
				startBang = false;
			}
		}
	}
}
