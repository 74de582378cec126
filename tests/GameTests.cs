using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each job from the scene where it starts, through the example's scene builders and the
/// engine stand-in's frames. The stand-in's state is static, so these run one at a time in one
/// class.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Only one frame runs, so the title is loaded but its own first frame has not run yet; the
    /// Find after the load succeeds only because the anchor survived it.
    /// </summary>
    static GameLogic Start()
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Open("StartScene");
        Engine.RunFrame();
        return GameObject.Find("GameLogicAnchor").GetComponent<GameLogic>();
    }

    // Plays from the title through the settings screen into a level built from this map.
    static IngameSceneLogic Level(params string[] map)
    {
        // Must be set before the level loads, since Build reads it then.
        Scenes.Map = map;
        Start();
        // The first press goes from title to settings, the second to Level1Scene; Program.Run also
        // runs the new scene's first frame.
        Program.Run("start");
        Program.Run("start");
        return Scenes.Level;
    }

    static GameObject Tile(char character)
    {
        // Throws when the map holds no such character.
        return Scenes.Tiles.First(tile => tile.Value == character).Key;
    }

    static Vector3 PlayerAt()
    {
        return Scenes.Level.Player.transform.position;
    }

    [Fact]
    public void StartSceneLoadsTitleAtLevelOne()
    {
        GameLogic gameLogic = Start();

        Assert.Equal("TitleScene", Engine.LoadedScene);
        Assert.Equal(1, gameLogic.CurrentLevel);
        Assert.Equal(0, gameLogic.PlayerScore);
        // The implicit bool is false once a scene load has destroyed the object.
        Assert.True(gameLogic);
    }

    [Fact]
    public void TitleGoesToSettingsOrBackToStart()
    {
        Start();
        Program.Run("start");
        Assert.Equal("SettingsScene", Engine.LoadedScene);

        Start();
        // click invokes OnClickStartButton by reflection, reaching the same scene as the start
        // button.
        Program.Run("click");
        Assert.Equal("SettingsScene", Engine.LoadedScene);

        // Opened without the start scene first, the title's first frame itself loads StartScene.
        Engine.Open("TitleScene");
        Engine.RunFrame();
        Assert.Equal("StartScene", Engine.LoadedScene);
    }

    [Fact]
    public void SettingsStartsLevelOne()
    {
        Start();
        Program.Run("start");
        Program.Run("start");

        Assert.Equal("Level1Scene", Engine.LoadedScene);
    }

    [Fact]
    public void LevelSetsUpDisplayAndSpawn()
    {
        IngameSceneLogic level = Level(
            "#####",
            "#P**#",
            "#####");

        Assert.Equal("SCORE 00000", level.ScoreDisplayText.text);
        // The level's first frame has already counted 1/60 s off its 150 s.
        Assert.Equal("TIME 02:29", level.TimeDisplayText.text);
        Assert.Equal("MINERALS 2", level.PickupDisplayText.text);
        Assert.Equal("LEVEL 1", level.LevelDisplayText.text);
        Assert.True(level.KeyImageEmpty.activeSelf);
        Assert.False(level.KeyImageFull.activeSelf);
        Assert.Equal(new Vector3(2, 2, 0), PlayerAt());
        Assert.False(Tile('P').activeSelf);
    }

    [Fact]
    public void PlayerStepsOnlyIntoOpenCells()
    {
        IngameSceneLogic level = Level(
            "#######",
            "#D P O#",
            "#######");
        HandlePlayer player = level.Player.GetComponent<HandlePlayer>();

        // P starts at x 4; right reaches the space at 5, the rock at 6 blocks the next step, and
        // of three lefts the door at 2 stops the last, leaving x 3.
        Program.Run("right");
        Assert.Equal(new Vector3(5, 2, 0), PlayerAt());
        Assert.True(player.PlayerAvatarBody.transform.eulerAngles.y < -135.0f);

        Program.Run("right");
        Assert.Equal(new Vector3(5, 2, 0), PlayerAt());

        Program.Run("left");
        Program.Run("left");
        Program.Run("left");
        Program.Run("up");
        Assert.Equal(new Vector3(3, 2, 0), PlayerAt());
    }

    [Fact]
    public void PlayerDigsEarth()
    {
        Level(
            "####",
            "#P.#",
            "####");

        Program.Run("right");

        Assert.Equal(new Vector3(3, 2, 0), PlayerAt());
        Assert.False(Tile('.').activeSelf);
    }

    [Fact]
    public void MineralScoresAndCountsDown()
    {
        IngameSceneLogic level = Level(
            "#####",
            "#P**#",
            "#####");

        // One step onto the first of two minerals: score 0 to 25, count 2 to 1.
        Program.Run("right");

        Assert.Equal("SCORE 00025", level.ScoreDisplayText.text);
        Assert.Equal("MINERALS 1", level.PickupDisplayText.text);
    }

    [Fact]
    public void KeyOpensDoor()
    {
        IngameSceneLogic level = Level(
            "######",
            "#PKD #",
            "######");

        Program.Run("right");
        Assert.True(level.KeyImageFull.activeSelf);
        Assert.False(level.KeyImageEmpty.activeSelf);

        // With the only key taken, the door at x 4 lets the player in.
        Program.Run("right");
        Assert.Equal(new Vector3(4, 2, 0), PlayerAt());

        // With a key left, the door stays shut.
        level = Level(
            "#######",
            "#PKD K#",
            "#######");
        Program.Run("right");
        Program.Run("right");
        Assert.True(level.KeyImageEmpty.activeSelf);
        Assert.Equal(new Vector3(3, 2, 0), PlayerAt());
    }

    [Fact]
    public void ExitWithKeyMovesOnAndLastLevelWins()
    {
        // P at x 3 between a mineral at 2 and the exit at 4, the key at 5. Reaching the exit
        // without the key stays in the level; taking the key first and returning moves on, and the
        // score of 25 carries over.
        string[] map =
        {
            "######",
            "#*PEK#",
            "######"
        };
        Level(map);
        Program.Run("left");
        Program.Run("right");
        Program.Run("right");
        Assert.Equal("Level1Scene", Engine.LoadedScene);

        Program.Run("right");
        Program.Run("left");
        Assert.Equal("Level2Scene", Engine.LoadedScene);
        Assert.Equal("LEVEL 2", Scenes.Level.LevelDisplayText.text);
        Assert.Equal("SCORE 00025", Scenes.Level.ScoreDisplayText.text);

        // Each level has the same map: right onto the exit without the key, right to the key, left
        // back to the exit; after level 5 the game is won.
        for (int level = 2; level <= 5; level++)
        {
            Program.Run("right");
            Program.Run("right");
            Program.Run("left");
        }
        Assert.Equal("GameWonScene", Engine.LoadedScene);
    }

    [Fact]
    public void TimeRunsOutToLostScene()
    {
        IngameSceneLogic level = Level(
            "###",
            "#P#",
            "###");

        // One first frame plus 60 more leaves about 148.98 s of 150.
        Program.Run("wait 1");
        Assert.Equal("TIME 02:28", level.TimeDisplayText.text);

        // 9000 more frames run the countdown out.
        Program.Run("wait 150");
        Assert.Equal("GameLostScene", Engine.LoadedScene);

        // Reaching the exit with the key on the countdown's last frame still moves on.
        level = Level(
            "#####",
            "#PKE#",
            "#####");
        Program.Run("right");
        Engine.SetAxis("Horizontal", 1.0f);
        // Holding right, frames run until the player reaches the exit at x 4.
        while (PlayerAt().x < 4.0f)
        {
            Engine.RunFrame();
        }
        // Leaves exactly one frame on the clock; GetField gives null and this line throws if the
        // private field is renamed.
        typeof(IngameSceneLogic).GetField("currentLevelCountdown", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(level, Time.deltaTime);
        Engine.RunFrame();
        Assert.Equal("Level2Scene", Engine.LoadedScene);
    }

    [Theory]
    [InlineData('O')]
    [InlineData('*')]
    public void RockAndMineralFallAndCrush(char falling)
    {
        // The falling tile starts at y 3, right above the player at y 2, and rests there while the
        // player stands under it.
        Level(
            "####",
            "#" + falling + " #",
            "#P #",
            "####");

        Program.Run("wait 1");
        Assert.Equal(3.0f, Tile(falling).transform.position.y);

        // Once the player steps aside, it drops onto the floor at y 2 and hurts no one.
        Program.Run("right");
        Program.Run("wait 1");
        Assert.Equal(2.0f, Tile(falling).transform.position.y);
        Assert.Equal("Level1Scene", Engine.LoadedScene);

        // Here it falls from y 4 through the gap onto the player, which loses the game.
        Level(
            "###",
            "#" + falling + "#",
            "# #",
            "#P#",
            "###");
        Program.Run("wait 1");
        Assert.Equal("GameLostScene", Engine.LoadedScene);
    }

    [Fact]
    public void KeyFallsOntoPlayerHarmlessly()
    {
        Level(
            "###",
            "#K#",
            "# #",
            "#P#",
            "###");

        // The key drops from y 4 onto the player at y 2 and stops at y 3.
        Program.Run("wait 1");

        Assert.Equal(3.0f, Tile('K').transform.position.y);
        Assert.Equal("Level1Scene", Engine.LoadedScene);
    }

    [Fact]
    public void BackLeavesLevelForTitle()
    {
        Level(
            "###",
            "#P#",
            "###");

        Program.Run("back");

        Assert.Equal("TitleScene", Engine.LoadedScene);
    }

    [Fact]
    public void CameraToggles()
    {
        IngameSceneLogic level = Level(
            "###",
            "#P#",
            "###");

        Program.Run("camera");
        Assert.True(level.FarCamera.activeSelf);
        Assert.False(level.NearCamera.activeSelf);

        Program.Run("camera");
        Assert.True(level.NearCamera.activeSelf);
        Assert.False(level.FarCamera.activeSelf);
    }

    [Theory]
    [InlineData("GameLostScene")]
    [InlineData("GameWonScene")]
    public void EndScreensReturnToTitle(string sceneName)
    {
        Start();
        // The first frame loads the end scene, the second runs its first frame.
        SceneManager.LoadScene(sceneName);
        Engine.RunFrame();
        Engine.RunFrame();

        Program.Run("start");

        Assert.Equal("TitleScene", Engine.LoadedScene);
    }

    [Fact]
    public void ContactHidesObjects()
    {
        Level(
            "#####",
            "#Pxp#",
            "#####");

        // x at x 3 is hit; p at x 4 lies exactly 1 away, which Overlap does not count as touching.
        Program.Run("right");
        Assert.False(Tile('x').activeSelf);
        Assert.True(Tile('p').activeSelf);

        Program.Run("right");
        Assert.False(Tile('p').activeSelf);
    }

    [Fact]
    public void DecorationsTurn()
    {
        Level(
            "######",
            "#P*O.#",
            "######");
        Transform mineral = Tile('*').transform;
        float yaw = mineral.localEulerAngles.y;

        Program.Run("wait 1");
        // After 60 frames the mineral has turned 180 degrees, after 120 a full turn.
        Assert.Equal(yaw + 180.0f, mineral.localEulerAngles.y, 0.01f);
        Program.Run("wait 1");
        Assert.Equal(yaw, mineral.localEulerAngles.y, 0.01f);

        // Walls, earth and rocks only take quarter-turn angles.
        foreach (var tile in Scenes.Tiles.Where(tile => (tile.Value == '#') || (tile.Value == '.') || (tile.Value == 'O')))
        {
            Vector3 angles = tile.Key.transform.localEulerAngles;
            Assert.Equal(0.0f, angles.x % 90.0f);
            Assert.Equal(0.0f, angles.y % 90.0f);
            Assert.Equal(0.0f, angles.z % 90.0f);
        }
    }

    [Fact]
    public void ScoreShowsAtMost99999()
    {
        Scenes.Map = new[] { "####", "#P*#", "####" };
        // 99990 plus one mineral's 25 would be 100015; the display stops at 99999.
        Start().PlayerScore = 99990;
        Program.Run("start");
        Program.Run("start");

        Program.Run("right");

        Assert.Equal("SCORE 99999", Scenes.Level.ScoreDisplayText.text);
    }
}
