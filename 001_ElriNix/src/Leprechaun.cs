/*
 * Places a clickable sprite on a random free ClownPoint other than the one used last time, and
 * hands out loot when it is clicked. state -1 means inactive, 0 means waiting for a click and 1
 * means clicked; SpawnLeprechaun sets 0, LateUpdate handles a click in state 0 and starts the
 * fade, and the end of the fade sets -1 again. Loot is given whenever Core.addAdditionalLoot(-1,
 * "loot1", false) returns true, and otherwise on a 10% roll. Update runs only while the
 * "PatrickDaySale" task is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Leprechaun : MouseHandler
{
	public static Leprechaun Instance;
	
	public Material mat1;
	
	private Bounds bounds;
	public GameObject Target;
	
	private Vector3 scale;
	
	public bool isKilled = false;
	
	private Renderer myRenderer;
	
	private bool isStart = false;
	
	private int state = -1;
	
	public GameObject ChosenPoint;
	
	private Texture hat = null;
	
	/// <summary>
	/// True from the spawn until the fade has finished.
	/// </summary>
	public bool isActiveLeprechaun{
		get{
			return state != -1;
		}
	}
	
	
 	public Vector3 getPoint()
    {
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
          
		// If no point qualifies, Vector3.zero is returned as when no list exists.
		if (tmpArray.Count == 0)
			return Vector3.zero;
		int indexArray = (int)UnityEngine.Random.Range(0, tmpArray.Count - 0.01f);
		// A repeat of the previous point moves to a neighbour: with three candidates and index 2
		// repeated it becomes 1; with a single candidate it stays.
		if(ChosenPoint == tmpArray[indexArray].gameObject){
			if(indexArray < tmpArray.Count - 1)
				indexArray ++;
			else if(indexArray > 0)
				indexArray --;
		}
		ChosenPoint = tmpArray[indexArray].gameObject;
        return tmpArray[indexArray].transform.position;
    }
	
	/// <summary>
	/// Static and shared; Awake clears it.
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
		// Pixels divided by 100, so a 200x100 texture gives a 2 x 1 scale.
		scale = new Vector3((float)mat1.mainTexture.width/100f, (float)mat1.mainTexture.height/100f, 1f);
		myTransform.localScale = scale;
		myTransform.position = new Vector3(bounds.max.x+1f,myTransform.position.y+1f, bounds.min.y+1f);
		mySharedMaterial = mat1;
		
		if(hat == null){
			// Loaded once and used as the falling-stars image when loot is given.
			hat = Core.loadTexture(PromoActions.LootTextureName2);
		}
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
		SetClickedObject(this, 25);	
	}	
	
	public void LateUpdate() {
		if (GetClickedObject() == this) {			
			ResetClickedObject();	
			ArrowController.HideArrows();
			if(state == 0){
				int lootid = 0;
				if(Core.addAdditionalLoot(-1, "loot1", false)){
					lootid = 1;
				}
				else{
					// Range(0, 100) on ints gives 0 to 99, so values 0 to 9, a 10% chance, give
					// loot id 1.
					lootid = UnityEngine.Random.Range(0,100)<10 ? 1:0;
				}
				Vector3 posdance = myTransform.position;
				state = 1;
				// The fade starts whatever the loot outcome, and state 1 blocks any further click.
				isKilled = true;
				if(lootid > 0){
					Functions.fallingStars(lootid, 0 , new Vector3 (posdance.x, 1.5f, posdance.z-  0.5f), hat);
					Core.addAdditionalLoot(lootid, "loot2");
				}
				else{
					Functions.popupText(Initializer.Localize("LeprechaunText"), new Vector3 (posdance.x + 0.2f, 0.3f, posdance.z -  0.6f));
				}
			}
		}
	}
	
	public void SpawnLeprechaun(){
		Color color = myRenderer.sharedMaterial.color;
		Material mat = mat1;
		Vector3 posdance = getPoint();
		// Moves the sprite back by half its scaled width in x and half its height in z from the
		// point; a 200-pixel width shifts x by 1.
		_myTransform.position = new Vector3(posdance.x - mat.mainTexture.width/100f/2, 0.8f, posdance.z - mat.mainTexture.height/100f/2 );
		_myTransform.localScale = new Vector3((float)mat.mainTexture.width/100f, (float)mat.mainTexture.height/100, 1);
		renderer.sharedMaterial = mat;
		myRenderer.enabled = true;
		myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 1);
		state = 0;
		isKilled = false;
	}
	
	private void Update() {
		if (!TaskController.CheckTaskName("PatrickDaySale"))
			return;		
		if (!Initializer.isSceneInited || Core.userInfoReset)
			return;
		UpdatePosition();
		OnUpdate();
		if(isKilled){
			
			Color color = myRenderer.sharedMaterial.color;
			myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime);
			
			if(myRenderer.sharedMaterial.color.a <= 0){
				isKilled = false;
				myRenderer.enabled = false;
				_myTransform.position = new Vector3(bounds.max.x + 1f, myTransform.position.y + 1f, bounds.min.y+1f);
				// Back to inactive, and -1 is also stored in TaskData under this key.
				state = -1;
				TaskData.SetInt("wasSnowdrift", state);
			}
		}	
	}
	
}
