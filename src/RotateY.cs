using UnityEngine;

public class RotateY : MonoBehaviour {

    /// <summary>
    /// Degrees per second, so one half turn each second.
    /// </summary>
    float yawPerSec = 180.0f;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 angles = gameObject.transform.localEulerAngles;

        // Scaling by frame time keeps the spin rate independent of frame rate.
        angles.y += yawPerSec * Time.deltaTime;
        // Wraps the angle back into 0 to 360, e.g. 350 + 18 = 368 becomes 8.
        while (angles.y >= 360.0f) {
            angles.y -= 360.0f;
        }

        gameObject.transform.localEulerAngles = angles;
	}
}
