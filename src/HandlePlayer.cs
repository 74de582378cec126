/*
 * Moves the player on the level grid one whole tile per step and animates the avatar to match.
 * Each frame, movement is handled first: an idle player picks one direction from the stick if the
 * scene logic says that tile is not blocked, and a moving player slides toward the target and
 * snaps onto it. On arrival the scene logic is told to dig, collect and take keys on the new tile.
 * The body then turns toward the side being moved to, and the wings pitch toward the vertical
 * move. Both rotate at fixed rates measured in degrees per second.
 */
using UnityEngine;

public class HandlePlayer : MonoBehaviour
{
    private IngameSceneLogic ingameLogicComponent;

    public GameObject PlayerAvatarBody;
    public GameObject PlayerAvatarWings;

    /// <summary>
    /// Yaw targets for facing left and right. They are 90 degrees apart, so a full turn at 240
    /// degrees per second takes 0.375 s.
    /// </summary>
    float playerLeftBodyAngleDeg = -135.0f;
    float playerRightBodyAngleDeg = -225.0f;
    /// <summary>
    /// Current and requested angles are tracked in these floats instead of being read back. Unity
    /// reports eulerAngles in the 0 to 360 range, so a read-back value would not compare against
    /// these negative targets.
    /// </summary>
    float playerCurrentBodyYawAngleDeg;
    float playerRequestedBodyYawAngleDeg;
    float playerBodyTurnSpeedDegPerSec = 240.0f;
    float playerUpWingsPitchAngleDeg = -45.0f;
    /// <summary>
    /// Never assigned, so the centre pitch is 0 degrees, midway between -45 for up and 45 for down.
    /// </summary>
    float playerCenterWingsPitchAngleDeg;
    float playerDownWingsPitchAngleDeg = 45.0f;
    float playerCurrentWingsPitchAngleDeg;
    float playerRequestedWingsPitchAngleDeg;
    float playerWingsPitchSpeedDegPerSec = 120.0f;

    /// <summary>
    /// Movement state: isPlayerMoving marks a step in progress, and one direction flag is set with
    /// it. The target holds the destination coordinate on that axis only.
    /// </summary>
    bool isPlayerMoving;
    bool playerMoveLeft;
    bool playerMoveRight;
    bool playerMoveUp;
    bool playerMoveDown;
    float playerTargetX;
    float playerTargetY;
    /// <summary>
    /// Stick values between -0.2 and 0.2 are treated as no input.
    /// </summary>
    private float inputDeadZone = 0.2f;

    /// <summary>
    /// Units per frame, not scaled by deltaTime, so a one-tile step takes about ten frames and the
    /// speed follows the frame rate.
    /// </summary>
    private float playerSpeed = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an object named IngameSceneAnchor that carries IngameSceneLogic.
        GameObject ingameLogicAnchor = GameObject.Find("IngameSceneAnchor");
        ingameLogicComponent = ingameLogicAnchor.GetComponent<IngameSceneLogic>();

        // Starts facing left with the wings level. Both angles are written to the transforms so
        // the model matches the tracked values from the first frame.
        playerCurrentBodyYawAngleDeg = playerLeftBodyAngleDeg;
        playerRequestedBodyYawAngleDeg = playerLeftBodyAngleDeg;
        Vector3 playerBodyAngles = PlayerAvatarBody.transform.eulerAngles;
        playerBodyAngles.y = playerCurrentBodyYawAngleDeg;
        PlayerAvatarBody.transform.eulerAngles = playerBodyAngles;
        
