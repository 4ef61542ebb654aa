/*
 * Loads the next scene in build order when startGameKey is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuControl : MonoBehaviour
{
    public KeyCode startGameKey;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(startGameKey))
        {
            Debug.Log("WELCOME");
            LaunchGame();
        }
    }

    private void LaunchGame()
    {
        // The current build index plus one, so scene 0 loads scene 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
