// Stand-in for the Unity engine: the static services, values and attributes that the game's scripts
// call. PlayerPrefs keeps its keys in a small JSON file named by the PLAYERPREFS setting.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public class Texture2D : Object
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        /// <summary>
        /// One fixed step a frame: 1/30 s, scaled.
        /// </summary>
        public static float deltaTime { get { return timeScale / 30f; } }
    }

    public enum ScreenOrientation
    {
        Portrait,
        LandscapeLeft
    }

    public static class Screen
    {
        static ScreenOrientation current = ScreenOrientation.Portrait;

        public static ScreenOrientation orientation
        {
            get { return current; }
            set
            {
                current = value;
                foreach (MonoBehaviour b in PlayerLoop.Live())
                    if (b.awoken)
                        b.Send("OnRectTransformDimensionsChange");
            }
        }
    }

    public static class PlayerPrefs
    {
        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.json"; } }

        static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        static void Save(string key, string value)
        {
            Dictionary<string, string> keys = Load();
            if (value == null)
                keys.Remove(key);
            else
                keys[key] = value;
            // Each change rewrites the file at once and each read loads it afresh, whereas Unity
            // keeps PlayerPrefs in memory and writes them on Save or quit.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(keys));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int number;
            return Load().TryGetValue(key, out value) && int.TryParse(value, out number) ? number : defaultValue;
        }

        public static string GetString(string key)
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetInt(string key, int value)
        {
            Save(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Save(key, value ?? string.Empty);
        }

        public static void SetFloat(string key, float value)
        {
            Save(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void DeleteKey(string key)
        {
            Save(key, null);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// A form whose fields UnityWebRequest.Post sends url-encoded.
    /// </summary>
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class InputField : Component
    {
        public string text = string.Empty;
    }

    public class Button : Component
    {
    }

    public class RawImage : Component
    {
        public Texture2D texture;
    }
}
