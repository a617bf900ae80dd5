/*
 * Flies a clickable bird sprite back and forth across a map whose extent comes from a target
 * renderer's bounds, with x along the flight and z as the map's vertical, swaying on a sine wave,
 * and pays coins when it is caught. Awake reads the bounds, picks a random side and builds two
 * mirrored scales from the sprite sheet. The static pack builders copy a template object, and
 * SetParams places each copy in an eleven-bird formation. Update moves the bird each frame, fades
 * it after a catch and, at a border, destroys a pack bird or pauses and turns any other one.
 * Clicks are only recorded in the click handler and paid out in LateUpdate.
 */
using UnityEngine;

public class Bird : MouseHandler
{
    /// <summary>
    /// These ids also pick the template, since clones are copied from the object named Bird plus
    /// the id.
    /// </summary>
    public struct BirdPackType
    {
        public const int GREY = 1;
        public const int BLACK = 2;
        public const int SPARROW = 3;
    }
    
	/// <summary>
	/// Lane offset along z above bounds.min.y; Awake and every turn overwrite it with an integer
	/// from -8 to 7, as the integer Random.Range excludes its upper bound.
	/// </summary>
	public float yPos = 34f;
	/// <summary>
	/// Seconds a bird pauses at a border before flying back.
	/// </summary>
	public float interval = 0.12f;
	/// <summary>
	/// Horizontal movement in units per second.
	/// </summary>
	public float speed = 0.14f;
	/// <summary>
	/// 1 and 2 select the first and second coin constant and sound in LateUpdate, and any other
	/// value selects the third.
	/// </summary>
	public int typeBird = 1;
	public float vSpeed = 0.5f;
	public float waveSpeed = 1.0f;

    public enum direction
    {
        LEFT,
        RIGHT,
		UP,
		DOWN
    };

    public Material mat1; //Birds textures
	
    private direction curDirection = direction.RIGHT;          //Direction bird flying
    private bool yPathForced = false;
    /// <summary>
    /// Wave for time x: flying right it is sin(x·w·π); flying left type 1 is shifted by -π, giving
    /// -sin, and other types by π/2, giving cos. With waveSpeed 1 one full sway takes 2 seconds.
    /// </summary>
    private float SinPath(float x)
    {
        if (curDirection == direction.LEFT)
        {
            return Mathf.Sin((((typeBird == 1) ? -1.0f : 0.5f) + x * waveSpeed) * Mathf.PI);
        }
        
        return Mathf.Sin(x * waveSpeed * Mathf.PI);
    }
    
    /// <summary>
    /// Scales the wave by vSpeed, so z sways at most vSpeed either side of the lane.
    /// </summary>
    private float Path(float x)
    {
        float sin = SinPath(x);
        return sin * vSpeed;
    }

    private Bounds bounds;                      //Map bounds
    /// <summary>
    /// Both borders lie half a unit outside the bounds, so a bird leaves the map before it turns.
    /// </summary>
    private float rightBorder;                  //Right border of map
    private float leftBorder;                   //Left border of map

    /// <summary>
    /// Must be assigned before Awake, which reads its renderer bounds once as the map.
    /// </summary>
    public GameObject Target;                   //Which object is selected to track
    
    /// <summary>
    /// Set to the opposite of curDirection wherever a direction is assigned; the border checks
    /// compare the two before turning.
    /// </summary>
    private direction prevDirection;
    private bool isKilled = false;
	/// <summary>
	/// Seconds of pause left after a turn; while it is positive Update does nothing but count it
	/// down.
	/// </summary>
	private float timeToWait = 0;
	/// <summary>
	/// Seconds since creation and the wave's input, so birds made in the same frame sway in step.
	/// </summary>
	private float time = 0;

	/// <summary>
	/// Built once in Awake; the right-facing scale has a negative x, which mirrors the sprite.
	/// </summary>
	private Vector3 scale_for_left;
	private Vector3 scale_for_right;

	private Renderer myRenderer;

