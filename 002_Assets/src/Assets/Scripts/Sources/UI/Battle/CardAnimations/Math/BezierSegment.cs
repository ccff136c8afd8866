/*
 * Immutable cubic Bezier segment of four control points, with point and first-derivative
 * evaluation handed to BezierHelper. MakeMatrix builds a transform that maps the unit segment from
 * the origin to (0,0,1) onto any from–to pair. Normalize applies its inverse to bring a curve into
 * that unit space. MakeMoveFromNormalized applies it forward to place a normalized curve between
 * new endpoints.
 */
using NorleTia;
using UnityEngine;

namespace UI.Battle.CardAnimations.Math
{
    public class BezierSegment
    {
        private readonly Vector3 _p0;
        private readonly Vector3 _p1;
        private readonly Vector3 _p2;
        private readonly Vector3 _p3;

        public BezierSegment(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            _p0 = p0;
            _p1 = p1;
            _p2 = p2;
            _p3 = p3;
        }

        /// <summary>
        /// Builds a basis whose columns are the perpendicular, the corrected up and the direction,
        /// so local z points along vDirection. For direction (0,0,1) and up (0,1,0), the
        /// perpendicular is (1,0,0) and the result is the identity. A direction parallel to up
        /// gives a zero cross product.
        /// </summary>
        public static Quaternion CreateRotationFromDirectionVector(Vector3 vDirection, Vector3 up)
        {
            var vPerpendicular = Vector3.Cross(up, vDirection);
            up = Vector3.Cross(vDirection, vPerpendicular);

            var m = new Matrix4x4(new Vector4(vPerpendicular.x, vPerpendicular.y, vPerpendicular.z, 0f),
                                  new Vector4(up.x, up.y, up.z, 0f),
                                  new Vector4(vDirection.x, vDirection.y, vDirection.z, 0f),
                                  new Vector4(0f, 0f, 0f, 1f));

            return m.rotation;
        }

        public static Matrix4x4 MakeMatrix(Vector3 from, Vector3 to, Vector3 up)
        {
            var direction = to - from;
            var rotation = CreateRotationFromDirectionVector(direction.normalized, up);
            // The uniform scale equals the distance, so local (0,0,1) lands on to; from (0,0,0) to
            // (0,0,2) gives scale 2. Equal endpoints give a zero scale.
            var matrix = Matrix4x4.TRS(from, rotation, Vector3.one * direction.magnitude);
            return matrix;
        }

        public Vector3 GetPoint(float t)
        {
            return BezierHelper.GetPoint(_p0, _p1, _p2, _p3, t);
        }

        public Vector3 GetFirstDerivative(float t)
        {
            return BezierHelper.GetFirstDerivative(_p0, _p1, _p2, _p3, t);
        }

        public BezierSegment Normalize(Vector3 up)
        {
            var m = MakeMatrix(_p0, _p3, up);
            var inv = m.inverse;
            var newCurve = new BezierSegment(
                inv.MultiplyPoint(_p0),
                inv.MultiplyPoint(_p1),
                inv.MultiplyPoint(_p2),
                inv.MultiplyPoint(_p3));
            return newCurve;
        }

        public BezierSegment Normalize()
        {
            return Normalize(Vector3.up);
        }

        public BezierSegment MakeMoveFromNormalized(Vector3 from, Vector3 to)
        {
            return MakeMoveFromNormalized(from, to, Vector3.up);
        }

        public BezierSegment MakeMoveFromNormalized(Vector3 from, Vector3 to, Vector3 up)
        {
            var m = MakeMatrix(from, to, up);
            var newCurve = new BezierSegment(
                m.MultiplyPoint(_p0),
                m.MultiplyPoint(_p1),
                m.MultiplyPoint(_p2),
                m.MultiplyPoint(_p3));
            return newCurve;
        }
    }
}
