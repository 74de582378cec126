using UnityEngine;
using UnityEngine.SceneManagement;

public class SettingsSceneLogic : MonoBehaviour {

    GameLogic gameLogicComponent;

    // Use this for initialization
    void Start () {
        // Find the GameLogicAnchor GameObject and get access to the GameLogic component we need.
        GameObject gameLogic = GameObject.Find("GameLogicAnchor");
        // The anchor must already exist from an earlier scene.
        if (gameLogic == null) {
            //if we can't find it (perhaps the user started the game on this level) start the game properly.
            SceneManager.LoadScene("StartScene");
            // Returning here skips GetComponent, so the field stays unset.
            return;
        }
        gameLogicComponent = gameLogic.GetComponent<GameLogic>();
    }
	
	// Update is called once per frame
	void Update () {
        //check for input and if so, get a scene change.
        bool spacePressed = Input.GetButtonUp("StartPressed");
        // GetButtonUp is true only on the release frame, so one press loads the scene once.
        if (spacePressed) {
            SceneManager.LoadScene(gameLogicComponent.GetCurrentLevelName());
            return;
        }
    }

    /// <summary>
    /// Starts the same level load as the key press, for the on-screen button.
    /// </summary>
    public void OnClickStartButton(){
        SceneManager.LoadScene(gameLogicComponent.GetCurrentLevelName());
    }
}
