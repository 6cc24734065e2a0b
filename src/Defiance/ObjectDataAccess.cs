/*
 * Reaches into any object's fields and properties through reflection, by a name that may be a
 * dotted path. GetObjectData walks the path one segment at a time, the typed getters convert its
 * result, and SetObjectData reuses that walk to find the owner of the last segment before writing
 * through ConvertTo.
 */
using System;
using System.Reflection;

namespace Defiance.ObjectDataAccess
{
    /// <summary> Reads and writes an object's fields and properties by name; "a.b" walks into a member's value. </summary>
    public static class ObjectDataAccessExtensions
    {
        /// <summary>
        /// Public and non-public instance members, matched without regard to case, so "Health"
        /// finds a field named health; static members are not found.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        public static object GetObjectData(this object source, string key)
        {
            // For "stats.health" the first pass reads stats from source and the second reads
            // health from that value; a field wins over a property of the same name, and indexers
            // are skipped.
            foreach (var name in key.Split('.'))
            {
                if (source == null)
                    return null;

                var type = source.GetType();
                if (type.GetField(name, Members) is FieldInfo field)
                    source = field.GetValue(source);
                else if (type.GetProperty(name, Members) is PropertyInfo property && property.GetIndexParameters().Length == 0)
                    source = property.GetValue(source);
                else
                    return null;
            }

            return source;
        }

        public static T GetObjectData<T>(this object source, string key)
        {
            var value = source.GetObjectData(key);
            if (value is T typed)
                return typed;

            // A stored int 5 read as float gives 5f; null or a value that is not IConvertible
            // gives default(T), and a failed conversion such as "abc" to int throws.
            return value is IConvertible ? (T)Convert.ChangeType(value, typeof(T)) : default;
        }

        public static int GetObjectDataAsInt(this object source, string key) => source.GetObjectData<int>(key);

        public static float GetObjectDataAsFloat(this object source, string key) => source.GetObjectData<float>(key);

        public static void SetObjectData(this object source, string key, object value)
        {
            // For "a.b.c" the owner is whatever "a.b" resolves to and the member written is c; a
            // missing owner or member, or a property with no setter, leaves everything unchanged.
            int last = key.LastIndexOf('.');
            var owner = last < 0 ? source : source.GetObjectData(key.Substring(0, last));
            string name = key.Substring(last + 1);
            if (owner == null)
                return;

            var type = owner.GetType();
            if (type.GetField(name, Members) is FieldInfo field)
                field.SetValue(owner, ConvertTo(value, field.FieldType));
            else if (type.GetProperty(name, Members) is PropertyInfo property && property.CanWrite)
                property.SetValue(owner, ConvertTo(value, property.PropertyType));
        }

        public static void SetObjectDataNumeric(this object source, string key, float value) => source.SetObjectData(key, value);

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;

            // Enums go through Convert.ToInt32, so 2f selects the member with value 2; other types
            // use ChangeType, which rounds, so 3.7f into an int field stores 4.
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt32(value));

            return Convert.ChangeType(value, type);
        }
    }
}
