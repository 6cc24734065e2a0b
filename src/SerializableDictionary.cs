/*
 * Provides dictionary-like and list wrappers that Unity can serialize, since its serializer
 * handles List fields but not Dictionary. SerializableDictionary keeps keys and values in two
 * parallel lists, where a key's position matches its value's position, and every lookup is a
 * linear search over Keys. SerializableList wraps a single list and can hand out either the live
 * list or a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Archmage
{
    [Serializable]
    public class SerializableDictionary<Key, Value>
    {
        [SerializeField]
        public List<Key> Keys = new List<Key>();
        [SerializeField]
        public List<Value> Values = new List<Value>();

        public bool ContainsKey(Key key)
        {
            return Keys.Contains(key);
        }

        public bool ContainsValue(Value value)
        {
            return Values.Contains(value);
        }

        /// <summary>
        /// Appends to both lists together so positions stay paired; a key that is already present
        /// leaves both lists unchanged and returns false.
        /// </summary>
        public bool TryAdd(Key key, Value value)
        {
            if (Keys.Contains(key)) return false;
            Keys.Add(key);
            Values.Add(value);
            return true;
        }

        public bool TryGetValue(Key key, out Value value)
        {
            if (Keys.Contains(key))
            {
                value = this[key];
                return true;
            }

            value = default(Value);
            return false;
        }

        public void Clear()
        {
            Keys.Clear();
            Values.Clear();
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, and Values[i] throws if Values is shorter than
        /// Keys; both lists are public, so direct edits to them must keep them paired and the keys
        /// distinct.
        /// </summary>
        public Dictionary<Key, Value> ToDictionary()
        {
            var dict = new Dictionary<Key, Value>();
            for (int i = 0, count = Keys.Count; i < count; i++)
            {
                dict.Add(Keys[i], Values[i]);
            }
            return dict;
        }

        public Value this[Key flag]
        {
            get
            {
                // A missing key gives -1 here, and Values[-1] throws ArgumentOutOfRangeException,
                // so use TryGetValue when the key may be absent.
                var keyIndex = Keys.IndexOf(flag);
                return Values[keyIndex];
            }
            set
            {
                var index = Keys.IndexOf(flag);
                if (index != -1)
                {
                    Values[index] = value;
                    return;
                }
                // A new key is appended to both lists, so the setter adds as well as replaces.
                Keys.Add(flag);
                Values.Add(value);
            }
        }
    }
    [Serializable]
    public class SerializableList<Type>
    {
        [SerializeField]
        public List<Type> Values = new List<Type>();

        /// <summary>
        /// Returns the stored list itself, so changes made through it change this object; ToList
        /// returns a copy instead.
        /// </summary>
        public List<Type> GetList()
        {
            return Values;
        }

        public Type this[int index]
        {
            get { return Values[index]; }
            set { Values[index] = value; }
        }

        public void Add(Type instance)
        {
            Values.Add(instance);
        }

        public int Count()
        {
            return Values.Count;
        }

        public List<Type> ToList()
        {
            return new List<Type>(Values);
        }
    }
}
