/*
 * Drops a mineral one grid tile at a time whenever the tile beneath it is empty, asking the
 * in-game scene logic about tiles and the player. Update cycles through three states: resting and
 * probing below, waiting while the player stands in the tile beneath, then sliding down until it
 * snaps onto the target row. Each landing checks the tile under the new row and calls KillPlayer
 * if the player is there. The next frame probes again, so the mineral keeps falling until
 * something solid is below.
 */
using UnityEngine;

public class FallingMineral : MonoBehaviour
{
    private IngameSceneLogic ingameLogicComponent;

    private float fallSpeed = 0.1f;
    private bool isFalling;
    private bool isHeldUp;
    private float targetPositionY;
    
    // Start is called before the first frame update
    void Start()
    {
        GameObject ingameLogicAnchor = GameObject.Find("IngameSceneAnchor");
        ingameLogicComponent = ingameLogicAnchor.GetComponent<IngameSceneLogic>();

        isFalling = false;
        isHeldUp = false;
        targetPositionY = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing until the scene logic's Start has set IngameReady.
        if (!ingameLogicComponent.IngameReady)
        {
            return;
        }

        if (!isFalling)
        {
            if (!isHeldUp)
            {
                // Check if we are cleared to fall below
                Vector3 currentPosition = this.gameObject.transform.position;
                int ourX = (int)currentPosition.x;
                int beneathMineralY = (int)(currentPosition.y - 1.0f);
                TileType tileTypeBeneath = ingameLogicComponent.FindTileType(ourX, beneathMineralY);
                if (tileTypeBeneath == TileType.None)
                {
                    isFalling = true;
                    isHeldUp = true;
                    targetPositionY = beneathMineralY;
                }
            }
        }
        else
        {
            if (isHeldUp)
            {
                // See if we can start falling
                Vector3 currentPosition = this.gameObject.transform.position;
                int ourX = (int)currentPosition.x;
                int beneathMineralY = (int)(currentPosition.y - 1.0f);
                // The fall is held while the player is directly underneath, so a resting mineral
                // never drops onto a player standing right below it.
                if (!ingameLogicComponent.IsPlayerInTile(ourX, beneathMineralY))
                {
                    isHeldUp = false;
                }
            }
            else if (isFalling)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                currentPosition.y -= fallSpeed;
                if (currentPosition.y < targetPositionY)
                {
                    currentPosition.y = targetPositionY;
                    isFalling = false;

                    // Check if player hit
                    int newOurX = (int)currentPosition.x;
                    int newOurY = (int)currentPosition.y;
                    // Example: falling from row 5, the mineral lands on row 4 and tests row 3; if
                    // the player has just moved into row 3, the player dies.
                    if (ingameLogicComponent.IsPlayerInTile(newOurX, (newOurY - 1)))
                    {
                        ingameLogicComponent.KillPlayer(this.gameObject);
                    }
                }

                this.gameObject.transform.position = currentPosition;
            }
        }
    }
}
