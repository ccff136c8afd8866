/*
 * Integer rectangle stored as x, y, width and height; right, bottom and max are derived by
 * addition. The additions use checked arithmetic, so overflow throws OverflowException. Equality
 * compares all four fields.
 */
using System;
using UnityEngine;

namespace NorleTia
{
	public struct RectInt
	{
		public int x;
		public int y;
		public int width;
		public int height;

		public RectInt(int x, int y, int width, int height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public RectInt(Vector2Int min, Vector2Int size) {
			this.x = min.x;
			this.y = min.y;
			this.width = size.x;
			this.height = size.y;
		}

		/// <summary>
		/// Width and height are max minus min, so (1,2) to (4,6) gives a 3 by 4 rectangle.
		/// </summary>
		public static RectInt FromMinMax(Vector2Int min, Vector2Int max) {
			return new RectInt(min.x, min.y, checked(max.x - min.x), checked(max.y - min.y));
        }

		public static RectInt FromLTRB(int left, int top, int right, int bottom) {
			return new RectInt(left, top, checked(right - left), checked(bottom - top));
		}

		public int left {
			get { return x; }
		}

		public int top {
			get { return y; }
		}

		public int right {
			get { return checked(x + width); }
		}

		public int bottom {
			get { return checked(y + height); }
		}

		public Vector2Int min {
			get { return new Vector2Int(x, y); }
		}

		public Vector2Int max {
			get { return checked(new Vector2Int(x + width, y + height)); }
		}

		public bool Contains(Vector2Int p) {
			// Both far edges count as inside, so a 2×2 rectangle at the origin contains (2,2).
			return p.x >= x && p.y >= y && checked(p.x - x) <= width && checked(p.y - y) <= height;
		}

		public static readonly RectInt empty = default(RectInt);

		public RectInt Intersect(RectInt rect) {
			// Disjoint rectangles give a negative size. On x, spans 0–2 and 5–7 give left 5 and
			// right 2, so the width is -3.
			return RectInt.FromLTRB(Mathf.Max(this.x, rect.x), Mathf.Max(this.y, rect.y), Mathf.Min(this.right, rect.right), Math.Min(this.bottom, rect.bottom));
		}

		public static bool operator ==(RectInt r1, RectInt r2) {
			return r1.x == r2.x && r1.y == r2.y && r1.width == r2.width && r1.height == r2.height;
		}

		public static bool operator !=(RectInt r1, RectInt r2) {
			return r1.x != r2.x || r1.y != r2.y || r1.width != r2.width || r1.height != r2.height;
		}

		public override bool Equals(object obj) {
			if (!(obj is RectInt))
				return false;
			var rect = (RectInt)obj;
			return this == rect;
		}

		public override int GetHashCode() {
			return checked((713 + x) * 31 + y + width * 53 + height * 73);
		}
	}
}
