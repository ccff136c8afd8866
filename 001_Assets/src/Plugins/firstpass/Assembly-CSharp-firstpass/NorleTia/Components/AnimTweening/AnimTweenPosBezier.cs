/*
 * Places this transform on a Bezier curve whose control points are the points transforms,
 * evaluated each LateUpdate at parameter value.
 */
using UnityEngine;

namespace NorleTia.Components.AnimTweening
{
	public class AnimTweenPosBezier : MonoBehaviour
	{
		public Transform[] points;
		public float 	   value;  // time

		Vector3[] 		   _positions;

		void Start()
		{
			InitPositions();
		}

		void LateUpdate()
		{
			// When points has fewer entries than the buffer, the buffer is rebuilt to match.
			if (_positions.Length > points.Length)
				InitPositions();

			var y = value;
			var x = 1 - value;

			for (var i = 0; i < points.Length; ++i)
				_positions[i] = points[i].position;

			// In-place repeated interpolation: each pass blends neighbours and shortens the live
			// range by one. Because i rises, _positions[i+1] still holds the previous pass's
			// value. With three points this gives a quadratic curve in _positions[0].
			for (int j = _positions.Length - 1; j > 0; --j)
				for (int i = 0; i < j; ++i)
					_positions[i] = _positions[i]*x + _positions[i+1]*y;

			transform.position = _positions[0];
		}

		void InitPositions()
		{
			_positions = new Vector3[points.Length];
		}
	}
}
