// Stand-in for Unity's Splines package (not rebuilt): an open Bézier spline, its container component and EvaluatePosition.
using System.Collections.Generic;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    public struct BezierKnot
    {
        // Tangents are relative to the knot position, as in Unity (knot rotation is not modelled).
        public float3 Position;
        public float3 TangentIn;
        public float3 TangentOut;
    }

    public class Spline
    {
        private readonly List<BezierKnot> _knots = new List<BezierKnot>();

        public int Count => _knots.Count;

        public BezierKnot this[int p_index] => _knots[p_index];
    }

    public sealed class SplineContainer : Component
    {
        public Spline Spline { get; } = new Spline();
    }

    public static class SplineUtility
    {
        /// <summary>
        /// Each curve's length is approximated by 32 straight chords. The spline is always treated
        /// as open, with no segment from the last knot back to the first, which Unity adds when
        /// Spline.Closed is set.
        /// </summary>
        private const int SAMPLES_PER_CURVE = 32;

        // p_t is normalized over the spline's length (0 = first knot, 1 = last knot), as in Unity.
        public static float3 EvaluatePosition(Spline p_spline, float p_t)
        {
            if (p_spline.Count == 0)
            {
                return default;
            }
            if (p_spline.Count == 1)
            {
                return p_spline[0].Position;
            }
            int curveCount = p_spline.Count - 1;
            var lengths = new float[curveCount];
            float total = 0f;
            for (int i = 0; i < curveCount; i++)
            {
                lengths[i] = CurveLength(p_spline, i);
                total += lengths[i];
            }
            float target = Mathf.Clamp01(p_t) * total;
            for (int i = 0; i < curveCount; i++)
            {
                if (target <= lengths[i] || i == curveCount - 1)
                {
                    return PositionAtDistance(p_spline, i, target);
                }
                target -= lengths[i];
            }
            return p_spline[curveCount].Position;
        }

        private static Vector3 Evaluate(Spline p_spline, int p_curve, float p_t)
        {
            BezierKnot a = p_spline[p_curve];
            BezierKnot b = p_spline[p_curve + 1];
            Vector3 p0 = a.Position;
            Vector3 p1 = p0 + a.TangentOut;
            Vector3 p3 = b.Position;
            Vector3 p2 = p3 + b.TangentIn;
            float u = 1f - p_t;
            return p0 * (u * u * u) + p1 * (3f * u * u * p_t) + p2 * (3f * u * p_t * p_t) + p3 * (p_t * p_t * p_t);
        }

        private static float CurveLength(Spline p_spline, int p_curve)
        {
            float length = 0f;
            Vector3 previous = Evaluate(p_spline, p_curve, 0f);
            for (int s = 1; s <= SAMPLES_PER_CURVE; s++)
            {
                Vector3 point = Evaluate(p_spline, p_curve, (float)s / SAMPLES_PER_CURVE);
                length += Vector3.Distance(previous, point);
                previous = point;
            }
            return length;
        }

        private static Vector3 PositionAtDistance(Spline p_spline, int p_curve, float p_distance)
        {
            Vector3 previous = Evaluate(p_spline, p_curve, 0f);
            for (int s = 1; s <= SAMPLES_PER_CURVE; s++)
            {
                Vector3 point = Evaluate(p_spline, p_curve, (float)s / SAMPLES_PER_CURVE);
                float step = Vector3.Distance(previous, point);
                if (p_distance <= step)
                {
                    return step <= 0f ? point : Vector3.Lerp(previous, point, p_distance / step);
                }
                p_distance -= step;
                previous = point;
            }
            return previous;
        }
    }
}
