// Stand-in for Unity's UnityEngine: the frame loop, input, GUI buttons and value types that the scripts use.
// Engine is the host's handle on it (not a Unity API): it runs frames and pauses the app.
using System.Collections;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<(IEnumerator routine, bool endOfFrame, int frame)> waiting = new();
        private static int frame;

        public static bool Busy => waiting.Count > 0;

        // a new, empty scene
        public static void Reset()
        {
            GameObject.all.Clear();
            waiting.Clear();
        }

        // one frame: Start, Update, coroutines, OnGUI, end-of-frame coroutines; touches and key are this frame's input
        public static void Frame(KeyCode key = KeyCode.None, params Touch[] touches)
        {
            frame++;
            Input.key = key;
            Input.touches = touches;
            foreach (var b in Behaviours().Where(b => !b.hasStarted)) { b.hasStarted = true; b.Call("Start"); }
            foreach (var b in Behaviours()) b.Call("Update");
            Resume(false);
            GUI.drawn.Clear();
            foreach (var b in Behaviours()) b.Call("OnGUI");
            Resume(true);
            Input.key = KeyCode.None;
            Input.touches = new Touch[0];
        }

        public static void Pause(bool pause)
        {
            foreach (var b in Behaviours()) b.Call("OnApplicationPause", pause);
        }

        private static List<MonoBehaviour> Behaviours() =>
            GameObject.all.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

        // runs a coroutine up to its next yield
        internal static void Run(IEnumerator routine)
        {
            // Any yield other than WaitForEndOfFrame resumes on the next frame, so WaitForSeconds
            // waits one frame here whatever its seconds, unlike Unity, which waits that much game
            // time.
            if (routine.MoveNext()) waiting.Add((routine, routine.Current is WaitForEndOfFrame, frame));
        }

        private static void Resume(bool endOfFrame)
        {
            foreach (var w in waiting.Where(w => w.endOfFrame == endOfFrame && (endOfFrame || w.frame < frame)).ToList())
            {
                waiting.Remove(w);
                Run(w.routine);
            }
        }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode key;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;
    }

    // position: origin bottom left
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class GUI
    {
        // the labels of the buttons drawn in this frame
        public static readonly List<string> drawn = new();
        public static Color backgroundColor { get; set; }
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, Texture image) => Draw(position, image?.name);
        public static bool RepeatButton(Rect position, Texture image) => Draw(position, image?.name);
        public static bool RepeatButton(Rect position, string text, GUIStyle style) => Draw(position, text);

        // true when a touch of this frame lies in the button (GUI coordinates: origin top left)
        private static bool Draw(Rect position, string label)
        {
            drawn.Add(label);
            // Any phase counts, Began or Moved, for Button and RepeatButton alike; Unity's Button
            // returns true only when the press is released over it.
            return Input.touches.Any(t => position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
        }
    }

    public class GUISkin
    {
        public GUIStyle button { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) => fontSize = other.fontSize;
        public int fontSize { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static void SetResolution(int width, int height, bool fullscreen) => (Screen.width, Screen.height) = (width, height);
    }

    public static class Application
    {
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "UnityCache")).FullName;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds) { }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public override string ToString() => FormattableString.Invariant($"({x}, {y}, {z})");
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None, Escape, Menu }
    public enum WrapMode { Default, Once, Loop }
    public enum PlayMode { StopSameLayer, StopAll }
    public enum Space { World, Self }
    public enum TextureFormat { RGB24 }
}
