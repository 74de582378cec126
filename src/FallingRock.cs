/*
 * Drops a rock one grid tile at a time whenever the tile beneath it is empty, asking the in-game
 * scene logic about tiles and the player. The rock rests and probes below, is held while the
 * player occupies the tile beneath, then slides down 0.1 units per frame and snaps onto the target
 * row. On each landing it checks the tile under it and calls KillPlayer if the player is there.
 * Other rocks, walls, doors and active diggables all count as support.
 */
using UnityEngine;

public class FallingRock : MonoBehaviour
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
        // Does nothing until the scene logic has finished its Start and set IngameReady.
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
                int beneathRockY = (int)(currentPosition.y - 1.0f);
                TileType tileTypeBeneath = ingameLogicComponent.FindTileType(ourX, beneathRockY);
                if (tileTypeBeneath == TileType.None)
                {
                    isFalling = true;
                    isHeldUp = true;
                    targetPositionY = beneathRockY;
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
                int beneathRockY = (int)(currentPosition.y - 1.0f);
                // Once the player leaves the tile beneath, the hold is released and the rock
                // starts sliding on the next frame.
                if (!ingameLogicComponent.IsPlayerInTile(ourX, beneathRockY))
                {
                    isHeldUp = false;
                }
            }
            else if (isFalling)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                // The rock moves by frame count, not by time, so a one-tile drop takes about ten
                // frames.
                currentPosition.y -= fallSpeed;
                if (currentPosition.y < targetPositionY)
                {
                    currentPosition.y = targetPositionY;
                    isFalling = false;

                    // Check if player hit
                    int newOurX = (int)currentPosition.x;
                    int newOurY = (int)currentPosition.y;
                    // Example: a rock falling from row 5 lands on row 4 and tests row 3. Only a
                    // player in that tile at the landing frame is killed.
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
