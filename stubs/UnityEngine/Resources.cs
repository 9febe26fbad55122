// Stand-in for UnityEngine.Resources and TextAsset: prefabs from UnityStub.Host.Prefabs, files under Host.ResourcesPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityStub;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        internal TextAsset(byte[] bytes) => this.bytes = bytes;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> Cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        // A prefab template for GameObjects; for other assets a file of that name (any extension) gives the asset:
        // a TextAsset with its content, or a blank object of the type named after the file (a material with a main
        // texture of that name, as the skins' materials differ by their texture).
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance == typeof(Object) ? typeof(TextAsset) : systemTypeInstance;
            if (systemTypeInstance == typeof(Object) || type == typeof(GameObject))
                if (Host.Prefab(path) is GameObject prefab) return prefab;
            if (Cache.TryGetValue((path, type), out var cached)) return cached;
            string file = FindFile(path);
            if (file is null || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) return null;
            Object asset = type == typeof(TextAsset) ? new TextAsset(File.ReadAllBytes(file)) : (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            if (asset is Material material) material.properties[Shader.PropertyToID("_MainTex")] = new Texture { name = asset.name };
            return Cache[(path, type)] = asset;
        }

        static IEnumerable<string> Files(string folder) =>
            Directory.Exists(folder) ? Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal) : new string[0];

        static string FindFile(string path)
        {
            string full = Path.Combine(Host.ResourcesPath, path);
            return Files(Path.GetDirectoryName(full)).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full) || f == full);
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            Files(Path.Combine(Host.ResourcesPath, path)).Select(f => Load<T>(path + "/" + Path.GetFileNameWithoutExtension(f))).Where(a => a).ToArray();

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        internal static void Reset() => Cache.Clear();
    }
}
