// Stand-in for the Unity engine: the player loop. It keeps the live objects, calls the scripts'
// lifecycle methods by reflection (Awake, OnEnable, Start, Update, OnDisable, OnDestroy,
// OnApplicationQuit), runs the coroutines, destroys at the end of the frame and switches scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<Object, float>> _delayedDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<SceneOperation> _sceneOperations = new List<SceneOperation>();
        private static readonly List<GameObject> _deferred = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static string _pendingLoad;
        private static int _deferDepth;
        internal static int frame;
        internal static int lines, linesLastFrame;
        internal static string levelName = string.Empty;
        internal static bool quitted;

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(go => !go.destroyed && go.activeInHierarchy).ToArray();
        }

        #region Lifecycle
        internal static void Added(Component c)
        {
            var source = c as AudioSource;
            if (source != null) audioSources.Add(source);
            if (c is Behaviour) Refresh(c.gameObject);
        }

        internal static void Reparented(GameObject go) { Refresh(go); }

        /// <summary>
        /// Brings the object's behaviours (and its children's) in line with their active state:
        /// Awake on first activation, then OnEnable or OnDisable. While a scene or a copy is being
        /// built, the calls wait until it is complete, as Unity's scene load does.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (_deferDepth > 0) { _deferred.Add(go); return; }
            if (go.destroyed) return;
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null || b.destroyed) continue;
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool live = go.activeInHierarchy && b.enabled && !b.destroyed;
                if (live != b.live)
                {
                    b.live = live;
                    Call(b, live ? "OnEnable" : "OnDisable");
                }
                if (!go.activeInHierarchy) StopCoroutines(b, null);
            }
            foreach (var child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void BeginDefer() { _deferDepth++; }
        internal static void EndDefer()
        {
            if (--_deferDepth > 0) return;
            var list = _deferred.Distinct().ToArray();
            _deferred.Clear();
            foreach (var go in list) Refresh(go);
        }

        private static MethodInfo Find(Type type, string name)
        {
            var key = type.FullName + ":" + name;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return _methods[key] = m;
        }

        internal static object Call(Behaviour b, string name)
        {
            if (!(b is MonoBehaviour)) return null;
            var m = Find(b.GetType(), name);
            return m == null ? null : Call(b, m, null);
        }

        /// <summary>
        /// An exception in a script is logged as an error and the frame goes on.
        /// </summary>
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in _coroutines)
            {
                if (ReferenceEquals(c.owner, owner) && (routine == null || c.root == routine)) c.done = true;
            }
        }

        internal static void StopCoroutines(Behaviour owner, IEnumerator routine)
        {
            var mb = owner as MonoBehaviour;
            if (mb != null) StopCoroutines(mb, routine);
        }

        private static bool Ready(Coroutine c)
        {
            if (c.waitFor != null)
            {
                var op = c.waitFor as AsyncOperation;
                var www = c.waitFor as WWW;
                var co = c.waitFor as Coroutine;
                if (op != null ? !op.isDone : www != null ? !www.isDone : co != null && !co.done) return false;
                c.waitFor = null;
            }
            return frame >= c.resumeFrame && Time.time >= c.resumeTime - 1e-4f;
        }

        /// <summary>
        /// Runs the routine to its next yield and notes what it waits for. A yielded IEnumerator
        /// runs nested, to its end, before the outer routine goes on.
        /// </summary>
        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                var y = top.Current;
                var nested = y as IEnumerator;
                if (nested != null && !(y is AsyncOperation)) { c.stack.Push(nested); continue; }
                var wait = y as WaitForSeconds;
                // A yielded value not handled below, such as null, resumes on the next frame. In
                // Unity, a WaitForEndOfFrame resumes later in the same frame, after rendering, and
                // a WaitForFixedUpdate resumes after the next physics step.
                c.resumeFrame = frame + 1;
                c.resumeTime = 0;
                if (wait != null) { c.resumeFrame = frame; c.resumeTime = Time.time + wait.seconds; }
                else if (y is AsyncOperation || y is WWW || y is Coroutine) { c.waitFor = y; c.resumeFrame = frame; }
                return;
            }
        }
        #endregion

        #region Destroy
        internal static void Destroy(Object obj, float t)
        {
            if (t > 0) _delayedDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            else _pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var component in go.components.ToArray().Reverse()) DestroyComponent(component);
                go.destroyed = true;
                objects.Remove(go);
                if (go.transform.parentNode != null) go.transform.parentNode.children.Remove(go.transform);
            }
            else if (c != null)
            {
                // Destroying a Transform is ignored here without any message. Unity also refuses
                // it, but logs an error telling the caller to destroy the GameObject instead.
                if (c is Transform) return;
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            var b = c as Behaviour;
            if (b != null)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                StopCoroutines(b, null);
            }
            c.destroyed = true;
            var source = c as AudioSource;
            if (source != null) audioSources.Remove(source);
        }
        #endregion

        #region Instantiate
        /// <summary>
        /// Copies a hierarchy and what Unity serializes. References inside the copy point at the copy.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            var component = original as Component;
            if (component != null)
            {
                var goCopy = (GameObject)Clone(component.gameObject, parent);
                return goCopy.components[component.gameObject.components.IndexOf(component)];
            }
            var source = original as GameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serialization.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name;
                return copy;
            }
            BeginDefer();
            var map = new Dictionary<Object, Object>();
            var root = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component) Serialization.CopyFields(pair.Key, pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            root.transform.SetParent(parent, false);
            EndDefer();
            return root;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeFlag = source.activeFlag;
            if (source.transform is RectTransform) go.AddComponent<RectTransform>();
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                Added(copy);
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentNode = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }
        #endregion

        #region Frames and scenes
        internal static void Frame()
        {
            frame++;
            lines = 0;
            foreach (var source in audioSources.ToArray()) source.Advance(Time.deltaTime);
            var behaviours = objects.Where(go => !go.destroyed && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var b in behaviours)
            {
                if (b.live && !b.started && !b.destroyed)
                {
                    b.started = true;
                    var routine = Call(b, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine);
                }
            }
            // Each frame calls only Start and Update. Unity's loop also calls FixedUpdate and
            // LateUpdate, which scripts never receive in this stub.
            foreach (var b in behaviours)
            {
                if (b.live && b.started && !b.destroyed) Call(b, "Update");
            }
            foreach (var c in _coroutines.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c)) Advance(c);
            }
            _coroutines.RemoveAll(c => c.done);
            EndOfFrame();
            linesLastFrame = lines;
            keysDown.Clear();
        }

        private static void EndOfFrame()
        {
            foreach (var pair in _delayedDestroy.ToArray())
            {
                if (Time.time < pair.Value) continue;
                _delayedDestroy.Remove(pair);
                _pendingDestroy.Add(pair.Key);
            }
            while (_pendingDestroy.Count > 0)
            {
                var list = _pendingDestroy.ToArray();
                _pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            foreach (var op in _sceneOperations.ToArray())
            {
                if (op.progress < 0.9f || !op.allowSceneActivation) continue;
                _sceneOperations.Remove(op);
                Load(op.scene, op.additive);
                op.done = true;
            }
            if (_pendingLoad != null)
            {
                var name = _pendingLoad;
                _pendingLoad = null;
                Load(name, false);
            }
        }

        internal static void RequestLoad(string name, bool additive)
        {
            if (additive) _sceneOperations.Add(new SceneOperation(name, true) { allowSceneActivation = true });
            else _pendingLoad = name;
        }

        internal static AsyncOperation LoadAsync(string name, bool additive)
        {
            var op = new SceneOperation(name, additive);
            _sceneOperations.Add(op);
            return op;
        }

        /// <summary>
        /// A single load destroys every root that is not kept, then runs the scene's builder.
        /// </summary>
        internal static void Load(string name, bool additive)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                {
                    if (go.transform.parentNode == null && !go.dontDestroy && !go.isAsset) DestroyNow(go);
                }
                levelName = name;
            }
            BeginDefer();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EndDefer();
            }
        }

        internal static void Quit()
        {
            foreach (var go in Live())
            {
                // Quitting only calls OnApplicationQuit and sets the flag, and the objects stay
                // alive. Unity then tears the scene down and calls OnDisable and OnDestroy, which
                // this stub does not.
                foreach (var b in go.components.OfType<MonoBehaviour>().ToArray()) if (b.live) Call(b, "OnApplicationQuit");
            }
            quitted = true;
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentNode == null) DestroyNow(go);
            }
            objects.Clear();
            audioSources.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            _delayedDestroy.Clear();
            _sceneOperations.Clear();
            _deferred.Clear();
            _deferDepth = 0;
            _pendingLoad = null;
            keysDown.Clear();
            frame = lines = linesLastFrame = 0;
            levelName = string.Empty;
            quitted = false;
        }
        #endregion
    }

    /// <summary>
    /// An asynchronous scene load: its progress climbs to 0.9 over three frames and stays there
    /// until allowSceneActivation; the scene then switches at the end of the frame.
    /// </summary>
    internal sealed class SceneOperation : AsyncOperation
    {
        internal readonly string scene;
        internal readonly bool additive;
        private readonly int _startFrame;
        internal bool done;

        internal SceneOperation(string scene, bool additive)
        {
            this.scene = scene;
            this.additive = additive;
            _startFrame = Engine.frame;
        }

        public override bool isDone { get { return done; } }
        public override float progress { get { return done ? 1f : Math.Min(0.9f, 0.3f * (Engine.frame - _startFrame)); } }
    }
}
