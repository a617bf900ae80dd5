using UnityEngine;

public class RiverAnim : MonoBehaviour {
    // Use this for initialization
    void Start ()
    {

    }
    
    // Update is called once per frame
    void Update ()
    {
        // Alpha swings between 0.1 and about 0.77 with the sine; the shared material changes every
        // object using it.
        renderer.sharedMaterial.color = new Color(1, 1, 1, (Mathf.Sin(Time.time * 3) + 1) / 3 + 0.1f);
    }
}
