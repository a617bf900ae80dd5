/*
 * Scene marker that registers itself in Start with Witch, Groundhog, Snowdrift, Leprechaun and
 * Clown. It counts as blocked while FogOfWar hides a 1×1×1 box at its x and z, placed at height 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class ClownPoint : MonoBehaviour, IInitializable
    {
        public bool IsAsync()
        {
            return false;
        }
        public bool isBlocked
        {
            get
            {
                Bounds bnd = new Bounds(new Vector3(transform.position.x,1,transform.position.z), new Vector3(1,1,1));

                 return !FogOfWar.isItVisible(bnd);
            }
        }
        private void Awake() 
        {
            // Enrolls with Initializer at 1600 as a synchronous object whose Initialize does
            // nothing.
            Initializer.setObjectToInit(this ,1600); 
        }

        public void Initialize() 
        {

        }

        private void Start()
        {
            Witch.AddClownPoints(this);
            Groundhog.AddClownPoints(this);
            Snowdrift.AddClownPoints(this);
            Leprechaun.AddClownPoints(this);
            Clown.AddClownPoints(this);
        }

        public IEnumerator InitializeAsync() 
        {
            yield return false;
        }
    }
