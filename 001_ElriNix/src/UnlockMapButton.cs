/*
 * Map-unlock button that grows on hover and, when clicked, unlocks the map whose id is stored in
 * its Hashtable item. Every handler does nothing unless TaskController.ControllerState is 1.
 */
using UnityEngine;
using System.Collections;
using System;

public class UnlockMapButton : MouseHandler
{
	Hashtable unlockItem;
	
	public void SetUnlockItem(Hashtable _unlockItem)
	{
		unlockItem = _unlockItem;
		UpdatePosition();
	}
	
	Vector3 LocalScale;
	
	// Use this for initialization
	void Start () {
		LocalScale = transform.localScale;
		OnStart();
		UpdatePosition();
	}
	
	// Update is called once per frame
	void Update () {
		OnUpdate();
	}
	
	public override void OnMouseClickedHandler()
	{
		if(TaskController.ControllerState != 1)
			return;
		
		if(renderer.enabled && TaskController.canUnlockNewMaps == 1)
		{
			SoundManagerController.PlaySound(SoundType.noSound);
			// Requires SetUnlockItem to have been called first with an "id" entry that is a
			// numeric string; Convert.ToInt32 throws on anything else.
			FogOfWar.Instance.unlockMap(Convert.ToInt32((string)unlockItem["id"]));
		}
	}
	
	public override void OnMouseEnterHandler()
	{
		if(TaskController.ControllerState != 1)
			return;
		
		if(renderer.enabled)
		{
			SoundManagerController.PlaySound(SoundType.onOver);
			transform.localScale += new Vector3(0.1f, 0.1f, 0);
		}
	}
	
	public override void OnMouseExitHandler()
	{
		if(TaskController.ControllerState != 1)
			return;
		
		// Restores the scale saved in Start, undoing the hover growth.
		transform.localScale = LocalScale;
	}
}
