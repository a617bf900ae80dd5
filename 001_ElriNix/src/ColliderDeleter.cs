/*
 * Because of ExecuteInEditMode, Start also runs in the editor, destroying any MeshCollider on this
 * object's grandchildren, but not on deeper descendants.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ColliderDeleter : MonoBehaviour
{
	void Start () {
		ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!  TADAM !!!!!!!!!");
		foreach(Transform objMain in this.transform) {
			foreach(Transform objSub in objMain.transform) {
				MeshCollider col = (MeshCollider)objSub.GetComponent("MeshCollider");
				if (col != null) {
					DestroyImmediate(col);
				}
			}
		}
	}
}
