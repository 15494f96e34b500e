// Stand-in for Unity's PlayerPrefs: key/value pairs kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) _values[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
                        }
                }
                return _values;
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n"); }
        private static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\\\", "\\"); }

        internal static void Reload() { _values = null; }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (var p in Values) lines.Add(p.Key + "\t" + Escape(p.Value));
            File.WriteAllLines(FilePath, lines);
        }

        private static void Set(string key, string value) { Values[key] = value; Save(); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string s) ? s : defaultValue;
        }
    }
}