	/// <summary>
	/// Set for pack birds, which are destroyed at the far border or when caught instead of coming
	/// back.
	/// </summary>
	private bool isSingleLive = false;
	private bool wasInvokedForGold = false;

#region Callbacks

	/// <summary>
	/// Template birds start at the right edge of the bounds on a random lane, one unit higher than
	/// placed, and face either side with even odds.
	/// </summary>
	private void Awake() 
	{
		if (_myTransform == null)
		{
			_myTransform = transform;
		}
        // Get borders of map
        bounds = Target.renderer.bounds;
        leftBorder = bounds.min.x - 0.5f;
        rightBorder = bounds.max.x + 0.5f;
        

		int n = Random.Range(0, 100);
		yPos = Random.Range (-8, 8);
        mySharedMaterial = mat1;
        Animation2D anim = (Animation2D)GetComponent("Animation2D");
        myTransform.position = new Vector3(bounds.max.x, myTransform.position.y + 1, bounds.min.y + yPos);

		// Frame size at 100 pixels per unit: a 512 by 256 sheet with 4 by 2 frames gives 512 / 400
		// = 1.28 by 256 / 200 = 1.28.
		scale_for_left = new Vector3(mat1.mainTexture.width / (100 * anim.CountFrame.x), mat1.mainTexture.height / (100 * anim.CountFrame.y), 1);
		scale_for_right = new Vector3(-mat1.mainTexture.width / (100 * anim.CountFrame.x), mat1.mainTexture.height / (100 * anim.CountFrame.y), 1);

        // n is 0 to 99, so below 50 is an even split.
        if (n < 50)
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
		if(typeBird == 3)
		{
			extra_scale = 2f;
		}

		myRenderer = renderer;
	
		OnStart();
		
		UpdatePosition();
	}
	
	/// <summary>
	/// Only records this bird as the clicked object; the payout happens in LateUpdate, and clicks
	/// during or right after the tutorial are ignored.
	/// </summary>
	public override void OnMouseClickedHandler()
	{
		if(!CheckClickPermission())
		{
			return;
		}
		
		SetClickedObject(this, 25);
	}

	/// <summary>
	/// Acts only when the recorded click names this bird, and clears it first so the catch runs
	/// once.
	/// </summary>
	public void LateUpdate() 
	{
		if (GetClickedObject() != this)
		{
			return;
		}
		ResetClickedObject();
		

		//Birds cant be killed more than once
		if (isKilled)
		{
			return;
		}
		// Set before paying so a second click cannot pay again; Update then fades the bird.
		isKilled = true;

		int price = 0;
		if(typeBird == 1)
		{
			SoundManagerController.PlaySound(SoundType.onBird1);
			// The type's constant plus a random float from -50 to 50 truncated toward zero, so
			// mostly -49 to 49.
			price = (int)Core.getConstant("FIRST_BIRD_COST") + (int)Random.Range(-50f, 50f);
		}
		else if(typeBird == 2)
		{
			SoundManagerController.PlaySound(SoundType.onBird2);
			price = (int)Core.getConstant("SECOND_BIRD_COST") + (int)Random.Range(-50f, 50f);
		}
		else 
		{
			SoundManagerController.PlaySound(SoundType.onBird3);
			price = (int)Core.getConstant("THIRD_BIRD_COST") + (int)Random.Range(-50f, 50f);
		}
		
		Functions.fallingStars(
			price, 0,
			new Vector3(myTransform.position.x, myTransform.position.y + 0.5f, myTransform.position.z)
		);
		
		Core.addMoney(price, 2103);
		
		if (HelpPointers.Instance.doFollowBird)
		{
			ArrowController.StopArrowFollowBird();
		}

		TaskSignalReceiver.OnBirdCaught();
		
		if (isSingleLive)
		{		
			// Pack birds may drop extra loot while the named task runs, at a chance that depends
			// on the gold flag and the type, and are removed at once instead of fading.
			if (TaskController.CheckTaskName("NewRedsDaySale") && Random.Range(0f, 100f) < PromoActions.GetRedsDayFeatherDropChance(wasInvokedForGold, typeBird))
			{
				Core.addAdditionalLoot(1, "loot1");
				Vector3 possirovannixPerov = gameObject.transform.position;
				Functions.fallingStars(1, 0, new Vector3(possirovannixPerov.x - 0.75f, possirovannixPerov.y, possirovannixPerov.z), FallingStars.HoodTex);
			}
			
			renderer.enabled = false;
			Destroy(this.gameObject);
		}
	}	
	
#endregion	
	
#region InvokeBirds

