// Stand-in for Unity's engine: the player loop. Engine (not a Unity type) is what the host calls: it
// runs frames (Start, Update, 2D triggers, coroutines, end of frame, pending Destroy), sends the
// lifecycle messages by reflection, keeps the scene's objects and marks objects made as assets.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> s_sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static int s_assetDepth;

        internal static bool s_inFrame;
        internal static bool s_inEndOfFrame;

        internal static bool IsCreatingAssets
        {
            get { return s_assetDepth > 0; }
        }

        // Live roots and children, in creation order.
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return s_sceneObjects.ToArray(); }
        }

        #region Host calls

        public static void Step(float deltaTime)
        {
            // What the host did between frames belongs to the frame before: its Destroys are done first.
            ProcessDestroys();
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            s_inFrame = true;
            try
            {
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
                    {
                        mb.m_started = true;
                        Messages.Send(mb, "Start");
                    }
                }
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_started && mb.isActiveAndEnabled)
                    {
                        Messages.Send(mb, "Update");
                    }
                }
                // Triggers are simulated after Update, and no FixedUpdate or LateUpdate is sent;
                // in Unity, physics and its trigger messages run in the fixed-update phase before
                // Update, and LateUpdate comes after the coroutines resumed after Update.
                Physics2D.Simulate();
                Coroutine.Resume(false);
                s_inEndOfFrame = true;
                Coroutine.Resume(true);
                ProcessDestroys();
            }
            finally
            {
                s_inFrame = false;
                s_inEndOfFrame = false;
            }
        }

        public static void Reset()
        {
            // OnDestroy handlers may make new objects: those go too.
            for (int pass = 0; pass < 4 && s_sceneObjects.Count > 0; pass++)
            {
                foreach (GameObject go in s_sceneObjects.ToArray())
                {
                    if (go.m_transform.m_parent == null)
                    {
                        DestroyNow(go);
                    }
                }
            }
            s_sceneObjects.Clear();
            s_behaviours.Clear();
            s_pendingDestroy.Clear();
            Coroutine.Clear();
            Physics2D.Clear();
            Time.Reset();
            Input.Reset();
        }

        public static IDisposable BeginAssets()
        {
            s_assetDepth++;
            return new AssetScope();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.isActiveAndEnabled)
                {
                    Messages.Send(mb, "OnApplicationPause", paused);
                }
            }
        }

        public static void QueueMouseDown()
        {
            Input.QueueMouseDown();
        }

        private sealed class AssetScope : IDisposable
        {
            public void Dispose()
            {
                s_assetDepth--;
            }
        }

        #endregion

        #region Objects and components

        internal static void Register(GameObject go)
        {
            if (!go.m_isAsset)
            {
                s_sceneObjects.Add(go);
            }
        }

        // The components of that type on active scene objects.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in s_sceneObjects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = go;
            go.m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                AddBehaviour(mb);
            }
            return c;
        }

        // Registers a behaviour and, on an active scene object, sends Awake then OnEnable.
        internal static void AddBehaviour(MonoBehaviour mb)
        {
            if (mb.m_gameObject.m_isAsset)
            {
                return;
            }
            s_behaviours.Add(mb);
            if (mb.m_gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.m_enabled && !mb.m_enableSent && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_enableSent)
            {
                mb.m_enableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        #endregion

        #region Activation

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            go.m_activeSelf = value;
            OnHierarchyActiveChanged(go, wasActive);
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (wasActive == isActive)
            {
                return;
            }
            if (isActive)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        // go has just become active in the hierarchy: Awake (the first time) and OnEnable, depth first.
        private static void Activate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb && go.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf && child.m_gameObject.activeInHierarchy)
                {
                    Activate(child.m_gameObject);
                }
            }
        }

        // go has just stopped being active in the hierarchy: OnDisable, and its coroutines end.
        private static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    Coroutine.StopAll(mb);
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                if (child.m_gameObject.m_activeSelf)
                {
                    Deactivate(child.m_gameObject);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour behaviour)
        {
            if (behaviour is MonoBehaviour mb && !mb.m_gameObject.m_isAsset && mb.m_gameObject.activeInHierarchy)
            {
                if (mb.m_enabled)
                {
                    Wake(mb);
                }
                else
                {
                    Disable(mb);
                }
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            s_pendingDestroy.Add(obj);
        }

        private static void ProcessDestroys()
        {
            // OnDestroy may queue more: those go in the same pass.
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // A GameObject goes with its children and components; any other object (a sprite, a texture)
        // only becomes equal to null.
        private static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            // A destroyed component is only flagged: it gets no OnDisable or OnDestroy, keeps its
            // coroutines and stays in its GameObject's component list; Unity sends OnDisable and
            // OnDestroy to a destroyed script, stops its coroutines and removes the component.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyHierarchy(go);
                if (go.m_transform.m_parent != null)
                {
                    go.m_transform.m_parent.m_children.Remove(go.m_transform);
                }
            }
            obj.m_destroyed = true;
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutine.StopAll(mb);
                    if (mb.m_awoken)
                    {
                        Messages.Send(mb, "OnDestroy");
                    }
                    s_behaviours.Remove(mb);
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray())
            {
                DestroyHierarchy(child.m_gameObject);
            }
            foreach (Component c in go.m_components)
            {
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_sceneObjects.Remove(go);
        }

        #endregion
    }

    // Finds and calls the message methods (Awake, Update, OnTriggerEnter2D, ...) of a script by reflection:
    // the most derived declaration on the type chain, private ones too.
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo Find(Type type, string name, Type argType)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            Type[] args = argType == null ? Type.EmptyTypes : new[] { argType };
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null)
                {
                    break;
                }
            }
            s_methods[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string name)
        {
            Invoke(target, Find(target.GetType(), name, null), null);
        }

        internal static void Send(MonoBehaviour target, string name, bool arg)
        {
            Invoke(target, Find(target.GetType(), name, typeof(bool)), new object[] { arg });
        }

        internal static void Send(MonoBehaviour target, string name, Collider2D arg)
        {
            Invoke(target, Find(target.GetType(), name, typeof(Collider2D)), new object[] { arg });
        }

        private static void Invoke(MonoBehaviour target, MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                // A Start that returns IEnumerator is called but its result is thrown away, so
                // none of its body runs; Unity runs such a Start as a coroutine.
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
