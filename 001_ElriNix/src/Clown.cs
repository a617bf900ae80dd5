/*
 * Runs clickable clown sprites that work only while the "AprilFoolsDaySale" task is active. Spawn
 * points register statically, and SpawnClowns instantiates the "clown" resource prefab at each
 * usable point. Each clown loops through three states. In state 0 it shows mat for a random 2 to 7
 * seconds. In state 1 it shows mat1 for 2.5 seconds. State 2 lasts 3 seconds and cycles through
 * the mat3, mat4 and mat2 frames. A click is only queued by OnMouseClickedHandler; LateUpdate then
 * spends loot and starts state 2, but only when the click lands in state 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Clown : MouseHandler 
{

	public static Clown Instance;
	public Material mat;
	public Material mat1;
	public Material mat2;
	public Material mat3;
	public Material mat4;
	Bounds bounds;

	public GameObject Target;
	Vector3 scale;
	private int state = 0;
	private Renderer myRenderer;
	private bool isStart = false;
	public float ofsetY = -0.4f;
	public float ofsetX = 0.2f;
	public GameObject ChosenPoint;

	Texture star;
	Texture hammer1;
	Texture hammer2;

	/// <summary>
	/// This list is shared by every Clown. Each Awake, including Awake on clones made by
	/// CreateClownCloneWithParams, empties it. It therefore holds only the points registered after
	/// the latest Awake.
	/// </summary>
	private static List<ClownPoint> clownPoints = new List<ClownPoint>();
	public static bool spawn = false;
	/// <summary>
	/// Builds a new list of points that FogOfWar does not block and that lie strictly inside |x|
	/// &lt; 10 and |z| &lt; 6. For example, a point at x 9.5, z -6 is rejected because |z| is not
	/// below 6.
	/// </summary>
	public static List<ClownPoint> getPoint()
	{
		List<ClownPoint> resultPoint = new List<ClownPoint>();

		if (clownPoints == null)
			return null;

		foreach (var item in clownPoints)
		{
			if (!item.isBlocked)
			{
				if (Mathf.Abs(item.transform.position.x) < 10)
				{
					if (Mathf.Abs(item.transform.position.z) < 6)
					{
						resultPoint.Add(item);
					}
				}
			}
		}

		return resultPoint;
	}

	public static void AddClownPoints(ClownPoint _t)
	{
		clownPoints.Add(_t);
	}

	/// <summary>
	/// Each texture loads once, and only when its PromoActions name is non-empty. Calling this
	/// again on every handled click picks up names that were set after Awake.
	/// </summary>
	private void ResourceLoad()
	{
		if(star == null && !string.IsNullOrEmpty(PromoActions.LootTextureName1))
			star = Core.loadTexture(PromoActions.LootTextureName1);

		if(hammer1 == null && !string.IsNullOrEmpty(PromoActions.LootTextureName2))
			hammer1 = Core.loadTexture(PromoActions.LootTextureName2);

		if(hammer2 == null && !string.IsNullOrEmpty(PromoActions.LootTextureName3))
			hammer2 = Core.loadTexture(PromoActions.LootTextureName3);
	}

	private void Awake()
	{
		Instance = this;

		if(_myTransform == null)
			_myTransform = this.transform;

		bounds = CutBound.Instance.Target.renderer.bounds;

		// Texture pixels are divided by 100. For example, a 200×300 texture gives a sprite 2 by 3
		// units wide.
		scale = new Vector3(mat.mainTexture.width/100f, mat.mainTexture.height/100f, 1);
		myTransform.localScale = scale;

		myTransform.position = new Vector3(bounds.max.x + 1, myTransform.position.y + 1, bounds.min.y + 1);

		mySharedMaterial = mat;
		ResourceLoad();
		myRenderer = renderer;
		clownPoints.Clear();
		
		OnStart();
		UpdatePosition();
	}

	public bool CheckClickPermission()
	{
		if( TaskController.isAfterTutorialState || TaskController.IsTutorial()) 
            return false;

		return true;
	}

	// Mouse click event handler
	// Registers this object as clicked. It will be processed in LateUpdate
	public override void OnMouseClickedHandler()
	{
		if(!CheckClickPermission())
		   return;

		MouseHandler.SetClickedObject(this, 25);
	}
	
	// Click event dispatcher
	public void LateUpdate()
	{
		// The click is reset first so it is handled only once. Clicks in states 0 and 2 are
		// consumed but only hide arrows.
		if(MouseHandler.GetClickedObject() == this)
		{
			MouseHandler.ResetClickedObject();
			ArrowController.HideArrows();
			ResourceLoad();

			if(state == 1)
			{
				Vector3 pos = myTransform.position;
				// Calls with -1 on loot2 first, and tries loot3 only if that call returns false.
				// On the loot2 path the player also gets one loot1 plus a falling star.
				if(Core.addAdditionalLoot(-1, "loot2", false))
				{
					this.state = 2;
					this.timeToWait = 3;
					Functions.fallingStars(1, 0, new Vector3(pos.x, 1.5f, pos.z - 0.5f), star);
					Core.addAdditionalLoot(1, "loot1");
					Functions.fallingTexture(new Vector3(pos.x + ofsetX, 1.5f, pos.z + ofsetY), hammer1, -0.7f);
				}
				else if(Core.addAdditionalLoot(-1, "loot3", false))
				{
					// Range(0, 100) returns 0 to 99, so values 0 to 9 give a 10% chance of an
					// extra loot1 and star.
					int chance = UnityEngine.Random.Range(0, 100) < 10 ? 1 : 0;
					this.state = 2;
					this.timeToWait = 3;
					//Hammer
					Functions.fallingTexture(new Vector3(pos.x + ofsetX, 1.5f, pos.z + ofsetY), hammer2, -0.7f);

					if(chance > 0)
					{
						Functions.fallingStars(chance, 0, new Vector3(pos.x, 1.5f, pos.z - 0.5f), star);
						Core.addAdditionalLoot(chance, "loot1");
					}
				}
				else
				{
					// Reached when both loot calls return false.
					DialogController.ShowHammerDialog();
				}
			}
		}
	}

	public static void SpawnClowns()
	{
		List<ClownPoint> points = getPoint();
		if(clownPoints == null)
			return;

		// Each usable point gets its own new prefab instance.
		foreach (var item in points)
		{
			CreateClownCloneWithParams(item.gameObject.transform.position);
		}
	}

	public static void CreateClownCloneWithParams(Vector3 objPos)
	{
		// The prefab is loaded on every call. If the resource is missing, the method returns
		// without creating anything.
		GameObject prefab = Resources.Load("clown", typeof(GameObject)) as GameObject;
		if (prefab == null)
			return;

		GameObject inst =  Instantiate(prefab) as GameObject;
		inst.transform.Rotate(270, 0, 0);
		Clown script = inst.GetComponent<Clown>();
		script.SetParams(objPos);
	}

	public void SetParams(Vector3 newPos)
	{
		if(_myTransform == null)
			_myTransform = this.transform;

		// A fresh clone starts in state 0 with a random 2 to 7 second wait. The material is reset
		// to mat with alpha forced to 1.
		timeToWait = UnityEngine.Random.Range(2f, 7f);
		state = 0;

		renderer.sharedMaterial = mat;

		var color = myRenderer.sharedMaterial.color;
		renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);

		_myTransform.localScale = new Vector3(mat.mainTexture.width/100f, mat.mainTexture.height/100f, 1);		
		// Takes x and z from the spawn point but keeps the prefab's own y.
		_myTransform.position = new Vector3(newPos.x, myTransform.position.y, newPos.z);

		UpdatePosition();
		spawn = true;
	}

    float timeToWait;
	int stateAnim = 0;
	float aminateTimeToWait;

	void Update()
	{
		// While the task is inactive, the scene is not initialized, or the user info is being
		// reset, timers and animation stop entirely.
		if (!TaskController.CheckTaskName("AprilFoolsDaySale") ||  !Initializer.isSceneInited || Core.userInfoReset)
			return;
		
		UpdatePosition();
		OnUpdate();
        
        timeToWait -= Time.deltaTime;

        // In state 0, when the timer runs out, the clown switches to mat1. Its scale follows that
        // texture and its alpha is kept at 1.
        if (timeToWait <= 0 && state == 0)
        {
            state = 1;
            timeToWait = 2.5f;
            var color = myRenderer.sharedMaterial.color;
            _myTransform.localScale = new Vector3(mat1.mainTexture.width/100f, mat1.mainTexture.height/100f, 1);
			renderer.sharedMaterial = mat1;
            renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);
        }
        else if (timeToWait <= 0 && (state == 1 || state == 2))
        {
			state = 0;
			timeToWait = UnityEngine.Random.Range(2f, 7f);
			var color = myRenderer.sharedMaterial.color;
			_myTransform.localScale = new Vector3(mat.mainTexture.width/100f, mat.mainTexture.height/100f, 1);
			renderer.sharedMaterial = mat;
			renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);
        }
		else if(timeToWait > 0 && state == 2)
		{
			aminateTimeToWait -= Time.deltaTime;

			if(stateAnim >= 2 && aminateTimeToWait <= 0)
			{
				stateAnim = 0;
				aminateTimeToWait = 0.002f;
				var color = myRenderer.sharedMaterial.color;
				_myTransform.localScale = new Vector3(mat2.mainTexture.width/100f, mat2.mainTexture.height/100f, 1);
				renderer.sharedMaterial = mat2;
				renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);
			}
			else if(stateAnim == 0 && aminateTimeToWait <= 0)
			{
				stateAnim++;
				aminateTimeToWait = 0.002f;
				var color = myRenderer.sharedMaterial.color;
				_myTransform.localScale = new Vector3(mat3.mainTexture.width/100f, mat3.mainTexture.height/100f, 1);
				renderer.sharedMaterial = mat3;
				renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);
			}
			else if(stateAnim == 1 && aminateTimeToWait <= 0)
			{
				stateAnim++;
				aminateTimeToWait = 0.002f;
				var color = myRenderer.sharedMaterial.color;
				_myTransform.localScale = new Vector3(mat4.mainTexture.width/100f, mat4.mainTexture.height/100f, 1);
				renderer.sharedMaterial = mat4;
				renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1f);
			}
		}
	}
}

/// <summary>
/// This class keeps its own separate static point list, which its Awake clears. Nothing in this
/// class reads the list.
/// </summary>
public class ClownInvoker : MonoBehaviour
{
	private static List<ClownPoint> clownPoints = new List<ClownPoint>();
	private void Awake()  
	{
		clownPoints.Clear();
	}

	public static void AddClownPoints(ClownPoint _t) 
	{
		clownPoints.Add(_t);
	}
}
