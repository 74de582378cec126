/*
 * Runs one level. At Start it collects the tagged level objects once and places the player. It
 * then answers tile queries from the player and falling-object components by comparing truncated
 * positions against those arrays. Each frame it handles the back and camera buttons, checks for a
 * legal exit, counts down the level timer and refreshes the HUD. The result is always a scene
 * load: the next level or GameWonScene on exit, and GameLostScene on time-out or through
 * KillPlayer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IngameSceneLogic : MonoBehaviour
{
    private GameLogic gameLogicComponent;

    public GameObject Player;
    public bool AllowPlayerInput;
    /// <summary>
    /// Set only after the arrays, the spawn and the HUD are ready. HandlePlayer and the falling
    /// objects do nothing while it is false.
    /// </summary>
    public bool IngameReady;

    /// <summary>
    /// Filled once at Start. FindGameObjectsWithTag returns only active objects, and deactivated
    /// entries stay in the arrays, so queries test activeSelf wherever a removed object must stop
    /// counting.
    /// </summary>
    private GameObject[] diggables;
    private GameObject[] doors;
    private GameObject[] walls;
    private GameObject[] keys;
    private GameObject[] pickups;
    private GameObject[] exits;
    public GameObject[] rocks;

    public GameObject NearCamera;
    public GameObject FarCamera;

    public Text ScoreDisplayText;
    public Text ScoreDisplayShadowText;
    public Text TimeDisplayText;
    public Text TimeDisplayShadowText;
    public Text PickupDisplayText;
    public Text PickupDisplayShadowText;
    public Text LevelDisplayText;
    public Text LevelDisplayShadowText;

    public GameObject KeyImageEmpty;
    public GameObject KeyImageFull;

    /// <summary>
    /// Becomes true once every key is inactive and then stays true. It unblocks doors and allows
    /// the exit to be used.
    /// </summary>
    private bool isKeyPickedUp;
    private float currentLevelCountdown;

    // Start is called before the first frame update
    void Start()
    {
        // Stays false until the end of Start, so the early return below leaves the whole level
        // inert.
        IngameReady = false;

        GameObject gameLogicAnchor = GameObject.Find("GameLogicAnchor");
        if (gameLogicAnchor == null)
        {
            SceneManager.LoadScene("StartScene");
            return;
        }
        gameLogicComponent = gameLogicAnchor.GetComponent<GameLogic>();

        diggables = GameObject.FindGameObjectsWithTag("Diggable");
        doors = GameObject.FindGameObjectsWithTag("Door");
        walls = GameObject.FindGameObjectsWithTag("Wall");
        keys = GameObject.FindGameObjectsWithTag("Key");
        pickups = GameObject.FindGameObjectsWithTag("Pickup");
        exits = GameObject.FindGameObjectsWithTag("Exit");
        rocks = GameObject.FindGameObjectsWithTag("Rock");

        // Needs the Player reference and at least one active object tagged PlayerSpawn.
        PreparePlayerSpawn();

        isKeyPickedUp = false;
        // Level time in seconds from the persistent game logic, for example 150 for level 1.
        currentLevelCountdown = gameLogicComponent.GetCurrentLevelTime();

        HandlePickupUi();
        HandleLevelUi();
        HandleKeyUi();
        HandleScoreUi();

        AllowPlayerInput = true;

        IngameReady = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IngameReady)
        {
            return;
        }

        bool backPressed = Input.GetButtonUp("BackPressed");
        if (backPressed)
        {
            SceneManager.LoadScene("TitleScene");
            return;
        }

        bool toggleCamera = Input.GetButtonUp("ToggleCamera");
        HandleCameraToggle(toggleCamera);

        // Returning after a level change skips the countdown, so a time-out cannot also fire in
        // the frame the player exits.
        if (CheckForPlayerLevelExit())
        {
            return;
        }

        // Counts down by real frame time; at zero KillPlayer loads GameLostScene.
        currentLevelCountdown -= Time.deltaTime;
        if (currentLevelCountdown <= 0.0f)
        {
            KillPlayer(this.gameObject);
        }

        HandleTimeUi();
    }

    private void PreparePlayerSpawn()
    {
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("PlayerSpawn");

        int spawnIdx = 0;
        // Random.Range with int bounds excludes the maximum, so with 3 spawns the index is 0, 1 or
        // 2. With a single spawn no random number is drawn.
        if (spawnPoints.Length > 1)
        {
            spawnIdx = Random.Range(0, spawnPoints.Length);
        }
        Player.transform.position = spawnPoints[spawnIdx].transform.position;

        // Every spawn marker is deactivated, including the ones not chosen.
        foreach (GameObject spawnPoint in spawnPoints)
        {
            spawnPoint.SetActive(false);
        }
    }

    private void HandleCameraToggle(bool toggleCamera)
    {
        if (toggleCamera)
        {
            // Toggle the camera if needed
            if (FarCamera.activeSelf)
            {
                // If both cameras are active, the far one is switched off; if neither is active,
                // the else branch turns the far one on.
                NearCamera.SetActive(true);
                FarCamera.SetActive(false);
            }
            else
            {
                FarCamera.SetActive(true);
                NearCamera.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Collects at most one active pickup on the tile. It refreshes the mineral counter and adds 25
    /// to the persistent score.
    /// </summary>
    public void HandlePickupInTile(int x, int y)
    {
        if (pickups.Length > 0)
        {
            for (int idx = 0; idx < pickups.Length; idx++)
            {
                if (pickups[idx].activeSelf)
                {
                    Vector3 pickupPosition = pickups[idx].transform.position;
                    int pickupX = (int)pickupPosition.x;
                    int pickupY = (int)pickupPosition.y;

                    if ((x == pickupX) &&
                        (y == pickupY))
                    {
                        pickups[idx].SetActive(false);

                        HandlePickupUi();
                        gameLogicComponent.PlayerScore += 25;
                        HandleScoreUi();

                        break;
                    }
                }
            }
        }
    }

    private void HandlePickupUi()
    {
        // Counts only pickups still active. For example, with 8 of 10 collected the HUD shows
        // MINERALS 2.
        int pickupsLeftCounter = 0;
        if (pickups.Length > 0)
        {
            for (int idx = 0; idx < pickups.Length; idx++)
            {
                if (pickups[idx].activeSelf)
                {
                    pickupsLeftCounter += 1;
                }
            }
        }

        PickupDisplayText.text = "MINERALS " + pickupsLeftCounter.ToString();
        PickupDisplayShadowText.text = "MINERALS " + pickupsLeftCounter.ToString();
    }

    /// <summary>
    /// Decides whether the player may enter a tile. Doors block only while the key flag is false,
    /// and rocks and walls always block. Diggables, pickups, keys and exits never block.
    /// </summary>
    public bool IsTileBlocked(int x, int y)
    {
        if (!isKeyPickedUp)
        {
            if (doors.Length > 0)
            {
                for (int idx = 0; idx < doors.Length; idx++)
                {
                    if (doors[idx].activeSelf)
                    {
                        Vector3 doorPosition = doors[idx].transform.position;
                        int doorX = (int)doorPosition.x;
                        int doorY = (int)doorPosition.y;

                        if ((x == doorX) &&
                            (y == doorY))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        if (rocks.Length > 0)
        {
            for (int idx = 0; idx < rocks.Length; idx++)
            {
                // Rocks are checked without activeSelf. A falling rock's truncated y reaches its
                // target row on the first frame of the fall (4.9 becomes 4), so the tile it drops
                // into is blocked at once.
                Vector3 rockPosition = rocks[idx].transform.position;
                int rockX = (int)rockPosition.x;
                int rockY = (int)rockPosition.y;

                if ((x == rockX) &&
                    (y == rockY))
                {
                    return true;
                }
            }
        }

        if (walls.Length > 0)
        {
            for (int idx = 0; idx < walls.Length; idx++)
            {
                Vector3 wallPosition = walls[idx].transform.position;
                int wallX = (int)wallPosition.x;
                int wallY = (int)wallPosition.y;

                if ((x == wallX) &&
                    (y == wallY))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Deactivates at most one active diggable on the tile. A tile without one is left unchanged.
    /// </summary>
    public void RemoveDiggableTile(int x, int y)
    {
        if (diggables.Length > 0)
        {
            for (int idx = 0; idx < diggables.Length; idx++)
            {
                if (diggables[idx].activeSelf)
                {
                    Vector3 tilePosition = diggables[idx].transform.position;
                    int tileX = (int)tilePosition.x;
                    int tileY = (int)tilePosition.y;

                    if ((x == tileX) &&
                        (y == tileY))
                    {
                        // Once this diggable is inactive, FindTileType can report the tile as
                        // None, letting rocks, minerals or keys above it fall.
                        diggables[idx].SetActive(false);

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Takes the key at this tile; isKeyPickedUp is set once no key is left active.
    /// </summary>
    public void HandleKeyPickUp(int x, int y)
    {
        bool allKeysCollected = true;

        if (keys.Length > 0)
        {
            for (int idx = 0; idx < keys.Length; idx++)
            {
                if (keys[idx].activeSelf)
                {
                    Vector3 keyPosition = keys[idx].transform.position;
                    int keyX = (int)keyPosition.x;
                    int keyY = (int)keyPosition.y;

                    if ((x == keyX) &&
                        (y == keyY))
                    {
                        keys[idx].SetActive(false);

                        // Example: with two keys, taking the first leaves one active, so the flag
                        // stays false; taking the second sets it. With no Key-tagged objects in
                        // the level, nothing here sets the flag.
                        foreach (GameObject key in keys)
                        {
                            allKeysCollected &= !key.activeSelf;
                        }
                        // OR-assignment means the flag is never cleared here once it is set.
                        isKeyPickedUp |= allKeysCollected;

                        HandleKeyUi();

                        break;
                    }
                }
            }
        }
    }

    private void HandleKeyUi()
    {
        if (isKeyPickedUp)
        {
            KeyImageFull.SetActive(true);
            KeyImageEmpty.SetActive(false);
        }
        else
        {
            KeyImageEmpty.SetActive(true);
            KeyImageFull.SetActive(false);
        }
    }

    /// <summary>
    /// The first match wins, in this order: diggable, key, pickup, door, exit, rock, wall. For
    /// example, a tile with an active pickup on an exit reports Pickup. Diggables, keys and pickups
    /// count only while active. Doors are reported even after the key opens them, so falling
    /// objects still rest on them.
    /// </summary>
    public TileType FindTileType(int x, int y)
    {
        // The null checks allow calls before Start has filled the arrays.
        if ((diggables != null) &&
            (diggables.Length > 0))
        {
            for (int idx = 0; idx < diggables.Length; idx++)
            {
                if (diggables[idx].activeSelf)
                {
                    Vector3 tilePosition = diggables[idx].transform.position;
                    int tileX = (int)tilePosition.x;
                    int tileY = (int)tilePosition.y;

                    if ((x == tileX) &&
                        (y == tileY))
                    {
                        return TileType.Diggable;
                    }
                }
            }
        }

        if ((keys != null) &&
            (keys.Length > 0))
        {
            for (int idx = 0; idx < keys.Length; idx++)
            {
                if (keys[idx].activeSelf)
                {
                    Vector3 keyPosition = keys[idx].transform.position;
                    int keyX = (int)keyPosition.x;
                    int keyY = (int)keyPosition.y;

                    if ((x == keyX) &&
                        (y == keyY))
                    {
                        return TileType.Key;
                    }
                }
            }
        }

        if ((pickups != null) &&
            (pickups.Length > 0))
        {
            for (int idx = 0; idx < pickups.Length; idx++)
            {
                if (pickups[idx].activeSelf)
                {
                    Vector3 pickupPosition = pickups[idx].transform.position;
                    int pickupX = (int)pickupPosition.x;
                    int pickupY = (int)pickupPosition.y;

                    if ((x == pickupX) &&
                        (y == pickupY))
                    {
                        return TileType.Pickup;
                    }
                }
            }
        }

        if ((doors != null) &&
            (doors.Length > 0))
        {
            for (int idx = 0; idx < doors.Length; idx++)
            {
                Vector3 doorPosition = doors[idx].transform.position;
                int doorX = (int)doorPosition.x;
                int doorY = (int)doorPosition.y;

                if ((x == doorX) &&
                    (y == doorY))
                {
                    return TileType.Door;
                }
            }
        }

        if ((exits != null) &&
            (exits.Length > 0))
        {
            for (int idx = 0; idx < exits.Length; idx++)
            {
                Vector3 exitPosition = exits[idx].transform.position;
                int exitX = (int)exitPosition.x;
                int exitY = (int)exitPosition.y;

                if ((x == exitX) &&
                    (y == exitY))
                {
                    return TileType.Exit;
                }
            }
        }

        if ((rocks != null) &&
            (rocks.Length > 0))
        {
            for (int idx = 0; idx < rocks.Length; idx++)
            {
                Vector3 rockPosition = rocks[idx].transform.position;
                int rockX = (int)rockPosition.x;
                int rockY = (int)rockPosition.y;

                if ((x == rockX) &&
                    (y == rockY))
                {
                    return TileType.Rock;
                }
            }
        }

        if ((walls != null) &&
            (walls.Length > 0))
        {
            for (int idx = 0; idx < walls.Length; idx++)
            {
                Vector3 wallPosition = walls[idx].transform.position;
                int wallX = (int)wallPosition.x;
                int wallY = (int)wallPosition.y;

                if ((x == wallX) &&
                    (y == wallY))
                {
                    return TileType.Wall;
                }
            }
        }

        // The player is not tracked as a tile, so a tile holding only the player reports None.
        return TileType.None;
    }

    /// <summary>
    /// Because of truncation, occupancy changes at different times depending on direction. Stepping
    /// left from x 4 gives 3.9, already tile 3. Stepping right from 3 keeps reading tile 3 until
    /// arrival at 4.
    /// </summary>
    public bool IsPlayerInTile(int x, int y)
    {
        Vector3 playerPosition = Player.transform.position;
        int playerX = (int)playerPosition.x;
        int playerY = (int)playerPosition.y;

        if ((x == playerX) &&
            (y == playerY))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Leaving requires standing on an exit tile while holding the key; returns whether it left.
    /// </summary>
    private bool CheckForPlayerLevelExit()
    {
        Vector3 playerPosition = Player.transform.position;
        int playerX = (int)playerPosition.x;
        int playerY = (int)playerPosition.y;
        TileType currentTileType = FindTileType(playerX, playerY);
        if (currentTileType == TileType.Exit)
        {
            if (isKeyPickedUp)
            {
                // MoveToNextLevel increments CurrentLevel first, so the name looked up is the next
                // level's scene. At the last level it returns false and the run is won.
                if (gameLogicComponent.MoveToNextLevel())
                {
                    SceneManager.LoadScene(gameLogicComponent.GetCurrentLevelName());
                }
                else
                {
                    SceneManager.LoadScene("GameWonScene");
                }
                return true;
            }
        }
        return false;
    }

    private void HandleLevelUi()
    {
        string levelText = gameLogicComponent.CurrentLevel.ToString();
        LevelDisplayText.text = "LEVEL " + levelText;
        LevelDisplayShadowText.text = "LEVEL " + levelText;
    }

    public void KillPlayer(GameObject gameObject)
    {
        // Every loss goes through here, whether from the countdown or from a falling object, and
        // replaces the level with GameLostScene.
        SceneManager.LoadScene("GameLostScene");
    }

    private void HandleTimeUi()
    {
        // Example: 125.7 s gives 2 minutes and (int)5.7 = 5 seconds, shown as TIME 02:05. A
        // slightly negative remainder truncates to 0 and 0, shown as 00:00.
        int currentMinutes = (int)(currentLevelCountdown / 60.0f);
        int currentSeconds = (int)(currentLevelCountdown % 60.0f);

        string minutesText = currentMinutes.ToString();
        if (currentMinutes <= 9)
        {
            minutesText = "0" + minutesText;
        }
        string secondsText = currentSeconds.ToString();
        if (currentSeconds <= 9)
        {
            secondsText = "0" + secondsText;
        }

        TimeDisplayText.text = "TIME " + minutesText + ":" + secondsText;
        TimeDisplayShadowText.text = "TIME " + minutesText + ":" + secondsText;
    }

    private void HandleScoreUi()
    {
        int currentScore = gameLogicComponent.PlayerScore;
        // Clamps the score to five digits and writes each digit with zero padding. For example,
        // 1250 becomes 01250, and anything above 99999 shows as 99999.
        if (currentScore > 99999)
        {
            currentScore = 99999;
        }

        string playScore = string.Empty;

        int digitValue = currentScore / 10000;
        currentScore -= digitValue * 10000;
        playScore += digitValue.ToString();

        digitValue = currentScore / 1000;
        currentScore -= digitValue * 1000;
        playScore += digitValue.ToString();

        digitValue = currentScore / 100;
        currentScore -= digitValue * 100;
        playScore += digitValue.ToString();

        digitValue = currentScore / 10;
        currentScore -= digitValue * 10;
        playScore += digitValue.ToString();

        digitValue = currentScore;
        playScore += digitValue.ToString();

        ScoreDisplayText.text = "SCORE " + playScore;
        ScoreDisplayShadowText.text = "SCORE " + playScore;
    }
}
