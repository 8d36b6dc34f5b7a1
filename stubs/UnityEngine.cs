// Stand-in for the Unity engine (UnityEngine), which can't be had here: a plain player loop with
// scenes, GameObjects and components, the messages Unity sends to scripts, coroutines, PlayerPrefs
// in memory and Resources read from files. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.SceneManagement;

[assembly: InternalsVisibleTo("Example")]

namespace UnityEngine
{
    /// <summary>
    /// Unity's part: the scenes of the build by build index, Awake, Start and Update, coroutines
    /// and frames in real time at Application.targetFrameRate.
    /// </summary>
    public static class Player
    {
        /// <summary>The scenes of the build, in build index order: each name and what builds its objects.</summary>
        public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        public static bool Running { get; private set; }
        /// <summary>Seconds since the start, read at the start of the frame.</summary>
        public static double Time { get; private set; }
        internal static double DeltaTime;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Routine> Routines = new List<Routine>();
        internal static Scene Active;
        internal static int Pending = -1;
        internal static AsyncOperation PendingOperation;
        internal static bool Loading, Quitting;
        static Stopwatch clock;

        internal static string Folder => Path.GetDirectoryName(new Uri(typeof(Player).Assembly.CodeBase).LocalPath);

        public static void Start(int scene)
        {
            PlayerPrefs.Values.Clear();
            Running = true;
            Quitting = false;
            Time = 0;
            clock = Stopwatch.StartNew();
            Load(scene);
        }

        /// <summary>One frame: Start where it is due, the input, Update, then the coroutines; a scene
        /// load or a quit takes effect at its end.</summary>
        public static void Frame(Action input)
        {
            double now = clock.Elapsed.TotalSeconds;
            DeltaTime = now - Time;
            Time = now;
            foreach (var behaviour in Live<Behaviour>()) Call(behaviour.Tick);
            foreach (var script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Call(input);
            // Unlike Unity, this frame loop sends no FixedUpdate, LateUpdate or OnEnable.
            Send("Update");
            foreach (var routine in Routines.ToArray()) if (!routine.Finished && routine.Ready) routine.Step();
            Routines.RemoveAll(r => r.Finished);
            if (Pending >= 0) Load(Pending);
            if (Quitting)
            {
                Send("OnApplicationQuit");
                Running = false;
                return;
            }
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            double rest = Time + 1.0 / rate - clock.Elapsed.TotalSeconds;
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }

        /// <summary>Sends a message such as OnApplicationFocus to every active script.</summary>
        public static void Send(string message, params object[] args)
        {
            foreach (var script in Live<MonoBehaviour>()) Send(script, message, args);
        }

        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Call(() => method.Invoke(script, args));
        }

        /// <summary>Runs a script's code; what it throws is printed and the frames go on, as in Unity.</summary>
        public static void Call(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Console.WriteLine(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static List<T> Live<T>() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        static void Load(int index)
        {
            Pending = -1;
            foreach (var o in Objects) o.destroyed = true;
            Objects.Clear();
            Routines.Clear();
            Active = new Scene(Scenes[index].Key, index);
            Loading = true;
            Scenes[index].Value();
            Loading = false;
            foreach (var o in Objects.ToArray()) o.Wake(false);
            if (PendingOperation != null) PendingOperation.isDone = true;
            PendingOperation = null;
        }
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool Alive => true;
        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.Alive;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || IsNull(a) && IsNull(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;
        internal override bool Alive => !destroyed;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, whereas a new GameObject in Unity gets a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            Player.Objects.Add(this);
        }

        internal string path => ReferenceEquals(transform.parent, null) ? name : transform.parent.gameObject.path + "/" + name;

        /// <summary>Finds an active object by name, or by a path of parent and child names.</summary>
        public static GameObject Find(string name) =>
            Player.Objects.FirstOrDefault(o => o.activeInHierarchy && (o.path == name || o.path.EndsWith("/" + name)));

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && !Player.Loading) Wake(true);
        }

