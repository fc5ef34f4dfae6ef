/*
 * Keeps an object turned toward the main camera while it is enabled, rotating only around its
 * vertical axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


    public class LookToCamera : MonoBehaviour
    {

        Vector3 pos;

        void Start ()
        {
        }
	
        void OnEnable ()
        {

            // Unity stops coroutines when the object is disabled, so each enable starts a fresh
            // loop.
            StartCoroutine (FaceCamera ());

        }

        IEnumerator FaceCamera ()
        {
            while (true)
            {
                if (Camera.main != null && Camera.main.enabled)
                {

                    pos = Camera.main.transform.position; 

                    // The camera position is taken at this object's own height, so LookAt changes
                    // yaw only and never tilts it.
                    Vector3 posMirror = new Vector3 (pos.x, transform.position.y, pos.z);
                    transform.LookAt (posMirror);

                }
                yield return new WaitForSeconds (0.01f);
            }
		
        }
    }
