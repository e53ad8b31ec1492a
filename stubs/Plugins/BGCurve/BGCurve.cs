// Stand-in for the BG Curve plug-in (BansheeGz.BGSpline.Curve): a curve made of points, each with
// its own Bezier handles, kept in the curve's local space.
using System.Collections.Generic;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurve : MonoBehaviour
    {
        private readonly List<BGCurvePoint> m_points = new List<BGCurvePoint>();
        private bool m_closed;

        // Bumped whenever the points or Closed change, so the maths component knows to rebuild.
        internal int Version { get; private set; }

        public bool Closed
        {
            get { return m_closed; }
            set
            {
                if (m_closed != value)
                {
                    m_closed = value;
                    Version++;
                }
            }
        }

        public BGCurvePoint[] Points
        {
            get { return m_points.ToArray(); }
        }

        public int PointsCount
        {
            get { return m_points.Count; }
        }

        public void AddPoint(BGCurvePoint point)
        {
            m_points.Add(point);
            Version++;
        }
    }

    // A curve point: its position in the curve's local space and its two handles, relative to the
    // position. The callers give world coordinates: they are converted through the curve's transform
    // as it is when the point is made.
    public class BGCurvePoint
    {
        public enum ControlTypeEnum
        {
            BezierIndependant
        }

        public Vector3 PositionLocal { get; private set; }
        public Vector3 ControlFirstLocal { get; private set; }
        public Vector3 ControlSecondLocal { get; private set; }

        public BGCurvePoint(BGCurve curve, Vector3 position, ControlTypeEnum controlType, Vector3 controlFirst, Vector3 controlSecond, bool useWorldCoordinates)
        {
            Transform tf = curve.transform;
            PositionLocal = tf.InverseTransformPoint(position);
            ControlFirstLocal = tf.InverseTransformPoint(controlFirst) - PositionLocal;
            ControlSecondLocal = tf.InverseTransformPoint(controlSecond) - PositionLocal;
        }
    }
}
