using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;

namespace Kanga
{
    /// <summary>
    /// An object the server sends as JSON. Each subclass maps the JSON keys to its fields in
    /// AddMappings; a key missing from the JSON leaves its field as it was.
    /// </summary>
    [Serializable]
    public class ServerObjectBase
    {
        [NonSerialized]
        private Dictionary<string, FieldInfo> m_mappings;

        protected virtual void AddMappings()
        {
        }

        /// <summary>
        /// The expression names the field, as in AddMapping("key", () => field).
        /// </summary>
        protected void AddMapping<T>(string key, Expression<Func<T>> field)
        {
            m_mappings[key] = (FieldInfo)((MemberExpression)field.Body).Member;
        }

        public void Fill(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                Fill(document.RootElement);
            }
        }

        public void Fill(JsonElement data)
        {
            if (m_mappings == null)
            {
                m_mappings = new Dictionary<string, FieldInfo>();
                AddMappings();
            }

            foreach (KeyValuePair<string, FieldInfo> mapping in m_mappings)
            {
                JsonElement value;
                if (data.TryGetProperty(mapping.Key, out value))
                {
                    mapping.Value.SetValue(this, ReadValue(value, mapping.Value.FieldType));
                }
            }
        }

        private static object ReadValue(JsonElement value, Type type)
        {
            if (type == typeof(int))
            {
                return value.GetInt32();
            }
            if (type == typeof(long))
            {
                return value.GetInt64();
            }
            if (type == typeof(float))
            {
                return value.GetSingle();
            }
            if (type == typeof(bool))
            {
                return value.GetBoolean();
            }
            if (type == typeof(string))
            {
                return value.GetString();
            }
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, value.GetArrayLength());
                int i = 0;
                foreach (JsonElement element in value.EnumerateArray())
                {
                    array.SetValue(ReadValue(element, elementType), i++);
                }
                return array;
            }

            // A nested server object: a new instance filled through its own mappings.
            ServerObjectBase nested = (ServerObjectBase)Activator.CreateInstance(type);
            nested.Fill(value);
            return nested;
        }
    }
}
