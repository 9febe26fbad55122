// Stand-in for the missing part of Unity's AssetBundleManager sample: no bundles exist here, levels load from the build.
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    /// <summary>A load to wait on: yielding it in a coroutine waits until IsDone.</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current => null;
        public bool MoveNext() => !IsDone();
        public void Reset() { }
        public abstract bool IsDone();
    }

    /// <summary>Loading the bundle manifest; with no bundles there is nothing to load, so it is done at once.</summary>
    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        public override bool IsDone() => true;
    }

    /// <summary>A level load, done when the scene has loaded.</summary>
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        readonly AsyncOperation operation;
        public AssetBundleLoadLevelOperation(AsyncOperation operation) { this.operation = operation; }
        public override bool IsDone() => operation.isDone;
    }

    public static class AssetBundleManager
    {
        public static string BaseDownloadingURL { get; set; } = string.Empty;

        public static void SetSourceAssetBundleURL(string absolutePath) =>
            BaseDownloadingURL = absolutePath.EndsWith("/") ? absolutePath : absolutePath + "/";

        public static AssetBundleLoadManifestOperation Initialize() => new AssetBundleLoadManifestOperation();

        /// <summary>No bundle holds the level here, so it is loaded as a scene of the build; null when that fails.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            var operation = SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            return operation == null ? null : new AssetBundleLoadLevelOperation(operation);
        }
    }
}
