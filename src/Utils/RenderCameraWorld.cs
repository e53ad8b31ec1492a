// Stand-in for the renderer: capturing the world camera gives a blank texture of the size asked
// for (there is no rendering).
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Captures what the world camera shows into a texture: SetupCapture is yielded, the capture
    /// is taken at the end of that frame and RetrieveTexture hands it over.
    /// </summary>
    public class RenderCameraWorld : Core.Utils.MonoSingleton<RenderCameraWorld>
    {
        private int m_width;
        private int m_height;

        public WaitForEndOfFrame SetupCapture(int width, int height)
        {
            m_width = width;
            m_height = height;
            return new WaitForEndOfFrame();
        }

        public Texture2D RetrieveTexture()
        {
            return new Texture2D(m_width, m_height);
        }
    }
}
