using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the game on the engine stand-in: dotnet run --project example -- MAP [SCENE], then one
/// command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: dotnet run --project example -- MAP [SCENE]");
            return;
        }
        Scenes.Map = File.ReadAllLines(args[0]);
        Engine.SceneBuilder = Scenes.Build;
        Engine.Open(args.Length > 1 ? args[1] : "StartScene");
        Frame();
        Console.Write(Show());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line.Trim()))
            {
                Console.Write(Show());
            }
            else
            {
                Console.WriteLine("'" + line.Trim() + "' is not a command here");
            }
        }
    }

    /// <summary>
    /// Runs one command; false when it is not one.
    /// </summary>
    public static bool Run(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds;
        switch (command)
        {
            case "start":
                return Press("StartPressed");
            case "back":
                return Press("BackPressed");
            case "camera":
                return Press("ToggleCamera");
            case "click":
                if (Scenes.Screen == null)
                {
                    return false;
                }
                Scenes.Screen.GetType().GetMethod("OnClickStartButton").Invoke(Scenes.Screen, null);
                Frame();
                return true;
            case "left":
                return Step("Horizontal", -1.0f);
            case "right":
                return Step("Horizontal", 1.0f);
            case "up":
                return Step("Vertical", 1.0f);
            case "down":
                return Step("Vertical", -1.0f);
        }
        if ((words.Length == 2) && (words[0] == "wait") &&
            float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            for (int frame = 0; frame < (int)Math.Round(seconds / Time.deltaTime); frame++)
            {
                Frame();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs a frame and, where it loaded a scene, that scene's first frame too, so that the
    /// screen shows the scene started.
    /// </summary>
    static void Frame()
    {
        while (Engine.RunFrame())
        {
        }
    }

    static bool Press(string button)
    {
        Engine.ReleaseButton(button);
        Frame();
        return true;
    }

    /// <summary>
    /// Holds the axis while one tile step runs, then lets go so that no second step starts.
    /// </summary>
    static bool Step(string axis, float value)
    {
        GameObject player = (Scenes.Level != null) ? Scenes.Level.Player : null;
        Engine.SetAxis(axis, value);
        bool loaded;
        int frames = 0;
        do
        {
            loaded = Engine.RunFrame();
            frames++;
        }
        // The first frame only starts the step; the player stands on whole coordinates again
        // once it ends, or at once where the way is blocked.
        while (!loaded && player && ((frames < 2) || !OnWholeTile(player)));
        Engine.SetAxis(axis, 0.0f);
        // One frame more lets the cell entered take effect, or starts a scene the step loaded.
        Frame();
        return true;
    }

    static bool OnWholeTile(GameObject obj)
    {
        Vector3 position = obj.transform.position;
        return (position.x == Math.Floor(position.x)) && (position.y == Math.Floor(position.y));
    }

    /// <summary>
    /// What a screen would show: the scene and, in a level, its texts, key image, camera, player
    /// and map, the player as @.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + Engine.LoadedScene + "\n");
        IngameSceneLogic level = Scenes.Level;
        if (level == null)
        {
            return screen.ToString();
        }
        screen.Append(level.ScoreDisplayText.text + "  " + level.TimeDisplayText.text + "  " +
            level.PickupDisplayText.text + "  " + level.LevelDisplayText.text + "\n");
        screen.Append("key image " + (level.KeyImageFull.activeSelf ? "full" : "empty") +
            "  camera " + (level.NearCamera.activeSelf ? "near" : "far") + "\n");
        HandlePlayer player = level.Player.GetComponent<HandlePlayer>();
        Vector3 position = level.Player.transform.position;
        screen.Append(FormattableString.Invariant($"player at {position.x},{position.y}  body yaw {player.PlayerAvatarBody.transform.eulerAngles.y}  wings pitch {player.PlayerAvatarWings.transform.eulerAngles.x}\n"));

        int width = 0;
        foreach (string line in Scenes.Map)
        {
            width = Math.Max(width, line.Length);
        }
        char[][] map = new char[Scenes.Map.Length][];
        for (int line = 0; line < map.Length; line++)
        {
            map[line] = new string(' ', width).ToCharArray();
        }
        foreach (var tile in Scenes.Tiles)
        {
            if (tile.Key.activeSelf)
            {
                Put(map, tile.Key.transform.position, tile.Value);
            }
        }
        Put(map, position, '@');
        foreach (char[] line in map)
        {
            screen.Append(new string(line).TrimEnd() + "\n");
        }
        return screen.ToString();
    }

    // Cells are taken by truncation, as the scripts take them.
    static void Put(char[][] map, Vector3 position, char character)
    {
        int line = map.Length - (int)position.y;
        int column = (int)position.x - 1;
        if ((line >= 0) && (line < map.Length) && (column >= 0) && (column < map[line].Length))
        {
            map[line][column] = character;
        }
    }
}
