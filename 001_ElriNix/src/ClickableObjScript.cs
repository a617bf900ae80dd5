/*
 * Drives a clickable object tied to the "NewGrandparentsSale" task. While that task is current,
 * Update wobbles the object; otherwise Update calls ObstaclesController.DestroyClickableObject. A
 * click is recorded and then handled in LateUpdate, which opens the task dialog or falls back to
 * checking a custom sell quest.
 */
using UnityEngine;

public class ClickableObjScript : MouseHandler {
    /// <summary>
    /// Seconds since the last wobble step; a new step happens once more than 0.008 seconds have
    /// built up.
    /// </summary>
    private float lastRotation;
    /// <summary>
    /// Z Euler angle in degrees written on each wobble step.
    /// </summary>
    private float z = -0.01f;
	
	public override void OnMouseClickedHandler()
	{
        MouseHandler.SetClickedObject(this, 18);
	}
	
	public void LateUpdate()
	{
        if (MouseHandler.GetClickedObject() != this)
			return;

        SoundManagerController.PlaySound(SoundType.onClick);
        MouseHandler.ResetClickedObject();

		if(TaskController.CheckTaskName("NewGrandparentsSale"))
			TaskController.ActivateDialog(TaskController.GetTask("NewGrandparentsSale"));
        else
        {
            Task task = QuestCreator.GetTaskById("CustomSellResourceIndependenceQuest");
            if (task != null)
            {
                // A first current value of -1 opens no task dialog; the congratulations dialog
                // then appears only when exactly two completion values exist.
                if (task.localCurrentVals[0] != -1)
                    TaskController.ActivateDialog(task);
                else
                    if (task.localValsToComplete.Count == 2)
                        DialogController.ShowCongratulationsNewDecorationDialog(3, 0, -1);
            }
            else
                ObstaclesController.DestroyClickableObject();
        }
 	}

	private void Update()
	{
		base.OnUpdate();
	
		if(TaskController.CheckTaskName("NewGrandparentsSale"))
		{
			lastRotation += Time.deltaTime;
			if(lastRotation > 0.008f)
			{
				lastRotation = 0;
				
				// Compares the quaternion's z component, not an angle, against the limits, while
				// the value written below is an Euler angle in degrees.
				if(myTransform.rotation.z < -0.07f)
					z = -0.06f;
				if(myTransform.rotation.z > -0.01f)
					z = 0.06f;
				
				myTransform.eulerAngles = new Vector3(myTransform.eulerAngles.x, myTransform.eulerAngles.y, z);
			}
		}
		else
		{
			ObstaclesController.DestroyClickableObject();
		}
	}
}
