using UnityEngine;

/// <summary>
/// Wrapper of the Tapjoy offer wall. The project has no Tapjoy SDK stand-in, so a placement
/// request is only logged.
/// </summary>
public class TapJoyManager
{
    public static readonly TapJoyManager Instance = new TapJoyManager();

    public void ConnectToPlacement(string placementName)
    {
        Debug.Log("Tapjoy: placement " + placementName + " requested (no offer wall available)");
    }
}
