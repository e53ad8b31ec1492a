/*
 * Serializable set of colours, a particle gradient and a sprite describing one beat's look.
 */
using UnityEngine;

[System.Serializable]
public class BeatColourData
{
    public string name;
    public Color m_bodyColour;
    public Color m_outerGlow;
    public Color m_innerGlow;
    public Gradient m_particleGradient;
    public Sprite m_sprite;
}
