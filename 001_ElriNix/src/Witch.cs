/*
 * Moves a sprite back and forth across the x extent of Target's renderer bounds in the x-z plane.
 * At each edge it turns and waits 15 to 24 seconds, unless it is a single-life clone, which is
 * destroyed there instead. On each pass, Update picks a fall point from the shared static list of
 * ClownPoint objects, and Path adds a small z wobble and then a dive near that point. The sprite
 * sits there showing mat3 until a click handled in LateUpdate gets PromoActions.giveBroomToWitch
 * to return true; it then leaves with mat1. InvokePack spawns eleven-bird formations by cloning a
 * scene object named Bird plus the type, then placing each clone with SetParams.
 */
using System.Collections.Generic;
using UnityEngine;

public class Witch : MouseHandler
{
#region BirdPackType
	/// <summary>
	/// Pack kinds stored as ints. The value also forms the template name, Bird1 to Bird3, that
	/// CreateBirdCloneWithParams looks up.
	/// </summary>
	public struct BirdPackType
	{
		public const int GREY = 1;
		public const int BLACK = 2;
		public const int SPARROW = 3;
	}
#endregion BirdPackType

	/// <summary>
	/// Only LEFT and RIGHT are ever assigned to the direction fields in this class.
	/// </summary>
	public enum direction
	{
		LEFT,
		RIGHT,
		UP,
		DOWN
	};

	public float			yPos			 = 34;
	public float			interval		 = 0.12f;
	public float			speed			 = 0.14f;
	public int				typeBird		 = 1;
	public float			vSpeed			 = 5.5f;
	public float			waveSpeed		 = 1;
	public float			xEnd			 = Screen.width / 2f;
	public float			yEnd			 = Screen.height / 2f;
	public float			xStart			 = Screen.width / 2f / 3f;
	private direction		curDirection	 = direction.RIGHT;
	/// <summary>
	/// Scales the dive in x units. With the default of 4, the sound step fires at 6 units, the dive
	/// starts at 2.99 units, and a pass starts 1.6 before pointFall.z in z.
	/// </summary>
	private float			fallDist		 = 4;
	private bool			yPathForced		 = false;
	public Material 		mat1;
	public Material 		mat2;
	public Material 		mat3;
	
	/// <summary>
	/// Copied from Target's renderer in Awake. A zero size keeps Update idle.
	/// </summary>
	private Bounds			bounds;
	public GameObject 		Target;
	/// <summary>
	/// Edges of the flight lane, 0.5 units outside bounds on each side.
	/// </summary>
	private float			rightBorder;
	private float			leftBorder;
	/// <summary>
	/// Every assignment in this class keeps prevDirection opposite curDirection, so the edge checks
	/// in Update pass whenever the sprite leaves the lane.
	/// </summary>
	private direction		prevDirection;
	private bool			isKilled		 = false;
	/// <summary>
	/// Seconds left before Update moves the sprite again, counted down by deltaTime.
	/// </summary>
	private float			timeToWait;
	private float			time;
	private Vector3			scale_for_left;
	private Vector3			scale_for_right;
	/// <summary>
	/// Shared by all instances. AddClownPoints fills it and every instance's Awake empties it, so
	/// points added before the most recent Awake are lost to getPoint.
	/// </summary>
	private static List<ClownPoint> clownPoints = new List<ClownPoint>();

	private Renderer		myRenderer;
	/// <summary>
	/// When set, reaching an edge destroys the object instead of turning it.
	/// </summary>
	private bool			isSingleLive	 = false;
	private bool			wasInvokedForGold= false;

