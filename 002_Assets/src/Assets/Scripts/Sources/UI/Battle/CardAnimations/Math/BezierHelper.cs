/*
 * Both methods clamp t and compute in Bernstein form: GetPoint gives the position on the curve and
 * GetFirstDerivative gives its tangent.
 */
using UnityEngine;

namespace UI.Battle.CardAnimations.Math
{
    /// <summary> The cubic Bezier curve through p0..p3, at t in [0, 1]. </summary>
    public static class BezierHelper
    {
        public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            // Clamping first means t = 1.5 gives p3 and t = -1 gives p0.
            t = Mathf.Clamp01(t);
            float u = 1f - t;
            return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
        }

        public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            t = Mathf.Clamp01(t);
            float u = 1f - t;
            // At t = 0 this reduces to 3(p1 - p0), the direction in which the curve leaves p0.
            return 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
        }
    }
}
