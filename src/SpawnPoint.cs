/*
 * Marks where a track starts. It remembers its track index and starting direction, switches
 * between on and off animations, and places and turns a direction arrow, which is only shown if
 * the point was initialised as visible.
 */
using UnityEngine;
using UI;
using Core.Audio;
using Core.Analytics;

public class SpawnPoint : MonoBehaviour
{
	[SerializeField]
	private UIAnimator m_animator;

    [SerializeField]
    private GameObject m_arrow;

    private const string ANIM_START = "Start";
	private const string ANIM_ON = "On";
	private const string ANIM_OFF = "Off";

	private int m_trackIndex;

    private bool m_visible;
    private bool m_startsForward = true;

    public void Init(int trackIndex, bool isVisible)
    {
        m_trackIndex = trackIndex;
        // Init resets the direction to forward each time, so SetStartsForward must come after it.
        m_startsForward = true;
        m_visible = isVisible;
        // An invisible point has every child SpriteRenderer disabled, while its GameObject stays
        // active.
        if (!isVisible)
        {
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = false;
            }
        }
    }

    public void SetArrowVisible(bool visible)
    {
        m_arrow.SetActive(visible);
    }

	public void SetStartsForward (bool startsForward)
	{
		m_startsForward = startsForward;
	}

	public bool GetStartsForward () { return m_startsForward; }

    public void SetOn(bool turnOn)
    {
		m_animator.PlayAnimation(turnOn ? ANIM_ON : ANIM_OFF);
    }

	public int GetTrackIndex () { return m_trackIndex; }

    public void SetArrowPosition(Vector3 position, Vector3 direction)
    {
        // The arrow's visibility follows the flag given to Init, whatever SetArrowVisible set
        // earlier.
        m_arrow.SetActive(m_visible);
		m_arrow.transform.position = position;

        // The angle runs from world left to the direction about the z axis: a downward direction
        // gives 90 and a rightward one gives 180. Rotate adds this angle to the arrow's current
        // rotation.
        float angle = Vector3.SignedAngle(Vector3.left, direction, Vector3.forward);
        m_arrow.transform.Rotate(Vector3.forward, angle);
    }
}