	public static void InvokeRandomPack()
	{
		InvokeRandomPack(false);
	}

	/// <summary>
	/// A draw from 0 to 1 gives grey at 0.65 or more (35%), black from 0.30 to 0.65 (35%) and
	/// sparrow below 0.30 (30%).
	/// </summary>
	public static void InvokeRandomPack(bool forGold)
	{
		int randomType;
		float randomTypeChance = Random.Range(0f, 1f);
		if (randomTypeChance >= 0.65f)
		{
			randomType = BirdPackType.GREY;
		}
		else if (randomTypeChance >= 0.30f)
		{
			randomType = BirdPackType.BLACK;
		}
		else
		{
			randomType = BirdPackType.SPARROW;
		}
		
		InvokePack(randomType, forGold);
	}

    public static void InvokePack(int packType, bool forGold)
    {
        // centKoef spaces birds along the flight line and widthKoef across it; both flip sign when
        // flying left, so the formation trails the leader whichever way it flies. val moves the
        // whole pack onto a random lane 0 to 6 above the map's bottom edge.
        float centKoef = 0.7f;
		
		float widthKoef = 0.35f;
		
        float val = Random.Range(0f, 6f);
        direction dir = (Random.Range(0, 100f) >= 50f) ? direction.RIGHT : direction.LEFT;
		
        if (dir == direction.LEFT)
        {
            centKoef *= -1;
			
			widthKoef *= -1;
        }

        Vector3 pos = Vector3.zero;
        pos.y = 2;

        ///////////////////////////////////////
        // GREY BIRD - LARGE
		///////////////////////////////////////
        if (packType == BirdPackType.GREY || packType == BirdPackType.BLACK)
        {
            // CENTER
            pos.x = 0f;
            pos.z = 0f;

            pos.z += val;
            // Only the leader gets followCamera set to forGold, so a pack bought with gold has the
            // camera follow its first bird.
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold, forGold);

            // LEFT SIDE
            
			//Up
			pos.x = -centKoef;
            pos.z = widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Down
			pos.x = -centKoef;
            pos.z = -widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Double
			
			//Up
			pos.x = -2 * centKoef;
			pos.z = centKoef;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			
			//Down
			pos.x = -(centKoef + ((Random.Range(0f, 1f) > 0.5f) ? widthKoef * 0.5f : 0f));
			pos.z = -centKoef;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Left
			pos.x = -2 * centKoef;
			pos.z = 0f;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Triple
			
			//Up
			pos.x = -3 * centKoef;
			pos.z = centKoef * 2;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Center up
			pos.x = -3 * centKoef + ((Random.Range(0f, 1f) > 0.5f) ? widthKoef : 0f);
			pos.z = centKoef + widthKoef;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Center down
			pos.x = -3 * centKoef;
			pos.z = -centKoef;
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Center
			pos.x = -3 * centKoef;
			pos.z = 0f;
		    pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);

