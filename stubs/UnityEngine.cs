// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI): only the members the
// scripts call, in Unity's order (Awake on AddComponent, Start before the first Update, one
// coroutine step a frame, Destroy and LoadLevel at the end of the frame). Engine is not Unity's:
// it is the host's part that the start drives (scenes, frames, quitting).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        public static Action<string> buildScene;
        public static bool quit;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static string levelToLoad;
        static List<IEnumerator> coroutines = new List<IEnumerator>();

        public static void LoadScene(string name)
        {
            foreach (GameObject root in roots.ToArray())
                root.Release();
            coroutines.Clear();
            destroyed.Clear();
            levelToLoad = null;
            buildScene(name);
        }

        public static void Frame()
        {
            List<MonoBehaviour> behaviours = Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy))
                Call(behaviour, "Update");
            // Each routine moves one step a frame whatever it yields. In Unity, a yielded
            // WaitForSeconds or WWW holds the routine until that finishes.
            foreach (IEnumerator routine in coroutines.ToArray())
                if (!Step(routine))
                    coroutines.Remove(routine);
            foreach (GameObject go in destroyed.ToArray())
                go.Release();
            destroyed.Clear();
            if (levelToLoad != null)
                LoadScene(levelToLoad);
        }

        // Every object that is active with all its parents, parents first.
        public static IEnumerable<GameObject> Active(IEnumerable<GameObject> level = null)
        {
            foreach (GameObject go in (level ?? roots).ToArray())
            {
                if (!go.activeSelf)
                    continue;
                yield return go;
                foreach (GameObject child in Active(go.transform.children.Select(t => t.gameObject)))
                    yield return child;
            }
        }

        // As the engine does, what a script throws is logged and the frame goes on.
        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString()); }
        }

        internal static void Call(object target, string method)
        {
            for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (info != null)
                {
                    Run(() => info.Invoke(target, null));
                    return;
                }
            }
        }

        internal static void StartCoroutine(IEnumerator routine)
        {
            if (Step(routine))
                coroutines.Add(routine);
        }

        static bool Step(IEnumerator routine)
        {
            bool more = false;
            Run(() => more = routine.MoveNext());
            return more;
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void DestroyObject(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.Active().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool released;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool active => activeSelf;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.roots.Add(this);
        }

        /// <summary>
        /// Only the flag changes. Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // "/A/B" walks from a root; a plain name is looked for everywhere. Active objects only.
        public static GameObject Find(string path)
        {
            if (!path.StartsWith("/"))
                return Engine.Active().FirstOrDefault(go => go.name == path);
            string[] parts = path.Substring(1).Split('/');
            IEnumerable<GameObject> level = Engine.roots;
            GameObject found = null;
            foreach (string part in parts)
            {
                found = level.FirstOrDefault(go => go.name == part && go.activeSelf);
                if (found == null)
                    return null;
                level = found.transform.children.Select(t => t.gameObject);
            }
            return found;
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // Awake runs even when the object is inactive. Unity waits until the object first
            // becomes active.
            if (component is MonoBehaviour)
                Engine.Call(component, "Awake");
            return component;
        }

        internal GameObject Copy()
        {
            GameObject copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components)
                copy.Add(component.Clone());
            foreach (Transform child in transform.children)
                child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }

        internal void Release()
        {
            if (released)
                return;
            released = true;
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Release();
            foreach (Component component in components.OfType<MonoBehaviour>())
                Engine.Call(component, "OnDestroy");
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
            else
                Engine.roots.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// MemberwiseClone copies every field, private ones too, and leaves references to objects
        /// inside the copied hierarchy pointing at the originals. Unity copies serialized fields
        /// and remaps such references to the clone.
        /// </summary>
        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // The routine is not tied to this script and runs on after the object is deactivated
            // or destroyed. Unity stops a script's coroutines then.
            Engine.StartCoroutine(routine);
        }

        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public int childCount => children.Count;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Engine.roots.Remove(gameObject);
            // localPosition stays as it was. Unity's SetParent by default changes it so the world
            // position stays.
            parentTransform = parent;
            if (parent != null)
                parent.children.Add(this);
            else
                Engine.roots.Add(gameObject);
        }

        // "A/B" walks the children by name, inactive ones too.
        public Transform FindChild(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(t => t.gameObject.name == part);
                if (found == null)
                    return null;
            }
            return found;
        }
    }

    public class Camera : Component { }

    public class Texture : Object { }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        internal override Component Clone()
        {
            Renderer copy = (Renderer)base.Clone();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public static class Debug
    {
        static readonly object fileLock = new object();

        public static void Log(object message)
        {
            lock (fileLock)
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), message + "\n");
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Application
    {
        static NetworkReachability? reachability;

        // The host picks the folder (the start's option).
        public static string persistentDataPath { get; set; } = "persistent";
        /// <summary>
        /// Always LinuxPlayer here. Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability
        {
            get { return reachability ?? (NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable); }
            set { reachability = value; }
        }

        public static void Quit()
        {
            Engine.quit = true;
        }

        public static void LoadLevel(string name)
        {
            Engine.levelToLoad = name;
        }
    }

    // Kept in a file under persistentDataPath, so a value lasts to the next run.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            // Each SetInt rewrites the file at once. Unity keeps values in memory and writes them
            // on quit or on Save.
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs));
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }

    // Posts at once, so it is done before the coroutine's next step; http_proxy applies.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        public string text { get; private set; }
        public string error { get; private set; }

        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage answer = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = answer.Content.ReadAsStringAsync().Result;
                if (!answer.IsSuccessStatusCode)
                    error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // Newtonsoft also reads properties, dictionaries and top-level arrays, which Unity's
            // JsonUtility does not.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    // This machine, as far as .NET tells; there is no graphics device.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
        public static string deviceModel => RuntimeInformation.OSArchitecture + " PC";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Null";
        public static string graphicsDeviceType => "Null";
        public static string graphicsDeviceVendor => "Null";
        public static string graphicsDeviceVersion => "Null";
        public static int graphicsMemorySize => 0;
        public static bool graphicsMultiThreaded => false;
        public static int supportedRenderTargetCount => 0;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.05 s, twenty frames a second. In Unity it is the measured time of the last
        /// frame.
        /// </summary>
        public static float deltaTime { get; } = 0.05f;
    }

    public static class Input
    {
        // No keyboard reaches the stand-in.
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    public static class Mathf
    {
        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color white => new Color(1, 1, 1, 1);

        public Color(float r, float g, float b, float a)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public static Vector2 zero => new Vector2();
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3();
        public static Vector3 forward => new Vector3(0, 0, 1);

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public enum ScreenOrientation { Unknown, Portrait }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum DeviceType { Desktop }
    public enum KeyCode { Escape }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override Component Clone()
        {
            Button copy = (Button)base.Clone();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }

        public class ButtonClickedEvent
        {
            List<Action> calls = new List<Action>();

            public void AddListener(Action call)
            {
                calls.Add(call);
            }

            public void Invoke()
            {
                foreach (Action call in calls.ToArray())
                    call();
            }
        }
    }

    public class Text : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}
