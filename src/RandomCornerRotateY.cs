using UnityEngine;

/// <summary>
/// Gives the object a random quarter turn around Y for visual variety.
/// </summary>
public class RandomCornerRotateY : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Vector3 objectRotation = this.gameObject.transform.localEulerAngles;
        // Integer Range excludes the upper bound, so only 0, 90 or 180 degrees are picked.
        int val = Random.Range(0, 3);
        objectRotation.y = (val * 90.0f);
        this.gameObject.transform.localEulerAngles = objectRotation; 
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
