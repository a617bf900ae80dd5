/*
 * Drives one of four clouds, chosen by typeCloud 0 to 3, that appear around the groundhog's
 * ChosenPoint, fade in and drift toward a spot in front of it. Update spawns a cloud once
 * "wasGroundhogCloud" and "wasGround" are both 1. Each cloud adds one to the static cloudFull when
 * it comes within detCloud of the target, and Groundhog checks for at least three. Groundhog ends
 * them by sending HideCloud, which fades the cloud out and then clears "wasGroundhogCloud".
 */
using System;
using UnityEngine;

public class GroundhogCloud : MouseHandler
{
	public static GroundhogCloud Instance = null;
	
	private    bool yPathForced = false;
	
	private Vector3 pointFall;	
	
	public Material mat1;
	
	private Bounds bounds;
	public GameObject Target;
	
	private bool isKilled = false;
	
	private Renderer myRenderer;
	
	private bool isStart = false;
	
	public int typeCloud;
	
	/// <summary>
	/// Shared by all clouds; each Awake and each HideCloud sets it back to 0.
	/// </summary>
	public static int cloudFull = 0;
	
	private bool isCloud = false;
	/// <summary>
	/// Arrival tolerance per axis, drawn again from 0.3 to 0.5 on each spawn.
	/// </summary>
	private float detCloud = 0.1f;
	
	public GameObject ChosenPoint;

void Awake()
	{
		Instance = this;
		if(_myTransform == null)
			_myTransform = transform;
		bounds = Target.renderer.bounds;
		mySharedMaterial = mat1;
		cloudFull = 0;		
		myRenderer = renderer;
		myRenderer.enabled = true;
		OnStart();
		UpdatePosition();
	}
	
	public void HideCloud(){
		isKilled = true;
		cloudFull = 0;
		isCloud = false;
	}
	
	public bool CheckClickPermission()
	{
		if(TaskController.isAfterTutorialState || TaskController.IsTutorial())
			return false;		
		return true;
	}
	
	public void SpawnGroundhogCloud(){
		if (!Initializer.isSceneInited || Core.userInfoReset)
			return;
		Color color = myRenderer.sharedMaterial.color;
		
		if(Groundhog.Instance.ChosenPoint != null){
			
			Vector3 posdance = Groundhog.Instance.ChosenPoint.transform.position;
			// Alpha starts at 0 so Update can fade the cloud in.
			myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, 0);
			
			
			// Types 0 and 1 start 1 unit to +x and types 2 and 3 to -x; types 0 and 2 start 2.4
			// units back in z and types 1 and 3 start 0.4 back, around a target 1.8 back.
			if(typeCloud == 0){
				myRenderer.transform.position = new Vector3(posdance.x+1f, 1.1f, posdance.z-2.4f);
			}
			if(typeCloud == 1){
				myRenderer.transform.position = new Vector3(posdance.x+1f, 1.1f, posdance.z-0.4f);
			}
			if(typeCloud == 2){
				myRenderer.transform.position = new Vector3(posdance.x-1f, 1.1f, posdance.z-2.4f);
			}
			if(typeCloud == 3){
				myRenderer.transform.position = new Vector3(posdance.x-1f, 1.1f, posdance.z-0.4f);
			}
			
			detCloud = UnityEngine.Random.Range(0.3f, 0.5f);
			myRenderer.enabled = true;
			TaskData.SetInt("wasGroundhogCloud", 1);
			isStart = true;
			isCloud = false;
		}
	}
	
	
	private void Update() {
		
		if (!Initializer.isSceneInited ||  Core.userInfoReset)
			return;
		
			
		if(QuestCreator.GetTaskById("GroundhogDayQuest") != null){	
			// Nothing here sets isStart back to false, so Update calls the spawn only once per
			// instance.
			if(TaskData.GetInt("wasGroundhogCloud", 0) == 1 && !isStart && TaskData.GetInt("wasGround", 0) == 1){
				SpawnGroundhogCloud();
			}
			UpdatePosition();
			OnUpdate();
			if(myRenderer.enabled){
				if(isKilled){
					Color color = myRenderer.sharedMaterial.color;
					myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime);
					if(myRenderer.sharedMaterial.color.a <= 0){
						myRenderer.enabled = false;
						TaskData.SetInt("wasGroundhogCloud", 0);
						isKilled = false;
					}
				}
				else if(isStart){	
					Vector3 posdance = transform.position;
					// Needs a non-null ChosenPoint, which the spawn checked before setting
					// isStart.
					Vector3 groundhogdance = Groundhog.Instance.ChosenPoint.transform.position;				
					// Each axis moves deltaTime/5 per frame, 0.2 units per second, or about 0.0033
					// per frame at 60 fps.
					float extraNumber = Time.deltaTime / 5f;
					// The target is the point's x and its z minus 1.8; both axes keep moving while
					// either one is farther away than detCloud.
					if(Mathf.Abs(posdance.x - groundhogdance.x) > detCloud || Mathf.Abs(posdance.z - groundhogdance.z + 1.8f) > detCloud){
						if(typeCloud == 0){
							myRenderer.transform.position = new Vector3(posdance.x-extraNumber, 1.1f, posdance.z+extraNumber);
						}
						if(typeCloud == 1){
							myRenderer.transform.position = new Vector3(posdance.x-extraNumber, 1.1f, posdance.z-extraNumber);
						}
						if(typeCloud == 2){
							myRenderer.transform.position = new Vector3(posdance.x+extraNumber, 1.1f, posdance.z+extraNumber);
						}
						if(typeCloud == 3){
							myRenderer.transform.position = new Vector3(posdance.x+extraNumber, 1.1f, posdance.z-extraNumber);
						}
					}
					else if(!isCloud){
						// isCloud makes each cloud count once per arrival until HideCloud clears
						// it.
						cloudFull ++;
						isCloud = true;
					}
					// Alpha rises by 0.08 per second, so about 12.5 s from 0 to 1; the last step
					// can take it slightly above 1.
					if(myRenderer.sharedMaterial.color.a <= 1){
						Color color = myRenderer.sharedMaterial.color;
						myRenderer.sharedMaterial.color = new Color(color.r, color.g, color.b, color.a + extraNumber / 2.5f);
					}
				}
			}
		}
	}
	
}
