/*
 * Shows a clickable sprite on a random free ClownPoint and runs a small state machine in which a
 * click switches it to one of two poses, a timer ends the pose, and the final pose ends in a
 * fade-out. SpawnGroundhog puts it in state 0 on mat1; LateUpdate handles the click recorded by
 * OnMouseClickedHandler and moves it to state 1 (mat2 with popup text) or state 2 (mat3 with
 * falling loot). Update counts each pose down from minWait: state 1 returns to the mat1 pose, and
 * state 2 hides the four clouds, clears "wasGround" and starts the fade. The TaskData keys
 * "wasGround" and "wasGroundhogCloud" and the static GroundhogCloud.cloudFull are shared with the
 * cloud objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Groundhog : MouseHandler
{
	/// <summary>
	/// Set by Awake, so the last instance to wake wins; GroundhogCloud reads ChosenPoint through
	/// it.
	/// </summary>
	public static Groundhog Instance;
	
	private bool yPathForced = false;
	
	private Vector3 pointFall;	
	
	public Material mat1;
	public Material mat2;
	public Material mat3;
	
	private Bounds bounds;
	public GameObject Target;
	
	private Vector3 scale;
	
	/// <summary>
	/// 0 waits for a click, 1 is the popup pose and 2 is the final pose before the fade; LateUpdate
	/// reacts only in state 0.
	/// </summary>
	private int state = 0;
	
	public bool isKilled = false;
	
	private Renderer myRenderer;
	
	private bool isStart = false;
	
	private float minWait = 3f;
	/// <summary>
	/// Countdown in seconds, reset to minWait on every state change; a pose ends on the first frame
	/// it is below zero, about 3 s later.
	/// </summary>
	private float deltaTime;
	
	public GameObject ChosenPoint;
	
	public float expert1 = 0f;
	public float expert0 = 0f;
 	public Vector3 getPoint()
    {
		// Candidates are unblocked points with |x| below 10 and |z| below 6; the pick is also
		// stored in ChosenPoint, which the clouds and the poses are placed around.
		List<ClownPoint> tmpArray = new List<ClownPoint>();
		if (clownPoints == null)
			return Vector3.zero;

        foreach (ClownPoint _t in clownPoints)
        {
			if ( !_t.isBlocked && 
				Mathf.Abs(_t.transform.position.x) < 10f && 
				Mathf.Abs(_t.transform.position.z) < 6f )
				tmpArray.Add(_t);
        }
          
		// Subtracting 0.01 keeps the cast below Count; with 4 candidates the range is 0..3.99, so
		// the index is 0..3. If no point qualifies, Vector3.zero is returned as when no list exists.
		if (tmpArray.Count == 0)
			return Vector3.zero;
		int indexArray = (int)UnityEngine.Random.Range(0, tmpArray.Count - 0.01f);
		ChosenPoint = tmpArray[indexArray].gameObject;
        return tmpArray[indexArray].transform.position;
    }
	
	/// <summary>
	/// Static and shared by every instance; Awake clears it, so points added before this Awake runs
	/// are lost.
	/// </summary>
	private static List<ClownPoint> clownPoints = new List<ClownPoint>();
    public static void AddClownPoints(ClownPoint _t)
    {
        clownPoints.Add(_t);
    }
	
	void Awake()
	{
		Instance = this;
		
		if(_myTransform == null)
			_myTransform = transform;
		bounds = Target.renderer.bounds;
		// Texture pixels divided by 200 give world units, so a 400x300 texture gives a 2 x 1.5
		// scale.
		scale = new Vector3( (float)mat1.mainTexture.width/200f, (float)mat1.mainTexture.height/200f, 1f);
		myTransform.localScale = scale;
		// Parks the sprite beyond the Target's bounds, the same spot the end of the fade returns
		// it to.
		myTransform.position = new Vector3(bounds.max.x+1f,myTransform.position.y+1f, bounds.min.y+1f);
		mySharedMaterial = mat1;
		
		myRenderer = renderer;
		clownPoints.Clear();
		
		OnStart();
		UpdatePosition();
	}
	
	public bool CheckClickPermission()
	{
		if(TaskController.isAfterTutorialState || TaskController.IsTutorial())
			return false;
		return true;
	}
	
	public override void OnMouseClickedHandler() {
		if (!CheckClickPermission())
			return;					
		// Only records the click; the next LateUpdate finds it through GetClickedObject and acts
		// on it.
		SetClickedObject(this, 25);	
	}	
	
	public void LateUpdate() {
		if (GetClickedObject() == this) {			
			ResetClickedObject();	
			ArrowController.HideArrows();
			if(state == 0){
				Task task = QuestCreator.GetTaskById("GroundhogDayQuest");
				// With no free point the groundhog stands at the origin and has no point to dance on.
				if(task == null || ChosenPoint == null)
					return;
				// The final pose needs the cloud flag, at least three clouds counted as arrived,
				// and the quest at LocalStep 1; anything else takes the popup branch.
				if(TaskData.GetInt("wasGroundhogCloud") == 1  && GroundhogCloud.cloudFull >= 3 && task.LocalStep == 1){
					Color color = myRenderer.sharedMaterial.color;
					_myTransform.localScale = new Vector3((float)mat3.mainTexture.width/150f, (float)mat3.mainTexture.height/150f, 1);
					renderer.sharedMaterial = mat3;
					Vector3 posdance = ChosenPoint.transform.position;
					// The z shift is half the scaled height (height/150 halved), so a
					// 300-pixel-tall texture scaled to 2 units moves back 1 unit from the point.
					_myTransform.position = new Vector3(posdance.x, 0.8f, posdance.z - (float)mat3.mainTexture.height/300f);
					// Alpha goes back to 1 on the shared material because the fade lowers it
					// there.
					renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
					state = 2;
					deltaTime = minWait;
					if(PromoActions.LootTextureName1 != string.Empty){
						Texture original = Core.loadTexture(PromoActions.LootTextureName1);
						Functions.fallingStars(1, 0 , new Vector3 (posdance.x, 1.5f, posdance.z-  0.5f), original);
					}
				}
				else{
					Color color = myRenderer.sharedMaterial.color;
					_myTransform.localScale = new Vector3((float)mat2.mainTexture.width/150f, (float)mat2.mainTexture.height/150f, 1);
					renderer.sharedMaterial = mat2;
					Vector3 posdance = ChosenPoint.transform.position;
					_myTransform.position = new Vector3(posdance.x, 0.8f, posdance.z - (float)mat2.mainTexture.height/300f);
					renderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
					state = 1;
					deltaTime = minWait;
					Functions.popupText(Initializer.Localize("GroundhogText"), new Vector3 (posdance.x, 0.3f, posdance.z -  0.6f));
				}
			}
		}
	}
	
	public void SpawnGroundhog(){
		Color color = myRenderer.sharedMaterial.color;
		myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
		
		// When no point qualifies, getPoint returns Vector3.zero and leaves ChosenPoint unchanged.
		Vector3 posdance = getPoint();
		_myTransform.position = new Vector3(posdance.x, 0.8f, posdance.z - (float)mat1.mainTexture.height/300f);
		_myTransform.localScale = new Vector3((float)mat1.mainTexture.width/150f, (float)mat1.mainTexture.height/150f, 1);
		renderer.sharedMaterial = mat1;
		myRenderer.enabled = true;
		isStart = true;
		state = 0;
		deltaTime = minWait;
		// Update treats "wasGround" 1 with isStart false as a spawn request, so a stored flag
		// brings the groundhog back when a new instance starts.
		TaskData.SetInt("wasGround", 1);
	}
	
	private void Update() {
		// None of the groundhog logic runs unless this task name is current.
		if (!TaskController.CheckTaskName("old_GroundhogDaySale"))
			return;		
		if (!Initializer.isSceneInited || Core.userInfoReset)
			return;
		UpdatePosition();
		OnUpdate();
		if(QuestCreator.GetTaskById("GroundhogDayQuest") != null){
			if(TaskData.GetInt("wasGround", 0) == 1 && !isStart){
				SpawnGroundhog();
				isStart = true;
			}
			// Example: entering state 2 sets deltaTime to 3, and after about 3 s of frames it
			// drops below zero and this branch ends the pose.
			if(state == 2){
				if(deltaTime >= 0){
					deltaTime -= Time.deltaTime;
				}
				else{
					state = 0;
					deltaTime = minWait;
					isKilled = true;
					// All four objects named GroundhogCloud0 to GroundhogCloud3 must exist, since
					// each found object is sent HideCloud.
					GameObject cloud0 = GameObject.Find("GroundhogCloud0");
					GameObject cloud1 = GameObject.Find("GroundhogCloud1");
					GameObject cloud2 = GameObject.Find("GroundhogCloud2");
					GameObject cloud3 = GameObject.Find("GroundhogCloud3");
					cloud0.SendMessage("HideCloud");
					cloud1.SendMessage("HideCloud");
					cloud2.SendMessage("HideCloud");
					cloud3.SendMessage("HideCloud");
					// Clearing the flag stops Update from spawning again, and HideCloud has
					// already set cloudFull back to 0.
					TaskData.SetInt("wasGround", 0);
					TaskSignalReceiver.OnGroundhogUsed();
				}
			}
			if(state == 1){
				if(deltaTime >= 0){
					deltaTime -= Time.deltaTime;
				}
				else{
					state = 0;
					deltaTime = minWait;
					_myTransform.localScale = new Vector3((float)mat1.mainTexture.width/150f, (float)mat1.mainTexture.height/150f, 1);
					renderer.sharedMaterial = mat1;
					// State 1 ends by going back to the mat1 pose at the same point in state 0, so
					// the groundhog can be clicked again.
					Vector3 posdance = ChosenPoint.transform.position;
					_myTransform.position = new Vector3(posdance.x, 0.8f, posdance.z - (float)mat1.mainTexture.height/300f);
				}
			}
			
			if(isKilled){
				// Alpha drops by the frame time, so from 1 it takes about one second before the
				// sprite is hidden and parked.
				Color color = myRenderer.sharedMaterial.color;
				myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime);
				if(myRenderer.sharedMaterial.color.a <= 0){
					isKilled = false;
					myRenderer.enabled = false;
					_myTransform.position = new Vector3(bounds.max.x + 1f, myTransform.position.y + 1f, bounds.min.y+1f);
				}
			}
		}
	}
}
