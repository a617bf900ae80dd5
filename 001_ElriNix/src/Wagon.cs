/*
 * A train wagon that follows its train's rail points and fades in and out, plus a static per-type
 * pool that hides released wagons instead of destroying them. GetUnusedWagon reuses the last
 * pooled wagon of a type or creates one, SetUnusedWagon deactivates a wagon and stores it with a
 * timestamp, and each GetUnusedWagon call also destroys stale pooled wagons. setRailWay must
 * supply the rails and the train before Update does anything, and startAnim places the wagon on a
 * rail point and starts motion. Update then advances it by the train's speed times the elapsed
 * time and blends material alpha from the visible and hidden flags.
 */
using System;
using System.Collections;
using UnityEngine;

public class Wagon : TrainBase 
{
    Train train;
    bool visible = false;
    bool animationPlayed = false;

    private float prevTime = -2;

    // at how old age it should be removed (milliseconds)
    // 60000 means 1 min
    private const double maxUnusedAge = 60000;
    /// <summary>
    /// Core.getTime() at the moment the wagon was pooled, compared with maxUnusedAge.
    /// </summary>
    private double lastUseTime;

    // Static unused wagons cache to avoid Instantiate()/Destroy() renduring and save time
    private static Hashtable unusedWagons = new Hashtable();
    /// <summary>
    /// Initializer.initTimestamp as seen at the last clear; a different value empties the pool
    /// lists.
    /// </summary>
    private static double initTimestamp;

    // Destroy wagons that unused for a long time
    public static void DestroyOldUnusedWagons()
    {
        // Each call destroys at most one stale wagon per type list; break also ends the loop right
        // after Remove, so the shifted indices are never read.
        foreach (DictionaryEntry entry in unusedWagons)
        {
            ArrayList wagons = (ArrayList)entry.Value;

            // loop through all old wagons and destroy them
            for (int i = 0; i < wagons.Count; ++i)
            {
                Wagon wag = (Wagon)wagons[i];
                if (Core.getTime() - wag.lastUseTime > maxUnusedAge)
                {
                    wagons.Remove(wag);
                    Destroy(wag.gameObject);

                    // 1 wagon per time, renduring spike :(
                    break;
                }
            }
        }
    }

    public static Wagon GetUnusedWagon(int _wagType, Quaternion rot)
    {
        // If timestamp is chenged - clear cache
        if (initTimestamp != Initializer.initTimestamp)
        {
            initTimestamp = Initializer.initTimestamp;
            // Empties the lists only; Destroy is not called on the pooled objects.
            unusedWagons.Clear();
        }

        // init hashtable
        if (!unusedWagons.ContainsKey(_wagType))
        {
            unusedWagons[_wagType] = new ArrayList();
        }

        ArrayList unusedList = (ArrayList)unusedWagons[_wagType];

        Wagon wag;

        // create new one
        if (unusedList.Count == 0)
        {
            GameObject wagons = TrainFactory.CreateWagon(_wagType);
            wagons.transform.rotation = rot;
            // Only newly created wagons are scaled to 85 percent; reused ones already carry that
            // scale.
            wagons.transform.localScale *= 0.85f;
            wag = wagons.GetComponent<Wagon>();
        }
        else
        {
            // use existing one
            wag = (Wagon)unusedList[unusedList.Count - 1];
            wag.gameObject.SetActive(true);
            unusedList.RemoveAt(unusedList.Count - 1);
        }

        // Runs on every fetch, so stale wagons are destroyed gradually as wagons are requested.
        DestroyOldUnusedWagons();

        return wag;
    }

    public static void SetUnusedWagon(Wagon _wag, int _wagType)
    {
        // init hashtable
        if (!unusedWagons.ContainsKey(_wagType))
        {
            unusedWagons[_wagType] = new ArrayList();
        }

        _wag.lastUseTime = Core.getTime();

        // A deactivated object gets no Update calls until GetUnusedWagon reactivates it.
        _wag.gameObject.SetActive(false);
        ((ArrayList)unusedWagons[_wagType]).Add(_wag);
    }

    void Start()
    {
        // Local-space shift applied once; Start does not run again when a pooled wagon is
        // reactivated.
        transform.Translate(0f, 0.09f, 1.1f);
    }

    public void setRailWay(ArrayList _rails, Train _train, TrainBase _front)
    {
        train = _train;

        this.rails = _rails;
        this.front = _front;

        this.prevTime = Time.time;
    }

    public void stopAnim()
    {
        this.animationPlayed = false;
    }

