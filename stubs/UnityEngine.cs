// Stand-in for the Unity engine: only the members that src/ calls, and Engine, the host's side (scenes, frames,
// coroutines). Devices in their plainest form: one camera, a set tilt, a blank screen, PlayerPrefs in a file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
        public static Vector2 operator /(Vector2 v, float f) => new Vector2(v.x / f, v.y / f);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color black => new Color(0, 0, 0, 1);
        public static Color Lerp(Color from, Color to, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;

        // A critically damped spring towards target, solved exactly over one frame.
        public static float SmoothDamp(float current, float target, ref float velocity, float smoothTime)
        {
            // Unity's SmoothDamp approximates the exponential with a polynomial, caps the speed
            // and stops at the target rather than passing it. This one applies the exact decay
            // with no cap or overshoot check, so its values differ slightly.
            float omega = 2 / smoothTime, dt = Time.deltaTime, offset = current - target;
            float slope = velocity + omega * offset, decay = MathF.Exp(-omega * dt);
            velocity = (velocity - omega * slope * dt) * decay;
            return target + (offset + slope * dt) * decay;
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        // The host's setting: the same seed repeats the same values.
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static float value => generator.Next((1 << 24) + 1) / (float)(1 << 24);
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => generator.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2 * MathF.PI, radius = MathF.Sqrt(value);
                return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
            }
        }
    }

    public static class Time { public static float deltaTime; }

    // The accelerometer: the host sets it.
    public static class Input { public static Vector3 acceleration; }

    public static class Screen { public static int width = 720, height = 1280; }

    public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

    public static class Application
    {
        /// <summary>
        /// Here the new scene is built and woken at once, inside the calling method; Unity
        /// completes a level load only in the next frame.
        /// </summary>
        public static void LoadLevel(string name) => Engine.Load(name);
        /// <summary>
        /// Unity closes the player; here only Engine.quit is set, and the calling frame runs to its
        /// end.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, int> data;
        static Dictionary<string, int> Data => data ??= File.Exists(file)
            ? File.ReadLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        // The host's setting: the file that keeps the values; what was saved there is read back.
        public static void Open(string path) { file = path; data = null; }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// A value reaches the file only through Save. Unity also writes PlayerPrefs when the
        /// application quits; this stub does not.
        /// </summary>
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void Save() => File.WriteAllLines(file, Data.Select(p => p.Key + "=" + p.Value));
    }

    public class Object
    {
        public string name;

        // Clones a GameObject with its components, then wakes their scripts.
        public static Object Instantiate(Object original)
        {
            // Only the components are copied, and shallowly. The clone gets a fresh Transform with
            // no parent, no position and no children, and its scripts get Awake but not OnEnable.
            // Unity copies the whole hierarchy with its transforms.
            var from = (GameObject)original;
            var copy = new GameObject(from.name + "(Clone)");
            foreach (var c in from.components)
            {
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var b in copy.components.OfType<MonoBehaviour>()) Engine.Call(b, "Awake");
            return copy;
        }

        // A texture's memory is freed at once; a GameObject goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj is Texture2D) Engine.textures--; else Engine.destroyed.Add((GameObject)obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs for a script added here; Unity calls Awake at once when the object is
            // active.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
        public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
        public void SetParent(Transform p) => parent = p;
    }

    public class RectTransform : Transform { public Rect rect; }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public static void print(object message) => Debug.Log(message);
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Sprite : Object { }

    public class Texture : Object { public int width, height; }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { Engine.textures++; this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void Apply() { }

        // No renderer stands behind the screen: it is a blank black frame.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int x = 0; x < source.width; x++)
                for (int y = 0; y < source.height; y++) SetPixel(destX + x, destY + y, Color.black);
        }
    }

    public struct WebCamDevice { public string name; }

    public class WebCamTexture : Texture
    {
        // The phone's one camera.
        public static WebCamDevice[] devices = { new WebCamDevice { name = "Camera" } };
        public bool isPlaying;
        public WebCamTexture(string deviceName) { name = deviceName; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Material { public Texture mainTexture; }

    public class Camera : Component { public static Camera main; }

    public class Canvas : Component { public float scaleFactor = 1; }

    public static class RectTransformUtility
    {
        // An overlay canvas: world positions are screen pixels.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
    }

    // The host's side: the scenes by name, the loaded scene's objects, frames and coroutines.
    public static class Engine
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static List<GameObject> objects = new List<GameObject>();
        public static string scene;
        public static bool quit;
        public static int textures; // textures held in memory
        internal static List<GameObject> destroyed = new List<GameObject>();
        static List<Routine> routines = new List<Routine>();
        static int frame;
        static float time;
        static bool inFrame;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public float time; public bool endOfFrame; }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        // Ends the scene (OnDisable, its coroutines stop), builds the named one and wakes its scripts.
        public static void Load(string name)
        {
            // Here old scripts get OnDisable but not OnDestroy, and new ones Awake but not
            // OnEnable; Unity calls both.
            foreach (var b in Behaviours()) Call(b, "OnDisable");
            routines.Clear();
            objects.Clear();
            scene = name;
            scenes[name]();
            foreach (var b in Behaviours()) Call(b, "Awake");
        }

        // One frame: Start before a script's first Update, FixedUpdate, Update, coroutines, the end of the frame.
        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            inFrame = true;
            // Here each script's Start, FixedUpdate and Update run together before the next
            // script's, with FixedUpdate once a frame at the frame's delta. Unity runs FixedUpdate
            // on every script, zero or more times a frame by its fixed timestep, before any
            // Update.
            foreach (var b in Behaviours())
            {
                if (!b.started) { b.started = true; Call(b, "Start"); }
                Call(b, "FixedUpdate");
                Call(b, "Update");
            }
            Resume(false);
            inFrame = false;
            Resume(true);
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }

        // StartCoroutine: the routine runs at once up to its first yield.
        public static void Run(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var r in routines.ToList())
                if (r.endOfFrame == endOfFrame && frame >= r.frame && time >= r.time)
                {
                    if (r.owner.gameObject.activeInHierarchy) Advance(r);
                    else routines.Remove(r);
                }
        }

        // null waits a frame, WaitForSeconds game time, WaitForEndOfFrame the end of this frame's updates.
        static void Advance(Routine r)
        {
            if (!r.body.MoveNext()) { routines.Remove(r); return; }
            r.endOfFrame = r.body.Current is WaitForEndOfFrame;
            r.frame = r.endOfFrame && inFrame ? frame : frame + 1;
            r.time = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        // Calls a script's Awake, Start, Update... found by name on its class or a base, private ones too.
        public static void Call(MonoBehaviour b, string method)
        {
            for (var t = b.GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null) { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); return; }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic { public Sprite sprite; }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Material material = new Material();
    }

    public class Text : Graphic { public string text; }

    public class Button : Component { public bool interactable = true; }
}
