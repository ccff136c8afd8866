namespace Utils.Ngui
{
	using UnityEngine;

	public static class BoundsExtension
	{
		/// <summary> The bounds seen along the z axis: a rectangle in x and y. </summary>
		public static Rect ToRect2D(this Bounds bounds)
		{
			return new Rect(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
		}
	}
}
