/*
 * Builds a small scene by hand: an orthographic main camera, and a "train" object whose child
 * "stateIcon" carries a MeshRenderer and a RefuelTrainActivator. The mouse is driven through
 * Input.SetMouse one frame at a time, and a receiver on the parent counts the onStateIconClicked
 * messages.
 */
using UnityEngine;
using Xunit;

// Repairing a broken train rests on this: a tap on a train's state icon reaches the train as "onStateIconClicked".
public class WorldClickTests
{
    /// <summary>
    /// Stands in for the train: it counts each message the icon sends up to it.
    /// </summary>
    class TrainReceiver : MonoBehaviour
    {
        public int clicks;
        void onStateIconClicked() { clicks++; }
    }

    [Fact]
    public void TapOnStateIconSendsClickUpToTheTrain()
    {
        Engine.Reset();
        Input.SetMouse(Vector3.zero, false);
        // No dialog is open here: the map takes the pointer.
        CameraState.isActive = true;
        Engine.RegisterScene("t", () =>
        {
            var cam = new GameObject("MainCamera");
            cam.tag = "MainCamera";
            var c = cam.AddComponent<Camera>();
            c.orthographic = true;
            c.orthographicSize = 10;
            cam.transform.position = new Vector3(0, 0, -10);
            var train = new GameObject("train");
            train.AddComponent<TrainReceiver>();
            var icon = new GameObject("stateIcon");
            icon.transform.parent = train.transform;
            icon.transform.position = new Vector3(2, 3, 0);
            icon.AddComponent<MeshRenderer>();
            icon.AddComponent<RefuelTrainActivator>();
        });
        Engine.LoadScene("t");
        Engine.Frames(2);
        var receiver = GameObject.Find("train").GetComponent<TrainReceiver>();
        // The icon's world point (2, 3) is projected to screen through the camera.
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(2, 3, 0));
        // A pointer held away from the icon for two frames must give no click.
        Input.SetMouse(new Vector3(100, 100, 0), false);
        Engine.Frames(2);
        Assert.Equal(0, receiver.clicks);
        // Hover, press and release on the icon, each in its own frame; exactly one click is
        // expected after them.
        Input.SetMouse(p, false);
        Engine.Frame();
        Input.SetMouse(p, true);
        Engine.Frame();
        Input.SetMouse(p, false);
        Engine.Frames(2);
        Assert.Equal(1, receiver.clicks);
        Assert.Empty(Engine.Exceptions);
    }
}
