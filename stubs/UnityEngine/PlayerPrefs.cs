// Stands in for the Unity engine's PlayerPrefs: ints and strings saved to a plain text file at
// once, one "key=value" a line, in the working folder or at the path in TANKRACE_PREFS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        public static string Path
        {
            get { return Environment.GetEnvironmentVariable("TANKRACE_PREFS") ?? "TankRace.prefs"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(Path))
                        foreach (string line in File.ReadAllLines(Path))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }

        /// <summary>0 when the key was never saved.</summary>
        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out string v) ? int.Parse(v) : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Save();
        }

        /// <summary>"" when the key was never saved.</summary>
        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string v) ? v : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file, as after a restart.</summary>
        public static void Reload()
        {
            values = null;
        }

        static void Save()
        {
            File.WriteAllLines(Path, values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
