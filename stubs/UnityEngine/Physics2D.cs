// Stand-in for Unity's engine: 2D physics cut down to circle triggers. After each frame's Update every
// pair of enabled circle colliders on active objects that starts to overlap gets OnTriggerEnter2D, sent
// to the scripts of both objects.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    internal static class Physics2D
    {
        private static HashSet<(CircleCollider2D, CircleCollider2D)> s_touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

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

            HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    float reach = a.WorldRadius + b.WorldRadius;
                    // isTrigger is never read, so any two overlapping circles count, while Unity
                    // sends trigger messages only when one collider is a trigger and one object
                    // has a Rigidbody2D.
                    if (a.m_gameObject != b.m_gameObject && (a.transform.position - b.transform.position).sqrMagnitude < reach * reach)
                    {
                        touching.Add((a, b));
                    }
                }
            }

            // Pairs that stop overlapping are simply dropped here, with no OnTriggerExit2D as
            // Unity sends.
            HashSet<(CircleCollider2D, CircleCollider2D)> previous = s_touching;
            s_touching = touching;
            foreach ((CircleCollider2D a, CircleCollider2D b) in touching)
            {
                if (!previous.Contains((a, b)))
                {
                    Send(a, b);
                    Send(b, a);
                }
            }
        }

        private static void Send(CircleCollider2D to, CircleCollider2D other)
        {
            foreach (MonoBehaviour mb in to.m_gameObject.GetComponents<MonoBehaviour>())
            {
                Messages.Send(mb, "OnTriggerEnter2D", other);
            }
        }

        internal static void Clear()
        {
            s_touching.Clear();
        }
    }
}