			//Down
			pos.x = -3 * centKoef - ((Random.Range(0f, 1f) > 0.5f) ? widthKoef : 0f);
			pos.z = -(centKoef + widthKoef);
			pos.z += val;
			CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
        }
		else
		{
			///////////////////////////////////////
        	// SPARROW - SMALL
			///////////////////////////////////////
			//CENTER
			pos.x = widthKoef;
            pos.z = 0f;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold, forGold);

			//CENTER LONG
			pos.x = 0;
            pos.z = centKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			//CENTER CENTER
			pos.x = 0;
            pos.z = 0;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);			
			//CENTER SHOYRT
			pos.x = 0;
            pos.z = -centKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			
			//CENTER LEFT UP
			pos.x = -centKoef;
            pos.z = widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			//CENTER LEFT DOWN
			pos.x = -centKoef;
            pos.z = -widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			
			//LEFT LEFT UP
			pos.x = -2 * centKoef;
            pos.z = centKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			//LEFT LEFT DOWN
			pos.x = -2 * centKoef;
            pos.z = -centKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			//LEFT CENTER
			pos.x = -2 * centKoef;
            pos.z = 0;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			
			//LEFT LEFT LEFT UP
			pos.x = -3 * centKoef;
            pos.z = widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
			//LEFT LEFT LEFT DOWN
			pos.x = -3 * centKoef;
            pos.z = -widthKoef;
            pos.z += val;
            CreateBirdCloneWithParams(packType, dir, pos, true, forGold);
		}
    }

    public static void CreateBirdCloneWithParams(int birdType, direction birdDirection, Vector3 objPos, bool singleLive, bool forGold)
    {
        CreateBirdCloneWithParams(birdType, birdDirection, objPos, singleLive, forGold, false);
    }

    public static void CreateBirdCloneWithParams(int birdType, direction birdDirection, Vector3 objPos, bool singleLive, bool forGold, bool followCamera)
    {
        // The template is looked up by name on each call, such as Bird2 for black, and no bird is
        // made if it is missing. The copy runs Awake during Instantiate, so SetParams below
        // overrides the side and position Awake chose.
        GameObject birdObject = GameObject.Find("Bird" + birdType.ToString());
        if (birdObject == null)
        {
            return;
        }
        
        GameObject bird = Instantiate(birdObject, Vector3.zero, Quaternion.identity) as GameObject;

        bird.transform.Rotate(270, 0, 0);

        Bird birdActions = bird.GetComponent<Bird>();
        
        birdActions.SetParams(birdType, birdDirection, objPos, singleLive, forGold, followCamera);
    }

    /// <summary>
    /// newPos is relative to the entry edge: x is added to bounds.min.x when flying right or
    /// bounds.max.x when flying left, z to bounds.min.y, and y is ignored so the template's height
    /// stays. Flying right with min.x -20 and offset -0.7 starts at -20.7; yPos is then taken back
    /// out as the lane for the wave.
    /// </summary>
    public void SetParams(int birdType, direction birdDirection, Vector3 newPos, bool singleLive, bool forGold, bool followCamera)
    {
		if (_myTransform == null)
		{
			_myTransform = transform;
		}
		wasInvokedForGold = forGold;
        isSingleLive = singleLive;
        timeToWait = 0;
        mySharedMaterial = mat1;
        curDirection = birdDirection;
        prevDirection = (birdDirection == direction.RIGHT) ? direction.LEFT : direction.RIGHT;
        myTransform.localScale = birdDirection == direction.RIGHT ? scale_for_right : scale_for_left;

        isKilled = false;
        newPos = new Vector3(((birdDirection == direction.RIGHT) ? bounds.min.x : bounds.max.x) + newPos.x, newPos.y, bounds.min.y + newPos.z);
        
        myTransform.position = new Vector3(newPos.x, myTransform.position.y, newPos.z);
        yPos = newPos.z - bounds.min.y;
			
        UpdatePosition();

        if (followCamera)
        {
            TaskCamera.SetBirdToFollow(this);
        }
    
        // Grey and black birds fly twice as fast; grey pauses twice as long at a turn and black
        // half as long. These multiply the current values, so each further call compounds them.
        if ((birdType == 1) || (birdType == 2))
        {
            speed *= 2f;
            if (birdType == 1)
            {
                interval *= 2f;
            }
            else
            {
                interval *= 0.5f;
            }
        }
    }

    /// <summary>
    /// Puts the bird at the world point under the screen centre, height 2, facing right, with the
    /// wave off through yPathForced until its first turn.
    /// </summary>
    public void Spawn()
    {
        Vector3 vTempPos = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width/2, Screen.height/2));
        vTempPos.y = 2;
        timeToWait = 0;
        mySharedMaterial = mat1;

        curDirection = direction.RIGHT;
        prevDirection = direction.LEFT;
        myTransform.localScale = scale_for_right;

        yPathForced = true;
        isKilled = false;
        
        myTransform.position = new Vector3(vTempPos.x, vTempPos.y, vTempPos.z);
    }

    public bool CheckClickPermission()
    {
        // Если в состоянии после туториала, то нельзя ловить птицу
        if (TaskController.isAfterTutorialState || TaskController.IsTutorial())
        {
            return false;
        }
        
        return true;
    }

