// Stand-in for Unity's UnityEngine: the scene objects and components that the scripts use, no more.
// Not the engine: there is no renderer, no physics and no sound, only the state that the scripts set and read.
using System.Reflection;
using SkiaSharp;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Only null gives false here; in Unity a destroyed object also converts to false.
        /// </summary>
        public static implicit operator bool(Object o) => (object)o != null;

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.all.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        // by name, or by a "Parent/Child" path
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var go in all.Where(g => g.name == parts[0]))
            {
                var t = go.transform;
                foreach (var part in parts.Skip(1))
                    t = t?.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t) return t.gameObject;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            (c as MonoBehaviour)?.Call("Awake");
            return c;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var b in GetComponents<MonoBehaviour>()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool hasStarted;

        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.Run(routine);

        // calls the named message method of the script, if it has one
        internal void Call(string method, params object[] args)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Transform : Component
    {
        private Transform mParent;
        internal readonly List<Transform> children = new();
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        public Transform parent
        {
            get => mParent;
            set { mParent?.children.Remove(this); mParent = value; value?.children.Add(this); }
        }

        /// <summary>
        /// Adds the angles and ignores relativeTo; Unity composes the rotation and reports
        /// localEulerAngles between 0 and 360, so a -30 degree turn reads 330 there.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo) => localEulerAngles += eulers;
    }

    public class Renderer : Behaviour { }

    public class Collider : Behaviour { }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Plays even with no clip; Unity's Play returns false when there is no clip to play.
        /// </summary>
        public bool Play() => isPlaying = true;
        public bool Play(PlayMode mode) => Play();
        public void Stop() => isPlaying = false;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        private readonly SKBitmap pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) => pixels = new SKBitmap(width, height);

        // there is no renderer: the screen read is blank
        public void ReadPixels(Rect source, int destX, int destY) => pixels.Erase(SKColors.Black);

        public void Apply() { }

        public byte[] EncodeToJPG()
        {
            using var image = SKImage.FromBitmap(pixels);
            using var jpeg = image.Encode(SKEncodedImageFormat.Jpeg, 75);
            return jpeg.ToArray();
        }
    }
}
