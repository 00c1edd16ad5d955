// Stand-in for the Unity engine, written for this project (not Unity's code): time, input, logging, saved
// prefs and the components that src uses. What Unity would only render or play is printed, not shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { Alpha1, Alpha2 }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>True only in the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Console.WriteLine(message);
        /// <summary>
        /// Does nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath { get; set; } = ".";

        /// <summary>
        /// Only prints here; Unity hands the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] opens " + url);
    }

    /// <summary>Kept in PlayerPrefs.json in persistentDataPath, read again when that folder changes.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string file;

        static Dictionary<string, string> Prefs
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != file)
                {
                    file = path;
                    prefs = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue) =>
            Prefs.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static string GetString(string key) => Prefs.TryGetValue(key, out var v) ? v : "";
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Prefs);
            File.WriteAllText(file, json);
        }
    }

    /// <summary>Reads the fields of [Serializable] classes, private ones too, as Unity does.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json,
            new JsonSerializerSettings { ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = false } });
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera of the scene.</summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        /// <summary>
        /// Prints the clip's name instead of playing it, unlike Unity.
        /// </summary>
        public void Play() => Console.WriteLine("[audio] plays " + clip?.name);
    }

    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Component
    {
        public Vector3 size { get; set; }
        public Vector3 center { get; set; }
    }

    public class Material : Object
    {
        Texture texture;

        public Texture mainTexture
        {
            get => texture;
            set
            {
                texture = value;
                Console.WriteLine($"[render] {name} shows {value}");
            }
        }
    }

    public class Texture : Object { }
    public enum TextureFormat { DXT1 }

    public class Texture2D : Texture
    {
        internal byte[] image;
        /// <summary>
        /// Ignores every argument, unlike Unity, which creates a texture of that size and format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The sizes are ignored and Release does nothing; Unity's texture has the given size and
        /// Release frees it.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { }
        public void Release() { }
    }

    /// <summary>Reads a file:// url at once; the image is kept, not decoded, and named after its file.</summary>
    public class WWW : IDisposable
    {
        readonly string path;

        public WWW(string url) => path = url.StartsWith("file://") ? url.Substring(7) : url;

        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.image = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            texture.name = Path.GetFileName(path);
        }

        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the scene's objects are destroyed and the host builds the named scene.</summary>
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        public string url { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>Completes at the end of the next frame when url names a file that exists; else never.</summary>
        public void Prepare() => Host.preparing[this] = Time.frameCount + 1;

        internal void Prepared()
        {
            if (File.Exists(url))
                prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[video] plays " + url);
        }

        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() => listeners.ToList().ForEach(call => call());
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        float fill = 1;

        /// <summary>Kept between 0 and 1.</summary>
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
    }

    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}