        internal void Wake(bool children)
        {
            if (!activeInHierarchy) return;
            foreach (var script in components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Player.Send(script, "Awake");
            }
            if (children) foreach (var child in transform.children.ToList()) child.gameObject.Wake(true);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a component to an active object sends no Awake here; Awake
            // comes only from Player.Load or SetActive(true).
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Alive => !ReferenceEquals(gameObject, null) && !gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent.children.IndexOf(this);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, sizeDelta, anchoredPosition;
    }

    public class Behaviour : Component
    {
        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Unlike Unity, these StartCoroutine overloads return nothing instead of a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Begin(routine, null);

        /// <summary>Starts the script's method of that name; StopCoroutine(name) stops it.</summary>
        public void StartCoroutine(string methodName) =>
            Begin((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName)
        {
            foreach (var routine in Player.Routines.Where(r => r.Owner == this && r.Name == methodName)) routine.Finished = true;
        }

        void Begin(IEnumerator body, string name)
        {
            var routine = new Routine { Owner = this, Name = name, Body = body };
            Player.Routines.Add(routine);
            routine.Step();
        }
    }

    /// <summary>A running coroutine: it goes on once what it yielded is over (null: the next frame).</summary>
    sealed class Routine
    {
        internal MonoBehaviour Owner;
        internal string Name;
        internal IEnumerator Body;
        internal bool Finished;
        object wait;
        double until;

        /// <summary>
        /// A yielded value of any other kind, including a nested IEnumerator, resumes on the next
        /// frame. Unity instead runs a nested coroutine to its end first.
        /// </summary>
        internal bool Ready => wait is WaitForSeconds ? Player.Time >= until : !(wait is AsyncOperation operation) || operation.isDone;

        internal void Step()
        {
            try
            {
                if (!Body.MoveNext())
                {
                    Finished = true;
                    return;
                }
                wait = Body.Current;
                if (wait is WaitForSeconds seconds) until = Player.Time + seconds.seconds;
            }
            catch (Exception e)
            {
                Finished = true;
                Console.WriteLine(e);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        volatile bool done;
        public bool isDone { get => done; internal set => done = value; }
        /// <summary>
        /// This flag is ignored: the scene loads at the frame's end even when it is false, whereas
        /// Unity then holds the load before activation.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => $"{x},{y}";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"{r},{g},{b},{a}";
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture { }

    public class RenderTexture : Texture { }

    public class Animator : Behaviour
    {
        internal readonly SortedDictionary<string, bool> flags = new SortedDictionary<string, bool>();
        public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;
        public void SetBool(string name, bool value) => flags[name] = value;
        /// <summary>
        /// A trigger stays true until something sets it false, whereas Unity's Animator clears it
        /// once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) => flags[name] = true;
    }

    /// <summary>Assets by path under the Resources folder beside the program, whatever their extension.</summary>
    public static class Resources
    {
        static string Folder => Path.Combine(Player.Folder, "Resources");

        /// <summary>
        /// The asset carries only the file name without its extension and none of the file's
        /// contents.
        /// </summary>
        static T Asset<T>(string file) where T : Object, new() => new T { name = Path.GetFileNameWithoutExtension(file) };

        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(Folder, Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : Asset<T>(file);
        }

        public static T[] LoadAll<T>(string path) where T : Object, new() =>
            Directory.GetFiles(Path.Combine(Folder, path)).OrderBy(f => f).Select(Asset<T>).ToArray();
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Path.Combine(Player.Folder, "PersistentData");

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// This prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
        public static void Quit() => Player.Quitting = true;
    }

    public enum ScreenOrientation { Portrait = 1 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>Saved values, kept in memory for one run of the program.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public static int GetInt(string key) => Values.TryGetValue(key, out object value) && value is int number ? number : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out object value) && value is float number ? number : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
