// Stand-in for Unity's engine: the camera, sprite renderers and the art assets they hold (sprites,
// textures, materials, shader property ids) and particle systems. Nothing is drawn: each keeps its
// values.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The enabled camera of an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && go.activeInHierarchy && camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Orthographic: the view is 2*orthographicSize high, centred on the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            // Always maps as an orthographic camera looking along +z and ignores the camera's
            // rotation and any perspective setting; Unity's ScreenToWorldPoint uses the camera's
            // real projection and orientation.
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(centre.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                centre.y + (position.y / Screen.height * 2f - 1f) * orthographicSize,
                centre.z + position.z);
        }
    }

    public sealed class SpriteRenderer : Component
    {
        private Material m_material;

        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;

        // Like Unity, reading the material gives this renderer its own one.
        public Material material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material();
                }
                return m_material;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public sealed class Sprite : Object
    {
        private Rect m_rect;
        private float m_pixelsPerUnit;

        private Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, m_rect = rect, m_pixelsPerUnit = pixelsPerUnit };
        }

        public Texture2D texture { get; private set; }

        public Bounds bounds
        {
            // The pivot given to Create is dropped, so the bounds are always centred on the
            // origin; in Unity a sprite's bounds centre shifts with its pivot.
            get { return new Bounds { size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f) }; }
        }
    }

    public static class Shader
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

        internal Material()
        {
        }

        public void SetFloat(int nameID, float value)
        {
            m_values[nameID] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            m_values[nameID] = value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private float m_shapeRadius = 1f;

        // A view of this system's shape settings: values set on a copy are set on the system.
        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_system;

            internal ShapeModule(ParticleSystem system)
            {
                m_system = system;
            }

            public float radius
            {
                get { return m_system.m_shapeRadius; }
                set { m_system.m_shapeRadius = value; }
            }
        }
    }
}
