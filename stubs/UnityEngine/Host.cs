// Stand-in for the Unity engine: the part that a host program drives. Unity's player loads scenes
// from files and takes touches; here a host registers a builder per scene, steps the frames and
// acts on objects by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const int FramesPerSecond = 60;

        /// <summary>
        /// Every line the console printed.
        /// </summary>
        public static readonly List<string> Logs = new List<string>();

        public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

        /// <summary>
        /// Loads a scene at once, as the player loads its first scene.
        /// </summary>
        public static void Load(string scene) { Engine.Load(scene, false); }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !Engine.quitted; i++) Engine.Frame();
        }

        public static void Wait(float seconds) { Step((int)Math.Round(seconds * FramesPerSecond)); }

        public static bool Quitted { get { return Engine.quitted; } }
        public static int LinesLastFrame { get { return Engine.linesLastFrame; } }
        public static string DataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }

        /// <summary>
        /// The live objects, in the order they were made.
        /// </summary>
        public static IEnumerable<GameObject> Objects { get { return Engine.Live(); } }

        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(go => go.name == name); }

        /// <summary>
        /// Turns an object made by a scene builder into an asset: it is not in the scene and runs no
        /// script; copies made with Instantiate are live.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isAsset = true;
            return go;
        }

        /// <summary>
        /// Destroys every object and starts the clock again, for a new run in the same process.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            Logs.Clear();
        }

        #region Player input
        public static bool Click(string name)
        {
            var button = Get<Button>(name);
            if (button == null || !button.IsInteractable()) return false;
            button.onClick.Invoke();
            return true;
        }

        /// <summary>
        /// The key goes down on the next frame and is held for that many frames (one by default).
        /// </summary>
        public static bool Key(string name, int frames = 1)
        {
            KeyCode key;
            if (!Enum.TryParse(name, true, out key)) return false;
            Engine.keysDown.Add(key);
            Step(frames);
            return true;
        }

        public static bool PointerDown(string name)
        {
            var handlers = Handlers<IPointerDownHandler>(name);
            foreach (var h in handlers) h.OnPointerDown(new PointerEventData());
            return handlers.Length > 0;
        }

        public static bool PointerUp(string name)
        {
            var handlers = Handlers<IPointerUpHandler>(name);
            foreach (var h in handlers) h.OnPointerUp(new PointerEventData());
            return handlers.Length > 0;
        }

        public static bool Slide(string name, float value)
        {
            var slider = Get<Slider>(name);
            if (slider == null || !slider.IsInteractable()) return false;
            slider.value = value;
            return true;
        }

        public static bool Toggle(string name, bool on)
        {
            var toggle = Get<Toggle>(name);
            if (toggle == null || !toggle.IsInteractable()) return false;
            toggle.isOn = on;
            return true;
        }

        private static T Get<T>(string name) where T : class
        {
            var go = Engine.Live().FirstOrDefault(o => o.name == name && o.GetComponent<T>() != null);
            return go == null ? null : go.GetComponent<T>();
        }

        private static T[] Handlers<T>(string name)
        {
            var go = Find(name);
            return go == null ? new T[0] : go.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled).OfType<T>().ToArray();
        }
        #endregion
    }
}
