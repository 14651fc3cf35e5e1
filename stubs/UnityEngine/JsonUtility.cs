// Stand-in for Unity's JsonUtility: the fields Unity serializes (public or [SerializeField], of
// serializable types) written as JSON and read back onto a new object; fields missing from the
// text keep the values the constructor gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            // This stub creates an instance of any type, including Object subclasses. Unity's
            // FromJson refuses types derived from MonoBehaviour or ScriptableObject with an
            // ArgumentException and leaves those to FromJsonOverwrite.
            object target = Activator.CreateInstance(type, true);
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                ReadObject(document.RootElement, target);
            }
            return target;
        }

        static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in Serializer.SerializedFields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType, depth + 1);
            }
            writer.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                writer.WriteStartObject();
                writer.WriteNumber("instanceID", value == null ? 0 : ((Object)value).GetInstanceID());
                writer.WriteEndObject();
            }
            else if (type == typeof(string))
            {
                writer.WriteStringValue((string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (type.IsEnum)
            {
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type.IsPrimitive)
            {
                writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IList)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    WriteValue(writer, item, element, depth + 1);
                }
                writer.WriteEndArray();
            }
            else if (value == null && (type.IsArray || type.IsGenericType))
            {
                writer.WriteStartArray();
                writer.WriteEndArray();
            }
            else
            {
                WriteObject(writer, value ?? Activator.CreateInstance(type, true), depth);
            }
        }

        static void ReadObject(JsonElement element, object target)
        {
            foreach (FieldInfo field in Serializer.SerializedFields(target.GetType()))
            {
                JsonElement property;
                if (element.TryGetProperty(field.Name, out property))
                {
                    field.SetValue(target, ReadValue(property, field.FieldType, field.GetValue(target)));
                }
            }
        }

        static object ReadValue(JsonElement element, Type type, object current)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                return current;
            }
            if (type == typeof(string))
            {
                return element.ValueKind == JsonValueKind.String ? element.GetString() : current;
            }
            if (type == typeof(bool))
            {
                return element.ValueKind == JsonValueKind.True;
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, element.GetInt64());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(element.GetRawText(), type, CultureInfo.InvariantCulture);
            }
            if (element.ValueKind == JsonValueKind.Array)
            {
                Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = new List<object>();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    items.Add(ReadValue(item, itemType, null));
                }
                IList list = type.IsArray ? (IList)Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            if (element.ValueKind == JsonValueKind.Object)
            {
                object target = current ?? Activator.CreateInstance(type, true);
                ReadObject(element, target);
                return target;
            }
            return current;
        }
    }
}
