/*
 * Makes a key drop one grid tile at a time whenever the tile beneath it is empty. It asks the
 * in-game scene logic about tiles and about where the player is. Update cycles through three
 * states: resting and probing below, armed but held while the player occupies the tile beneath,
 * then sliding down until it snaps onto the target row. After landing it probes again on the next
 * frame, so it keeps falling row by row, and landing never hurts the player.
 */
using UnityEngine;

public class FallingKey : MonoBehaviour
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
        // Stays frozen until the scene logic has finished its Start; if that Start returned early,
        // the key never moves.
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
                int beneathKeyY = (int)(currentPosition.y - 1.0f);
                TileType tileTypeBeneath = ingameLogicComponent.FindTileType(ourX, beneathKeyY);
                // Only a tile holding none of the scene's tagged objects counts as empty; the
                // player is not a tile type, so a player underneath still arms the fall.
                if (tileTypeBeneath == TileType.None)
                {
                    isFalling = true;
                    isHeldUp = true;
                    targetPositionY = beneathKeyY;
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
                int beneathKeyY = (int)(currentPosition.y - 1.0f);
                if (!ingameLogicComponent.IsPlayerInTile(ourX, beneathKeyY))
                {
                    isHeldUp = false;
                }
            }
            else if (isFalling)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                // Moves 0.1 units per frame, not scaled by deltaTime, so one tile takes roughly
                // ten frames; the snap below puts the key exactly on the target row.
                currentPosition.y -= fallSpeed;
                if (currentPosition.y < targetPositionY)
                {
                    currentPosition.y = targetPositionY;
                    isFalling = false;
                }

                this.gameObject.transform.position = currentPosition;
            }
        }
    }
}
