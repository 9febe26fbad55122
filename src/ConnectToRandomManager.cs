using UnityEngine;

/// <summary>
/// Photon matchmaking for the online modes. Only declared here: online play is not implemented
/// yet, so every call is logged and does nothing else.
/// </summary>
public static class ConnectToRandomManager
{
    public static void Connect(bool b)
    {
        Debug.Log("ConnectToRandomManager.Connect(" + b + "): online play not implemented");
    }

    public static void ConnectToGame(GameMode mode)
    {
        Debug.Log("ConnectToRandomManager.ConnectToGame(" + mode + "): online play not implemented");
    }

    public static void StartAnyGame()
    {
        Debug.Log("ConnectToRandomManager.StartAnyGame: online play not implemented");
    }

    public static void LeaveRooms(bool b)
    {
        Debug.Log("ConnectToRandomManager.LeaveRooms(" + b + "): online play not implemented");
    }
}
