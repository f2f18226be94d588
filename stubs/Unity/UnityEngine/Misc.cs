// Stand-in for the rest of the Unity engine the scripts call: time, input, screen, preferences,
// resources, audio, camera, 2D colliders, the GUI button, WWW, scene loading and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 1f / 60;
        public static float time { get; internal set; }
    }

    public static class Input
    {
        internal static bool held, began;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) { return held; }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public class TextAsset : Object
    {
        public string text;
        public override string ToString() { return text; }
    }

    // Prefabs registered by the host, else a text file under Resources/ beside the game's assemblies.
    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }

        public static Object Load(string path, Type type)
        {
            Object o = Load(path);
            return type.IsInstanceOfType(o) ? o : null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class Rigidbody2D : Component
    {
    }

    public abstract class Collider2D : Behaviour
    {
        // In world units: a circle is (radius, -1), a box is (width, height).
        internal abstract Vector2 WorldSize(float scaleX, float scaleY);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 WorldSize(float scaleX, float scaleY) { return new Vector2(radius * Math.Max(scaleX, scaleY), -1); }
    }

    // Taken as a circle of the given radius.
    public class PolygonCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 WorldSize(float scaleX, float scaleY) { return new Vector2(radius * Math.Max(scaleX, scaleY), -1); }
    }

    // Axis-aligned.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 WorldSize(float scaleX, float scaleY) { return new Vector2(size.x * scaleX, size.y * scaleY); }
    }

    // No sound device: it counts the times it played.
    public class AudioSource : Behaviour
    {
        public int playCount;
        public void Play() { if (enabled && gameObject.activeInHierarchy) playCount++; }
    }

    // Orthographic, a size of 1 around its own position.
    public class Camera : Behaviour
    {
        public float orthographicSize = 1;
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = position - transform.position;
            float pixels = Screen.height / 2f / orthographicSize;
            return new Vector3(v.x * pixels + Screen.width / 2f, v.y * pixels + Screen.height / 2f, 0);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrderAttribute : Attribute
    {
        public int order { get; private set; }
        public DefaultExecutionOrderAttribute(int order) { this.order = order; }
    }

    // A button is pressed by a touch that begins inside it this frame; GUI's origin is the top left.
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return Input.began && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }

    // Real HTTP, done when constructed; the default proxy setting applies.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public bool isDone { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, byte[] postData)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception e)
            {
                Debug.Log("WWW " + url + ": " + e.Message);
            }
            isDone = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            Engine.loggedExceptions.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Loads at the end of the frame, keeping the objects marked DontDestroyOnLoad.
    public static class SceneManager
    {
        public static void LoadSceneAsync(string sceneName) { Engine.RequestLoad(sceneName); }
    }
}
