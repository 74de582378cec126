/*
 * Builds each scene's objects by name whenever Engine calls Build, its SceneBuilder, at a load.
 * Build first clears Screen, Level and Tiles, so they only describe the scene just loaded; a name
 * it does not know builds nothing. All five level scenes come from the one text Map: the player,
 * cameras, texts and key images, then one object per known map character, each registered in Tiles
 * for Program.Show and the tests. Behaviours get their Start only on the engine's next frame,
 * after the whole scene exists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene that the scripts load, as the editor's scene files would make them; the level
/// scenes all come from one text map.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Read top line first; lines may differ in length, and each is scanned only as far as it goes.
    /// Left empty, a level has no tiles at all.
    /// </summary>
    public static string[] Map = new string[0];

    /// <summary>
    /// The logic of the screen shown, for its on-screen start button; null in a level.
    /// </summary>
    public static MonoBehaviour Screen;
    /// <summary>
    /// Set only while a level scene is loaded; Program.Step and Program.Show treat null as not
    /// being in a level.
    /// </summary>
    public static IngameSceneLogic Level;
    /// <summary>
    /// Each map object of the level shown, with its map character.
    /// </summary>
    public static Dictionary<GameObject, char> Tiles = new Dictionary<GameObject, char>();

    public static void Build(string sceneName)
    {
        Screen = null;
        Level = null;
        Tiles.Clear();
        switch (sceneName)
        {
            case "StartScene":
                // The start scene sets no Screen, so the click command is refused there; the tests
                // find this object by its name.
                new GameObject("GameLogicAnchor").AddComponent<GameLogic>();
                break;
            case "TitleScene":
                Screen = new GameObject("TitleSceneLogic").AddComponent<TitleSceneLogic>();
                break;
            case "SettingsScene":
                Screen = new GameObject("SettingsSceneLogic").AddComponent<SettingsSceneLogic>();
                break;
            case "GameLostScene":
                Screen = new GameObject("GameLostSceneLogic").AddComponent<GameLostSceneLogic>();
                break;
            case "GameWonScene":
                Screen = new GameObject("GameWonSceneLogic").AddComponent<GameWonSceneLogic>();
                break;
            // BuildLevel ignores the scene's name, so all five levels get the same map.
            case "Level1Scene":
            case "Level2Scene":
            case "Level3Scene":
            case "Level4Scene":
            case "Level5Scene":
                BuildLevel();
                break;
        }
    }

    static void BuildLevel()
    {
        // AddComponent runs any Awake at once, so an Awake here would see none of the fields set
        // below; Start, on the next frame, sees them all.
        Level = new GameObject("IngameSceneAnchor").AddComponent<IngameSceneLogic>();

        GameObject player = new GameObject("Player");
        // The tag and Collider put the player into the engine's contact checks against the tiles
        // that have colliders.
        player.tag = "Player";
        player.AddComponent<Collider>();
        HandlePlayer handlePlayer = player.AddComponent<HandlePlayer>();
        handlePlayer.PlayerAvatarBody = new GameObject("PlayerAvatarBody");
        handlePlayer.PlayerAvatarWings = new GameObject("PlayerAvatarWings");
        Level.Player = player;

        Level.NearCamera = new GameObject("NearCamera");
        Level.FarCamera = new GameObject("FarCamera");
        // Play opens on the near camera; the camera command swaps the two.
        Level.FarCamera.SetActive(false);

        Level.ScoreDisplayText = NewText("ScoreDisplayText");
        Level.ScoreDisplayShadowText = NewText("ScoreDisplayShadowText");
        Level.TimeDisplayText = NewText("TimeDisplayText");
        Level.TimeDisplayShadowText = NewText("TimeDisplayShadowText");
        Level.PickupDisplayText = NewText("PickupDisplayText");
        Level.PickupDisplayShadowText = NewText("PickupDisplayShadowText");
        Level.LevelDisplayText = NewText("LevelDisplayText");
        Level.LevelDisplayShadowText = NewText("LevelDisplayShadowText");
        Level.KeyImageEmpty = new GameObject("KeyImageEmpty");
        Level.KeyImageFull = new GameObject("KeyImageFull");

        for (int line = 0; line < Map.Length; line++)
        {
            for (int column = 0; column < Map[line].Length; column++)
            {
                // Tiles stand on whole coordinates of at least 1, as the scripts' truncation needs.
                GameObject tile = NewTile(Map[line][column]);
                if (tile != null)
                {
                    tile.transform.position = new Vector3(column + 1, Map.Length - line, 0.0f);
                    Tiles[tile] = Map[line][column];
                }
            }
        }
    }

    static Text NewText(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    /// <summary>
    /// Any other character, a space included, gives no object and so an open cell. Of these tiles
    /// only x and p get a Collider, so only they take part in contact checks.
    /// </summary>
    static GameObject NewTile(char character)
    {
        GameObject tile;
        switch (character)
        {
            case '#':
                tile = NewTagged("Wall");
                tile.AddComponent<RandomCornerRotateY>();
                return tile;
            case '.':
                tile = NewTagged("Diggable");
                tile.AddComponent<RandomCornerRotateY>();
                return tile;
            case 'O':
                tile = NewTagged("Rock");
                tile.AddComponent<FallingRock>();
                tile.AddComponent<RandomTumbleRotate>();
                return tile;
            case '*':
                tile = NewTagged("Pickup");
                tile.AddComponent<FallingMineral>();
                tile.AddComponent<RotateY>();
                return tile;
            case 'K':
                tile = NewTagged("Key");
                tile.AddComponent<FallingKey>();
                tile.AddComponent<RotateY>();
                return tile;
            case 'D':
                return NewTagged("Door");
            case 'E':
                return NewTagged("Exit");
            case 'P':
                return NewTagged("PlayerSpawn");
            case 'x':
                tile = new GameObject("DieOnPlayerContact");
                tile.AddComponent<Collider>();
                tile.AddComponent<DieOnPlayerContact>();
                return tile;
            case 'p':
                tile = new GameObject("PickupOnPlayerContact");
                tile.AddComponent<Collider>();
                tile.AddComponent<PickupOnPlayerContact>();
                return tile;
            default:
                return null;
        }
    }

    static GameObject NewTagged(string tag)
    {
        // Name and tag are the same string.
        GameObject tile = new GameObject(tag);
        tile.tag = tag;
        return tile;
    }
}
