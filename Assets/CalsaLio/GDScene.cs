using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// A scene by name, with the scene that Back goes to (null: none).
    /// </summary>
    public class GDScene
    {
        private static readonly List<GDScene> _scenes = new List<GDScene>();

        public string Name { get; private set; }
        public GDScene BackScene { get; private set; }

        public static GDScene Create(string name, GDScene backScene = null)
        {
            GDScene scene = new GDScene { Name = name, BackScene = backScene };
            _scenes.Add(scene);
            return scene;
        }

        /// <summary>
        /// The created scene named as the loaded level, or null when none is.
        /// </summary>
        public static GDScene CurrentScence
        {
            get
            {
                string loadedName = Application.loadedLevelName;
                foreach (GDScene scene in _scenes)
                {
                    if (scene.Name == loadedName)
                    {
                        return scene;
                    }
                }
                return null;
            }
        }
    }
}
