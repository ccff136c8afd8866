/*
 * Serializable integer 2D vector with implicit conversions to and from Unity's Vector2, arithmetic
 * operators, component-wise Min and Max, and a "x,y" text form. Addition, subtraction, negation
 * and integer multiplication use checked arithmetic, so overflow throws. equalityComparer supplies
 * the same equality for hashed collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia
{
	[Serializable]
	public struct Vector2Int : IEquatable<Vector2Int>
	{
		[Obsolete("Use 'zero' member")]
		public static readonly Vector2Int Empty = default(Vector2Int);
		/// <summary>
		/// Shared zero-length array, so callers need not allocate an empty one each time.
		/// </summary>
		public static readonly Vector2Int[] EmptyArray = new Vector2Int[0];
		public static readonly Vector2Int zero = default(Vector2Int);
		public static readonly Vector2Int one = new Vector2Int(1, 1);
        public static readonly IEqualityComparer<Vector2Int> equalityComparer = new EqualityComparator();

		public int x;
		public int y;

		public Vector2Int(int x, int y) {
			this.x = x;
			this.y = y;
		}

        public Vector2Int(float x, float y)
        {
            // Truncates toward zero, so (1.9, -1.9) gives (1, -1). In the checked context, NaN or
            // out-of-range floats throw OverflowException.
            this.x = checked((int)x);
            this.y = checked((int)y);
        }

		public Vector2Int Moved(int dx, int dy) {
			return checked(new Vector2Int(x + dx, y + dy));
		}

		/// <summary>
		/// Implicit, so a Vector2 of (0.5, 0.5) silently becomes zero.
		/// </summary>
		public static implicit operator Vector2Int(Vector2 v) {
			return new Vector2Int(v.x, v.y);
		}

		public static implicit operator Vector2(Vector2Int v) {
			return new Vector2(v.x, v.y);
		}

		public static Vector2Int operator -(Vector2Int v) {
			return checked(new Vector2Int(-v.x, -v.y));
		}

		public static Vector2Int operator *(Vector2Int v, int i) {
			return checked(new Vector2Int(v.x * i, v.y * i));
		}

        public static Vector2Int operator /(Vector2Int v, int i)
        {
            // Integer division truncates toward zero; a divisor of 0 throws DivideByZeroException.
            return new Vector2Int( v.x / i, v.y / i );
        }

        public static Vector2Int operator *(int i, Vector2Int v) {
			return checked(new Vector2Int(v.x * i, v.y * i));
		}

		/// <summary>
		/// Scaling by a float returns a Vector2 with no rounding.
		/// </summary>
		public static Vector2 operator*(Vector2Int v, float f) {
			return new Vector2(v.x * f, v.y * f);
		}

		public static Vector2Int operator+(Vector2Int v1, Vector2Int v2) {
			return checked(new Vector2Int(v1.x + v2.x, v1.y + v2.y));
		}

		public static Vector2Int operator-(Vector2Int v1, Vector2Int v2) {
			return checked(new Vector2Int(v1.x - v2.x, v1.y - v2.y));
		}

		public static bool operator ==(Vector2Int v1, Vector2Int v2) {
			return v1.x == v2.x && v1.y == v2.y;
		}

		/// <summary>
		/// Mixed comparisons widen the ints to float and use exact float equality, so (1.0001, 1)
		/// does not equal (1, 1).
		/// </summary>
		public static bool operator ==(Vector2 v1, Vector2Int v2) {
			return v1.x == v2.x && v1.y == v2.y;
		}

		public static bool operator ==(Vector2Int v1, Vector2 v2) {
			return v1.x == v2.x && v1.y == v2.y;
		}

		public static bool operator !=(Vector2Int v1, Vector2Int v2) {
			return v1.x != v2.x || v1.y != v2.y;
		}

		public static bool operator !=(Vector2 v1, Vector2Int v2) {
			return v1.x != v2.x || v1.y != v2.y;
		}

		public static bool operator !=(Vector2Int v1, Vector2 v2) {
			return v1.x != v2.x || v1.y != v2.y;
		}

		public static Vector2Int Min(Vector2Int a, Vector2Int b) {
			return new Vector2Int(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
		}

		public static Vector2Int Max(Vector2Int a, Vector2Int b) {
			return new Vector2Int(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
		}

		public string ToJsonString() {
			return String.Format("{0},{1}", x, y);
		}

		/// <summary>
		/// Reverse of ToJsonString: it needs at least two comma-separated integers, ignores any
		/// extra parts, and int.Parse throws on malformed text.
		/// </summary>
		public static Vector2Int FromJsonString(string str) {
			var parts = str.Split(',');
			var x = int.Parse(parts[0]);
			var y = int.Parse(parts[1]);
			return new Vector2Int(x, y);
		}

		bool IEquatable<Vector2Int>.Equals(Vector2Int other) {
			return this == other;
		}

		/// <summary>
		/// Accepts any object implementing IEquatable&lt;Vector2Int&gt; and calls its Equals with
		/// this instance.
		/// </summary>
		public override bool Equals(object obj) {
			var other = obj as IEquatable<Vector2Int>;

			return other != null && other.Equals(this);
		}

		public override int GetHashCode() {
			// For (2, 3) the hash is (713 + 2) * 31 + 3 = 22168.
			return checked(((713 + x) * 31) + y);
		}

        private class EqualityComparator : IEqualityComparer<Vector2Int>
        {
            public EqualityComparator()
            {
            }

            public bool Equals(Vector2Int x, Vector2Int y)
            {
                return x == y;
            }

            public int GetHashCode(Vector2Int obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
