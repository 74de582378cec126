/*
 * Runs the victory screen. It falls back to StartScene when the persistent GameLogicAnchor object
 * is missing. It returns to the title scene when the StartPressed button is released or when
 * OnClickStartButton is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameWonSceneLogic : MonoBehaviour
{
    private GameLogic gameLogicComponent;

    // Start is called before the first frame update
    void Start()
    {
        GameObject gameLogicAnchor = GameObject.Find("GameLogicAnchor");
        if (gameLogicAnchor == null)
        {
            SceneManager.LoadScene("StartScene");
            return;
        }
        gameLogicComponent = gameLogicAnchor.GetComponent<GameLogic>();
    }

    // Update is called once per frame
    void Update()
    {
        // GetButtonUp is true only on the frame the button is released.
        bool startPressed = Input.GetButtonUp("StartPressed");
        if (startPressed)
        {
            SceneManager.LoadScene("TitleScene");
            return;
        }
    }

    public void OnClickStartButton()
    {
        SceneManager.LoadScene("TitleScene");
    }
}
