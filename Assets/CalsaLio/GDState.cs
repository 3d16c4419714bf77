/*
 * Typed wrapper over one PlayerPrefs key. Value reads the stored value when the key exists,
 * otherwise the default, and stores float and int directly, bool as int 1 or 0, and string as a
 * string. Any other T throws NotSupportedException on both read and write. CreateInstance lets
 * code holding only IGState make another state of the same T from a key and a boxed default.
 */
using System;
using UnityEngine;

namespace CalsaLio
{
    /// <summary>
    /// A value kept in PlayerPrefs under its key (float, int, bool as 0/1, string). It reads as the
    /// default until it is written.
    /// </summary>
    public class GDState<T> : IGDState
    {
        private readonly string _key;
        private readonly T _default;

        private GDState(string key, T def)
        {
            _key = key;
            _default = def;
        }

        public static GDState<T> Create(string key, T def)
        {
            return new GDState<T>(key, def);
        }

        public object CreateInstance(string keyName, object def)
        {
            // The cast throws when def is not a T, e.g. a boxed int given to a GDState<float>.
            return new GDState<T>(keyName, (T)def);
        }

        public T Value
        {
            get
            {
                // A missing key yields the default without writing it, so the key stays absent
                // until Value is set.
                if (!PlayerPrefs.HasKey(_key))
                {
                    return _default;
                }
                object value;
                if (typeof(T) == typeof(float))
                    value = PlayerPrefs.GetFloat(_key);
                else if (typeof(T) == typeof(int))
                    value = PlayerPrefs.GetInt(_key);
                else if (typeof(T) == typeof(bool))
                    value = PlayerPrefs.GetInt(_key) != 0;
                else if (typeof(T) == typeof(string))
                    value = PlayerPrefs.GetString(_key);
                else
                    throw new NotSupportedException("GDState of " + typeof(T).Name);
                return (T)value;
            }
            set
            {
                object v = value;
                if (v is float)
                    PlayerPrefs.SetFloat(_key, (float)v);
                else if (v is int)
                    PlayerPrefs.SetInt(_key, (int)v);
                else if (v is bool)
                    PlayerPrefs.SetInt(_key, (bool)v ? 1 : 0);
                else if (typeof(T) == typeof(string))
                    PlayerPrefs.SetString(_key, (string)v);
                else
                    throw new NotSupportedException("GDState of " + typeof(T).Name);
            }
        }
    }
}
