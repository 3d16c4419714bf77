// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file so settings survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Typed settings in "playerprefs.json" under PERSISTENT_DATA_PATH (unset: LocalApplicationData/CalsaLio).
    /// The file is read on first use and whenever that folder changes, and written on every change.
    /// A key holds one type: GetFloat of an int key gives the default, as in Unity.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            WriteIndented = true
        };
        private static Store store;
        private static string storeFolder;

        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CalsaLio")
                    : folder;
            }
        }

        private static Store Current
        {
            get
            {
                string folder = Folder;
                if (store == null || folder != storeFolder)
                {
                    storeFolder = folder;
                    string file = Path.Combine(folder, "playerprefs.json");
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
                }
                return store;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Current.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Current.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Current.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Current.floats[key] = value;
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.ints[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Current.strings[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            Store s = Current;
            return s.floats.ContainsKey(key) || s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Store s = Current;
            s.floats.Clear();
            s.ints.Clear();
            s.strings.Clear();
            Save();
        }

        /// <summary>Writes the file (every change already does).</summary>
        public static void Save()
        {
            Store s = Current;
            Directory.CreateDirectory(storeFolder);
            File.WriteAllText(Path.Combine(storeFolder, "playerprefs.json"), JsonSerializer.Serialize(s, options));
        }

        private static void Remove(string key)
        {
            Store s = Current;
            s.floats.Remove(key);
            s.ints.Remove(key);
            s.strings.Remove(key);
        }
    }
}