	/// <summary>
	/// Position of the ClownPoint chosen for the current pass, or zero when none qualified, in
	/// which case the dive happens near x 0. Path measures only its x distance.
	/// </summary>
	private Vector3			pointFall;
	/// <summary>
	/// Latch so Path's sound step runs once per approach. It is cleared at each edge and on
	/// takeoff.
	/// </summary>
	private bool 			musicFall;
	/// <summary>
	/// False at the start of a pass. The first moving frame of a pass picks pointFall and sets it
	/// true.
	/// </summary>
	public bool 			windSound;
	/// <summary>
	/// onSit holds the sprite in place at the fall point. onTakeoff, set by an accepted click,
	/// makes Path reverse the dive and stops the sprite sitting again in that pass.
	/// </summary>
	private bool			onTakeoff;
	private bool			onSit;
	/// <summary>
	/// Object behind the last point getPoint returned. It is left unchanged when no point
	/// qualifies.
	/// </summary>
	public GameObject 		ChosenPoint;

	/// <summary>
	/// Keeps unblocked points with |x| below 10 and |z| below 6 and returns one at random, or
	/// Vector3.zero when none remain. The float Random.Range includes both ends, so with 3
	/// candidates it returns 0 to 2.99. The int cast then gives index 0, 1 or 2, so Count itself is
	/// never reached.
	/// </summary>
	public Vector3 getPoint()
	{
		List<ClownPoint> sortClownPoints = new List<ClownPoint>();

		if (clownPoints == null) return Vector3.zero;

		foreach (ClownPoint p in clownPoints) {

			if (!p.isBlocked && Mathf.Abs(p.transform.position.x) < 10 && Mathf.Abs(p.transform.position.z) < 6) {
				sortClownPoints.Add(p);
			}
		}
		if (sortClownPoints.Count == 0) return Vector3.zero;
		int select = (int)Random.Range(0, sortClownPoints.Count - 0.01f);
		ChosenPoint = sortClownPoints[select].gameObject;

		return  sortClownPoints[select].transform.position;
	}

	/// <summary>
	/// Adds the point as given, so a point registered twice is twice as likely to be picked.
	/// </summary>
	public static void AddClownPoints(ClownPoint _t)
	{
		clownPoints.Add(_t);
	}

	/// <summary>
	/// Per-frame z step away from the dive, with amplitude 0.005 and a period of 8 x units. For
	/// example, x = 2 gives sin(π/2) = 1, a step of 0.005.
	/// </summary>
	private float SinPath(float x)
	{
		return 0.005f * Mathf.Sin(x / 4 * Mathf.PI);
	}

	/// <summary>
	/// Returns (xStart - xEnd) divided by the squared distance of y from yEnd. When y equals yEnd
	/// the divisor is zero, which gives an infinite or NaN float.
	/// </summary>
	private float aPath(float y)
	{
		float a = (xStart - xEnd) / ((y - yEnd) * (y - yEnd));
		return a;
	}
	
	/// <summary>
	/// Dive step for an x distance d to the fall point, equal to 0.008 times the square root of d.
	/// At the start of the dive, 0.008 * sqrt(2.99) ≈ 0.0138, and the step shrinks to 0 at the
	/// point.
	/// </summary>
	private float ParabolaPath(float x)
	{
		return 0.008f * Mathf.Sqrt(x);
	}


