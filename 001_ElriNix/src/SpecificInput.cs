using UnityEngine;

public class SpecificInput : MonoBehaviour
{
	#region Private_Methods

	//Calls exit game dialog by ESC (back button) on main menu screen
	private void Update()
	{
		//ESC pressed only handled for Android
		if(Application.platform == RuntimePlatform.Android &&
			Input.GetKeyDown(KeyCode.Escape))
		{
			
			// Controller state 3 maps Back to the go-home menu button, but only when neither input
			// handler is blocked.
			if(TaskController.ControllerState != 3)
			{
				
				if(DialogController.GetDialogCount() > 0)
				{
					// Back closes only the top dialog, and only when it is not animating and the
					// controller is in state 1.
					if(! DialogController.TopDialog().IsAnimated && 
						TaskController.ControllerState == 1 &&
						!GUIMouseHandler.blocked)
					{
						
						DialogController.TopDialog().OnNoBtnClicked();
					}
				}
				else
				{
					InvokeExitDialog();
				}
			}
			else
			{
				if(!MouseHandler.blocked && !GUIMouseHandler.blocked)
				{
					MenuPanel.Instance.ActivateState("menuGoHomeBtn");
				}
			}
			
		}
	}

	//Shows exit game dialog window on ESC pressed
	private void InvokeExitDialog()
	{
		DialogController.ShowExitGameDialog();
	}

	#endregion
}
