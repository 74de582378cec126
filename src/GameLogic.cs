/*
 * Holds run-wide state that survives scene loads: the 1-based current level, the score, and the
 * scene name and time limit for each level. It opens the title scene on start. It advances the
 * level until the last one and reports to the caller when the list has run out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{
    string[] LevelNames = { "Level1Scene", "Level2Scene", "Level3Scene", "Level4Scene", "Level5Scene" };
    float[] LevelTimes = { 150.0f, 150.0f, 180.0f, 180.0f, 180.0f };
    public int CurrentLevel;
    public int MaxLevels;
    public int PlayerScore;
    
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        // A fixed seed makes the Random sequence, and so the spawn choices drawn from it, repeat
        // from run to run.
        Random.InitState(1337);

        CurrentLevel = 1;
        MaxLevels = LevelNames.Length;
        PlayerScore = 0;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        SceneManager.LoadScene("TitleScene");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public string GetCurrentLevelName()
    {
        return LevelNames[CurrentLevel - 1];
    }

    public float GetCurrentLevelTime()
    {
        return LevelTimes[CurrentLevel - 1];
    }

    public bool MoveToNextLevel()
    {
        if (CurrentLevel < MaxLevels)
        {
            CurrentLevel += 1;
            return true;
        }
        return false;
    }
}
