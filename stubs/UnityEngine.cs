// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.AI and
// UnityEngine.SceneManagement), which can't be had here: only the members the game's scripts
// call, with no rendering, physics or sound. Host, at the end, plays the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        /// <summary>
        /// Only objects active in the hierarchy are seen. The array is of the type asked for.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var typed = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, typed, found.Length);
            return typed;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeInHierarchy => inScene && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes in this stub, with no OnEnable or OnDisable sent. Unity calls
        /// those when an object's activity changes.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Also adds the components that the type's RequireComponent names, where they are missing.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                    AddComponent(required.type);
            }
            // Awake waits for the next Host.Frame in this stub. Unity calls Awake inside
            // AddComponent when the object is active.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Calls the named method, public or not, on each MonoBehaviour of an active object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is silently skipped here, through the
            // null-conditional Invoke in Host.Call. With its default options, Unity's SendMessage
            // logs an error when nothing receives the message.
            if (!activeInHierarchy)
                return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                Host.Call(behaviour, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public static void print(object message) => Console.WriteLine(message);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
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

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public struct Quaternion
    {
    }

    public class Collider : Component { }
    public class CapsuleCollider : Collider { }
    public class Camera : Behaviour { }
    public class Canvas : Behaviour { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The state last asked for with Play.
        /// </summary>
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Host.Record("sound: " + clip.name);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Host.Record("sound: " + clip.name);
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);

        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    /// <summary>
    /// Kept in memory only.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key) => ints.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.heldKeys.Contains(key) && !Host.keysHeldLastFrame.Contains(key);
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        public static void OpenURL(string url) => Host.Record("open url: " + url);

        public static void Quit() => Host.Record("quit");

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            // Host.Leave empties the scene at once, so the old objects drop out of the hierarchy
            // before the caller's next line runs. Unity finishes LoadLevel or LoadScene only in a
            // later frame.
            Host.Leave(index.ToString());
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute { }
    public class HideInInspector : Attribute { }

    /// <summary>
    /// The stand-in's player loop, played by the host part (the example and the tests), which also
    /// builds the scenes, sends the triggers and presses the buttons. What the engine would hand to
    /// the device (a URL opened, Quit, a sound, a scene asked for, an ad) is printed and kept in
    /// records.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static double time;
        static int frame;
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysHeldLastFrame = new HashSet<KeyCode>();
        public static readonly List<string> records = new List<string>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int frame;
        }

        /// <summary>
        /// Runs one frame of the given length: Awake, then Start, once for each behaviour newly
        /// active; Update of each active, enabled behaviour; then the coroutines that are due.
        /// </summary>
        public static void Frame(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (var behaviour in behaviours)
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Call(behaviour, "Update");
            }
            foreach (var routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy)
                    routines.Remove(routine);
                else if (routine.frame < frame && time + 1e-6 >= routine.resumeAt)
                    Step(routine);
            }
            keysHeldLastFrame.Clear();
            keysHeldLastFrame.UnionWith(heldKeys);
        }

        /// <summary>
        /// Clears the scene, PlayerPrefs, the time, the held keys and the records.
        /// </summary>
        public static void Reset()
        {
            ClearScene();
            records.Clear();
            heldKeys.Clear();
            keysHeldLastFrame.Clear();
            PlayerPrefs.ints.Clear();
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Application.loadedLevel = 0;
            time = 0;
            frame = 0;
        }

        internal static void Record(string line)
        {
            Console.WriteLine(line);
            records.Add(line);
        }

        /// <summary>
        /// Leaves the current scene: its objects and their coroutines are gone. The host part builds
        /// the next one.
        /// </summary>
        internal static void Leave(string scene)
        {
            Record("load scene: " + scene);
            ClearScene();
        }

        static void ClearScene()
        {
            foreach (var o in objects)
                o.inScene = false;
            objects.Clear();
            routines.Clear();
        }

        /// <summary>
        /// Runs the routine to its first yield at once. null or 0 resumes it next frame,
        /// WaitForSeconds once that much scaled time has passed.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            var routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.resumeAt = time + ((routine.steps.Current as WaitForSeconds)?.seconds ?? 0);
        }

        internal static void Call(MonoBehaviour behaviour, string method, params object[] args)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        float current;

        public float value
        {
            get { return current; }
            set { current = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Button : Behaviour { }

    public class Image : Behaviour
    {
        float fill = 1;
        public Sprite sprite;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            // The target is only stored and true returned, so no path is planned and the agent
            // does not move. Unity's SetDestination plans a path and steers the agent along it.
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.Leave(sceneName);
    }
}
