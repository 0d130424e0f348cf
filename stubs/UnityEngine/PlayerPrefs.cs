// Stands in for the Unity engine's PlayerPrefs: ints saved to a plain text file at once, one
// "key=value" a line, in the working folder or at the path in TANKRACE_PREFS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        public static string Path
        {
            get { return Environment.GetEnvironmentVariable("TANKRACE_PREFS") ?? "TankRace.prefs"; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(Path))
                        foreach (string line in File.ReadAllLines(Path))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                }
                return values;
            }
        }

        /// <summary>0 when the key was never saved.</summary>
        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int v) ? v : 0;
        }

        public static void SetInt(string key, int value)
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
