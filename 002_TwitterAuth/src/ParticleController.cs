using UnityEngine;
using System.Collections;

public class ParticleController : MonoBehaviour {

    public GameObject[] partEmPref;

    public static ParticleController instance;

    public static LayerMask ParticleLayer = 1;

    public static int drawDepth = 150;

    private Camera _pCamera;
    private GameObject _pCameraHolder;

    //this is where we are going to keep our ParticleEmiterFire objects
    static System.Collections.ArrayList notActiveEmiters;

    /* FireWorks section
        some stuff to control many FireWorks*/

    protected static bool manyFireWork = false;

    protected static Rect manyFireWorkRect;
    protected static FireWorkType typeFireWork;

    protected static double delayManyFireWork;
    protected static double _delayManyFireWork;
    protected static double lastShot;


    /* FireWorks section end*/

    void Awake()
    {
        notActiveEmiters = new System.Collections.ArrayList();

        instance = this;

        ParticleLayer = LayerMask.NameToLayer("ParticleLayer");

        /* Particle Camera */
        _pCameraHolder = GameObject.Find("PCamera");
        if (_pCameraHolder == null)
        {
            _pCameraHolder = new GameObject();
            _pCameraHolder.name = "PCamera";
            _pCameraHolder.AddComponent("Camera");
            _pCamera = _pCameraHolder.camera;
            _pCamera.clearFlags = CameraClearFlags.Depth;
            _pCamera.nearClipPlane = 0.3f;
            _pCamera.farClipPlane = 50;
            _pCamera.depth = ParticleController.drawDepth;
            _pCamera.rect = new Rect(0, 0, 1, 1);
            _pCamera.orthographic = true;
            _pCamera.orthographicSize = 3.84f;                            // half of screen height = height_screen / 2 / 100 (pixels -> units)
            _pCamera.transform.position = new Vector3(0.0f, 0.0f, -10.0f);// Z for distance between the camera and 0
            // After Awake, ParticleLayer holds a layer index, so this camera draws only that
            // layer.
            _pCamera.cullingMask = 1 << ((int)ParticleLayer);
        }
        else _pCamera = _pCameraHolder.camera;
    }

    public void Update()
    {
        if (manyFireWork && Core.getTime() - lastShot > _delayManyFireWork)
        {
            // The next gap is jittered around the base delay. With a delay of 100 it falls between
            // 50 and 159, since the integer Random.Range excludes its upper bound.
            _delayManyFireWork = delayManyFireWork + UnityEngine.Random.Range((int)(-delayManyFireWork * 0.5), (int)(delayManyFireWork * 0.6f));
            lastShot = Core.getTime();
            createFireWork(new Vector2(Random.Range(manyFireWorkRect.x, manyFireWorkRect.x + manyFireWorkRect.width), Random.Range(manyFireWorkRect.y, manyFireWorkRect.y + manyFireWorkRect.height)), typeFireWork);

            // The check comes after the shot, so one more burst fires once the last dialog has
            // closed.
            if (null == DialogController.TopDialog())
            {
                stopManyFireWork();
            }
        }
    }

    public static void startManyFireWork(Vector2 sizeRect, FireWorkType _type, double _delay)
    {
        // The area is centred in 1024x768 space. For example, a size of 400x300 gives the rect
        // (312, 234, 400, 300).
        manyFireWorkRect = new Rect((1024.0f - sizeRect.x) / 2, (768.0f - sizeRect.y) / 2, sizeRect.x, sizeRect.y); ;
        manyFireWork = true;
        typeFireWork = _type;
        // lastShot is not reset here, so the first burst can fire on the next Update.
        _delayManyFireWork = delayManyFireWork = _delay;
    }

    public static void stopManyFireWork()
    {
        manyFireWork = false;
    }

    // this function takes a Vector2 (x, y) to position the particle and the firework type
    public static GameObject createFireWork(Vector2 pos, FireWorkType _type)
    {
        GameObject tmp = null;

        //look for a notActiveEmiter with the correct type
        for (int i = 0; i < notActiveEmiters.Count; ++i)
        {
            GameObject putativeTmp = (GameObject)notActiveEmiters[i];
            ParticleEmiterFire PEF = ((ParticleEmiterFire)putativeTmp.GetComponent("ParticleEmiterFire"));
            if (PEF.getType() == _type)
            {
                //found it, so use that to make the firework
                tmp = putativeTmp;
                // The loop breaks straight after removing, so no index is skipped.
                notActiveEmiters.RemoveAt(i);
                break;
            }
        }

        if (tmp == null)
        {
            //there was no notactive thing with the right type, so instantiate one & send the type to ParticleEmiterFire
            tmp = (GameObject)MonoBehaviour.Instantiate(instance.partEmPref[(int)_type], new Vector3((pos.x - 512) / 100, (384 - pos.y) / 100, 0), Quaternion.identity);
            // A new instance fires from its own Start, so only its type is sent here.
            tmp.SendMessage("setType", _type);
            // The camera's culling mask needs this layer to draw the emitter.
            tmp.layer = (int)ParticleLayer;
        }
        else
        {
            //there was a good firework object. reanimate it
            tmp.active = true;
            tmp.transform.position = new Vector3((pos.x - 512) / 100, (384 - pos.y) / 100, 0);
            // Start runs only once per object, so a reused emitter has to be fired explicitly.
            tmp.SendMessage("shot");
        }
        return tmp;
    }
    public static void destroyFireWork(GameObject tmp)
    {
        //add this to the list of not active emitters
        notActiveEmiters.Add(tmp);
        // Entries are added without a duplicate check, so call this once per burst.
        tmp.active = false;
    }

}