    public void startAnim(int _i1, float startPassedWay)
    {
        // Ignored while an animation is playing; stopAnim must come first to restart at a new rail
        // point.
        if (!animationPlayed)
        {
            i1 = _i1;

            this.directionOfMotion = train.directionOfMotion;

            // start pos
            this.SetPosition(((Rail)(rails[i1])).pos);

            // next pos
            int whereToGo;
            if (this.directionOfMotion == true)
            {
                whereToGo = i1 + 1;
            }
            else
            {
                whereToGo = i1 - 1;
            }

            if ((i1 >= 0) && (i1 < rails.Count))
                if ((whereToGo >= 0) && (whereToGo < rails.Count))
                {
                    // дистанция до следующей точки
                    Vector2 v;
                    v.x = ((Rail)(rails[whereToGo])).pos.x - ((Rail)(rails[i1])).pos.x;
                    v.y = ((Rail)(rails[whereToGo])).pos.z - ((Rail)(rails[i1])).pos.z;
                    // Length is the x-z distance to the next point, stretched by 1.4 when above 1
                    // unit, so a gap of 3 gives 4.2. If the next index is out of range, _length
                    // keeps its previous value.
                    _length = v.magnitude;
                    if (_length > 1.0f)
                    {
                        _length *= 1.4f;
                    }
                }

            // Both counters start at startPassedWay, so a wagon can begin part way along its
            // segment.
            passedWayBetweenPoints = startPassedWay;
            passedWay = startPassedWay;

            this.animationPlayed = true;
            this.prevTime = Time.time;
        }
    }

    public void startAnim()
    {
        // Resumes only a visible wagon.
        if (this.visible)
        {
            this.animationPlayed = true;
            this.prevTime = Time.time;
        }
    }

    public bool isVisible()
    {
        return visible;
    }

    public void setVisible()
    {
        isHidden = false;
        visible = true;

        Color col = renderer.sharedMaterial.color;
        // Alpha 0 starts a fade-in that Update runs at 2 per second, about half a second; once
        // renderer.material has been accessed, sharedMaterial reads back this renderer's own copy.
        renderer.material.color = new Color(col.r, col.g, col.b, 0);
    }

    public void setInvisible()
    {
        isHidden = false;
        visible = false;
        // Switches the renderer off at once, unlike hide, which fades out.
        renderer.enabled = false;

        Color col = renderer.sharedMaterial.color;
        renderer.material.color = new Color(col.r, col.g, col.b, 1);
    }

    bool isHidden = false;
    public void hide()
    {
        // Starts the fade-out from full alpha; Update lowers alpha by 1 per second, then disables
        // the renderer and clears isHidden.
        isHidden = true;
        visible = false;

        Color col = renderer.sharedMaterial.color;
        renderer.material.color = new Color(col.r, col.g, col.b, 1);
    }

    void Update()
    {
        // Nothing moves or fades while the train itself is not rendered or is being dragged.
        if ((rails != null) && (train.gameObject.renderer.enabled == true) && (train.isTrainDraging == false))
        {
            if (this.directionOfMotion == true)
            {
                i2 = i1 + 1;
            }
            else
            {
                i2 = i1 - 1;
            }

            if ((i1 >= 0) && (i1 < rails.Count))
                if ((i2 >= 0) && (i2 < rails.Count))
                {
                    if ((animationPlayed) && (train.waitOtherTrain == false))
                    {
                        float m_speed = train.getTrainSpeed();
                        // Despite the name this is a distance: speed times the seconds since
                        // prevTime.
                        float deltatime = m_speed * (Time.time - prevTime);
                        // When move returns true, Update returns before prevTime, animTrain and
                        // the fade.
                        if (move(deltatime))
                            return;
                    }

                    // Reset even when no move happens, so a paused or waiting wagon resumes
                    // without a jump.
                    prevTime = Time.time;

                    animTrain(i1, i2);

                    Color col = renderer.sharedMaterial.color;

                    if (isHidden == true)
                    {
                        renderer.material.color = new Color(col.r, col.g, col.b, col.a - Time.deltaTime);
                    }
                    else
                    {
                        // Fades in until alpha passes 0.95; from the 0 that setVisible sets, it
                        // rises at 2 per second.
                        if (col.a <= 0.95)
                        {
                            renderer.material.color = new Color(col.r, col.g, col.b, col.a + Time.deltaTime * 2);
                        }
                    }

                    if (renderer.sharedMaterial.color.a <= 0.0)
                    {
                        renderer.enabled = false;
                        isHidden = false;
                    }

                    // Runs after the zero-alpha check, so a visible wagon keeps its renderer on
                    // even at alpha 0, as at the start of a fade-in.
                    if (visible == true)
                    {
                        renderer.enabled = true;
                    }
                }
        }
    }
}
