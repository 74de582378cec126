/*
 * Once, at start, sets each local rotation axis to a random multiple of 90 degrees.
 */
using System;
using UnityEngine;

public class RandomTumbleRotate : MonoBehaviour {

    // Use this for initialization
    void Start () {
        Vector3 angles = gameObject.transform.localEulerAngles;

        // Integer Range excludes 3, so each axis gets 0, 90 or 180 degrees, never 270.
        int rand = UnityEngine.Random.Range(0, 3);
        angles.x = rand * 90.0f;
        rand = UnityEngine.Random.Range(0, 3);
        angles.y = rand * 90.0f;
        rand = UnityEngine.Random.Range(0, 3);
        angles.z = rand * 90.0f;

        gameObject.transform.localEulerAngles = angles;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
