/*
 * Logs the current state of the GameControllers singleton on Awake.
 */
using UnityEngine;

public class SpawnGameControllersOnScene : MonoBehaviour
{
    private void Awake()
    {
        Debug.Log(GameControllers.Instance.GameState);
    }
}
