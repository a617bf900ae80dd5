/*
 * Adds a BoxCollider to the object in Awake if it has none.
 */
using UnityEngine;


public class ColliderInserterForButton : MouseHandler {
    private void Awake(){
        if(gameObject.GetComponent("BoxCollider") == null){
            gameObject.AddComponent("BoxCollider");
        }
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
