// Stand-in for UnityEngine's PlayerPrefs, Resources and TextAsset (no Unity here): prefs kept in a
// file in Application.persistentDataPath, text assets read from Resources/ beside the binaries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";

        private static Dictionary<string, object> s_Prefs;

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (s_Prefs == null)
                    Reload();
                return s_Prefs;
            }
        }

        private static string FilePath =>
            string.IsNullOrEmpty(Application.persistentDataPath) ? null : Path.Combine(Application.persistentDataPath, FileName);

        public static int GetInt(string key, int defaultValue = 0) =>
            Prefs.TryGetValue(key, out object value) && value is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Prefs.TryGetValue(key, out object value) && value is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key) => Prefs.Remove(key);


        /// <summary>
        /// Writes every pref to the file, one "key TAB type TAB value" line each (escaped).
        /// </summary>
        public static void Save()
        {
            // This stub saves nothing without a persistentDataPath and uses its own text file,
            // unlike Unity, which writes prefs to platform storage such as the registry or a
            // plist.
            if (FilePath == null)
                return;
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pref in Prefs)
            {
                string type = pref.Value is int ? "i" : pref.Value is float ? "f" : "s";
                string value = Convert.ToString(pref.Value, CultureInfo.InvariantCulture);
                text.Append(Escape(pref.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, text.ToString());
        }

        /// <summary>
        /// Reads the prefs from the file; none when there is no file.
        /// </summary>
        internal static void Reload()
        {
            s_Prefs = new Dictionary<string, object>();
            if (FilePath == null || !File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string value = Unescape(parts[2]);
                s_Prefs[Unescape(parts[0])] = parts[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : parts[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        private static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                text.Append(c);
            }
            return text.ToString();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(m_Bytes).TrimStart('\uFEFF');
    }

    public class Resources
    {
        /// <summary>
        /// A TextAsset from the file Resources/path.* beside the binaries; null when there is
        /// none or T is not a TextAsset (there is no other asset here).
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
                return null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;
            if (file == null)
                return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) } as T;
        }
    }
}
