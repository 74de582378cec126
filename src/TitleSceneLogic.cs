using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleSceneLogic : MonoBehaviour {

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
        // GetButtonUp is true only on the release frame, so one press triggers one scene change.
        if (spacePressed) {
            SceneManager.LoadScene("SettingsScene");
            return;
        }
    }

    /// <summary>
    /// Same move to the settings screen as the key press, for the on-screen button.
    /// </summary>
    public void OnClickStartButton() {
        SceneManager.LoadScene("SettingsScene");
    }
}