        playerCurrentWingsPitchAngleDeg = playerCenterWingsPitchAngleDeg;
        playerRequestedWingsPitchAngleDeg = playerCenterWingsPitchAngleDeg;
        Vector3 playerWingsAngles = PlayerAvatarWings.transform.eulerAngles;
        playerWingsAngles.x = playerCurrentWingsPitchAngleDeg;
        PlayerAvatarWings.transform.eulerAngles = playerWingsAngles;
    }

    // Update is called once per frame
    void Update()
    {
        // Uses Unity's implicit bool check on the component. While any condition fails, input is
        // ignored and a step in progress freezes mid-tile.
        if ((ingameLogicComponent) &&
            (ingameLogicComponent.IngameReady) &&
            (ingameLogicComponent.AllowPlayerInput))
        {
            float horzValue = Input.GetAxis("Horizontal");
            float vertValue = Input.GetAxis("Vertical");

            // Movement runs first, so a direction flag set this frame is already visible to the
            // body and wing handlers.
            HandlePlayerMovement(horzValue, vertValue);
            HandlePlayerBody(horzValue);
            HandlePlayerWings(vertValue);
        }
    }

    /// <summary>
    /// Sets the requested yaw from the stick, then rotates the tracked yaw toward it and writes it
    /// to the body transform.
    /// </summary>
    private void HandlePlayerBody(float horzValue)
    {
        // Handle eventual turn
        if (horzValue <= -inputDeadZone)
        {
            // The body turns only when an actual move is under way, so pushing against a blocked
            // tile leaves the facing unchanged. With no new request, the last facing is kept.
            if (playerMoveLeft)
            {
                playerRequestedBodyYawAngleDeg = playerLeftBodyAngleDeg;
            }
        }
        else if (horzValue >= inputDeadZone)
        {
            if (playerMoveRight)
            {
                playerRequestedBodyYawAngleDeg = playerRightBodyAngleDeg;
            }
        }

        // See if we need to turn left
        if (playerCurrentBodyYawAngleDeg > playerRequestedBodyYawAngleDeg)
        {
            // Steps by speed times deltaTime and clamps so the turn never overshoots. At 60 fps a
            // step is 4 degrees, so going from -135 to -225 takes about 23 frames.
            playerCurrentBodyYawAngleDeg -= playerBodyTurnSpeedDegPerSec * Time.deltaTime;
            if (playerCurrentBodyYawAngleDeg < playerRequestedBodyYawAngleDeg)
            {
                playerCurrentBodyYawAngleDeg = playerRequestedBodyYawAngleDeg;
            }
            Vector3 playerBodyAngles = PlayerAvatarBody.transform.eulerAngles;
            playerBodyAngles.y = playerCurrentBodyYawAngleDeg;
            PlayerAvatarBody.transform.eulerAngles = playerBodyAngles;
        }
        // ..or we need to turn right
        else if (playerCurrentBodyYawAngleDeg < playerRequestedBodyYawAngleDeg)
        {
            playerCurrentBodyYawAngleDeg += playerBodyTurnSpeedDegPerSec * Time.deltaTime;
            if (playerCurrentBodyYawAngleDeg > playerRequestedBodyYawAngleDeg)
            {
                playerCurrentBodyYawAngleDeg = playerRequestedBodyYawAngleDeg;
            }
            Vector3 playerBodyAngles = PlayerAvatarBody.transform.eulerAngles;
            playerBodyAngles.y = playerCurrentBodyYawAngleDeg;
            PlayerAvatarBody.transform.eulerAngles = playerBodyAngles;
        }
    }

    /// <summary>
    /// Unlike the yaw, the pitch request falls back to centre whenever no matching vertical move is
    /// in progress, so the wings level out when blocked or moving sideways.
    /// </summary>
    private void HandlePlayerWings(float vertValue)
    {
        // Handle eventual turn
        if ((vertValue <= -inputDeadZone) &&
            (playerMoveDown))
        {
            playerRequestedWingsPitchAngleDeg = playerDownWingsPitchAngleDeg;
        }
        else if ((vertValue >= inputDeadZone) &&
                 (playerMoveUp))
        {
            playerRequestedWingsPitchAngleDeg = playerUpWingsPitchAngleDeg;
        }
        else
        {
            playerRequestedWingsPitchAngleDeg = playerCenterWingsPitchAngleDeg;
        }

        // See if we need to pitch down
        if (playerCurrentWingsPitchAngleDeg > playerRequestedWingsPitchAngleDeg)
        {
            // At 120 degrees per second, going from level to a full 45-degree tilt takes 0.375 s.
            playerCurrentWingsPitchAngleDeg -= playerWingsPitchSpeedDegPerSec * Time.deltaTime;
            if (playerCurrentWingsPitchAngleDeg < playerRequestedWingsPitchAngleDeg)
            {
                playerCurrentWingsPitchAngleDeg = playerRequestedWingsPitchAngleDeg;
            }
            Vector3 playerWingsAngles = PlayerAvatarWings.transform.eulerAngles;
            playerWingsAngles.x = playerCurrentWingsPitchAngleDeg;
            PlayerAvatarWings.transform.eulerAngles = playerWingsAngles;
        }
        // ..or we need to pitch up
        else if (playerCurrentWingsPitchAngleDeg < playerRequestedWingsPitchAngleDeg)
        {
            playerCurrentWingsPitchAngleDeg += playerWingsPitchSpeedDegPerSec * Time.deltaTime;
            if (playerCurrentWingsPitchAngleDeg > playerRequestedWingsPitchAngleDeg)
            {
                playerCurrentWingsPitchAngleDeg = playerRequestedWingsPitchAngleDeg;
            }
            Vector3 playerWingsAngles = PlayerAvatarWings.transform.eulerAngles;
            playerWingsAngles.x = playerCurrentWingsPitchAngleDeg;
            PlayerAvatarWings.transform.eulerAngles = playerWingsAngles;
        }
    }

    /// <summary>
    /// Either starts a step after checking the neighbouring tile, or advances the step in progress
    /// and finishes it on arrival.
    /// </summary>
    private void HandlePlayerMovement(float horzValue, float vertValue)
    {
        // Check if we are moving already or not
        if (!isPlayerMoving)
        {
            // Check if we can move
            int playerX = (int)this.gameObject.transform.position.x;
            // Tile coordinates are the truncated position. Positions stay on whole numbers as long
            // as the spawn does, because each step ends by snapping to its target.
            int playerY = (int)this.gameObject.transform.position.y;

            int tileLeftX = (int)(this.gameObject.transform.position.x - 1.0f);
            int tileRightX = (int)(this.gameObject.transform.position.x + 1.0f);
            int tileDownY = (int)(this.gameObject.transform.position.y - 1.0f);
            int tileUpY = (int)(this.gameObject.transform.position.y + 1.0f);

            // Priority is left, right, down, then up. With a diagonal stick the horizontal tile is
            // tried first, and the vertical one is tried only if the horizontal move is blocked.
            if ((horzValue <= -inputDeadZone) &&
                (!ingameLogicComponent.IsTileBlocked(tileLeftX, playerY)))
            {
                isPlayerMoving = true;

                playerMoveLeft = true;
                playerTargetX = this.gameObject.transform.position.x - 1.0f;
            }
            else if ((horzValue >= inputDeadZone) &&
                     (!ingameLogicComponent.IsTileBlocked(tileRightX, playerY)))
            {
                isPlayerMoving = true;

                playerMoveRight = true;
                playerTargetX = this.gameObject.transform.position.x + 1.0f;
            }
            else if ((vertValue <= -inputDeadZone) &&
                     (!ingameLogicComponent.IsTileBlocked(playerX, tileDownY)))
            {
                isPlayerMoving = true;

                playerMoveDown = true;
                playerTargetY = this.gameObject.transform.position.y - 1.0f;
            }
            else if ((vertValue >= inputDeadZone) &&
                     (!ingameLogicComponent.IsTileBlocked(playerX, tileUpY)))
            {
                isPlayerMoving = true;

                playerMoveUp = true;
                playerTargetY = this.gameObject.transform.position.y + 1.0f;
            }
        }
        else
        {
            // Check directional move
            if (playerMoveLeft)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                currentPosition.x -= playerSpeed;
                // The step ends on the first frame the position passes the target, then snaps back
                // onto it. Example: going from x 5 toward 4, after about ten steps x drops below 4
                // and is set to exactly 4.
                if (currentPosition.x < playerTargetX)
                {
                    currentPosition.x = playerTargetX;
                    playerMoveLeft = false;
                    isPlayerMoving = false;
                    // The snapped position is written before the tile actions run, so the
                    // truncated coordinates name the destination tile.
                    this.gameObject.transform.position = currentPosition;

                    // Do our center position stuff
                    int newOurX = (int)this.gameObject.transform.position.x;
                    int newOurY = (int)this.gameObject.transform.position.y;
                    HandlePlayerCenterAction(newOurX, newOurY);
                }
                else
                {
                    this.gameObject.transform.position = currentPosition;
                }
            }
            else if (playerMoveRight)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                currentPosition.x += playerSpeed;
                if (currentPosition.x > playerTargetX)
                {
                    currentPosition.x = playerTargetX;
                    playerMoveRight = false;
                    isPlayerMoving = false;
                    this.gameObject.transform.position = currentPosition;

                    // Do our center position stuff
                    int newOurX = (int)this.gameObject.transform.position.x;
                    int newOurY = (int)this.gameObject.transform.position.y;
                    HandlePlayerCenterAction(newOurX, newOurY);
                }
                else
                {
                    this.gameObject.transform.position = currentPosition;
                }
            }
            else if (playerMoveDown)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                currentPosition.y -= playerSpeed;
                if (currentPosition.y < playerTargetY)
                {
                    currentPosition.y = playerTargetY;
                    playerMoveDown = false;
                    isPlayerMoving = false;
                    this.gameObject.transform.position = currentPosition;

                    // Do our center position stuff
                    int newOurX = (int)this.gameObject.transform.position.x;
                    int newOurY = (int)this.gameObject.transform.position.y;
                    HandlePlayerCenterAction(newOurX, newOurY);
                }
                else
                {
                    this.gameObject.transform.position = currentPosition;
                }
            }
            else if (playerMoveUp)
            {
                Vector3 currentPosition = this.gameObject.transform.position;
                currentPosition.y += playerSpeed;
                if (currentPosition.y > playerTargetY)
                {
                    currentPosition.y = playerTargetY;
                    playerMoveUp = false;
                    isPlayerMoving = false;
                    this.gameObject.transform.position = currentPosition;

                    // Do our center position stuff
                    int newOurX = (int)this.gameObject.transform.position.x;
                    int newOurY = (int)this.gameObject.transform.position.y;
                    HandlePlayerCenterAction(newOurX, newOurY);
                }
                else
                {
                    this.gameObject.transform.position = currentPosition;
                }
            }
        }
    }

    /// <summary>
    /// Runs only on arrival. On the destination tile it clears a diggable, collects a mineral and
    /// takes a key, all through the scene logic. A cleared diggable leaves an empty tile that
    /// falling objects above will detect.
    /// </summary>
    private void HandlePlayerCenterAction(int x, int y)
    {
        ingameLogicComponent.RemoveDiggableTile(x, y);
        ingameLogicComponent.HandlePickupInTile(x, y);
        ingameLogicComponent.HandleKeyPickUp(x, y);
    }
}
