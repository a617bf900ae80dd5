/*
 * Runs a clickable snowdrift during the "FirstSpringDaySale" task. It appears at a random free
 * ClownPoint near the scene centre and advances one stage per click, spending one "loot3" each
 * time, until it breaks and fades out. A click is stored through the MouseHandler clicked-object
 * slot and handled in LateUpdate. Update restores the saved stage ("wasSnowdrift") on the first
 * frame it can, and refills "loot3" from a 180-second timer kept in TaskData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Snowdrift : MouseHandler
{
	public static Snowdrift Instance;
	/// <summary>
	/// True for any stage 0 to 3, including the fading stage 3.
	/// </summary>
	public bool isActiveSnowdrift { get { return state != -1;  } }
	
	private bool yPathForced;
	
	/// <summary>
	/// Static and shared by all instances; Awake clears it, so points must call AddClownPoints
	/// after this object's Awake to stay registered.
	/// </summary>
	static List<ClownPoint>	clownPoints = new List<ClownPoint>();
	
	private Vector3 pointFall;
	
	public Material mat1;
	
	public Material mat2;
	
	public Material mat3;
	
	public Material mat4;
	
	public Material mat5;
	
	private Bounds bounds;
	
	public GameObject Target;
	
	private Vector3 scale;
	
	public bool isKilled;
	
	private Renderer myRenderer;
	
	private bool isStart;
	
	/// <summary>
	/// Seconds left on the 180-second refill timer; zero while no timer runs.
	/// </summary>
	private static float timeToWait = 0;
	
	public GameObject ChosenPoint;
	
	/// <summary>
	/// Collects unblocked points with |x| &lt; 10 and |z| &lt; 6 and returns one at random. It also
	/// sets ChosenPoint, which SpawnSnowdrift and LateUpdate read afterwards.
	/// </summary>
	public Vector3 getPoint()
	{
		List<ClownPoint> chosenPointsArray = new List<ClownPoint>();
		
		if(clownPoints == null)
		{
			return Vector3.zero;
		}
			
		foreach(ClownPoint point in clownPoints)
		{
			if(!point.isBlocked)
			{
				if(Mathf.Abs(point.transform.position.x) < 10)
				{
					if(Mathf.Abs(point.transform.position.z) < 6)
					{
						chosenPointsArray.Add(point);
					}
				}
			}
		}
		
		// Range(0, Count - 0.01f) is the float overload, so the cast truncates to an index from 0
		// to Count - 1. With 4 candidates, a roll of 3.98 gives index 3. With no free point inside
		// |x| < 10 and |z| < 6, no point is chosen and the origin is returned.
		if(chosenPointsArray.Count == 0)
		{
			ChosenPoint = null;
			return Vector3.zero;
		}
		
		int rand = (int)UnityEngine.Random.Range(0, chosenPointsArray.Count - 0.01f);
		ChosenPoint = chosenPointsArray[rand].gameObject;
				
		return chosenPointsArray[rand].transform.position;
	}
	
	public static void AddClownPoints(ClownPoint _t)
	{
		clownPoints.Add(_t);
	}
	
	private Texture hat;
	
	private Texture mittens;
	
	private Texture hands;

	//*********************************************************************************************************
	//Coordinates Snowdrift
	//*********************************************************************************************************
	public float expert1;
	
	public float ofsetY = -0.4f;
	
	public float ofsetX = 0.2f;
	
	public float ofsetZ = -0.2f;
	
	public float expert0;
	//*********************************************************************************************************
	//*********************************************************************************************************
	private float deltaTime = 0;
	
	/// <summary>
	/// Whole minutes of the refill timer that have passed, from 0 to 3; each new minute is credited
	/// once as one "loot3".
	/// </summary>
	private int stateMinute = 0;
	
	private int lastStateMinute = 0;
	
	private float minWait = 3;
	
	/// <summary>
	/// -1 means hidden, 0 to 2 are the clickable stages, and 3 means broken and fading.
	/// </summary>
	private int state = -1;
	
	/// <summary>
	/// Sets the singleton and sizes the sprite from mat1's texture at 200 pixels per unit. It then
	/// parks the sprite just past Target's bounds until SpawnSnowdrift moves it.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		
		if(_myTransform == null)
			_myTransform = transform;
		
		bounds = Target.renderer.bounds;
		// For example, a 400×300 texture gives a scale of (2, 1.5, 1).
		scale = new Vector3(mat1.mainTexture.width/200.0f,
			                mat1.mainTexture.height/200.0f,
			                1);
		
		myTransform.localScale = scale;
		myTransform.position = new Vector3(bounds.max.x + 1, myTransform.position.y + 1, bounds.min.y + 1);
		mySharedMaterial = mat1;
		
		if(hat == null)
			hat = Core.loadTexture(PromoActions.LootTextureName2);
		
		if(mittens == null)
			mittens = Core.loadTexture("GUI/task/ActFirstDaySpring/mitten");
		
		if(hands == null)
			hands = Core.loadTexture("GUI/task/ActFirstDaySpring/hand");
		
		myRenderer = renderer;
		
		// Clears points left from a previous scene; ClownPoints added before this line are lost.
		clownPoints.Clear();
		
		base.OnStart();
			
		UpdatePosition();
	}
	
	/// <summary>
	/// Clicks are refused during the tutorial and in the after-tutorial state.
	/// </summary>
	public bool CheckClickPermission()
	{
		if(TaskController.isAfterTutorialState || TaskController.IsTutorial())
			return false;
		
		return true;
	}
	
	public override void OnMouseClickedHandler()
	{
		if(!CheckClickPermission())
		{
			return;
		}
			
		// Only records the click; the work happens in LateUpdate.
		SetClickedObject(this, 25);
	}
	
	public void LateUpdate()
	{
		if(GetClickedObject() == this)
		{
			// Clears the slot first, so each click is handled in exactly one frame.
			ResetClickedObject();
			ArrowController.HideArrows();
			
			Vector3 point = ChosenPoint.transform.position;
		
			// Stage changes need at least one "loot3"; each one spends a single unit, passing
			// false.
			if(Core.getAdditionalLoot("loot3")!=0)
			{
				Vector3 point2 = ChosenPoint.transform.position;
				
				// Each hit on stages 0 to 2 drops a mittens texture if any "loot1" is held, and a
				// hands texture otherwise.
				if(state > -1 && state < 3)
				{
					if(Core.getAdditionalLoot("loot1") > 0)
					{
						Functions.fallingTexture(new Vector3(point2.x + ofsetX, 1.5f, point2.z + ofsetY), mittens, -0.7f);
					}
					else
					{
						Functions.fallingTexture(new Vector3(point2.x + ofsetX, 1.5f, point2.z + ofsetY), hands, -0.7f);
					}
				}
				
				// Stage 0 turns into stage 1: the sprite switches to mat2, is resized at 150
				// pixels per unit, moves to the chosen point and gets full alpha.
				if(state == 0)
				{
					Color _myColor = myRenderer.sharedMaterial.color;
					
					myTransform.localScale = new Vector3(mat2.mainTexture.width/150.0f,
			                mat2.mainTexture.height/150.0f,
			                1);
					
					renderer.sharedMaterial = mat2;
					
					myTransform.position = new Vector3(point2.x,
					                                   0.8f,
					                                   point2.z + ofsetZ);
					
					// This changes sharedMaterial, so every renderer using that material gets the
					// new colour.
					renderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, 1f);
					
					state = 1;
					
					TaskData.SetInt("wasSnowdrift", state);
					
					Core.addAdditionalLoot(-1, "loot3", false);
				}
				else
				if(state == 1)
				{
					Color _myColor = myRenderer.sharedMaterial.color;
					
					myTransform.localScale = new Vector3(mat3.mainTexture.width/150.0f,
			                mat3.mainTexture.height/150.0f,
			                1);
					
					renderer.sharedMaterial = mat3;
					
					myTransform.position = new Vector3(point2.x,
					                                   0.8f,
					                                   point2.z + ofsetZ);
					
					renderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, 1f);
					
					state = 2;
					
					TaskData.SetInt("wasSnowdrift", state);
					
					Core.addAdditionalLoot(-1, "loot3", false);
				}
				else
				if(state == 2)
				{
					Color _myColor = myRenderer.sharedMaterial.color;
					
					state = 3;
					
					// Setting isKilled starts the fade that Update runs each frame.
					isKilled = true;
					
					// The int overload returns 0, 1 or 2. With 1 or 2 (two chances in three), mat4
					// is shown and that many stars fall and "loot2" is awarded; with 0, mat5 is
					// shown and nothing is awarded.
					int rand = UnityEngine.Random.Range(0,3);
					
					if(rand > 0)
					{
						myTransform.localScale = new Vector3(mat4.mainTexture.width/150.0f,
				                mat4.mainTexture.height/150.0f,
				                1);
						
						renderer.sharedMaterial = mat4;
						
						myTransform.position = new Vector3(point2.x,
						                                   0.8f,
						                                   point2.z + ofsetZ);
						
						Functions.fallingStars(rand, 0, new Vector3(point2.x, 1.5f, point2.z - 0.5f), hat);
						
						Core.addAdditionalLoot(rand, "loot2");
					}
					else
					{
						myTransform.localScale = new Vector3(mat5.mainTexture.width/150.0f,
				                mat5.mainTexture.height/150.0f,
				                1);
						
						renderer.sharedMaterial = mat5;
					}
					
					TaskData.SetInt("wasSnowdrift", state);
					
					Core.addAdditionalLoot(-1, "loot3", false);
				}
				
				// Saves after every stage change made by a click.
				DataServerCSHelper.DoSaveTaskCoroutine();
			}
			else
			{
				// With no "loot3" left, a click on the hidden sprite sets its alpha to 0; on a
				// visible stage it opens the hammer dialog.
				if(state == -1 )
				{
					Color _myColor = myRenderer.sharedMaterial.color;
					myRenderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, 0);
				}
				else
				{
					DialogController.ShowHammerDialog();
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the sprite to a new random point and shows the stage's material. Any value other than
	/// 1 or 2 uses mat1, and only stage 3 spawns fully transparent.
	/// </summary>
	public void SpawnSnowdrift(int stateSpawn)
	{
		Vector3 point = getPoint();
		// Returns before isStart is set, so Update tries again on the next frame.
		if(ChosenPoint == null)
		{
			return;
		}
		
		Color _myColor = myRenderer.sharedMaterial.color;
		Material matSpawn = mat1;
		
		if(stateSpawn == 0)
		{
			matSpawn = mat1;
		}
		else
		if(stateSpawn == 1)
		{
			matSpawn = mat2;
		}
		else
		if(stateSpawn == 2)
		{
			matSpawn = mat3;
		}
		
		if(stateSpawn != 3)
		{
			myRenderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, 1);
		}
		else
		{
			myRenderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, 0);
		}
		
		myTransform.position = new Vector3(point.x,
		                                   0.8f,
		                                   point.z + ofsetZ);
		
		myTransform.localScale = new Vector3(matSpawn.mainTexture.width/150.0f,
            matSpawn.mainTexture.height/150.0f,
            1);
		
		renderer.sharedMaterial = matSpawn;
		
		myRenderer.enabled = true;
		
		isStart = true;
		
		isKilled = false;
		
		state = stateSpawn;
		
		TaskData.SetInt("wasSnowdrift", stateSpawn);
	}
	
	private void Update()
	{		
		if(!TaskController.CheckTaskName("FirstSpringDaySale") || !Initializer.isSceneInited || Core.userInfoReset)
		return;
		
		UpdatePosition();
		
		base.OnUpdate();
		
		// An empty timestamp means no refill timer is running.
		if(string.IsNullOrEmpty(TaskData.GetString("lastTimeSnowdrift")))
		{
			timeToWait = 0;
			
			stateMinute = 0;
			TaskData.SetInt("lastStateMinuteSnowdrift", stateMinute);
			
			// Once "loot3" runs out, a "loot1" is turned into 4 "loot3" if that call returns true.
			// Otherwise the timer starts from the current time divided by 1000.
			if(Core.getAdditionalLoot("loot3") == 0)
			{
				if(Core.addAdditionalLoot(-1, "loot1", false))
				{
					Core.addAdditionalLoot(4, "loot3");
					
					TaskData.SetString("lastTimeSnowdrift", string.Empty);
							
					stateMinute = 0;
					TaskData.SetInt("lastStateMinuteSnowdrift", stateMinute);
							
					DataServerCSHelper.DoSaveTaskCoroutine();
					
					PanelObjects.Instance.Update();
				}
				else
				{
					TaskData.SetString("lastTimeSnowdrift", ((Core.getTime()/1000.0d)).ToString());
				}
			}
		}
		else
		{
			// Example: with 1000 stored and 1100 now, 80 seconds remain, which gives stateMinute
			// 1.
			timeToWait = 180 - (float)((Core.getTime()/1000.0d)-double.Parse(TaskData.GetString("lastTimeSnowdrift")));
			
			if(timeToWait <= 0)
			{
				stateMinute = 3;
				// The next frame takes the empty-timestamp branch, which resets the minute count
				// to 0.
				TaskData.SetString("lastTimeSnowdrift", string.Empty);
			}
			else
			if(timeToWait <= 60)
			{
				stateMinute = 2;
			}
			else
			if(timeToWait <= 120)
			{
				stateMinute = 1;
			}
			
			// Only increases are credited: going from 1 to 3 adds 2 "loot3" and saves 3.
			if(TaskData.GetInt("lastStateMinuteSnowdrift") != stateMinute)
			if(stateMinute-TaskData.GetInt("lastStateMinuteSnowdrift") > 0)
			{
				Core.addAdditionalLoot(stateMinute-TaskData.GetInt("lastStateMinuteSnowdrift"), "loot3");
				
				TaskData.SetInt("lastStateMinuteSnowdrift", stateMinute);
			}
			
			// A "loot1" can also be turned into 4 "loot3" while the timer runs, which cancels the
			// timer.
			if(Core.addAdditionalLoot(-1, "loot1", false))
			{
				Core.addAdditionalLoot(4, "loot3");
				
					TaskData.SetString("lastTimeSnowdrift", string.Empty);
						
					stateMinute = 0;
					TaskData.SetInt("lastStateMinuteSnowdrift", stateMinute);
						
					DataServerCSHelper.DoSaveTaskCoroutine();
					
					PanelObjects.Instance.Update();
			}
		}
		// The first frame that passes the task checks restores the saved stage. The ClownPoints
		// have to be registered by then; until one is free, later frames try again.
		if(!isStart)
		{
			SpawnSnowdrift(TaskData.GetInt("wasSnowdrift"));
		}
		
		if(state == 3)
		{
			isKilled = true;
		}
		
		if(isKilled)
		{
			Color _myColor = myRenderer.sharedMaterial.color;
			// Alpha falls by the frame time, so a fade from full alpha lasts about one second.
			myRenderer.sharedMaterial.color = new Color(_myColor.r, _myColor.g, _myColor.b, _myColor.a - Time.deltaTime);
			
			// Once the sprite is invisible, it is hidden, parked off Target, and saved as state
			// -1.
			if(myRenderer.sharedMaterial.color.a <= 0)
			{
				isKilled = false;
				
				myRenderer.enabled = false;
				
				myTransform.position = new Vector3(bounds.max.x + 1, myTransform.position.y + 1, bounds.min.y + 1);
				
				state = -1;
				
				TaskData.SetInt("wasSnowdrift", state);
			}
		}
	}
}
