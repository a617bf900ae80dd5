/*
 * Opens the extras dialog, ignoring clicks in controller state 3 or while SceneLoader.isInited is
 * false.
 */
using UnityEngine;

/// <summary>
/// Активатор диалога экстра редиски
/// </summary>
public class ExtraDialogActivator : MonoBehaviour
{
    public void Perform()
    {
        if ((TaskController.ControllerState == 3) || (SceneLoader.isInited == false))
        {
            return;
        }

        DialogController.ShowExtrasDialog();
    }
}
