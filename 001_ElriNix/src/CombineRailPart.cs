/*
 * Exposes inspector flags for combining, shadows, layer, waiting frames, collider and strips, but
 * its Start, Update and Combine bodies are empty and read none of them.
 */
using UnityEngine;

public class CombineRailPart : MonoBehaviour {
	
	public bool combineOnStart = true;
	
	public bool castShadow = true;
	public bool receiveShadow = true;
	public bool keepLayer = true;
	public int frameToWait;

	public bool destroyAfterOptimized;

	public bool addMeshCollider;

	public bool generateTriangleStrips = true;

	void  Start () {
	}
	
	void Update () {
	}

	public void Combine(){
	} 
}
