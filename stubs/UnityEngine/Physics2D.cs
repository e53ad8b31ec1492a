// Stand-in for Unity's engine: 2D physics cut down to circle triggers. After each frame's Update every
// pair of enabled circle colliders on active objects that starts to overlap gets OnTriggerEnter2D, and
// OnTriggerExit2D when it separates, sent to the scripts of both objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponent<Rigidbody2D>(); }
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector3 WorldCentre
        {
            get { return transform.TransformPoint(offset); }
        }

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public bool isKinematic;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public bool simulated = true;
    }

    public static class Physics2D
    {
        private static Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)> s_touching = new Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)>();

        internal static void Simulate()
        {
            List<CircleCollider2D> colliders = new List<CircleCollider2D>();
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (CircleCollider2D c in go.GetComponents<CircleCollider2D>())
                    {
                        if (c.enabled)
                        {
                            colliders.Add(c);
                        }
                    }
                }
            }

            Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)> touching = new Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.m_gameObject == (object)b.m_gameObject)
                    {
                        continue;
                    }
                    float reach = a.WorldRadius + b.WorldRadius;
                    if ((a.WorldCentre - b.WorldCentre).sqrMagnitude < reach * reach)
                    {
                        touching[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                    }
                }
            }

            Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)> previous = s_touching;
            s_touching = touching;
            foreach (KeyValuePair<(int, int), (CircleCollider2D, CircleCollider2D)> pair in touching)
            {
                if (!previous.ContainsKey(pair.Key))
                {
                    Send(pair.Value.Item1, pair.Value.Item2, "OnTriggerEnter2D");
                }
            }
            foreach (KeyValuePair<(int, int), (CircleCollider2D, CircleCollider2D)> pair in previous)
            {
                if (!touching.ContainsKey(pair.Key) && pair.Value.Item1 != null && pair.Value.Item2 != null)
                {
                    Send(pair.Value.Item1, pair.Value.Item2, "OnTriggerExit2D");
                }
            }
        }

        private static void Send(CircleCollider2D a, CircleCollider2D b, string message)
        {
            foreach (MonoBehaviour mb in a.m_gameObject.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, message, b);
            }
            foreach (MonoBehaviour mb in b.m_gameObject.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, message, a);
            }
        }

        internal static void Clear()
        {
            s_touching = new Dictionary<(int, int), (CircleCollider2D, CircleCollider2D)>();
        }
    }
}
