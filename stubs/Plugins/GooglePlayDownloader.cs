// Stand-in for the Google Play OBB downloader plugin: its Android Java side is absent here, so it never runs.
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
    /// <summary>Whether the plugin's Android Java classes are reachable; never in this process.</summary>
    public static bool RunningOnAndroid() => false;

    /// <summary>The expansion-file folder, or null when external storage is unavailable (always here).</summary>
    public static string GetExpansionFilePath() => RunningOnAndroid() ? Path.Combine(Application.persistentDataPath, "obb") : null;

    public static string GetMainOBBPath(string expansionFilePath) => FindObb(expansionFilePath, "main");

    public static string GetPatchOBBPath(string expansionFilePath) => FindObb(expansionFilePath, "patch");

    public static void FetchOBB() => Debug.Log("GooglePlayDownloader: no store to fetch expansion files from.");

    static string FindObb(string folder, string kind) =>
        folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder, kind + ".*.obb").FirstOrDefault() : null;
}
