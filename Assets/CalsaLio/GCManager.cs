/*
 * Holds two static registries of GCBase components: a list of services, looked up by exact runtime
 * type, and a dictionary of object components keyed by an instance ID string. Registration calls
 * OnRegistered once for each new entry, and removal calls OnRemove before the entry is dropped.
 * ClearUp prunes the entries whose Unity objects have been destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// The Game Component manager
    /// </summary>
    public class GCManager
    {
        private static IDictionary<string, GCBase> _gameObjectComponents = new Dictionary<string, GCBase>();
        private static List<GCBase> _gameServiceComponents = new List<GCBase>();

        /// <summary>
        /// Register the component
        /// </summary>
        /// <param name="component"></param>
        public static GCBase Reg(GCBase component)
        {
            // Adding the same instance twice is ignored, so OnRegistered runs once; a different
            // instance of the same type is still added.
            if (!_gameServiceComponents.Contains(component))
            {
                _gameServiceComponents.Add(component);
                component.OnRegistered();
            }
            return component;
        }

        public static GCBase Reg(string instanceID, GCBase component)
        {
            // When the ID is already taken, the new component is ignored and the existing one is
            // returned.
            if (!_gameObjectComponents.ContainsKey(instanceID))
            {
                _gameObjectComponents.Add(instanceID, component);
                _gameObjectComponents[instanceID].OnRegistered();
            }
            return _gameObjectComponents[instanceID];
        }

        public static T Get<T>() where T : GCBase
        {
            return GetService(typeof(T)) as T;
        }

        public static T Get<T>(string instanceID) where T : GCBase
        {
            if (_gameObjectComponents.ContainsKey(instanceID))
            {
                return _gameObjectComponents[instanceID] as T;
            }
            return null;
        }

        public static GCBase GetService(Type type)
        {
            // Returns the first registered service whose type equals the given type exactly; a
            // subclass does not match its base type.
            foreach (var service in _gameServiceComponents)
            {
                if (type == service.GetType())
                {
                    return service;
                }
            }

            return null;
        }

        public static void RemoveService(GCBase gc)
        {
            // An unregistered component, such as a duplicate destroyed in Awake, gives -1 and is
            // ignored.
            int i = _gameServiceComponents.IndexOf(gc);
            if (i > -1)
            {
                _gameServiceComponents[i].OnRemove();
                _gameServiceComponents.RemoveAt(i);
            }
        }

        public static void RemoveObject(string instanceID)
        {
            if (_gameObjectComponents.ContainsKey(instanceID))
            {
                _gameObjectComponents[instanceID].OnRemove();
                _gameObjectComponents.Remove(instanceID);
            }
        }

        public static List<GCBase> ServiceComponents
        {
            get { return _gameServiceComponents; }
        }

        public static IDictionary<string, GCBase> ObjectComponents
        {
            get { return _gameObjectComponents; }
        }

        public static void ClearUp()
        {
            List<GCBase> removeGCService = new List<GCBase>();
            foreach (GCBase gc in _gameServiceComponents)
            {
                // Unity's == treats a destroyed component as null, so this finds destroyed
                // services; they are removed in a second loop because changing the list while
                // enumerating it would throw.
                if (null == gc)
                {
                    removeGCService.Add(gc);
                }
            }

            foreach (GCBase gc in removeGCService)
            {
                _gameServiceComponents.Remove(gc);
            }

            // The keys are copied first for the same reason, before any entries are removed.
            ICollection<string> keys = new List<string>(_gameObjectComponents.Keys);

            foreach (string key in keys)
            {
                if (_gameObjectComponents[key] == null)
                {
                    _gameObjectComponents.Remove(key);
                }
            }
        }
    }

}
