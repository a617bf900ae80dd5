/*
 * Moves the main camera to points in the world through CameraController by turning a point's x and
 * z into the controller's screen scale and offsetting by the gap from the camera's current point.
 * The MoveTo helpers look up an object, station or railway, adjust its position and pass it to
 * MoveTo, which can also lock the camera. Static flags and targets hold the follow state, and
 * Update re-centres on the train or on the followed bird, witch or santa every frame. Sensitivity
 * and lock go through CameraController.Instance, and a callback registered under "follow" resets
 * both when the camera stops.
 */
using UnityEngine;

public class TaskCamera : MonoBehaviour
{
    private static bool _followTrain = false;
    public static bool followTrain
    {
        get { return _followTrain; }
        set { _followTrain = value; }
    }



    /// <summary>
    /// On screens 480 pixels tall or less, zoom is set to 2 unless the train is followed. The
    /// target is then scaled and its y shifted up before the offset is applied.
    /// </summary>
    public static void MoveTo(Vector3 objWorldPos, bool doLock = false)
    {

        if (Screen.height <= 480 && !TaskCamera.followTrain)
        {
            CameraController.Instance.SetZoomValue(2f);
        }
        Vector2 screenPosition = new Vector2(objWorldPos.x, objWorldPos.z);
        screenPosition = CameraController.Instance.GetWorldToScreenFactor() * screenPosition;

        CameraController.isCameraMoving = true;
        // Integer division: a 1080-pixel screen adds 108 to y, and a 480-pixel screen adds 48.
        float x = screenPosition.y + Screen.height / 10;
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "addStation" && TaskController.GetCurrentTask().localState == 2)
        {
        }
     
