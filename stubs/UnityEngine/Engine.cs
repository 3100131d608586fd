// Stand-in for the Unity engine (UnityEngine): input, camera, screen, application, logging, saved prefs and
// the art and sound placeholders (they keep state; nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape, Return, Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
        /// <summary>
        /// GetKeyDown is the same test as GetKey; this matches Unity only because a press here
        /// lasts a single frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        /// <summary>The host's key press: down and held for the next frame only.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void EndFrame() { pressed.Clear(); }

        internal static void Reset()
        {
            pressed.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>An orthographic camera looking along +z; orthographicSize is half the view's height in world units.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                // The first active GameObject carrying a Camera is taken, even if that camera is
                // disabled; Unity's Camera.main is the first enabled camera tagged MainCamera.
                return GameObject.All.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone held in landscape.</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum SystemLanguage
    {
        Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hungarian, Italian, Japanese,
        Korean, Norwegian, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Turkish, Ukrainian, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string productName = "Pool";
        public static string version = "1.0";
        public static bool quitRequested;

        /// <summary>The device's language, from the current culture as a phone reports it.</summary>
        public static SystemLanguage systemLanguage =
            Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;

        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>Log lines go to standard error only when the host asks for them.</summary>
        public static bool echo;

        public static void Log(object message) { if (echo) Console.Error.WriteLine(message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>Saved data in one plain text file, a `key=value` line each, written on every change.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        public static string FilePath
        {
            get { return path; }
            set
            {
                path = value;
                values.Clear();
                if (path == null || !File.Exists(path)) return;
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    /// <summary>Art placeholder: a sprite is only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Gradient { }

    public class LineRenderer : Component
    {
        readonly Vector3[] points = new Vector3[2];
        public Gradient colorGradient;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    /// <summary>Sound placeholder: a clip is only its name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Keeps what a player would do: what is playing, at what volume, and the last effect played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        public int oneShotCount;

        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop, whereas in Unity it
        /// turns false when such a clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }

        public void PlayOneShot(AudioClip shot, float volumeScale = 1f)
        {
            lastOneShot = shot;
            oneShotCount++;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scripts only name the namespace; the one scene is built by the host.</summary>
    public static class SceneManager { }
}
