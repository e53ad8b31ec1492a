using UnityEngine;
using BansheeGz.BGSpline.Components;

/// <summary>
/// A beat travelling along its track by distance: round and round a closed track, back and forth
/// on an open one. Touching another ball loses the level.
/// </summary>
public class Ball : MonoBehaviour
{
    private BGCcMath m_math;
    private float m_startDistance;
    private float m_distance;
    private float m_totalDistance;
    private bool m_closed;
    private bool m_startsForward;
    private bool m_forward;

    public void Initialise(BGCcMath math, float startDistance, float totalDistance, bool closed, bool forward)
    {
        m_math = math;
        m_startDistance = startDistance;
        m_totalDistance = totalDistance;
        m_closed = closed;
        m_startsForward = forward;
        ResetBallPosition();
    }

    /// <summary>
    /// A negative delta runs a closed track the other way; on an open track the ball's own
    /// direction decides, and it turns back at either end.
    /// </summary>
    public void ProcessMovement(float distanceDelta)
    {
        if (m_closed)
        {
            m_distance = (m_distance + distanceDelta) % m_totalDistance;
            if (m_distance < 0f)
            {
                m_distance += m_totalDistance;
            }
        }
        else
        {
            m_distance += m_forward ? distanceDelta : -distanceDelta;
            while (m_distance > m_totalDistance || m_distance < 0f)
            {
                m_distance = m_distance > m_totalDistance ? 2f * m_totalDistance - m_distance : -m_distance;
                m_forward = !m_forward;
            }
        }
        transform.position = m_math.CalcPositionByDistance(m_distance);
    }

    public void ResetBallPosition()
    {
        m_distance = m_startDistance;
        m_forward = m_startsForward;
        transform.position = m_math.CalcPositionByDistance(m_distance);
    }

    public void SetColour(BeatColourData colourData)
    {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].color = colourData.m_bodyColour;
        }
    }

    public float GetColliderRadius()
    {
        return GetComponent<CircleCollider2D>().radius * transform.lossyScale.x;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Ball>() != null && !DebuggingGUI.IsInvincible)
        {
            GameEvents.SendBallsCollidedEvent();
        }
    }
}
