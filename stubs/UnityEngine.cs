// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): scene objects, the frame loop
// with its coroutines, levels, and the engine services that the scripts call. There is no
// renderer or device. Time is simulated: Application.Run plays frames without sleeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// Unity destroys at the end of the frame and also removes components; this stub removes a
        /// GameObject and its children at once and ignores anything else.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go != null)
            {
                GameObject.all.Remove(go);
                foreach (Transform child in go.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal bool kept;
        public string name;
        public bool activeSelf = true;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool alive
        {
            get { return all.Contains(this) && activeInHierarchy; }
        }

        public static GameObject Find(string name)
        {
            return all.Find(go => go.name == name && go.activeInHierarchy);
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Wake();
            return component;
        }

        public T GetComponent<T>() where T : MonoBehaviour
        {
            return (T)components.Find(c => c is T);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        // Awake runs once, when the component's object is first active.
        void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour component in components.ToArray())
            {
                if (!component.awoken)
                {
                    component.awoken = true;
                    component.Call("Awake");
                }
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Wake();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : MonoBehaviour
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        List<Transform> children = new List<Transform>();

        /// <summary>
        /// Unlike Unity, the old parent keeps this transform in its child list, and a null parent
        /// throws here instead of making the object a root.
        /// </summary>
        public void SetParent(Transform parent)
        {
            this.parent = parent;
            parent.children.Add(this);
        }

        public Transform FindChild(string name)
        {
            return children.Find(t => t.gameObject.name == name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.Invoke(this, null);
            }
        }

        /// <summary>
        /// Unity returns a Coroutine and stops it when the owner is deactivated; here nothing is
        /// returned and only a destroyed owner stops the routine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Application.Step(this, routine);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Unity resumes this at the end of the same frame; the stub treats it as no wait, so the
    /// routine resumes on the next frame.
    /// </summary>
    public class WaitForEndOfFrame
    {
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public const float frameTime = 0.02f;
        static float time;
        /// <summary>
        /// Writable here so tests can cut the network; in Unity it is a read-only property.
        /// </summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        // Each waiting coroutine with its owner and the time it resumes at.
        static List<Tuple<MonoBehaviour, IEnumerator, float>> routines = new List<Tuple<MonoBehaviour, IEnumerator, float>>();

        // Stand-in only: what the host builds when the level is loaded.
        public static void RegisterLevel(string name, Action build)
        {
            levels[name] = build;
        }

        /// <summary>
        /// Unity completes the load on the next frame; here old objects go and the level is built
        /// at once, and an unregistered name throws KeyNotFoundException.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Debug.Log("LoadLevel " + name);
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    Object.Destroy(go);
                }
            }
            levels[name]();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        // Runs a coroutine up to its next yield; it resumes on a later frame, or after a WaitForSeconds.
        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                routines.Add(Tuple.Create(owner, routine, time + (wait != null ? wait.seconds : 0f)));
            }
        }

        // Stand-in only: plays frames for that many simulated seconds. Each frame starts new
        // components, updates them, then steps the coroutines that are due.
        public static void Run(float seconds)
        {
            for (float end = time + seconds; time < end; )
            {
                time += frameTime;
                foreach (GameObject go in GameObject.all.ToArray())
                {
                    foreach (MonoBehaviour component in go.components.ToArray())
                    {
                        if (go.alive && !component.started)
                        {
                            component.started = true;
                            component.Call("Start");
                        }
                        if (go.alive)
                        {
                            component.Call("Update");
                        }
                    }
                }
                List<Tuple<MonoBehaviour, IEnumerator, float>> due = routines.FindAll(r => r.Item3 <= time);
                routines.RemoveAll(due.Contains);
                foreach (Tuple<MonoBehaviour, IEnumerator, float> routine in due)
                {
                    if (GameObject.all.Contains(routine.Item1.gameObject))
                    {
                        Step(routine.Item1, routine.Item2);
                    }
                }
            }
        }

        // Stand-in only: an empty scene at time zero on a reachable network, with nothing logged.
        public static void Reset()
        {
            GameObject.all.Clear();
            routines.Clear();
            Debug.lines.Clear();
            WWW.requests.Clear();
            time = 0f;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Debug
    {
        public static List<string> lines = new List<string>();

        public static void Log(object message)
        {
            lines.Add(message.ToString());
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        // Stand-in only: as if the game were installed anew.
        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A new random id each run, unlike Unity's, which stays the same on one device.
        /// </summary>
        public static string deviceUniqueIdentifier = Guid.NewGuid().ToString("N");
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum TextureFormat
    {
        RGB24
    }

    public enum TextAnchor
    {
        UpperCenter
    }

    public struct Rect
    {
        /// <summary>
        /// The arguments are dropped, unlike Unity, which keeps them.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public byte[] bytes;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        // There is no renderer, so the screen read stays blank.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        public Texture2D texture;
    }
}
