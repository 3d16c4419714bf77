// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. The lifecycle calls and the coroutines are run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool dontDestroy;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { return activeFlag && !isAsset && (transform.parentNode == null || transform.parentNode.gameObject.activeInHierarchy); }
        }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        #region Components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>
        /// Required components come first. A RectTransform takes the place of the Transform.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!GetComponent(req.m_Type0)) AddComponent(req.m_Type0);
            }
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (!(transform is RectTransform) && type == typeof(RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Serialization.FillDefaults(c, 0);
            Engine.Added(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }
        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in components.ToArray()) if (c is T t && !c.destroyed) result.Add(t);
            return result.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            if (!includeInactive && !activeInHierarchy && !isAsset) return result.ToArray();
            result.AddRange(GetComponents<T>());
            foreach (var child in transform.children.ToArray()) result.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            return result.ToArray();
        }
        #endregion

        /// <summary>
        /// Calls the method of that name on every MonoBehaviour of the object, with the value when
        /// the method takes one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var b in GetComponents<MonoBehaviour>())
            {
                for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        x => x.Name == methodName && x.GetParameters().Length <= 1);
                    if (m == null) continue;
                    var ps = m.GetParameters();
                    object[] args = ps.Length == 0 ? null : new[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
                    Engine.Call(b, m, args);
                    received = true;
                    break;
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        internal bool awoken, started, live;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (go) Engine.Refresh(go);
            }
        }
        public bool isActiveAndEnabled { get { return go && go.activeInHierarchy && m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
    }

    public class Transform : Component
    {
        internal Transform parentNode;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;
        [SerializeField]
        private Quaternion m_Rotation = Quaternion.identity;

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        /// <summary>
        /// The rotation is stored as given and is not combined with the parent's. Unity's rotation
        /// is the world rotation, which is the parent's rotation times the local rotation.
        /// </summary>
        public Quaternion rotation { get { return m_Rotation; } set { m_Rotation = value; } }

        /// <summary>
        /// World position: the parents' positions added up (rotation and scale are not applied).
        /// </summary>
        public Vector3 position
        {
            get { return parentNode == null ? m_LocalPosition : parentNode.position + m_LocalPosition; }
            set { m_LocalPosition = parentNode == null ? value : value - parentNode.position; }
        }

        public Transform parent { get { return parentNode; } set { SetParent(value, true); } }
        public Transform root { get { return parentNode == null ? this : parentNode.root; } }
        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here. Unity throws a
        /// UnityException saying the child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            if (parentNode != null) parentNode.children.Remove(this);
            parentNode = p;
            if (p != null) p.children.Add(this);
            // With worldPositionStays, only the world position is kept. Unity also keeps the world
            // rotation and scale.
            if (worldPositionStays) position = world;
            Engine.Reparented(go);
        }

        internal void ReplaceWith(Transform other)
        {
            other.go = go;
            go.components[0] = other;
            other.parentNode = parentNode;
            if (parentNode != null) parentNode.children[parentNode.children.IndexOf(this)] = other;
            foreach (var child in children) { child.parentNode = other; other.children.Add(child); }
            other.m_LocalPosition = m_LocalPosition;
            other.m_LocalScale = m_LocalScale;
        }
    }

    /// <summary>
    /// Stretched to its parent: offsetMin and offsetMax are the corners' offsets, and the anchored
    /// position is their middle, so moving it moves both.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_OffsetMin, m_OffsetMax;
        public Vector2 offsetMin { get { return m_OffsetMin; } set { m_OffsetMin = value; } }
        public Vector2 offsetMax { get { return m_OffsetMax; } set { m_OffsetMax = value; } }
        public Vector2 anchoredPosition
        {
            get { return (m_OffsetMin + m_OffsetMax) * 0.5f; }
            set { var d = value - anchoredPosition; m_OffsetMin = m_OffsetMin + d; m_OffsetMax = m_OffsetMax + d; }
        }
        public Vector3 anchoredPosition3D
        {
            // The z of anchoredPosition3D is not stored; the setter passes only x and y on. In
            // Unity, z is the local position's z.
            get { return anchoredPosition; }
            set { anchoredPosition = value; }
        }
    }
}
