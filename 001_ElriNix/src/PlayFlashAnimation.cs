/*
 * Animates an object from keyframes in an XML text asset, either by writing its transform or, when
 * Sprite is set, by building a GUI matrix that draw paints the texture with. Start records the
 * starting placement and screen scale, then parses the keyframes; each Update interpolates between
 * the two keyframes around currentTime and sets isFinished once a non-looping run passes the end.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Xml;

public class PlayFlashAnimation : MonoBehaviour {
	public TextAsset FlashAnimation;
	public Texture2D Sprite;

	/// <summary>
	/// Seconds per keyframe index, so index 15 at the default 1/30 falls at 0.5 s.
	/// </summary>
	public float FrameTime = 1.0f/30.0f;
	public float AnimationSpeed = 1.0f;
	public bool AnimationEnabled = true;
	public bool AnimationLoop = true;
	public float ScaleOffsetX = 1.0f;
	public float ScaleOffsetY = 1.2f;

	public int queueId = 0;
	public float currentTime = 0f;
	public bool isFinished = false;
	private float scale = 1f;

	/// <summary>
	/// KeyFrame entries in document order; Update expects their Index values to rise.
	/// </summary>
	private ArrayList frames = new ArrayList();
	private Vector2 transformationPoint = new Vector2(0.5f,0.5f);
	public Vector3 initialScale = new Vector3(1,1,1);
	public Vector3 initialPos = new Vector3(0.0f,0.0f,0.0f);
	private Matrix4x4 xform = Matrix4x4.identity;
	private class KeyFrame {
		public int Index;
		public float X, Y, ScaleX, ScaleY, Rotation;
	}

	private int ParseInt(string s, int defVal) {
		int val;
		if (!int.TryParse(s, out val)) {
			val = defVal;
		}
		return val;
	}

	/// <summary>
	/// Uses the invariant culture so "1.5" parses on any locale; null or malformed text returns
	/// defVal.
	/// </summary>
	private float ParseFloat(string s, float defVal) {
		float val;
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out val)) {
			val = defVal;
		}
		return val;
	}

	/**
	 * Parsing of xml-data
	 */
	private void LoadAnimation() {
		if (FlashAnimation == null) {
			return;
		}

		StringReader stringReader = new StringReader(FlashAnimation.text);
		XmlReader flashData = XmlReader.Create(stringReader);

		float lastRot = 0;
		int rotDir_ = 0;

		float x = 0.0f, y = 0.0f, sx = 1.0f, sy = 1.0f, rot = 0.0f;
		
		while (flashData.Read()) {
			if (flashData.NodeType == XmlNodeType.Element) {
				if (flashData.Name == "transformationPoint") {
					// Reads x and y from the next geom:Point element.
					flashData.ReadToFollowing("geom:Point");
					float tx = ParseFloat(flashData.GetAttribute("x", string.Empty), 0.0f);
					float ty = ParseFloat(flashData.GetAttribute("y", string.Empty), 0.0f);
					transformationPoint = new Vector2(tx, ty);
				}
				
				if (flashData.Name == "Keyframe") {
					int id = ParseInt(flashData.GetAttribute("index", string.Empty), 0);
					// A missing attribute keeps the previous keyframe's value, so keyframes list
					// only what changes.
					x = ParseFloat(flashData.GetAttribute("x", string.Empty), x);
					y = ParseFloat(flashData.GetAttribute("y", string.Empty), y);
					sx = ParseFloat(flashData.GetAttribute("scaleX", string.Empty), sx);
					sy = ParseFloat(flashData.GetAttribute("scaleY", string.Empty), sy);
					rot = ParseFloat(flashData.GetAttribute("rotation", string.Empty), rot);

					// Once a direction is set, each angle is moved by whole turns past lastRot:
					// after a cw frame at 10 with rotateTimes 1, lastRot is 370, so a next
					// rotation of 20 becomes 380.
					if (rotDir_ > 0) {
						while (rot < lastRot) {
							rot += 360.0f;
						}
					} else if (rotDir_ < 0) {
						while (rot > lastRot) {
							rot -= 360.0f;
						}
					}
					lastRot = rot;

					int added360 = ParseInt(flashData.GetAttribute("rotateTimes", string.Empty), 0);
					if (added360 > 0) {
						if (flashData.GetAttribute("rotateDirection", string.Empty) == "cw") {
							rotDir_ = 1;
						} else if (flashData.GetAttribute("rotateDirection", string.Empty) == "ccw") {
							rotDir_ = -1;
						}
						lastRot += rotDir_ * added360 * 360;
					}
					
					frames.Add(new KeyFrame {
						Index = id,
						X = x, 
						Y = y, 
						ScaleX = sx,
						ScaleY = sy,
						Rotation = rot
					});
				}
			}
		}
	}
	
	void Awake() {
		ArrayList localClass = new ArrayList();
		localClass.Add(this);
		localClass.Add(queueId);
		SendMessageUpwards("setObgectToPlay", localClass);
	}

	void Start () {
		// Scale is 1 at 768 px height and 0.5 at 384 px, where the y Lerp factor becomes 1.5;
		// Mathf.Lerp clamps t, so taller screens give a factor of 1.
		scale = Screen.height / 768.0f;

		if (Sprite == null) {
			initialScale = transform.localScale;
			initialPos   = transform.localPosition;
		} else {
				initialPos += new Vector3(Screen.width/2, Screen.height/2, 0);
				Vector3 scaledPos = new Vector3(initialPos.x, initialPos.y * Mathf.Lerp(1.0f, 2.0f, 1.0f - scale), initialPos.z);
				xform.SetTRS(scaledPos, Quaternion.identity, new Vector3(scale, scale, scale));
		}
		
		LoadAnimation();
	}
	
	public bool IsAnimationFinished() {
		return isFinished;
	}
	
	public void ResetAnimation() {
		isFinished = false;
		currentTime = 0.0f;
	}

	public void draw(){
		if (Sprite != null) {
			Matrix4x4 old = GUI.matrix;
	        GUI.matrix = xform;
	        // Offsetting by pivot times size puts the pivot on the matrix origin: a 200 px wide
	        // sprite with pivot 0.5 starts at x = -100.
	        GUI.DrawTexture(new Rect(-Sprite.width * transformationPoint.x, -Sprite.height * transformationPoint.y, Sprite.width, Sprite.height), Sprite);
			GUI.matrix = old;
		}
	}

	void Update () {
		if (frames.Count < 2) {
			return;
		}

		currentTime += AnimationSpeed*Time.deltaTime;

		KeyFrame left = null;
		KeyFrame right = null;

		// Finds the first keyframe after the first one whose time reaches currentTime; past the
		// end, looping subtracts the last keyframe's time and retries, so with last index 60 at
		// 1/30 s, 2.1 s becomes 0.1 s.
		while (currentTime > 0.0f) {
			for (int i = 1; i < frames.Count; ++i) {
				KeyFrame kFrame = (KeyFrame)frames[i];

				if (kFrame.Index * FrameTime >= currentTime) {
					left  = (KeyFrame)frames[i - 1];
					right = kFrame;
					break;
				}
			}

			if ((left == null) || (right == null)) {
				if (AnimationLoop == false) {
					break;
				}

				KeyFrame lastFrame = (KeyFrame)frames[frames.Count - 1];
				currentTime -= lastFrame.Index * FrameTime;
			} else {
				break;
			}
		}

		// Also reached when currentTime is not above zero, since the search never ran.
		if ((left == null) || (right == null)) {
			isFinished = true;
			return;
		}
		
		float leftTime = left.Index * FrameTime;
		float rightTime = right.Index * FrameTime;
		// Indices 10 and 20 at 1/30 s sit at 0.333 and 0.667 s, so currentTime 0.5 gives 0.5.
		float relativeTime = (currentTime - leftTime) / (rightTime - leftTime);

		float x = Mathf.Lerp(left.X, right.X, relativeTime);
		float y = Mathf.Lerp(left.Y, right.Y, relativeTime);
		float scaleX = Mathf.Lerp(left.ScaleX, right.ScaleX, relativeTime);
		float scaleY = Mathf.Lerp(left.ScaleY, right.ScaleY, relativeTime);
		float rot = Mathf.Lerp(left.Rotation, right.Rotation, relativeTime);

		Vector3 pos;
		if (Sprite == null) {
			// Flash x is in hundredths and subtracted; without a sprite, Flash y drives local z.
			pos = new Vector3(initialPos.x - ScaleOffsetX * x/100.0f, initialPos.y * Mathf.Lerp(1.0f, 2.0f, 1.0f - scale), initialPos.z + ScaleOffsetY * y/100.0f);
		} else {
			pos = new Vector3(initialPos.x - ScaleOffsetX * x/100.0f, initialPos.y * Mathf.Lerp(1.0f, 2.0f, 1.0f - scale) + ScaleOffsetY * y/100.0f, initialPos.z);
		}
		// For the transform, keyframe scaleY drives the z axis, matching y being mapped onto z above.
		Vector3 newScale = new Vector3(initialScale.x * scaleX * this.scale, initialScale.y * this.scale, initialScale.z * scaleY * this.scale);

		Quaternion rotation = transform.localRotation;
		Vector3 euler = rotation.eulerAngles;
		euler.z = rot;
		rotation.eulerAngles = euler;

		if (Sprite == null) {
			transform.localPosition = pos;
			transform.localRotation = rotation;
			transform.localScale = newScale;
		} else {
			// For the sprite, scaleY stays on the matrix's y axis.
			xform.SetTRS(pos, rotation, new Vector3(initialScale.x * scaleX * this.scale, initialScale.y * scaleY * this.scale, initialScale.z * this.scale));
		}
	}
}
