// Plain stand-in for the Unity engine: objects, components, the script lifecycle, frames, Invoke and
// coroutines, PlayerPrefs, and the UI, scene and navigation types that the scripts use. No rendering,
// no physics, no audio. Engine is the host's side: it steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // False for null, for a destroyed object and for a component of a destroyed object.
        public static implicit operator bool(Object o) => o is not null && !(o is Component c ? c.gameObject : o).destroyed;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Copies only the object's own components, as shallow member copies, and none of its
        /// children. Unity clones the whole hierarchy.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = original.transform.position;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)c.MemberwiseClone();
                if (clone is Behaviour b)
                {
                    b.awoken = b.live = b.started = false;
                }
                copy.Attach(clone);
            }
            return copy;
        }

        /// <summary>
        /// Accepts only a GameObject and destroys it at once. Unity also accepts components and
        /// destroys at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var g = (GameObject)obj;
            g.Kill();
            g.transform.SetParent(null);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectsOfType(typeof(T)).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return (Object[])array;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void BroadcastMessage(string methodName)
        {
            foreach (var c in components.ToArray())
            {
                c.Call(methodName);
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.BroadcastMessage(methodName);
            }
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            (c as Behaviour)?.Sync();
            return c;
        }

        // Brings every script of this object and its children in line with whether it is active.
        internal void Refresh()
        {
            foreach (var b in components.OfType<Behaviour>().ToArray())
            {
                b.Sync();
            }
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.Refresh();
            }
        }

        internal void Kill()
        {
            destroyed = true;
            scene.Remove(this);
            foreach (var child in transform.children)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position is a plain field, so moving a parent leaves its children where they were. In
        /// Unity, children move with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion localRotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            gameObject.Refresh();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, live, started;

        public bool enabled
        {
            get => on;
            set { on = value; Sync(); }
        }

        // Awake once, when first active in the hierarchy; OnEnable and OnDisable on every change.
        internal void Sync()
        {
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            if ((active && on) != live)
            {
                live = !live;
                Call(live ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            float left = time;
            Engine.timers.Add((gameObject, (this, methodName), () =>
            {
                left -= Time.deltaTime;
                if (left > 1e-4f)
                {
                    return true;
                }
                Call(methodName);
                return false;
            }));
        }

        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => Equals(t.key, (this, methodName)));

        // Runs to the first yield at once; yield return null waits a frame, WaitForSeconds that much frame time.
        public void StartCoroutine(IEnumerator routine)
        {
            float wait = 0;
            bool Next()
            {
                if (!routine.MoveNext())
                {
                    return false;
                }
                wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                return true;
            }
            if (Next())
            {
                Engine.timers.Add((gameObject, routine, () => (wait -= Time.deltaTime) > 1e-4f || Next()));
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    // The host's side: what the player loop does each frame.
    public static class Engine
    {
        internal static readonly List<(GameObject owner, object key, Func<bool> tick)> timers = new List<(GameObject, object, Func<bool>)>();

        // The scene that SceneManager.LoadScene asked for, for the host to build.
        public static string SceneToLoad;

        public static void Press(KeyCode key) => Input.next.Add(key);

        // One frame: Start, Update, then the due Invokes, coroutines and tweens.
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Input.down = Input.next;
            Input.next = new HashSet<KeyCode>();
            var due = timers.ToArray();
            var scripts = GameObject.scene.ToArray().SelectMany(g => g.components.OfType<Behaviour>()).ToArray();
            foreach (var b in scripts.Where(b => b.live && !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in scripts.Where(b => b.live))
            {
                b.Call("Update");
            }
            foreach (var t in due.Where(timers.Contains))
            {
                if (!t.owner.activeInHierarchy || !t.tick())
                {
                    timers.Remove(t);
                }
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float length = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
        }

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Only N exists, unlike Unity's full key list, so any other key name fails to parse.
    /// </summary>
    public enum KeyCode { N }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        /// <summary>
        /// Values live in memory for this process only. Unity saves them to disk.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class AudioClip : Object
    {
    }

    // No audio device: nothing sounds, so nothing is ever playing.
    public class AudioSource : Behaviour
    {
        public bool isPlaying => false;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    // Nothing is drawn.
    public class ParticleSystem : Component
    {
        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren)
        {
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        /// <summary>
        /// Starts at 0 here; Unity's Image starts full, at 1.
        /// </summary>
        public float fillAmount;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every object of the scene; the host builds the scene asked for.
        public static void LoadScene(string sceneName)
        {
            // Acts at once. Unity completes LoadScene on the next frame.
            foreach (var g in GameObject.scene.Where(g => g.transform.parent == null).ToArray())
            {
                Object.Destroy(g);
            }
            Engine.SceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.AI
{
    // Moves its object straight towards the destination; there is no navigation mesh.
    public class NavMeshAgent : Behaviour
    {
        bool hasDestination;
        Vector3 target;

        public float speed = 3.5f;

        public Vector3 destination
        {
            get => target;
            set { target = value; hasDestination = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void Update()
        {
            if (hasDestination)
            {
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            }
        }
    }
}