	/// <summary>
	/// Returns the z step for the next frame, not an angle, and also sets the material and mirrored
	/// scale for the current direction. Within 2.99 x units of pointFall it dives with mat2, or
	/// reverses with mat1 after takeoff; farther out it wobbles with SinPath. Scale is the texture
	/// size divided by 100, so a 256 by 128 texture gives 2.56 by 1.28, with x negated for LEFT.
	/// </summary>
	private float Path(float x)
	{
		// Fires at 6 units, before the dive starts. It mutes the sprite's audio, plays the takeoff
		// cue unless the sprite is already taking off, then latches musicFall.
		if (Mathf.Abs(x - pointFall.x) <= fallDist * 1.5f && !musicFall) {
			audio.mute = true;
			if (!onTakeoff) SoundManagerController.PlaySound(SoundType.onTakeoff);
			musicFall = true;
		} 

		float angle;
		if (Mathf.Abs(x - pointFall.x) <= fallDist - 1.01f)
		{
			if (!onTakeoff) {
				renderer.sharedMaterial = mat2;
				if (curDirection == direction.RIGHT) {
					_myTransform.localScale = new Vector3(mat2.mainTexture.width / 100f, mat2.mainTexture.height / 100f, 1);
				}
				if (curDirection == direction.LEFT) {
					_myTransform.localScale = new Vector3(-mat2.mainTexture.width / 100f, mat2.mainTexture.height / 100f, 1);
				} 
				angle = ParabolaPath(Mathf.Abs(x - pointFall.x));
			}
			else
			{
				renderer.sharedMaterial = mat1;
				if (curDirection == direction.RIGHT) {
					_myTransform.localScale = new Vector3(mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
				}
				if (curDirection == direction.LEFT) {
					_myTransform.localScale = new Vector3(-mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
				} 				 
				// Same size as the dive step but the opposite sign, so the z drift reverses after
				// takeoff.
				angle = -1 * ParabolaPath(Mathf.Abs(x - pointFall.x));
			}

		}
		else
		 { 
			 angle = SinPath(x);

			renderer.sharedMaterial = mat1;
			 if (curDirection == direction.RIGHT) {
				_myTransform.localScale = new Vector3(mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
			 } 				
			 if (curDirection == direction.LEFT) {
 				_myTransform.localScale = new Vector3(-mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
			 } 
		 }		


		return angle;
	}
	
#region StartFunctions
	/// <summary>
	/// Sets up the lane from Target, which must be assigned, and the start state. SetParams and
	/// Update depend on the bounds and the two scale vectors computed here. The int Random.Range
	/// excludes its maximum, so checkDirection is 0 to 99 (an even split between directions) and
	/// yPos is -8 to 7.
	/// </summary>
	private void Awake()
	{
		if(_myTransform == null)
			_myTransform = transform;

		bounds = Target.renderer.bounds;
		leftBorder = bounds.min.x - 0.5f;
		rightBorder = bounds.max.x + 0.5f;
		
		int checkDirection = Random.Range(0, 100);

		yPos = Random.Range(-8, 8);

		mySharedMaterial = mat1;
		// Starts 1 unit past bounds.max.x, beyond rightBorder. z is measured from bounds.min.y,
		// the same base SetParams and the edge turnarounds use.
		myTransform.position = new Vector3(bounds.max.x + 1, myTransform.position.y + 1, bounds.min.y + yPos);
		
		// Both scales come from mat1's texture size divided by 100; the left one is mirrored by a
		// negative x.
		scale_for_left = new Vector3(-mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
		scale_for_right = new Vector3(mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
		
		if (checkDirection < 50)
		{
			curDirection = direction.LEFT;
			prevDirection = direction.RIGHT;
			myTransform.localScale = scale_for_left;
		}
		else
		{
			curDirection = direction.RIGHT;
			prevDirection = direction.LEFT;
			myTransform.localScale = scale_for_right;
		}
		
		if(typeBird == BirdPackType.SPARROW)
			extra_scale = 2f;
		myRenderer = renderer;
		clownPoints.Clear();
		OnStart();

		UpdatePosition();
	}

	/// <summary>
	/// Ignores the click when CheckClickPermission refuses it; otherwise records this object for
	/// LateUpdate.
	/// </summary>
	public override void OnMouseClickedHandler()
	{
		if(!CheckClickPermission())
			return;

		SetClickedObject(this, 25);
	}

	/// <summary>
	/// Handles a recorded click at most once, because it resets the record first. A click only
	/// matters while the sprite sits: if giveBroomToWitch accepts the position, the sprite takes
	/// off, unmutes and plays the witch sound. Clearing musicFall lets Path's sound step run on the
	/// next frame, which mutes the audio again but skips the takeoff cue because onTakeoff is set.
	/// </summary>
	public void LateUpdate()
	{ 
		if(GetClickedObject() != this)
			return;
		ResetClickedObject();
		if (onSit) {
			if (PromoActions.giveBroomToWitch(myTransform.position)) {
				musicFall = false;
				onTakeoff = true;
				onSit = false;
				audio.mute = false;
				SoundManagerController.PlaySound(SoundType.onWitch);
			}
		}

	}
#endregion StartFunctions

	public static void InvokeRandomPack()
	{
		InvokeRandomPack(false);
	}
	/// <summary>
	/// The float Random.Range includes both ends. From 0.65 up picks GREY (about 35 percent), 0.3
	/// to 0.65 picks BLACK (35 percent), and below 0.3 picks SPARROW (30 percent).
	/// </summary>
	public static void InvokeRandomPack(bool forGold)
	{
		int randomPack;
		float rPB = Random.Range(0f, 1f);

		if(rPB >= 0.65f)
			randomPack = BirdPackType.GREY;
		else if(rPB >= 0.3f)
			randomPack = BirdPackType.BLACK;
		else
			randomPack = BirdPackType.SPARROW;
		
		InvokePack(randomPack, forGold);
	}
	/// <summary>
	/// Spawns eleven clones trailing a lead bird; GREY and BLACK share one layout and any other
	/// value uses the second. SetParams adds x to the edge the pack enters from and z to
	/// bounds.min.y. nextRowJump, 0 to 6, shifts the whole pack in z. Only the lead gets
	/// followCamera, and only when forGold is set.
	/// </summary>
	public static void InvokePack(int packType, bool forGold)
	{
		// Spacing in x and z. Both are negated for LEFT, so the layout mirrors and the rows stay
		// behind the lead in the direction of travel.
		float xOffset = 0.7f;
		float yOffset = 0.35f;
		float nextRowJump = Random.Range(0f, 6f);
		direction pointer;
		
		if(Random.Range(0f, 100f) >= 50)
			pointer = direction.RIGHT;
		else
			pointer = direction.LEFT;
		
		if(pointer == direction.LEFT)
		{
			xOffset *= -1f;
			yOffset *= -1f;
		}
		
		Vector3 newPos = Vector3.zero;
		
		// center bird(s)
		newPos.y = 2f;
		// The y of 2 is passed on, but SetParams keeps each clone's own transform y. This layout
		// has rows of 1, 2, 3 and 5 birds.
		if(packType == BirdPackType.BLACK || packType == BirdPackType.GREY)
		{
			newPos.x = 0;
			newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold, forGold);
			
			//first row
			newPos.x = -xOffset; newPos.z = yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -xOffset; newPos.z = -yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);

			//second row
			newPos.x = -2 * xOffset; newPos.z = xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			// Half the time this bird drops back another half yOffset, for example from -0.7 to
			// -0.875 for RIGHT.
			newPos.x = -(xOffset + (Random.Range(0f, 1f) > 0.5f ? yOffset * 0.5f : 0)); newPos.z = -xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -2 * xOffset; newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);


			//third row
			newPos.x = -3 * xOffset; newPos.z = xOffset * 2;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			// Half the time this bird moves forward by yOffset, for example from -2.1 to -1.75 for
			// RIGHT. The last bird of the row moves back by the same chance and amount.
			newPos.x = -3 * xOffset + (Random.Range(0f, 1f) > 0.5f ? yOffset : 0); newPos.z = xOffset + yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -3 * xOffset; newPos.z = -xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -3 * xOffset; newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -3 * xOffset - (Random.Range(0f, 1f) > 0.5f ? yOffset : 0); newPos.z = -(xOffset + yOffset);
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
		}
		else
		{
			// SPARROW layout: a lead 0.35 ahead, then rows of 3, 2, 3 and 2 birds at x 0, -0.7,
			// -1.4 and -2.1 for RIGHT, with no jitter.
			newPos.x = yOffset;
			newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold, forGold);

			newPos.x = 0; newPos.z = xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = 0; newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = 0; newPos.z = -xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);

			newPos.x = -xOffset; newPos.z = yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -xOffset; newPos.z = -yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);


			newPos.x = -2 * xOffset; newPos.z = xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -2 * xOffset; newPos.z = -xOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -2 * xOffset; newPos.z = 0;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -3 * xOffset; newPos.z = yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);
			newPos.x = -3 * xOffset; newPos.z = -yOffset;
			newPos.z += nextRowJump;
			CreateBirdCloneWithParams(packType, pointer, newPos, true, forGold);

		}
	}
	
