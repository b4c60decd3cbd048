// Stand-in for the Unity engine: not a rebuild of it. It holds only what the game's scripts, the
// host in example/ and the tests use: a flat list of objects with their components, the script
// messages in Unity's order, and box physics just good enough for a cube that rests on and rolls
// over blocks. Engine is its own entry for the host; it is not a Unity API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    /// <summary>Keeps the three Euler angles, each in 0 to 360.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
    }

    public class Object
    {
        public string name;

        /// <summary>Takes effect at the end of the frame; the scripts pass no delay but 0.</summary>
        public static void Destroy(GameObject obj, float t) => Engine.destroyed.Add(obj);

        /// <summary>Clones the object with its children and their components; the clone is active.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In this stub only the flag changes, whereas Unity also sends OnEnable or OnDisable to
        /// the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = transform.localPosition;
            clone.components.AddRange(components.Skip(1).Select(c => c.Clone(clone)));
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            if (clone is MonoBehaviour script) script.started = false;
            return clone;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    /// <summary>Translation only under a parent: rotation is kept per object.</summary>
    public class Transform : Component
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newparent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newparent;
            parent?.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
    }

    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 worldCenter => transform.position + center;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 d = worldCenter - other.worldCenter;
            Vector3 reach = (size + other.size) * 0.5f - new Vector3(0.001f, 0.001f, 0.001f);
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && Math.Abs(d.z) < reach.z;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal List<Collider> inside = new List<Collider>();
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Sprite : Object
    {
    }

    public enum KeyCode { Mouse0 }

    public static class Input
    {
        public static Vector3 mousePosition;

        /// <summary>Set by the host while a touch is held.</summary>
        public static bool held;

        /// <summary>
        /// Here only Mouse0 is known, and it mirrors the host's held flag, whereas Unity reads the
        /// real keyboard, mouse or touch.
        /// </summary>
        public static bool GetKey(KeyCode key) => key == KeyCode.Mouse0 && held;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 800 by 600 here, whereas Unity reports the real window or device
        /// size.
        /// </summary>
        public static int width = 800;
        public static int height = 600;
    }

    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        /// <summary>
        /// Changing timeScale slows nothing in this stub, because Engine.Frame always runs one step
        /// of fixedDeltaTime. In Unity a smaller timeScale means fewer FixedUpdate calls per real
        /// second.
        /// </summary>
        public static float timeScale = 1;
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    /// <summary>Kept as key=value lines in the file at path, read on first use.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// This stub keeps only ints, in a text file at this path, and only Save writes them. Unity
        /// keeps prefs in the platform's own store, also takes floats and strings, and saves on
        /// quit as well.
        /// </summary>
        public static string path = "PlayerPrefs.txt";
        internal static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>The host's side: clears the scene and runs one frame at a time.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();

        public static void Clear()
        {
            objects.Clear();
            destroyed.Clear();
            PlayerPrefs.values = null;
            Time.timeScale = 1;
            Input.held = false;
        }

        /// <summary>
        /// Start for scripts that are new or newly active, FixedUpdate, the physics step with its
        /// trigger messages, then the click (as Unity's UI handles input), Update, and the Destroys.
        /// </summary>
        public static void Frame(Action click = null)
        {
            List<MonoBehaviour> scripts = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.activeInHierarchy))
            {
                Send(script, "FixedUpdate");
            }
            foreach (Rigidbody body in objects.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null).ToList())
            {
                Step(body);
            }
            click?.Invoke();
            foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.activeInHierarchy))
            {
                Send(script, "Update");
            }
            foreach (GameObject gone in destroyed.ToList())
            {
                Remove(gone);
            }
            destroyed.Clear();
        }

        static void Remove(GameObject gone)
        {
            objects.Remove(gone);
            foreach (Transform child in gone.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        static void Step(Rigidbody body)
        {
            if (!body.gameObject.activeInHierarchy)
            {
                body.inside.Clear();
                return;
            }
            BoxCollider box = body.GetComponent<BoxCollider>();
            body.velocity.y -= 9.81f * Time.fixedDeltaTime;
            body.transform.position += body.velocity * Time.fixedDeltaTime;
            List<BoxCollider> others = objects.Where(o => o != body.gameObject && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
            // Only solids whose centre is below the body's centre stop it, and only by lifting it.
            // Unity's physics pushes bodies out in any direction and turns them too.
            foreach (BoxCollider solid in others.Where(c => !c.isTrigger && box.Overlaps(c) && box.worldCenter.y > c.worldCenter.y))
            {
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x, solid.worldCenter.y + (solid.size.y + box.size.y) / 2 - box.center.y, p.z);
                body.velocity.y = Math.Max(body.velocity.y, 0);
            }
            List<Collider> now = others.Where(c => c.isTrigger && box.Overlaps(c)).Cast<Collider>().ToList();
            List<Collider> before = body.inside.Where(c => objects.Contains(c.gameObject) && c.gameObject.activeInHierarchy).ToList();
            body.inside = now;
            foreach (Collider trigger in now)
            {
                SendAll(body.gameObject, before.Contains(trigger) ? "OnTriggerStay" : "OnTriggerEnter", trigger);
            }
            foreach (Collider trigger in before.Where(c => !now.Contains(c)))
            {
                SendAll(body.gameObject, "OnTriggerExit", trigger);
            }
        }

        static void SendAll(GameObject target, string message, Collider other)
        {
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
            {
                Send(script, message, other);
            }
        }

        /// <summary>As in Unity, an exception in a script is printed and the frame goes on.</summary>
        static void Send(MonoBehaviour script, string message, params object[] args)
        {
            try
            {
                script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Image image = new Image();
    }
}
