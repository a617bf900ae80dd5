/*
 * Plays a firework on a textured quad. BeginAnim places it left or right of its parent with a star
 * texture and starts a short flight. After one second of flight, Update steps through nine frames
 * of a sprite atlas. Frame rectangles come from a JSON atlas loaded from Resources, and each frame
 * sets both the texture window and the object's scale.
 */
using UnityEngine;
using System.Collections;

public class SaluteScript : MonoBehaviour
{
		private const int frameCount = 9;
		private int frameIndex = 1;
		private float prevPointTime;
		private float changeInterval = 0.1f;
		private float saluteSpeed = 0.6f;
		private bool startBang = false;
		private int LeftRight;
		private Texture starTex;
		private Texture saluteTex;
		private TextAsset nodeAtlas = new TextAsset();
		private Hashtable tbl = new Hashtable();
		private Hashtable frames = new Hashtable();
		private Hashtable frame = new Hashtable();
		private Hashtable dataFrame = new Hashtable();
		private bool startAnim = false;
		private Vector2 startPos;
		private float t = 0;

		/// <summary>
		/// Converts the frame's pixel rectangle to UV. Atlas y counts from the top and UV from the
		/// bottom, so the offset is 1 - y/height minus the frame height. Example: a texture 512
		/// high with frame y 0 and h 128 gives scale 0.25 and offset 0.75.
		/// </summary>
		private void ChangeTexture(int i)
		{
		    SetScale(i);
			
				renderer.sharedMaterial.mainTexture = saluteTex;
				
				float x = (float)System.Convert.ToInt32(dataFrame["x"]) / renderer.sharedMaterial.mainTexture.width;
				float y = 1 - (float)System.Convert.ToInt32(dataFrame["y"]) / renderer.sharedMaterial.mainTexture.height;
				
				float width = (float)System.Convert.ToInt32(dataFrame["w"]) / renderer.sharedMaterial.mainTexture.width;
				float height = (float)System.Convert.ToInt32(dataFrame["h"]) / renderer.sharedMaterial.mainTexture.height;
				
				renderer.material.SetTextureScale("_MainTex", new Vector2(width, height));
				renderer.material.SetTextureOffset("_MainTex", new Vector2(x, y - height));
		}
		
		/// <summary>
		/// Reloads and decodes the atlas on every call, picks frame "salute0" plus the index, and
		/// sizes the object at 1.2 units per 100 pixels, so a 100-pixel frame becomes 1.2 units.
		/// </summary>
		private void SetScale(int i)
		{
				if (saluteTex == null) {
						saluteTex = Core.loadTexture ("GUI/Salute/salute");
				}
						nodeAtlas = (TextAsset)Resources.Load ("GUI/Salute/salute", typeof(TextAsset));
						
						if (tbl != null)
								tbl = (Hashtable)JSON.JsonDecode (nodeAtlas.text);
						
						if (frames != null)
								frames = (Hashtable)tbl ["frames"];
						
						frame = (Hashtable)frames ["salute0" + i.ToString () + ".png"];
						
						if (dataFrame != null)
				dataFrame = (Hashtable)frame ["frame"];
			

				transform.localScale = new Vector3 ((System.Convert.ToInt32 (dataFrame ["w"]) * 1.2f) / 100, (System.Convert.ToInt32 (dataFrame ["h"]) * 1.2f) / 100, 1);
	}
		
		public void BeginAnim()
		{
			if (starTex == null)
			{
				starTex = Core.loadTexture ("FX/star");
			} 
			
				frameIndex = 1;
				t = 0;
				// Truncation toward zero gives 0 for draws below 1 and 1 for draws from 1, about
				// three to one in favour of 0. This first draw sets the start position; the second
				// draw below sets the flight direction.
				LeftRight = (int)Random.Range(-0.49999f, 1.4999f);
				
				if (LeftRight == 0) {
					transform.position = new	Vector3 (transform.parent.position.x - 0.1f, transform.parent.position.y + 0.8f, transform.parent.position.z - 0.46f);
				} else {
					transform.position = new Vector3 (transform.parent.position.x + 0.35f, transform.parent.position.y + 0.8f, transform.parent.position.z - 0.5f);
				}
				
				startPos = new Vector2 (transform.position.x, transform.position.z);
				startBang = true;
		
				LeftRight = (int)Random.Range(-0.49999f, 1.4999f);
				renderer.sharedMaterial.mainTexture = starTex;
				renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(1, 1));
				renderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
				SetScale(1);
		}
		
		void Update ()
		{
			if (Time.time - prevPointTime >= changeInterval && startAnim)
			{
				startBang = false;
				// After a long gap, prevPointTime is set at most half an interval back, so frames
				// do not race to catch up.
				prevPointTime = Time.time - Mathf.Min(0.5f * changeInterval, Time.time - prevPointTime - changeInterval);
				// Frames run from 1 to 9. Reaching 9 stops both phases, so the last frame stays
				// shown.
				frameIndex = frameIndex % (frameCount + 1);
				if (frameIndex < 1)
					frameIndex = 1;
				if (frameIndex == 9)
				{
					startBang = false;
					startAnim = false;
				}
				ChangeTexture(frameIndex);
				frameIndex++;
			}

			if (startBang)
			{
				int plus = 1;
				if (LeftRight == 0) 
				{
					plus = -1;
				}

				t += Time.deltaTime;
				float y = saluteSpeed * t;
				// The path is a parabola: z moves back by 0.6 t and x moves sideways by 0.9 times
				// its square, about 0.32 units by the end of the one-second flight.
				float x = plus * 0.9f * (y * y);

				transform.position = new	Vector3(startPos.x + x, transform.position.y, startPos.y - y);

				if (t > 1)
				{
					startAnim = true;
					startBang = false;
				}
				
			}

		}
}
