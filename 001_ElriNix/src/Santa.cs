/*
 * Drives a flying sprite that crosses the Target renderer's bounds back and forth, and can also
 * spawn flocks of cloned copies of itself. Each frame, Update works out a cooldown of 300 from a
 * timestamp stored in TaskData. Once the cooldown runs out, a flight starts: getPoint picks a
 * random eligible station, and the sprite drifts along a small sine wave. Near that station's x it
 * may drop a present and start a gift-move task. At a border it flips direction, restarts the
 * cooldown and re-enables the panel button, while single-life clones are destroyed instead.
 * timeToWait, isGold and clownPoints are static, so every instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Santa : MouseHandler
{
    /// <summary>
    /// Set true by Spawn and cleared again when a reusable instance finishes a flight.
    /// </summary>
    private bool yPathForced = false;
    /// <summary>
    /// World position of the station chosen at the start of a flight; its x decides where a present
    /// can drop and its z sets the flight's depth.
    /// </summary>
    private Vector3 pointFall;
    public Material mat1;
    public Material mat2;
    public Material mat3;
    /// <summary>
    /// Depth offset added to bounds.min.y to get z; Awake and each flight end reroll it as an
    /// integer from -8 to 7, and SetParams takes it from the pack offset.
    /// </summary>
    public float yPos = 34f;
    public float interval = 0.12f;
    /// <summary>
    /// x advances by speed * Time.deltaTime * 5 each frame; at 0.14 and 60 fps that is about 0.0117
    /// per frame.
    /// </summary>
    public float speed = 0.14f;
    /// <summary>
    /// A value of 3 makes Awake set extra_scale to 2, matching BirdPackType.SPARROW.
    /// </summary>
    public int typeBird = 1;
    public float vSpeed = 5.5f;
    public float waveSpeed = 1f;
    /// <summary>
    /// Derived from the screen size and read only by aPath; a 1024-pixel-wide screen gives xEnd 512
    /// and xStart about 170.7.
    /// </summary>
    public float xEnd = Screen.width / 2f;
    public float yEnd = Screen.height / 2f;
    public float xStart = Screen.width / 2f / 3f;
    /// <summary>
    /// Every assignment shown keeps prevDirection opposite to curDirection, and the end-of-flight
    /// branch in Update runs only while they differ.
    /// </summary>
    private direction prevDirection = direction.RIGHT;
    private Bounds bounds;
    public GameObject Target;
    /// <summary>
    /// The bounds' x extent widened by 0.5 on each side; a flight ends once x passes the border in
    /// its direction of travel.
    /// </summary>
    private float rightBorder;
    private float leftBorder;
    private direction curDirection = direction.RIGHT;
    private bool isKilled = false;
    private float time = 0;
    private Vector3 scale_for_left;
    private Vector3 scale_for_right;
    private Renderer myRenderer;
    private bool isSingleLive;
    private bool wasInvokedForGold;
    /// <summary>
    /// Subtracted from pointFall.z and then offset by 2.4 or 2.318, so a flight runs at 0.1 or
    /// 0.182 below the station's z.
    /// </summary>
    private float fallDist = 2.5f;
    private bool onTakeoff = false;
    private bool onSit = false;
    /// <summary>
    /// True from the first flying frame until a border is passed, so a flight already under way
    /// keeps going even if the gift-move quest appears meanwhile.
    /// </summary>
    private bool isFlySanta = false;
    /// <summary>
    /// Game object of the station picked by getPoint, or null when no station qualifies.
    /// </summary>
    public GameObject ChosenPoint = null;
    /// <summary>
    /// Shared by all instances; Awake, SetParams and Spawn zero it, and Update overwrites it from
    /// the stored timestamp every frame.
    /// </summary>
    private static float timeToWait = 0f;
    /// <summary>
    /// Set by a successful gold reset and passed to the present drop-chance lookup during the next
    /// flight; cleared when that flight reaches a border.
    /// </summary>
    private static bool isGold = false;
    /// <summary>
    /// Filled through AddClownPoints and emptied by every Awake, including the Awake of each clone.
    /// </summary>
    private static List<ClownPoint> clownPoints = new List<ClownPoint>();
    private Station stationPresent = null;
    private bool musicFall = false;
    /// <summary>
    /// Server id of the chosen station, -1 when none; handed to TryAddGiftMoveTask when a present
    /// drops.
    /// </summary>
    private int idStationPresent = -1;

    /// <summary>
    /// False means the next flying frame is the first of a flight: that frame picks a station, sets
    /// the depth and unmutes the audio.
    /// </summary>
    public bool windSound = false;

    /// <summary>
    /// These values also form the template names "Bird1" to "Bird3" that CreateBirdCloneWithParams
    /// looks up.
    /// </summary>
    public struct BirdPackType
    {
        public const int GREY = 1;
        public const int BLACK = 2;
        public const int SPARROW = 3;
    };

    public enum direction
    {
        LEFT,
        RIGHT,
        UP,
        DOWN
    };

    public Santa()
    {
    }

    /// <summary>
    /// Keeps only stations in the open zone that have a road sequence, picks one at random and
    /// records it in three fields. When none qualifies, it clears those fields and returns
    /// Vector3.zero, so callers test stationPresent rather than the vector.
    /// </summary>
    public Vector3 getPoint()
    {
        System.Collections.ArrayList cityesWithNewYear = new System.Collections.ArrayList();
        foreach (Station st in AllStationsInfo.citys)
        {
            if (st.isInOpenZone && GameInfo.GetRandomLongestRoadSequence(4, true, st.idOnServer, true) != null)
            {
                cityesWithNewYear.Add(st);
            }
        }
        if (cityesWithNewYear.Count == 0)
        {
            stationPresent = null;
            ChosenPoint = null;
            idStationPresent = -1;
            return Vector3.zero;
        }
        // The float Range includes its maximum, so the 0.01 margin keeps the truncated index below
        // Count; with 3 stations the range is 0 to 2.99, giving 0, 1 or 2.
        int rndIndex = (int)UnityEngine.Random.Range(0f, cityesWithNewYear.Count - 0.01f);
        stationPresent = (Station)cityesWithNewYear[rndIndex];
        ChosenPoint = stationPresent.gameObject;
        idStationPresent = stationPresent.idOnServer;
        return ((Station)cityesWithNewYear[rndIndex]).transform.position;
    }

    public static void AddClownPoints(ClownPoint _t)
    {
        clownPoints.Add(_t);
    }

    /// <summary>
    /// Amplitude 0.005 and period 8 in x: x = 2 gives 0.005 and x = 4 gives 0.
    /// </summary>
    float SinPath(float x)
    {
        float y = 0.005f * Mathf.Sin(x / 4f * Mathf.PI);
        return y;
    }

    /// <summary>
    /// Coefficient a in x = a(y - yEnd)^2 + xEnd; with xStart 100, xEnd 300 and y - yEnd = 10, a =
    /// -200 / 100 = -2.
    /// </summary>
    float aPath(float y)
    {
        float a = (xStart - xEnd) / ((y - yEnd) * (y - yEnd));
        return a; //(xStart-xEnd)/(y-yEnd)^2;
    }

    /// <summary>
    /// x = 100 gives 0.08.
    /// </summary>
    float ParabolaPath(float x)
    {
        return 0.008f * Mathf.Sqrt(x);// parabola ( whete y is horizontal line )
    }

    /// <summary>
    /// Update adds the returned sine offset to the current z, so the depth drifts by the sum of
    /// these tiny offsets. Each call also resets the material to mat1 and overrides the scale with
    /// texture size / 200, half of scale_for_left/right, mirrored negative when moving RIGHT.
    /// </summary>
    float Path(float x)
    {
        float y = SinPath(x);
        renderer.sharedMaterial = mat1;
        if (curDirection == direction.RIGHT)
        {
            _myTransform.localScale = new Vector3(-mat1.mainTexture.width / 200f, mat1.mainTexture.height / 200f, 1);
        }
        if (curDirection == direction.LEFT)
        {
            _myTransform.localScale = new Vector3(mat1.mainTexture.width / 200f, mat1.mainTexture.height / 200f, 1);
        }
        return y;
    }

    /// <summary>
    /// Needs Target with a renderer; its bounds are read only here, and Update returns while their
    /// size is zero. Instantiate runs this on clones before SetParams, which relies on the bounds
    /// and scale_for_* values set here.
    /// </summary>
    private void Awake()
    {
        if (_myTransform == null) _myTransform = transform;
        bounds = Target.renderer.bounds;
        leftBorder = bounds.min.x - 0.5f;
        rightBorder = bounds.max.x + 0.5f;
        // A roll below 50 (half the range 0 to 99) starts the sprite 20 units beyond the right
        // edge, flying left; otherwise it starts 20 units beyond the left edge, flying right.
        int ind = UnityEngine.Random.Range(0, 100);
        yPos = UnityEngine.Random.Range(-8, 8);
        mySharedMaterial = mat1;
        // Texture pixels / 100, so a 200x100 texture gives (-2, 1, 1) for left and (2, 1, 1) for
        // right.
        scale_for_left = new Vector3(-mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);
        scale_for_right = new Vector3(mat1.mainTexture.width / 100f, mat1.mainTexture.height / 100f, 1);

        if (ind < 50)
        {
            curDirection = direction.LEFT;
            prevDirection = direction.RIGHT;
            myTransform.localScale = scale_for_left;
            // The left-flying start takes its depth from bounds.min.y plus yPos, while the
            // right-flying start uses bounds.max.y.
            myTransform.position = new Vector3(bounds.max.x + 20, myTransform.position.y + 1f, bounds.min.y + yPos);
        }
        else
        {
            curDirection = direction.RIGHT;
            prevDirection = direction.LEFT;
            myTransform.localScale = scale_for_right;
            myTransform.position = new Vector3(bounds.min.x - 20, myTransform.position.y + 1f, bounds.max.y + yPos);
        }
        if (typeBird == 3)
            extra_scale = 2f;
        timeToWait = 0f;
        myRenderer = renderer;
        clownPoints.Clear();
        OnStart();
        UpdatePosition();
    }

    public override void OnMouseClickedHandler()
    {
        if (!CheckClickPermission())
        {
            return;
        }
        // Clicks are ignored during the tutorial states; otherwise this instance registers itself
        // as the clicked object with the value 25.
        SetClickedObject(this, 25);
    }

    /// <summary>
    /// If this instance is the registered clicked object, it releases it at the end of the same
    /// frame and does nothing else with the click.
    /// </summary>
    public void LateUpdate()
    {
        if (GetClickedObject() != this) return;
        ResetClickedObject();
        return;
    }

    public static void InvokeRandomPack()
    {
        InvokeRandomPack(false);
    }

    public static void InvokeRandomPack(bool forGold)
    {
        int packType;
        float rnd = UnityEngine.Random.Range(0f, 1f);
        // Rolls of 0.65 and above give GREY (35%), 0.3 to 0.65 give BLACK (35%), and below 0.3
        // give SPARROW (30%).
        if (rnd >= 0.65f)
            packType = BirdPackType.GREY;
        else
            if (rnd >= 0.3f)
            packType = BirdPackType.BLACK;
        else
            packType = BirdPackType.SPARROW;
        InvokePack(packType, forGold);
    }

    /// <summary>
    /// Spawns 11 clones in a wedge. dx and dy are negated for LEFT, so negative x offsets always
    /// fall behind the leader along the direction of travel. posZ shifts the whole pack in depth.
    /// The y of 2 goes into the vector, but SetParams keeps each transform's own y.
    /// </summary>
    public static void InvokePack(int packType, bool forGold)
    {
        float dx = 0.7f;
        float dy = 0.35f;
        float posZ = UnityEngine.Random.Range(0f, 6f);
        direction dir = (UnityEngine.Random.Range(0f, 100f) >= 50) ? direction.RIGHT : direction.LEFT;
        if (dir == direction.LEFT)
        {
            dx *= -1f;
            dy *= -1f;
        }
        Vector3 posVector = Vector3.zero;
        posVector.y = 2f;
        if (packType == BirdPackType.BLACK || packType == BirdPackType.GREY)
        {
            posVector.x = 0;
            posVector.z = 0;
            posVector.z += posZ;
            // Only the leader gets followCamera = forGold, so a gold pack makes the camera follow
            // that one bird.
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold, forGold);

            posVector.x = -dx;
            posVector.z = dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -dx;
            posVector.z = -dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -2 * dx;
            posVector.z = dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            // Three birds get a 50% chance of a small extra stagger so the wedge is not perfectly
            // regular.
            posVector.x = -(dx + (UnityEngine.Random.Range(0f, 1f) > 0.5f ? dy * 0.5f : 0));
            posVector.z = -dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -2 * dx;
            posVector.z = 0;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx;
            posVector.z = dx * 2f;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx + (UnityEngine.Random.Range(0f, 1f) > 0.5f ? dy : 0);
            posVector.z = dx + dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx;
            posVector.z = -dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx;
            posVector.z = 0;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx - (UnityEngine.Random.Range(0f, 1f) > 0.5f ? dy : 0);
            posVector.z = -(dx + dy);
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);
        }
        else
        {//packType==BirdPackType.SPARROW
            // Sparrow leader sits dy ahead of the column of three at x = 0.
            posVector.x = dy;
            posVector.z = 0;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold, forGold);

            posVector.x = 0;
            posVector.z = dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = 0;
            posVector.z = 0;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = 0;
            posVector.z = -dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -dx;
            posVector.z = dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -dx;
            posVector.z = -dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -2 * dx;
            posVector.z = dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -2 * dx;
            posVector.z = -dx;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -2 * dx;
            posVector.z = 0;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx;
            posVector.z = dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);

            posVector.x = -3 * dx;
            posVector.z = -dy;
            posVector.z += posZ;
            CreateBirdCloneWithParams(packType, dir, posVector, true, forGold);
        }
    }

    public static void CreateBirdCloneWithParams(int birdType, direction birdDirection, Vector3 objPos, bool singleLive, bool forGold)
    {
        CreateBirdCloneWithParams(birdType, birdDirection, objPos, singleLive, forGold, false);
    }

    public static void CreateBirdCloneWithParams(int birdType, direction birdDirection, Vector3 objPos, bool singleLive, bool forGold, bool followCamera)
    {
        // Looks up the template by name and returns silently if it is absent; the clone is rotated
        // 270 degrees about x before its parameters are set.
        GameObject bird = GameObject.Find("Bird" + birdType);
        if (bird == null)
        {
            return;
        }
        GameObject newGameObject = Instantiate(bird, Vector3.zero, Quaternion.identity) as GameObject;
        newGameObject.transform.Rotate(270, 0, 0);
        Santa newSanta = newGameObject.GetComponent<Santa>();
        newSanta.SetParams(birdType, birdDirection, objPos, singleLive, forGold, followCamera);
    }

    /// <summary>
    /// Must run after Awake, since it reads bounds and scale_for_*. Start x is the bounds edge on
    /// the entry side plus the offset, and z is bounds.min.y plus the offset's z.
    /// </summary>
    public void SetParams(int birdType, direction birdDirection, Vector3 newPos, bool singleLive, bool forGold, bool followCamera)
    {
        if (_myTransform == null) _myTransform = transform;
        wasInvokedForGold = forGold;
        isSingleLive = singleLive;
        timeToWait = 0;
        mySharedMaterial = mat1;
        curDirection = birdDirection;
        // Keeping prevDirection opposite lets the end-of-flight branch in Update run for this
        // bird.
        prevDirection = (birdDirection == direction.RIGHT) ? direction.LEFT : direction.RIGHT;
        myTransform.localScale = (birdDirection == direction.RIGHT) ? scale_for_right : scale_for_left;
        isKilled = false;
        // Example: flying RIGHT with bounds.min.x -30 and offset x -1.4 gives a start x of -31.4.
        newPos = new Vector3(((birdDirection == direction.RIGHT) ? bounds.min.x : bounds.max.x) + newPos.x, newPos.y, bounds.min.y + newPos.z);
        myTransform.position = new Vector3(newPos.x, myTransform.position.y, newPos.z);
        yPos = newPos.z;
        UpdatePosition();
        if (followCamera)
            TaskCamera.SetSantaToFollow(this);
        // Shrinks interval tenfold on each call.
        interval *= 0.1f;
    }

    public void Spawn()
    {

        // Places the sprite at the world point under the screen centre with y forced to 2, facing
        // right.
        Vector3 point = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width / 2, Screen.height / 2));
        point.y = 2;

        timeToWait = 0;
        mySharedMaterial = mat1;
        curDirection = direction.RIGHT;
        prevDirection = direction.LEFT;
        myTransform.localScale = scale_for_right;
        yPathForced = true;
        isKilled = false;
        myTransform.position = new Vector3(point.x, point.y, point.z);
    }

    public bool CheckClickPermission()
    {
        // Blocks clicks both during the tutorial and in the state that follows it.
        if (TaskController.isAfterTutorialState || TaskController.IsTutorial())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Spends 2 gold (passing 2105 as given) only while the cooldown runs. Clearing the stored
    /// timestamp is what keeps the cooldown at zero, since Update recomputes timeToWait from it
    /// each frame. isGold then goes to the next flight's drop chance. With no cooldown running, it
    /// only disables the button.
    /// </summary>
    public void ResetSantaGold()
    {
        if (timeToWait != 0)
        {
            if (Core.addGold(-2, 2105))
            {
                timeToWait = 0;
                TaskData.SetString("lastTimeSantaFly", string.Empty);
                isGold = true;
                PanelObjects.Instance.btnSantaEnabled = false;
                PanelObjects.Instance.Update();
            }
        }
        else
        {
            PanelObjects.Instance.btnSantaEnabled = false;
            PanelObjects.Instance.Update();
        }
    }

    public void ResetSantaSilver()
    {
        if (timeToWait != 0)
        {
            // The price starts at 10000 and doubles after each successful purchase: 10000, 20000,
            // 40000; a failed purchase leaves it unchanged.
            int price = PlayerPrefs.GetInt("ResetSilverMoney", 10000);
            if (Core.addMoney(-price, 2105))
            {
                timeToWait = 0;
                PlayerPrefs.SetInt("ResetSilverMoney", price * 2);
                PanelObjects.Instance.Update();

            }
        }
    }

    private void Update()
    {
        // While the sale task is inactive, the scene is not ready or user info is being reset, the
        // sprite stays silent and frozen.
        if (!TaskController.CheckTaskName("old_NewYearSale") || !Initializer.isSceneInited || Core.userInfoReset)
        {
            audio.mute = true;
            return;
        }
        time += Time.deltaTime;
        if (bounds.size == Vector3.zero)
            return;
        if (string.IsNullOrEmpty(TaskData.GetString("lastTimeSantaFly")))
        {
            timeToWait = 0;
        }
        else
        {
            // Remaining cooldown = 300 minus the seconds elapsed since the stored flight end;
            // stored 1000 and now 1120 give 180, and an empty value means no cooldown.
            timeToWait = 300f - (float)(Core.getTime() / 1000.0 - double.Parse(TaskData.GetString("lastTimeSantaFly")));
        }
        if (timeToWait < 0)
        {
            timeToWait = 0;
        }
        if (timeToWait > 0f)
        {
            timeToWait -= Time.deltaTime;
        }
        else if (timeToWait <= 0 && QuestCreator.GetTaskById("old_GiftMoveQuest") != null && !isFlySanta)
        {
            PanelObjects.Instance.btnSantaEnabled = false;
            PanelObjects.Instance.isReadyTimer = true;
            PanelObjects.Instance.Update();
            audio.mute = true;
        }
        else
        {
            isFlySanta = true;
            PanelObjects.Instance.isReadyTimer = false;
            PanelObjects.Instance.btnSantaEnabled = false;
            PanelObjects.Instance.Update();
            UpdatePosition();
            OnUpdate();
            if (curDirection == direction.RIGHT)
            {
                if (!windSound)
                {
                    // First frame of a flight: pick the target station and set the depth from it.
                    pointFall = getPoint();
                    if (stationPresent == null)
                    {
                        PanelObjects.Instance.btnSantaEnabled = false;
                        PanelObjects.Instance.Update();
                        return;
                    }
                    // With pointFall.z = 10 this flight runs at z 9.9, after a 1-unit nudge in x.
                    myTransform.position = new Vector3(myTransform.position.x + 1f,
                                               myTransform.position.y, pointFall.z - fallDist + 2.4f);
                    SoundManagerController.StopSound(SoundType.onSanta);
                    SoundManagerController.StopSound(SoundType.onSanta);
                    audio.mute = false;
                    windSound = true;
                }
                if (myTransform.position.x <= rightBorder)
                {
                    float x = myTransform.position.x + speed * Time.deltaTime * 5;
                    float z = Path(x) + myTransform.position.z;

                    //генерация новогоднего события
                    float u = CameraController.isZoomedMin ? 2 : 1;
                    // Each frame inside the window rolls the drop chance. The window holds x
                    // within 0.1 of pointFall.x - u, where u is 2 when zoomed out fully and 1
                    // otherwise. At about 0.0117 per frame the 0.2-wide window lasts roughly 17
                    // frames. A drop also needs no gift-move quest pending.
                    if (UnityEngine.Random.Range(0f, 100f) < PromoActions.GetNewYearPresentDropChance(isGold)
                        && Mathf.Abs(x - pointFall.x + u) < 0.1f && QuestCreator.GetTaskById("old_GiftMoveQuest") == null)
                    {
                        ItemForChargeVisualizer.instance.startItem("Present", new Vector3(x, myTransform.position.y, z));
                        TaskController.TryAddGiftMoveTask(idStationPresent);
                        stationPresent.StartSpecialTransportation();
                    }

                    myTransform.position = new Vector3(x, myTransform.position.y, z);
                }
                else
                {
                    // Past the right border: the flight state and audio are reset, and isGold is
                    // used up.
                    onTakeoff = false;
                    windSound = false;
                    isFlySanta = false;
                    musicFall = false;
                    audio.mute = true;
                    isGold = false;
                    if (curDirection != prevDirection)
                    {
                        if (HelpPointers.Instance.doFollowBird)
                        {
                            ArrowController.StopArrowFollowBird();
                        }
                        // Pack clones live for a single crossing and are destroyed here instead of
                        // turning back.
                        if (isSingleLive)
                        {
                            renderer.enabled = false;
                            Destroy(gameObject);
                            return;
                        }
                        yPathForced = false;
                        // Stores the current time so Update's cooldown restarts from 300, and
                        // re-enables the panel button.
                        TaskData.SetString("lastTimeSantaFly", (Core.getTime() / 1000.0).ToString());
                        timeToWait = 300f;
                        PanelObjects.Instance.btnSantaEnabled = true;
                        PanelObjects.Instance.Update();

                        // Rerolls the depth, moves 1.5 further out, and turns to fly left on the
                        // next flight.
                        yPos = UnityEngine.Random.Range(-8, 8);
                        myTransform.position = new Vector3(myTransform.position.x + 1.5f,
                                           myTransform.position.y, bounds.min.y + yPos);
                        prevDirection = curDirection;
                        curDirection = direction.LEFT;
                        myTransform.localScale = scale_for_left;
                        isKilled = false;
                    }
                }
            }
            else if (curDirection == direction.LEFT)
            {
                if (!windSound)
                {
                    // Mirrors the right-flying start, but without the x nudge and with depth
                    // pointFall.z - 0.182, and without stopping the other sound.
                    pointFall = getPoint();
                    if (stationPresent == null)
                    {
                        PanelObjects.Instance.btnSantaEnabled = false;
                        PanelObjects.Instance.Update();
                        return;
                    }
                    myTransform.position = new Vector3(myTransform.position.x,
                                               myTransform.position.y, pointFall.z - fallDist + 2.318f);
                    windSound = true;
                    audio.mute = false;
                }
                if (myTransform.position.x >= leftBorder)
                {
                    // Moves left by the same step; the drop window and its conditions match the
                    // right-flying branch.
                    float x = myTransform.position.x - speed * Time.deltaTime * 5;
                    float z = Path(x) + myTransform.position.z;

                    //генерация новогоднего события
                    float u = CameraController.isZoomedMin ? 2 : 1;
                    if (UnityEngine.Random.Range(0f, 100f) < PromoActions.GetNewYearPresentDropChance(isGold)
                        && Mathf.Abs(x - pointFall.x + u) < 0.1f && QuestCreator.GetTaskById("old_GiftMoveQuest") == null)
                    {
                        ItemForChargeVisualizer.instance.startItem("Present", new Vector3(x, myTransform.position.y, z));
                        TaskController.TryAddGiftMoveTask(idStationPresent);
                        stationPresent.StartSpecialTransportation();
                    }

                    myTransform.position = new Vector3(x, myTransform.position.y, z);
                }
                else
                {
                    onTakeoff = false;
                    windSound = false;
                    onSit = false;
                    musicFall = false;
                    audio.mute = true;
                    isFlySanta = false;
                    isGold = false;
                    if (curDirection != prevDirection)
                    {
                        if (HelpPointers.Instance.doFollowBird)
                        {
                            ArrowController.StopArrowFollowBird();
                        }
                        if (isSingleLive)
                        {
                            renderer.enabled = false;
                            Destroy(gameObject);
                            return;
                        }
                        yPathForced = false;
                        // Same restart as the right branch, after which the sprite turns to fly
                        // right.
                        TaskData.SetString("lastTimeSantaFly", (Core.getTime() / 1000.0).ToString());
                        timeToWait = 300f;
                        PanelObjects.Instance.btnSantaEnabled = true;
                        PanelObjects.Instance.Update();

                        yPos = UnityEngine.Random.Range(-8, 8);
                        myTransform.position = new Vector3(myTransform.position.x - 1.5f,
                                           myTransform.position.y, bounds.min.y + yPos);
                        prevDirection = curDirection;
                        curDirection = direction.RIGHT;
                        myTransform.localScale = scale_for_right;
                        isKilled = false;
                    }
                }
            }
        }
    }
}
