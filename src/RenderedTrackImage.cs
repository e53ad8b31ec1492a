/*
 * A track image drawn with its own material instance. Setting a sprite stores the texture's
 * per-pixel UV size in the shader. Highlighting sets the shader colour and moves the image last
 * among its siblings. The material instance is destroyed with the object.
 */
using UnityEngine;

public class RenderedTrackImage : RenderedTrackImageBase
{
    protected static class Uniforms
    {
        public static readonly int _XPixelSize = Shader.PropertyToID("_XPixelSize");
        public static readonly int _YPixelSize = Shader.PropertyToID("_YPixelSize");

        public static readonly int _Color = Shader.PropertyToID("_Color");
    }

    private Material m_material;
    
    public override void SetSprite(Sprite sprite)
    {
        base.SetSprite(sprite);

        // One texel as a UV fraction: a 512-pixel-wide texture gives 1/512, about 0.00195.
        float width = (float) (1d / m_spriteRenderer.sprite.texture.width);
        float height = (float) (1d / m_spriteRenderer.sprite.texture.height);

        m_material = m_spriteRenderer.material;
        m_material.SetFloat(Uniforms._XPixelSize, width);
        m_material.SetFloat(Uniforms._YPixelSize, height);
    }

    public override void ShowAsHighlighted(bool highlighted)
    {
        transform.SetAsLastSibling();
        // Colours through the material rather than the renderer tint. SetSprite must run first, or
        // m_material is still null.
        m_material.SetColor(Uniforms._Color, highlighted ? m_highlightColor : m_normalColor);
    }

    private void OnDestroy()
    {
        // The instance made by reading .material is this object's to destroy.
        if (m_material != null)
        {
            Destroy(m_material);
        }
    }
}
