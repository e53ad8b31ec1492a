/*
 * A sprite-based track image that swaps its renderer tint between a normal and a highlight colour.
 * It moves itself last among its siblings on every highlight call.
 */
using UnityEngine;

public class RenderedTrackImageBase : MonoBehaviour
{
    [SerializeField] protected SpriteRenderer   m_spriteRenderer;
    [SerializeField] protected Color            m_normalColor;
    [SerializeField] protected Color            m_highlightColor;

    public virtual void SetSprite(Sprite sprite)
    {
        m_spriteRenderer.sprite = sprite;
    }

    public virtual void ShowAsHighlighted(bool highlighted)
    {
        m_spriteRenderer.color = highlighted ? m_highlightColor : m_normalColor;
        // Runs on un-highlighting too, so any call moves the image to the last sibling position.
        transform.SetAsLastSibling();
    }

    public float GetSpriteBoundsX()
    {
        return m_spriteRenderer.sprite.bounds.size.x;
    }
}
