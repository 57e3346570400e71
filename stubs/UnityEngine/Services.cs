// Stand-in for Unity's engine: Debug, PlayerPrefs, SystemInfo and Random.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            // Warnings and errors go to standard output with a text prefix, while Unity's Debug
            // sends them to its console and log as separate log types without one.
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, object>();
                    loadedFrom = file;
                    if (File.Exists(file))
                    {
                        try
                        {
                            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                            {
                                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                                {
                                    if (p.Value.ValueKind == JsonValueKind.Number)
                                        values[p.Name] = p.Value.GetInt32();
                                    else if (p.Value.ValueKind == JsonValueKind.String)
                                        values[p.Name] = p.Value.GetString();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.LogWarning("PlayerPrefs: " + file + " could not be read: " + e.Message);
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// ClearCache has no counterpart in Unity's PlayerPrefs; it drops the in-memory copy so the
        /// next access reads the file again. Unity's HasKey, DeleteAll, float values and Save have
        /// no counterpart here.
        /// </summary>
        internal static void ClearCache()
        {
            values = null;
        }

        private static void Save()
        {
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        // SHA1 of /etc/machine-id (or the machine name): stable on one machine.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                    if (seed.Length == 0)
                        seed = Environment.MachineName;
                    deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }
}
