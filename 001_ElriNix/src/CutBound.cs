/*
 * Sets a static Instance on Awake and, in journalist builds, moves and rescales the Target object
 * to fixed values.
 */
using UnityEngine;

public class CutBound : MonoBehaviour {

	public GameObject Target;
	public static CutBound Instance;
	// Use this for initialization
	void Awake() {
		Instance = this;
		if(Core.isJournalistBuild)
		{
			Target.transform.position = new Vector3((float)-1.567226,(float)-19.07496,(float)-1.04);
			Target.transform.localScale = new Vector3((float)17.15632,(float)15.36116,(float)0.5362132);
		}
	}
}
