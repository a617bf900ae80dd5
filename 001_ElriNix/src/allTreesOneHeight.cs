/*
 * Init moves every direct child to world height 5, keeping its x and z.
 */
using UnityEngine;

public class allTreesOneHeight : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void Init()
	{
		foreach(Transform child in transform) {
			child.position = new Vector3(child.position.x, 5, child.position.z);
		}
	}
}
