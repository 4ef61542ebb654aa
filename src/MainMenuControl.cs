using UnityEngine;

public class MainMenuControl : MonoBehaviour
{
    public KeyCode startGameKey;

    // Update is called once per frame
    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down, so this logs once per press.
        if (Input.GetKeyDown(startGameKey))
        {
            Debug.Log("WELCOME");
        }
    }

    private void LaunchGame()
    {
        
    }
}
