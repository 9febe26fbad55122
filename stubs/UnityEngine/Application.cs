// Stand-in for UnityEngine.Application, Screen, QualitySettings and LayerMask, with the enums they use.
using System;
using System.IO;
using UnityStub;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer, Android, WebGLPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Russian, German, French, Spanish, Italian, Portuguese, Chinese, Japanese, Korean, Unknown }
    public enum ShadowQuality { Disable, HardOnly, All }

    public static class Application
    {
        public static string persistentDataPath => Directory.CreateDirectory(Host.PersistentDataPath).FullName;
        public static string dataPath => Path.GetDirectoryName(Path.GetFullPath(Host.ResourcesPath));
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string identifier => "com.Company.ProductName";
        public static bool isEditor => false;
        public static RuntimePlatform platform => Host.Platform;
        public static SystemLanguage systemLanguage => Host.SystemLanguage;
        public static NetworkReachability internetReachability => Host.Reachability;
        public static int targetFrameRate { get; set; } = -1;
        public static bool CanStreamedLevelBeLoaded(string levelName) => Host.Scenes.ContainsKey(levelName);
        /// <summary>
        /// Only prints the URL; Unity hands it to the platform to open.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
    }

    // Layer names come from the project's settings in Unity; here a new name takes the next free user layer.
    public struct LayerMask
    {
        static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static string LayerToName(int layer) => layer >= 0 && layer < Names.Length ? Names[layer] : "";

        public static int NameToLayer(string layerName)
        {
            int layer = Array.IndexOf(Names, layerName);
            if (layer >= 0 || string.IsNullOrEmpty(layerName)) return layer;
            // An undefined name takes the first free layer from 8 upward, unlike Unity, which
            // returns -1 for it.
            layer = Array.IndexOf(Names, "", 8);
            if (layer >= 0) Names[layer] = layerName;
            return layer;
        }
    }
}