#endregion

#region UpdateingRoutine

	void Update()
	{
		time += Time.deltaTime;
		
        // Return if this bird is empty
        if (bounds.size == Vector3.zero) 
        {
            return;
        }
		
        if (timeToWait > 0)
        {
            timeToWait -= Time.deltaTime;
            return;
        }
  
		UpdatePosition();
		
		OnUpdate();
		

        // Hide killed
        if (isKilled)
        {
			Color color = myRenderer.sharedMaterial.color;
			myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime);
			
            if (myRenderer.sharedMaterial.color.a <= 0)
            {
                myRenderer.enabled = false;
            }
        }
        else if (myRenderer.sharedMaterial.color.a < 1)
        {
			Color color = myRenderer.sharedMaterial.color;
			myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
			
            myRenderer.enabled = true;
        }

		if (curDirection == direction.RIGHT)
        {
            //Inc position of bird
            if (myTransform.position.x <= rightBorder)
            {
				float newX = myTransform.position.x + speed * Time.deltaTime;
				float sinZ = Path(time);
				float newZ;
				
				if (yPathForced)
				{
					newZ = myTransform.position.z;
				}
				else
				{
					newZ = bounds.min.y + yPos + sinZ;
				}
                myTransform.position = new Vector3(newX, myTransform.position.y, newZ);
            }
            else // Change the flying direction if needed
            {
                // Change direction if a bird comes to one of the borders of the map
                if (curDirection != prevDirection)
                {
                    if ((HelpPointers.Instance != null) && (HelpPointers.Instance.doFollowBird))
                    {
                        ArrowController.StopArrowFollowBird();
                    }

                    if (isSingleLive)
                    {
                        renderer.enabled = false;
                        Destroy(gameObject);
                        return;
                    }

					yPathForced = false;
					timeToWait = interval;
                    yPos = Random.Range(-8, 8);
                    myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, bounds.min.y + yPos);
                    
                    prevDirection = curDirection;
                    curDirection = direction.LEFT;
					myTransform.localScale = scale_for_left;

                    isKilled = false;
                }
            }
        }

        // A separate check rather than an else, so a bird that has just turned left at the right
        // border also takes its first left step in the same frame.
        if(curDirection == direction.LEFT)
        {
            //Inc position of bird
            if (myTransform.position.x >= leftBorder)
            {
				float newX = myTransform.position.x - speed * Time.deltaTime;
				float sinZ = Path(time);
				float newZ;
				
				if (yPathForced)
				{
					newZ = myTransform.position.z;
				}
				else
				{
					newZ = bounds.min.y + yPos + sinZ;
				}
                myTransform.position = new Vector3(newX, myTransform.position.y, newZ);
            }
            else // Change the flying direction if needed
            {
                // Change direction if a bird comes to one of the borders of the map
                if (curDirection != prevDirection)
                {
                    if ((HelpPointers.Instance != null) && (HelpPointers.Instance.doFollowBird))
                    {
                        ArrowController.StopArrowFollowBird();
                    }

                    if (isSingleLive)
                    {
                        renderer.enabled = false;
                        Destroy(gameObject);
                        return;
                    }

                    yPathForced = false;
					timeToWait = interval;
                    yPos = Random.Range(-8, 8);
                    myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y, bounds.min.y + yPos);
                    
                    prevDirection = curDirection;
                    curDirection = direction.RIGHT;
					myTransform.localScale = scale_for_right;
					
                    isKilled = false;
                }
            }
        }
	}
#endregion
}
