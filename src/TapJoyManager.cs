using TapjoyUnity;

/// <summary>
/// Wrapper of the Tapjoy offer wall: a placement is requested by name and shown once its content is
/// ready.
/// </summary>
public class TapJoyManager
{
    public static readonly TapJoyManager Instance = new TapJoyManager();

    private TapJoyManager()
    {
        TJPlacement.OnContentReady += placement => placement.ShowContent();
    }

    public void ConnectToPlacement(string placementName)
    {
        TJPlacement.CreatePlacement(placementName).RequestContent();
    }
}
