// Stand-in for UnityEngine.PlayerPrefs: integers kept in a JSON file under UnityStub.Host.PersistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityStub;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Written to disk on every SetInt; Unity writes on Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        internal static void Reset() => values = null;
    }
}
