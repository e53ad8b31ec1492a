// Stand-in for the BG Curve plug-in's maths component (BansheeGz.BGSpline.Components.BGCcMath):
// cubic Bezier positions along the curve on the same GameObject, by arc length in world units.
using System.Collections.Generic;
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    public class BGCcMath : MonoBehaviour
    {
        private const int SAMPLES_PER_SEGMENT = 32;

        private BGCurve m_curve;
        private int m_builtVersion = -1;
        private Vector3[] m_builtFrame;
        // Four world-space Bezier control points per segment.
        private readonly List<Vector3> m_controls = new List<Vector3>();
        // Sample k lies at curve parameter k / SAMPLES_PER_SEGMENT; m_distances[k] is the length up to it.
        private readonly List<Vector3> m_samples = new List<Vector3>();
        private readonly List<float> m_distances = new List<float>();

        public float GetDistance()
        {
            Build();
            return m_distances[m_distances.Count - 1];
        }

        public Vector3 CalcPositionByDistance(float distance)
        {
            Build();
            return Evaluate(ParameterAtDistance(distance));
        }

        public Vector3 CalcPositionByClosestPoint(Vector3 point, out float distance)
        {
            Build();
            distance = 0f;

            // Nearest point on the sampled polyline, then the curve position at that distance.
            float best = float.MaxValue;
            for (int k = 0; k < m_samples.Count - 1; k++)
            {
                Vector3 a = m_samples[k];
                Vector3 ab = m_samples[k + 1] - a;
                float lengthSq = Vector3.Dot(ab, ab);
                float f = lengthSq > 0f ? Mathf.Clamp01(Vector3.Dot(point - a, ab) / lengthSq) : 0f;
                Vector3 offset = a + ab * f - point;
                float distSq = Vector3.Dot(offset, offset);
                if (distSq < best)
                {
                    best = distSq;
                    distance = Mathf.Lerp(m_distances[k], m_distances[k + 1], f);
                }
            }
            return CalcPositionByDistance(distance);
        }

        private float ParameterAtDistance(float distance)
        {
            int last = m_distances.Count - 1;
            if (distance <= 0f)
            {
                return 0f;
            }
            if (distance >= m_distances[last])
            {
                return last / (float)SAMPLES_PER_SEGMENT;
            }

            int index = m_distances.BinarySearch(distance);
            if (index < 0)
            {
                index = ~index - 1;
            }
            float span = m_distances[index + 1] - m_distances[index];
            float f = span > 0f ? (distance - m_distances[index]) / span : 0f;
            return (index + f) / SAMPLES_PER_SEGMENT;
        }

        private Vector3 Evaluate(float parameter)
        {
            int segments = m_controls.Count / 4;
            int segment = Mathf.Min(Mathf.FloorToInt(parameter), segments - 1);
            float t = parameter - segment;
            float u = 1f - t;
            int c = segment * 4;
            return m_controls[c] * (u * u * u) + m_controls[c + 1] * (3f * u * u * t) + m_controls[c + 2] * (3f * u * t * t) + m_controls[c + 3] * (t * t * t);
        }

        // Rebuilds the control points and the distance table when the curve's points or Closed have
        // changed, or its transform has moved, turned or scaled.
        private void Build()
        {
            if (m_curve == null)
            {
                m_curve = GetComponent<BGCurve>();
            }

            Transform tf = m_curve.transform;
            Vector3[] frame = { tf.TransformPoint(Vector3.zero), tf.TransformPoint(Vector3.right), tf.TransformPoint(Vector3.up), tf.TransformPoint(Vector3.forward) };
            if (m_builtVersion == m_curve.Version && m_builtFrame != null && SameFrame(frame))
            {
                return;
            }
            m_builtVersion = m_curve.Version;
            m_builtFrame = frame;

            m_controls.Clear();
            m_samples.Clear();
            m_distances.Clear();

            BGCurvePoint[] points = m_curve.Points;
            int segments = m_curve.Closed ? points.Length : points.Length - 1;
            for (int i = 0; i < segments; i++)
            {
                BGCurvePoint from = points[i];
                BGCurvePoint to = points[(i + 1) % points.Length];
                m_controls.Add(tf.TransformPoint(from.PositionLocal));
                m_controls.Add(tf.TransformPoint(from.PositionLocal + from.ControlSecondLocal));
                m_controls.Add(tf.TransformPoint(to.PositionLocal + to.ControlFirstLocal));
                m_controls.Add(tf.TransformPoint(to.PositionLocal));
            }

            int sampleCount = segments * SAMPLES_PER_SEGMENT;
            for (int k = 0; k <= sampleCount; k++)
            {
                Vector3 sample = Evaluate(k / (float)SAMPLES_PER_SEGMENT);
                m_distances.Add(k == 0 ? 0f : m_distances[k - 1] + Vector3.Distance(m_samples[k - 1], sample));
                m_samples.Add(sample);
            }
        }

        private bool SameFrame(Vector3[] frame)
        {
            for (int i = 0; i < frame.Length; i++)
            {
                if (frame[i] != m_builtFrame[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
