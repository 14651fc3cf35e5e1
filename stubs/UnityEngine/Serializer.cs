// Stand-in for Unity's serializer as Instantiate and the inspector use it: which fields are
// serialized, the defaults a serialized field never lacks, and copying a component's fields with
// references inside a copied tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Game types have their fields chosen by Unity's rules, while the engine's own types copy
    /// every field that is not NonSerialized, readonly, constant or a delegate. A copy points its
    /// Object references at the matching copies through the source-to-copy map.
    /// </summary>
    internal static class Serializer
    {
        const int MaxDepth = 7;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static bool IsEngineType(Type type)
        {
            return type.Assembly == engineAssembly;
        }

        /// <summary>Unity's rule for game types; the engine's own types copy every field not marked NonSerialized.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> found = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(Declared))
                {
                    if (field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (IsEngineType(t))
                    {
                        if (!field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        {
                            found.Add(field);
                        }
                    }
                    else if (!field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && IsSerializable(field.FieldType, 0))
                    {
                        found.Add(field);
                    }
                }
            }
            fields = found.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type type, int depth)
        {
            if (depth > 1)
            {
                return false;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), depth + 1);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0], depth + 1);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                return false;
            }
            // The runtime's own types (object, dictionaries ...) are not serialized, whatever their attributes.
            return type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) && (!type.IsGenericType || typeof(UnityEventBase).IsAssignableFrom(type));
        }

        /// <summary>Serialized strings, arrays, lists and serializable classes are never null in Unity.</summary>
        internal static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        static void FillDefaults(object target, int depth)
        {
            if (depth > MaxDepth || IsEngineType(target.GetType()))
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                if (IsEngineType(field.DeclaringType) || field.GetValue(target) != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                object value = null;
                if (type == typeof(string))
                {
                    value = string.Empty;
                }
                else if (type.IsArray)
                {
                    value = Array.CreateInstance(type.GetElementType(), 0);
                }
                else if (type.IsClass && !typeof(Object).IsAssignableFrom(type))
                {
                    value = Create(type);
                    if (value != null)
                    {
                        FillDefaults(value, depth + 1);
                    }
                }
                if (value != null)
                {
                    field.SetValue(target, value);
                }
            }
        }

        static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            CopyFields(source, target, map, 0);
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            Object obj = value as Object;
            if (obj != null || value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            // Past MaxDepth a nested class, list or array is returned as it is, so the original
            // and the copy share one instance, unlike Unity, which copies serialized class
            // instances by value.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || depth > MaxDepth)
            {
                return value;
            }
            if (value is UnityEventBase)
            {
                return ((UnityEventBase)value).CloneFor(map);
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (value is IDictionary && type.IsGenericType)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy[entry.Key] = CopyValue(entry.Value, map, depth + 1);
                }
                return copy;
            }
            if (IsEngineType(type) && type.IsValueType)
            {
                return value;
            }
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.IsValueType ? value : Create(type);
                object boxed = type.IsValueType ? RuntimeBox(value) : copy;
                CopyFields(value, boxed, map, depth + 1);
                return boxed;
            }
            return value;
        }

        static object RuntimeBox(object value)
        {
            // A boxed struct copied by MemberwiseClone, so the copy's fields can be set in place.
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return clone.Invoke(value, null);
        }
    }
}
