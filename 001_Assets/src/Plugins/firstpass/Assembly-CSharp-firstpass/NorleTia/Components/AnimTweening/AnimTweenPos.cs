/*
 * Moves this transform along the straight line between two transforms every LateUpdate.
 */
using UnityEngine;

namespace NorleTia.Components.AnimTweening
{
	public class AnimTweenPos : MonoBehaviour
	{
		public Transform from;
		public Transform to;
		public float value;

		void LateUpdate()
		{
			// value 0 gives from, 1 gives to, and 0.25 gives three quarters of from plus one
			// quarter of to; values outside 0..1 extrapolate.
			transform.position = from.position * (1 - value) + to.position * value;
		}
	}
}
