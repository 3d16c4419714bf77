// Stand-in for the Unity engine: time, application and scene calls, input, the console, the yield
// instructions, and the small device-facing pieces (Handheld, AndroidJavaClass, particles, sprites).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A fixed step of 1/60 s a frame.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return Engine.frame / 60f; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Application
    {
        private static string _dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');

        public static string loadedLevelName { get { return Engine.levelName; } }
        public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.RequestLoad(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadAsync(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadAsync(name, true); }

        /// <summary>
        /// Calls OnApplicationQuit on the live scripts; the host then stops.
        /// </summary>
        public static void Quit() { Engine.Quit(); }

        /// <summary>
        /// The program's folder (a host may point it elsewhere).
        /// </summary>
        public static string dataPath { get { return _dataPath; } internal set { _dataPath = value; } }
        public static bool runInBackground { get; set; }
        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer
                    : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    /// <summary>
    /// Prints to standard output as "Log: ...", "Warning: ..." or "Error: ..."; the host keeps the lines.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Write("Log: ", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Error: ", e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }

        /// <summary>
        /// No renderer here: the lines of the frame are counted.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { Engine.lines++; }
        public static void Break() { Write("Log: ", "Debug.Break"); }

        private static void Write(string prefix, object message)
        {
            var line = prefix + (message ?? "Null");
            Host.Logs.Add(line);
            Console.WriteLine(line);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        protected AsyncOperation() { allowSceneActivation = true; }
        public virtual bool isDone { get { return true; } }
        public virtual float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; }
    }

    /// <summary>
    /// The device: a vibration is logged.
    /// </summary>
    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld: vibrate"); }
    }

    /// <summary>
    /// Calls the stand-in of a Java class: the .NET class with the same full name, found in the
    /// loaded assemblies or those they reference.
    /// </summary>
    public sealed class AndroidJavaClass : IDisposable
    {
        private readonly Type _type;

        public AndroidJavaClass(string className)
        {
            var seen = new HashSet<string>();
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (_type == null && queue.Count > 0)
            {
                var assembly = queue.Dequeue();
                if (!seen.Add(assembly.FullName)) continue;
                _type = assembly.GetType(className);
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    if (seen.Contains(name.FullName)) continue;
                    try { queue.Enqueue(Assembly.Load(name)); } catch (Exception) { }
                }
            }
            if (_type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            var m = _type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return (T)m.Invoke(null, args);
        }

        public void Dispose() { }
    }

    public sealed class Sprite : Object
    {
    }

    /// <summary>
    /// Nothing is drawn: playing is logged.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public void Play() { Debug.Log("ParticleSystem " + name + ": play"); }
    }

    public class Renderer : Component
    {
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
