// Stand-in for the Unity engine: Object (naming, destruction, Instantiate, Unity's null checks),
// ScriptableObject, and the serializer rules that Instantiate and AddComponent follow.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = string.Empty;

        /// <summary>
        /// A component shares the name of its GameObject.
        /// </summary>
        public string name
        {
            get { var c = this as Component; return c != null && !(c.gameObject is null) ? c.gameObject.name : _name; }
            set { var c = this as Component; if (c != null && !(c.gameObject is null)) c.gameObject.name = value; else _name = value; }
        }

        #region Unity null checks
        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = a, bAlive = b;
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Unity's Equals follows the same rule as the == operator. Here it is plain reference
        /// equality, so a destroyed object does not Equals null.
        /// </summary>
        public override bool Equals(object other) { return base.Equals(other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// This uses the short type name. Unity prints the name with its namespace, as in "Cube
        /// (UnityEngine.Transform)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        #endregion

        #region Destroy and keep
        /// <summary>
        /// The object goes at the end of the frame, or t seconds later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Engine.Destroy(obj, t);
        }
        /// <summary>
        /// Keeps the root of the object's hierarchy across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }
        #endregion

        #region Instantiate
        public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
        public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, position, rotation, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var copy = Engine.Clone(original, parent);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }
        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            Serialization.FillDefaults(so, 0);
            return so;
        }
    }

    /// <summary>
    /// What Unity's serializer keeps: public or [SerializeField] fields that are not static, readonly
    /// or [NonSerialized], of primitive, string, enum, Object, engine struct or [Serializable] types,
    /// and arrays and lists of those.
    /// </summary>
    internal static class Serialization
    {
        public static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            return IsElementType(t);
        }

        private static bool IsElementType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType || t.IsArray) return false;
            return t.Namespace == "UnityEngine" && t.IsValueType || IsSerializableClass(t);
        }

        public static bool IsSerializableClass(Type t)
        {
            // User [Serializable] structs fail here because of the value-type check, and
            // IsElementType admits value types only from the UnityEngine namespace. Unity's
            // serializer keeps such structs.
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        /// <summary>
        /// Serialized fields declared along the type's chain, base classes included.
        /// </summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f)) yield return f;
                }
            }
        }

        /// <summary>
        /// Fills null fields of [Serializable] class types, arrays and lists with new instances, as
        /// Unity's serializer does (to its depth limit).
        /// </summary>
        public static void FillDefaults(object target, int depth)
        {
            // Filling stops after nesting depths 0 to 7, which is eight levels. Unity's serializer
            // goes down ten levels.
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType || IsSerializableClass(t)) value = Activator.CreateInstance(t, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(t)) FillDefaults(value, depth + 1);
            }
        }

        /// <summary>
        /// Copies the serialized state of one object into another. References to objects inside the
        /// copied hierarchy point at their copies; other references are shared.
        /// </summary>
        public static void CopyFields(object from, object to, IDictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        private static object CopyValue(object value, IDictionary<Object, Object> map)
        {
            if (value == null) return null;
            var o = value as Object;
            if (!(o is null)) return map.TryGetValue(o, out var copy) ? copy : o;
            var t = value.GetType();
            if (t.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var result = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list)
            {
                var result = (IList)Activator.CreateInstance(t);
                foreach (var item in list) result.Add(CopyValue(item, map));
                return result;
            }
            var clone = Activator.CreateInstance(t, true);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
