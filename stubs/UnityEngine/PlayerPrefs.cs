// Stand-in for UnityEngine.PlayerPrefs: ints, floats and strings kept in EngineLoop.DataPath/PlayerPrefs.json, written on each change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static Store s_store;

        private static string FilePath { get { return Path.Combine(EngineLoop.DataPath, "PlayerPrefs.json"); } }

        private static Store Data
        {
            get
            {
                if (s_store == null)
                {
                    s_store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                }
                return s_store;
            }
        }

        internal static void Reload() { s_store = null; }

        public static bool HasKey(string key)
        {
            return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key, false);
            Data.Ints[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            DeleteKey(key, false);
            Data.Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key, false);
            Data.Strings[key] = value;
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Data.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Data.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Data.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void DeleteKey(string key) { DeleteKey(key, true); }

        private static void DeleteKey(string key, bool save)
        {
            Data.Ints.Remove(key);
            Data.Floats.Remove(key);
            Data.Strings.Remove(key);
            if (save) Save();
        }

        public static void DeleteAll()
        {
            s_store = new Store();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(EngineLoop.DataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }
}
