// Stand-in for Unity's runtime services (time, input, application, resources, logging, immediate
// GUI, WWW): not Unity. Input is fed by the host; what Unity would send out (logs, opened
// addresses, web requests) is written as one tagged line to standard output and nothing is sent.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float frameTime)
        {
            unscaledDeltaTime = frameTime;
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Fed by the host before each frame: axes, mouse buttons and position, touches.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] held = new bool[3];
        static readonly bool[] wasHeld = new bool[3];
        static Touch[] current = new Touch[0];

        public static Vector3 mousePosition { get; set; }
        public static bool touchSupported { get; set; }

        public static Touch[] touches
        {
            get { return (Touch[])current.Clone(); }
        }

        public static int touchCount
        {
            get { return current.Length; }
        }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0;
        }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return held[button] && !wasHeld[button]; }
        public static bool GetMouseButtonUp(int button) { return !held[button] && wasHeld[button]; }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetMouseButton(int button, bool down)
        {
            held[button] = down;
        }

        /// <summary>As on a phone, the mouse position follows the first touch.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            current = touches;
            if (touches.Length > 0) mousePosition = touches[0].position;
        }

        internal static void EndFrame()
        {
            held.CopyTo(wasHeld, 0);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static Resolution currentResolution
        {
            get { return new Resolution { width = 800, height = 600 }; }
        }
    }

    public static class Application
    {
        public static string bundleIdentifier = "com.example.game";
        public static string version = "1.0";

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string loadedLevelName { get; internal set; }

        /// <summary>Clears the scene and runs the builder that the host registered under that name.</summary>
        public static void LoadLevel(string name)
        {
            Engine.LoadLevel(name);
        }

        public static void OpenURL(string url)
        {
            Engine.Print("url", url);
        }
    }

    public static class Resources
    {
        /// <summary>The prefab that the host registered under that path, or null.</summary>
        public static Object Load(string path)
        {
            Object found;
            return Engine.resources.TryGetValue(path, out found) ? found : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log", message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Engine.Print("error", message == null ? "Null" : message.ToString());
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>Records what was drawn this frame; a Button is true in the frame the host clicks its text.</summary>
    public static class GUILayout
    {
        public static readonly List<string> drawn = new List<string>();
        public static string clicked;

        public static void Label(string text)
        {
            drawn.Add(text);
        }

        public static bool Button(string text)
        {
            drawn.Add(text);
            return clicked == text;
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class HeaderAttribute : System.Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>Keeps the address and sends nothing: there is no network here.</summary>
    public class WWW
    {
        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            Engine.Print("www", url);
        }

        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}
