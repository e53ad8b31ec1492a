// Stand-in for Unity's engine: GameObject with its components, Component, Behaviour and MonoBehaviour
// (lifecycle messages are sent by the runtime in Runtime/Engine.cs, coroutines in Runtime/Coroutines.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;

        public string tag = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            m_isAsset = Engine.IsCreatingAssets;
            m_transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform))
                {
                    AddComponent(t);
                }
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_isAsset || m_destroyed)
                {
                    return false;
                }
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            Engine.SetActive(this, value);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        // Active objects only, this one and its children depth first.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            CollectInChildren(this, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> found)
        {
            if (!go.m_activeSelf)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                CollectInChildren(child.m_gameObject, found);
            }
        }

        #endregion

        #region Find

        /// <summary>
        /// A name containing '/' is compared here only as a whole name, while Unity's
        /// GameObject.Find reads it as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.m_name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        #endregion
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.m_transform; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Engine.OnEnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_enabled && m_gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_enableSent;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutine.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutine.StopAll(this);
        }
    }
}
