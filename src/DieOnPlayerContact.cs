/*
 * Deactivates its own GameObject when a collider tagged Player enters its trigger.
 */
using UnityEngine;

public class DieOnPlayerContact : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            this.gameObject.SetActive(false);
        }
    }

}
