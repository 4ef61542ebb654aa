/*
 * Adds one joker to the GameManager and removes itself from the scene.
 */
using UnityEngine;

public class Joker : MonoBehaviour
{
    public void GetJoker()
    {
        GameManager.Singleton.AddAJoker();
        Destroy(gameObject);
    }
}
