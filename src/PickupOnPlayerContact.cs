/*
 * Hides this object when a collider tagged Player enters its trigger. It also caches the in-game
 * scene logic from the IngameSceneAnchor object when that object exists.
 */
using UnityEngine;

public class PickupOnPlayerContact : MonoBehaviour
{
    private IngameSceneLogic ingameLogicComponent;

    // Start is called before the first frame update
    void Start()
    {
        GameObject ingameLogicAnchor = GameObject.Find("IngameSceneAnchor");
        // Guarded lookup: with no anchor in the scene, the field stays null instead of throwing.
        if (ingameLogicAnchor != null)
        {
            ingameLogicComponent = ingameLogicAnchor.GetComponent<IngameSceneLogic>();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            this.gameObject.SetActive(false);
        }
    }
}
