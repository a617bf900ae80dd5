/*
 * Builds train and wagon objects by cloning the named child of trainsPrefab on the singleton set
 * in Awake, so Create needs that Awake to have run first. The two resources stored on Train are
 * loaded on first use and kept in its static fields.
 */
using UnityEngine;

public class TrainFactory : MonoBehaviour {
    public static TrainFactory Instance;
    public GameObject trainsPrefab;

    void Awake() {
        Instance = this;
    }

    private static GameObject Create(string name) {
        if (Train.stateFlagObj == null) {
            Train.stateFlagObj = (GameObject)Resources.Load("StateFlag");
        }
        if (Train.boostSmokeObj == null) {
            Train.boostSmokeObj = (GameObject)Resources.Load("BoostSmoke");
        }
        Transform _trainPrefabTransform = null;
        // There is no break, so if names repeat the last matching child is used; when none is
        // found, Create logs and returns null.
        foreach (Transform child in Instance.trainsPrefab.transform)
        {
            if (child.gameObject.name == name)
            {
                _trainPrefabTransform = child;
            }
        }
        if (_trainPrefabTransform != null)
        {
            GameObject kek = (GameObject)Instantiate(_trainPrefabTransform.gameObject, Vector3.zero, _trainPrefabTransform.rotation);
            return kek;
        }
        else
        {
            ESDebug.Log("Cound not find child in Trains prefab " + name);
            return null;
        }
    }
    public static GameObject CreateTrain(int _trainId) {
        return Create("nullTrain" + _trainId);
    }
    public static GameObject CreateWagon(int _wagType) {
        return Create("nullWag" + _wagType);
    }
}
