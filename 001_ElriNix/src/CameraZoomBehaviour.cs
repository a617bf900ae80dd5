/*
 * Forwards the zoomInBtn and zoomOutBtn sender names to the camera controller, ignoring them while
 * TaskController.ControllerState is 0.
 */
using UnityEngine;

public class CameraZoomBehaviour : MonoBehaviour {

    #region private area

    private void PerformBy(string sender) {

        if (TaskController.ControllerState == 0) { return; }

        if (sender == "zoomInBtn")
        {
            CameraController.Instance.ZoomIn();
        }

        if (sender == "zoomOutBtn")
        {
            CameraController.Instance.ZoomOut();
        }
    }
    #endregion
}