#region ClonesCreating
	/// <summary>
	/// Overload for the non-lead birds, with followCamera false.
	/// </summary>
	public static void CreateBirdCloneWithParams(int birdType,
	                                             direction birdDirection,
	                                             Vector3 objPos,
	                                             bool singleLive, 
	                                             bool forGold)
	{
		CreateBirdCloneWithParams(birdType, birdDirection, objPos, singleLive, forGold, false);
	}

	/// <summary>
	/// Clones the active scene object named Bird plus birdType, for example Bird2 for BLACK, and
	/// returns silently when GameObject.Find gets nothing. The clone needs a Witch component. Its
	/// Awake runs during Instantiate, so SetParams sees its bounds and scales. The 270-degree x
	/// rotation is applied before placement.
	/// </summary>
	public static void CreateBirdCloneWithParams(int birdType,
	                                             direction birdDirection,
	                                             Vector3 objPos,
	                                             bool singleLive,
	                                             bool forGold,
	                                             bool followCamera)
	{
		GameObject originBird = GameObject.Find("Bird" + birdType);
		if(!originBird)
			return;
		
		GameObject newBirdObject = (GameObject)Instantiate(originBird, Vector3.zero, Quaternion.identity);
		newBirdObject.transform.Rotate(270, 0, 0);
		
		Witch newBird = newBirdObject.GetComponent<Witch>();
		newBird.SetParams(birdType, birdDirection, objPos, singleLive, forGold, followCamera);
	}


	
	/// <summary>
	/// Resets the clone for a fresh pass: no wait, mat1, the given direction with prevDirection
	/// opposite, and a position built from the offsets. For RIGHT, x counts from bounds.min.x, so
	/// -2.1 puts the bird 2.1 left of the lane; for LEFT, x counts from bounds.max.x. yPos stores
	/// the resulting absolute z.
	/// </summary>
	public void SetParams(int birdType,
	                      direction birdDirection,
	                      Vector3 newPos,
	                      bool singleLive,
	                      bool forGold,
	                      bool followCamera)
	{
		if(_myTransform == null)
			_myTransform = transform;
		
		wasInvokedForGold = forGold;
		isSingleLive = singleLive;
		timeToWait = 0;
		
		mySharedMaterial = mat1;
		curDirection = birdDirection;
		prevDirection = birdDirection == direction.RIGHT ? direction.LEFT : direction.RIGHT;
		myTransform.localScale = birdDirection == direction.RIGHT ? scale_for_right : scale_for_left;
		isKilled = false;
		
		newPos = new Vector3((birdDirection == direction.RIGHT ?
		                      bounds.min.x : bounds.max.x) + newPos.x, newPos.y, bounds.min.y + newPos.z);
		// Only x and z are taken; the transform keeps its own y.
		myTransform.position = new Vector3(newPos.x, myTransform.position.y, newPos.z);
		yPos = newPos.z;
		
		UpdatePosition();

		if(followCamera)
		{
			TaskCamera.SetWitchToFollow(this);
		}
		// Each call scales interval by a tenth, so repeated calls compound: 0.12 becomes 0.012,
		// then 0.0012.
		interval *= 0.1f;		
	}
