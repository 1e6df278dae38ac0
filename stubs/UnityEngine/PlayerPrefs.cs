// Stand-in for the engine's PlayerPrefs: saved key/value settings, kept in a JSON file named by GAME_PREFS_FILE.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    ///   Ints, floats and strings by key, written to the file on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        #region Fields

        private static readonly object _lock = new object();
        private static Dictionary<string, object> _values;

        #endregion Fields

        #region Properties

        /// <summary>
        ///   GAME_PREFS_FILE, or prefs.json in the user's local application data.
        /// </summary>
        private static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(folder, "cubegame", "prefs.json");
            }
        }

        #endregion Properties

        #region Methods

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Values.Remove(key);
                Save();
            }
        }

        /// <summary>
        ///   Writes the file (every change already does).
        /// </summary>
        public static void Save()
        {
            lock (_lock)
            {
                var file = FilePath;
                var folder = Path.GetDirectoryName(Path.GetFullPath(file));
                Directory.CreateDirectory(folder);
                using (var stream = File.Create(file))
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    writer.WriteStartObject();
                    foreach (var pair in Values)
                    {
                        writer.WritePropertyName(pair.Key);
                        if (pair.Value is string)
                        {
                            writer.WriteStringValue((string)pair.Value);
                        }
                        else if (pair.Value is int)
                        {
                            writer.WriteNumberValue((int)pair.Value);
                        }
                        else
                        {
                            // A float always keeps a fraction, so it reads back as a float.
                            var text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
                            writer.WriteRawValue(text.IndexOfAny(new[] { '.', 'E' }) >= 0 ? text : text + ".0");
                        }
                    }
                    writer.WriteEndObject();
                }
            }
        }

        /// <summary>
        ///   Reads the file again on the next use (Engine.Reset).
        /// </summary>
        internal static void Reload()
        {
            lock (_lock)
            {
                _values = null;
            }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = Load();
                }
                return _values;
            }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                object value;
                return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        private static void Set(string key, object value)
        {
            lock (_lock)
            {
                Values[key] = value;
                // Each change is written to the file at once here, unlike Unity, which by default
                // writes preferences to disk only when the application quits or Save is called.
                Save();
            }
        }

        /// <summary>
        ///   The file's values: a JSON object whose numbers with a fraction or exponent are floats, other numbers ints.
        /// </summary>
        private static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            var file = FilePath;
            if (!File.Exists(file))
            {
                return values;
            }
            try
            {
                using (var document = JsonDocument.Parse(File.ReadAllText(file)))
                {
                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        var element = property.Value;
                        if (element.ValueKind == JsonValueKind.String)
                        {
                            values[property.Name] = element.GetString();
                        }
                        else if (element.ValueKind == JsonValueKind.Number)
                        {
                            var raw = element.GetRawText();
                            values[property.Name] = raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? (object)element.GetSingle() : element.GetInt32();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message);
            }
            return values;
        }

        #endregion Methods
    }
}
