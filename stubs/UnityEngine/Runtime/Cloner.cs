// Stand-in for Unity's engine: Instantiate. A GameObject is cloned with its whole hierarchy; each
// component's serialized fields (public, or [SerializeField]) are copied through its type chain, and any
// reference to an object or component inside the original hierarchy is pointed at its clone (also inside
// arrays, lists and [Serializable] classes). Then the clone's active scripts get Awake and OnEnable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent)
        {
            GameObject sourceObject = original as GameObject ?? ((Component)original).m_gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CreateShell(sourceObject, map, null);
            root.m_name = sourceObject.m_name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, pair.Value, source.GetType(), map);
                    if (source is Behaviour b)
                    {
                        ((Behaviour)pair.Value).m_enabled = b.m_enabled;
                    }
                }
            }

            if (parent != null)
            {
                root.m_transform.m_parent = parent;
                parent.m_children.Add(root.m_transform);
            }
            root.m_activeSelf = sourceObject.m_activeSelf;
            Engine.OnHierarchyActiveChanged(root, false);
            return (Object)map[original];
        }

        // Makes the clone's objects and components (the root inactive, so nothing is woken yet).
        private static GameObject CreateShell(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            GameObject clone = new GameObject(source.m_name, source.m_transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            Transform transform = clone.m_transform;
            transform.CopyFrom(source.m_transform);
            clone.m_activeSelf = parent != null && source.m_activeSelf;
            if (parent != null)
            {
                transform.m_parent = parent;
                parent.m_children.Add(transform);
            }
            clone.tag = source.tag;
            map[source] = clone;
            map[source.m_transform] = transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = clone;
                clone.m_components.Add(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb)
                {
                    Engine.AddBehaviour(mb);
                }
            }
            foreach (Transform child in source.m_transform.m_children)
            {
                CreateShell(child.m_gameObject, map, transform);
            }
            return clone;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = t.Assembly == s_engine;
                foreach (FieldInfo field in t.GetFields(FIELDS))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !(engine || field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        || !(engine || IsSerializable(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElementSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElementSerializable(type.GetGenericArguments()[0]);
            }
            return IsElementSerializable(type);
        }

        private static bool IsElementSerializable(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || (type.IsValueType && type.Assembly == s_engine)
                || (!type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type));
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if (type.IsValueType && type.Assembly == s_engine)
            {
                return value;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type))
            {
                return value;
            }
            // The copy is built from the value's runtime type, so an instance of a derived class
            // stays derived; Unity's serializer, outside SerializeReference, rebuilds such a field
            // as its declared type and drops the derived fields.
            object clone = type.IsValueType || type.GetConstructor(FIELDS & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(type)
                : Activator.CreateInstance(type, true);
            // Nesting is followed with no depth limit, whereas Unity's serializer stops at ten
            // levels of nested serializable classes.
            CopyFields(value, clone, type, map);
            return clone;
        }
    }
}
