// Stand-in for Unity's engine loop: scene load, Awake, Start, FixedUpdate with physics, Update,
// coroutines and tweens, on simulated game time. The host loads a scene and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loaded;

        /// <summary>Destroys the last scene, builds the new one, then calls Awake on its active behaviours in creation order.</summary>
        public static void LoadScene(Action build)
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToArray()) Object.DestroyImmediate(go);
            behaviours.Clear();
            coroutines.Clear();
            DG.Tweening.Tween.KillAll();
            Application.quitting = false;
            loaded = false;
            build();
            loaded = true;
            foreach (MonoBehaviour b in behaviours.ToArray()) Awaken(b);
        }

        internal static void Register(MonoBehaviour b)
        {
            behaviours.Add(b);
            if (loaded) Awaken(b);
        }

        internal static void Awaken(MonoBehaviour b)
        {
            if (!loaded || b.awoken || !b || !b.gameObject.activeInHierarchy) return;
            b.awoken = true;
            Call(b, "Awake");
        }

        /// <summary>Runs one frame; input, when given, is delivered before the Update calls.</summary>
        public static void Frame(Action input = null)
        {
            Time.frameCount++;
            // Every frame advances game time by exactly 1/targetFrameRate, or 1/60 when that is 0
            // or less. Unity's deltaTime is the measured real time of the last frame.
            Time.deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
            {
                Time.fixedNow += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate");
                foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Step(Time.fixedDeltaTime);
                foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            }
            input?.Invoke();
            foreach (MonoBehaviour b in Running()) Call(b, "Update");
            RunCoroutines(false);
            DG.Tweening.Tween.UpdateAll(Time.deltaTime);
            RunCoroutines(true);
            Input.EndFrame();
        }

        /// <summary>Runs frames until the given game time has passed or the application quits.</summary>
        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            while (Time.now < end && !Application.quitting) Frame();
        }

        internal static void CallAll(string method)
        {
            foreach (MonoBehaviour b in Running()) Call(b, method);
        }

        static MonoBehaviour[] Running() =>
            behaviours.Where(b => b && b.enabled && b.awoken && b.gameObject.activeInHierarchy).ToArray();

        /// <summary>Finds a parameterless method by name whatever its access, on the type or its base classes.</summary>
        static void Call(MonoBehaviour b, string name)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            if (m == null || !b) return;
            // The return value is dropped, so a Start that returns IEnumerator does not run its
            // body here. Unity starts such a Start as a coroutine.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null) coroutines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            object wait = c.routine.Current;
            c.endOfFrame = wait is WaitForEndOfFrame;
            c.until = wait is WaitForSeconds w ? Time.now + w.seconds - 1e-6 : 0;
            c.frame = Time.frameCount;
        }

        /// <summary>Resumes the coroutines whose wait is over; a coroutine stops with its object.</summary>
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.endOfFrame == endOfFrame && (endOfFrame || (c.until > 0 ? Time.now >= c.until : c.frame < Time.frameCount)))
                    Step(c);
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool endOfFrame;
        internal double until;
        internal int frame;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        internal static double now, fixedNow;
        public static float fixedTime => (float)fixedNow;
        public static float deltaTime { get; internal set; } = 1f / 60;
        /// <summary>
        /// Fixed at Unity's default of 0.02 seconds. Unity lets scripts set fixedDeltaTime; this
        /// stub has no setter.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { R, Escape, UpArrow, DownArrow }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>Set by the host: a key pressed now counts as down for this frame and held until released.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (!pressed) held.Remove(key);
            else if (held.Add(key)) down.Add(key);
        }

        internal static void EndFrame() => down.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here, with portrait defaults. Unity's Screen.width and height are read-only and
        /// come from the display or window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage { English, German, Spanish, French, Italian, Unknown }

    public static class Application
    {
        /// <summary>
        /// Defaults to 60 here, and Frame also uses 60 in place of 0 or below. Unity's default is
        /// -1, the platform's own rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = 60;
        /// <summary>Set by Quit; the host ends the run.</summary>
        public static bool quitting { get; internal set; }

        /// <summary>A per-user folder under $HOME, made when asked for.</summary>
        public static string persistentDataPath =>
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", ".config", "unity3d", "spinner")).FullName;

        /// <summary>From the process locale (LANG), e.g. de_DE.UTF-8 gives German.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                switch (lang.Length >= 2 ? lang.Substring(0, 2) : lang)
                {
                    case "en": return SystemLanguage.English;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "fr": return SystemLanguage.French;
                    case "it": return SystemLanguage.Italian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit()
        {
            PlayerLoop.CallAll("OnApplicationQuit");
            quitting = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
    }

    /// <summary>Only java/util/Locale getDefault().toString(), from the process locale: LANG=pt_BR.UTF-8 gives "pt_BR".</summary>
    public class AndroidJavaObject
    {
        readonly string text;

        internal AndroidJavaObject(string text) { this.text = text; }

        public T Call<T>(string methodName) =>
            methodName == "toString" ? (T)(object)text : throw new NotSupportedException(methodName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) : base(className) { this.className = className; }

        public T CallStatic<T>(string methodName)
        {
            if (className != "java/util/Locale" || methodName != "getDefault") throw new NotSupportedException(className + "." + methodName);
            string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
            return (T)(object)new AndroidJavaObject(lang.Split('.', '@')[0]);
        }
    }
}
