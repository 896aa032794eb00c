/*
 * Keeps the player's object across scene loads until GameEnded destroys it.
 */
using UnityEngine;

public class PlayerDoNotDestroy : MonoBehaviour
{
    void Awake() => DontDestroyOnLoad(this.gameObject);

    public void GameEnded() => Destroy(this.gameObject);
}