#endregion ClonesCreating



	/// <summary>
	/// Places the sprite at the world point under the screen centre with y 2, facing RIGHT with no
	/// wait. The Vector2 widens to a Vector3 with z 0, so ScreenToWorldPoint gets zero depth.
	/// Screen.width / 2 is integer division.
	/// </summary>
	public void Spawn()
	{
		Vector3 camCenter = new Vector2(Screen.width / 2, Screen.height / 2);
		Vector3 newPos = Camera.main.ScreenToWorldPoint(camCenter);
		newPos.y = 2f;


		timeToWait = 0;
		
		mySharedMaterial = mat1;
		curDirection = direction.RIGHT;
		prevDirection = direction.LEFT;
		myTransform.localScale = scale_for_right;
		yPathForced = true;
		isKilled = false;
		
		myTransform.position = new Vector3(newPos.x, newPos.y, newPos.z);
	}

#region Update
	/// <summary>
	/// Refuses clicks during the tutorial and in the after-tutorial state.
	/// </summary>
	public bool CheckClickPermission()
	{
		if(TaskController.isAfterTutorialState
		   || TaskController.IsTutorial())
			return false;
		
		return true;
	}

	
	/// <summary>
	/// Runs one step of the pass. When the task or scene checks fail it only mutes audio, so time
	/// and timeToWait stop advancing.
	/// </summary>
	private void Update()
	{	
		if(!TaskController.CheckTaskName("HalloweenDaySale") 
		   || !Initializer.isSceneInited 
		   || Core.userInfoReset)
		{
			audio.mute = true;
			return;
		}
		time += Time.deltaTime;

		if(bounds.size == Vector3.zero)
			return;

		// Set to 15 to 24 seconds at each turnaround; the sprite stays where it is until the wait
		// runs out.
		if(timeToWait > 0)
		{
			timeToWait -= Time.deltaTime;

			return;
		}

		UpdatePosition();
		OnUpdate();
		
		// Lowers alpha by deltaTime each frame, so a full fade takes about a second.
		// sharedMaterial is shared by every renderer that uses it, so this fade and the restore
		// below change all of them.
		if(isKilled)
		{
			Color origColor = myRenderer.sharedMaterial.color;
			myRenderer.sharedMaterial.color = new Color(origColor.r, origColor.g, origColor.b, origColor.a - Time.deltaTime);
			
			if(myRenderer.sharedMaterial.color.a <= 0)
				myRenderer.enabled = false;
		}
		else if(myRenderer.sharedMaterial.color.a < 1f)
		{
			Color origColor = myRenderer.sharedMaterial.color;
			myRenderer.sharedMaterial.color = new Color(origColor.r, origColor.g, origColor.b, 1);
			myRenderer.enabled = true;
		}
		
		// RIGHT pass. At the default speed, x moves by 0.14 * 5 = 0.7 units a second.
		if (curDirection == direction.RIGHT)
		{
			// First frame of a pass: choose the fall point, step 1 unit forward and set z relative
			// to pointFall.z, then stop the takeoff and witch sounds and unmute.
			if(!windSound)
			{
				pointFall = getPoint();

				myTransform.position = new Vector3(myTransform.position.x + 1, myTransform.position.y, pointFall.z - fallDist + 2.4f);
				SoundManagerController.StopSound(SoundType.onTakeoff);
				SoundManagerController.StopSound(SoundType.onWitch);
				audio.mute = false;
				windSound = true;
			}
						if(myTransform.position.x <= rightBorder)
			{
				float x = myTransform.position.x + speed * Time.deltaTime * 5.0f;
				
				// Called even while sitting. The sit branch then overwrites its material and scale
				// with mat3 and discards its z step.
				float yPos = Path(x);

				float y;
				if (onSit) {
					x = myTransform.position.x;
					y = myTransform.position.z;

					renderer.sharedMaterial = mat3;
					_myTransform.localScale = new Vector3(mat3.mainTexture.width / 100f, mat3.mainTexture.height / 100f, 1);
				}
				else {
					// The sit window is 0.2 wide. At 0.7 units a second the step is about 0.012 at
					// 60 fps, so the window is missed only if a frame takes more than about 0.29
					// seconds.
					if (Mathf.Abs(x - pointFall.x) < 0.1f && !onTakeoff) {
						onSit = true;
					}
					y =  myTransform.position.z + yPos;
				}
				myTransform.position = new Vector3(x, 
				                                      myTransform.position.y, 
				                                      y);
			}					
			else
			{
				// Reached the edge: reset the per-pass flags so the next pass picks a new fall
				// point.
				onTakeoff = false;
				windSound = false;
				onSit = false;
				musicFall = false;
				audio.mute = true;

				//bird is out of fields bounds
				if(curDirection != prevDirection)
				{
					if(HelpPointers.Instance.doFollowBird)
						ArrowController.StopArrowFollowBird();

					if(isSingleLive)
					{
						renderer.enabled = false;
						Destroy(gameObject);
						return;
					}

					yPathForced = false;
					// The int Random.Range excludes its maximum, so the wait is 15 to 24 seconds.
					timeToWait = Random.Range(15, 25);
					yPos = Random.Range(-8, 8);
					myTransform.position = new Vector3(myTransform.position.x + 0.5f, myTransform.position.y, bounds.min.y + yPos);
					prevDirection = curDirection;
					// The LEFT block below is a separate if, so it runs in this same frame. It
					// picks a fall point, replaces the z just set, and moves one step before the
					// wait starts.
					curDirection = direction.LEFT;
					myTransform.localScale = scale_for_left;
					isKilled = false;
			}
			}			
		}		

		// LEFT pass, mirroring the RIGHT one. Its first frame does not step x or stop the sounds,
		// and it uses 2.318 instead of 2.4 for the start z.
		if (curDirection == direction.LEFT)
		{
			if(!windSound)
			{
				pointFall = getPoint();
				myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, pointFall.z - fallDist + 2.318f);
				windSound = true;
				audio.mute = false;
			}
			if(myTransform.position.x >= leftBorder)
			{
				
				float x = myTransform.position.x - speed * Time.deltaTime * 5.0f;
				
				float yPos = Path(x);

				float y;
				if (onSit) {

					renderer.sharedMaterial = mat3;
					_myTransform.localScale = new Vector3(mat3.mainTexture.width / 100f, mat3.mainTexture.height / 100f, 1);

					x = myTransform.position.x;
					y = myTransform.position.z;
				}
				else {
					if (Mathf.Abs(x - pointFall.x) < 0.1f && !onTakeoff) {
						onSit = true;
					}
					y =  myTransform.position.z + yPos;
				}
				myTransform.position = new Vector3(x, 
				                                   myTransform.position.y, 
				                                   y);
			}						
			else
			{
				onTakeoff = false;
				windSound = false;
				onSit = false;
				musicFall = false;
				audio.mute = true;
				//bird is out of fields bounds
				if(curDirection != prevDirection)
				{
					if(HelpPointers.Instance.doFollowBird)
						ArrowController.StopArrowFollowBird();
					
					if(isSingleLive)
					{
						renderer.enabled = false;
						Destroy(gameObject);
						return;
					}
					
					yPathForced = false;
					timeToWait = Random.Range(15, 25);
					yPos = Random.Range(-8, 8);
					// Steps 0.5 past the left edge before turning to RIGHT. The RIGHT block has
					// already run this frame, so the new pass starts after the wait.
					myTransform.position = new Vector3(myTransform.position.x - 0.5f, myTransform.position.y, bounds.min.y + yPos);
					prevDirection = curDirection;
					curDirection = direction.RIGHT;
					myTransform.localScale = scale_for_right;
					isKilled = false;
				}
			}
		}
	}
#endregion Update
}