        screenPosition = new Vector2(screenPosition.x, x);
        // The offset is relative, so the target and GetCameraPosition must use the same
        // world-to-screen factor for the camera to land on the target.
        CameraController.Instance.OffsetBy(screenPosition - TaskCamera.GetCameraPosition());
        if (doLock)
        {
            TaskCamera.SetCameraLocked(true);
        }
    }

    public static void MoveToObject(string objName, bool doLock)
    {
        GameObject obj = GameObject.Find(objName);
        if (obj != null)
        {
            Vector3 pos = obj.transform.position;
            // Names not found are ignored. This path shifts z back by 0.25, while MoveToGameObject
            // shifts it forward by 0.45.
            pos.z = pos.z - 0.25f;
            TaskCamera.MoveTo(pos, doLock);
        }
    }

    public static void MoveToGameObject(GameObject obj, bool doLock = false)
    {
        Vector3 pos = obj.transform.position;
        pos.z = pos.z + 0.45f;
        TaskCamera.MoveTo(pos, doLock);
    }


    public static void MoveToStation(int idOnServer, bool doLock = false)
    {
        Station station = AllStationsInfo.getStation(idOnServer);
        if (station != null)
        {
            Vector3 pos = station.GetCenterPosition();
            // With ControllerState 0, z is lowered by 0.85, and in any other state by 0.35.
            pos.z = pos.z - ((TaskController.ControllerState == 0) ? 0.85f : 0.35f);
            TaskCamera.MoveTo(pos, doLock);
        }
    }

    public static void MoveToRailway(string railWay, bool doLock = false)
    {
        GameObject obj = GameObject.Find(railWay);
        if (obj != null)
        {
            RailWay railway = obj.GetComponent<RailWay>();
            if (railway != null)
            {
                // The rails centre is used as given, with no z shift. Nothing happens if the
                // object or its RailWay component is absent.
                TaskCamera.MoveTo(railway.GetRailsCenter(), doLock);
            }
        }
    }
    

    public static bool GetCameraLocked()
    {
        return CameraController.Instance.IsLocked();
    }

    public static void SetCameraLocked(bool isLock)
    {
        CameraController.Instance.LockCamera(isLock);
    }

    static void SetSensivity(bool sensive)
    {
        CameraController.Instance.turnSensivity(sensive);
    }

    /// <summary>
    /// Uses the main camera's x and z, scaled by the same factor as MoveTo, so the two points can
    /// be subtracted.
    /// </summary>
    private static Vector2 GetCameraPosition()
    {
        Vector3 position = Camera.main.transform.position;
        Vector2 screenPosition = new Vector2(position.x, position.z);
        return CameraController.Instance.GetWorldToScreenFactor() * screenPosition;
    }



    /// <summary>
    /// Enabling jumps once to the stored train camera position, and tutorials force the lock. The
    /// "follow" callback drops sensitivity and unlocks once the camera stops. Disabling resets both
    /// and runs the tutorial check in OnMoveFinish.
    /// </summary>
    public static void SetCameraFollowStatus(bool follow)
    {
        followTrain = follow;
        if (followTrain)
        {
            SetSensivity(true);
            Vector3 newPos = GameInfo.GetCameraPositon();
            // A zero vector is taken as no position, so the camera does not move.
            if (newPos != Vector3.zero)
            {
                bool isLock = GetCameraLocked();
                if (TaskController.IsTutorial())
                {
                    isLock = true;
                }
                MoveTo(newPos, isLock);
                CameraController.SetCameraStoppedCallback((obj) => { SetSensivity(false); SetCameraLocked(false); }, "follow");
            }
        }
        else
        {
            SetSensivity(false);
            SetCameraLocked(false);
            OnMoveFinish();
        }
    }

    public static void OnMoveFinish()
    {
        // The tutorial advances only in the "setConverse" task at local state 1.
        if (TaskController.IsTutorial() && TaskController.GetTaskName() == "setConverse" && TaskController.GetCurrentTask().localState == 1)
        {
            TaskController.ValIncrease();
        }
    }

    void Update()
    {
        // The same train move as SetCameraFollowStatus is repeated each frame, but the stop
        // callback is not registered again here.
        if (followTrain)
        {
            SetSensivity(true);
            Vector3 newPos = GameInfo.GetCameraPositon();
            if (newPos != Vector3.zero)
            {
                bool isLock = GetCameraLocked();
                if (TaskController.IsTutorial())
                {
                    isLock = true;
                }
                MoveTo(newPos, isLock);
            }
        }

        // followBird covers all three kinds of target. Each setter clears the other two
        // references, so at most one is set at a time.
        if(followBird){
            SetSensivity(true);
            if (birdToFollow != null)
            {
                MoveTo(birdToFollow.myTransform.position, false);
            }
            else if (witchToFollow != null)
            {
                MoveTo(witchToFollow.myTransform.position, false);
            }
            else if (santaToFollow != null)
            {
                MoveTo(santaToFollow.myTransform.position, false);
            }
            else
            {
                // If the followed bird, witch or santa is gone, following stops instead of moving to a missing
                // transform.
                followBird = false;
            }
        }

    }

    // for bird animal////

    private static Bird birdToFollow;
    private static bool _followBird = false;
    public static bool followBird
    {
        get { return _followBird; }
        set { _followBird = value; }
    }

    /// <summary>
    /// The camera moves at once, then the bird becomes the only target and the shared "follow" stop
    /// callback is registered.
    /// </summary>
    public static void SetBirdToFollow(Bird bird)
    {
        MoveTo(bird.myTransform.position, false);
        followBird = true;
        
        birdToFollow = bird;
        witchToFollow = null;
        santaToFollow = null;
        CameraController.SetCameraStoppedCallback((obj) => { SetSensivity(false); SetCameraLocked(false); }, "follow");
    }

    private static Witch witchToFollow;
    public static void SetWitchToFollow(Witch witch)
    {
        MoveTo(witch.myTransform.position, false);
        followBird = true;

        witchToFollow = witch;
        birdToFollow = null;
        santaToFollow = null;
        CameraController.SetCameraStoppedCallback((obj) => { SetSensivity(false); SetCameraLocked(false); }, "follow");
    }

    private static Santa santaToFollow;
    public static void SetSantaToFollow(Santa santa)
    {
        MoveTo(santa.myTransform.position, false);
        followBird = true;

        santaToFollow = santa;
        birdToFollow = null;
        witchToFollow = null;
        CameraController.SetCameraStoppedCallback((obj) => { SetSensivity(false); SetCameraLocked(false); }, "follow");
    }

    /// <summary>
    /// Only the flag is cleared. The target reference stays, but Update ignores it until a setter
    /// raises the flag again.
    /// </summary>
    public static void StopFollowBird()
    {
        followBird = false;
    }

}
