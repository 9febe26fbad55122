// Stand-in for the Tapjoy Unity plugin's placements (TapjoyUnity.TJPlacement): content is ready at once; showing it prints the offer wall's placement.
using UnityEngine;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        public delegate void OnContentReadyHandler(TJPlacement placement);

        /// <summary>Raised when a requested placement has content to show.</summary>
        public static event OnContentReadyHandler OnContentReady;

        readonly string name;

        TJPlacement(string name) { this.name = name; }

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

        public void RequestContent() => OnContentReady?.Invoke(this);

        public void ShowContent() => Debug.Log("Tapjoy: offer wall shows placement " + name);
    }
}
