// Stand-in for Unity's engine: the root Object (names, instance ids, destroyed objects equal to null),
// Instantiate/Destroy/Find, ScriptableObject and the attributes scripts put on their classes and fields.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextInstanceId;

        private int m_instanceId = ++s_nextInstanceId;
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return this is Component c ? c.m_gameObject.m_name : m_name; }
            set
            {
                if (this is Component c)
                {
                    c.m_gameObject.m_name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return m_instanceId;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_destroyed;
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.m_destroyed;
        }

        #region Instantiate / Destroy

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        // The callers keep the local position, rotation and scale (worldPositionStays false).
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored here, whereas Unity with true adjusts the clone's
            // local values so that its world position stays the same.
            return (T)Cloner.Instantiate(original, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj);
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindLive(typeof(T)))
            {
                return (T)o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Only the constructor runs here, while Unity's CreateInstance also sends Awake and
            // OnEnable to the new instance.
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    #region Attributes

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
    }

    #endregion
}
