// Stand-in for Unity's Matrix4x4 (engine not available here): a 4x4 float matrix acting on column vectors.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unity's m00 to m33 are public fields and its [row, column] indexer is public; here both are
	/// private, so code outside reaches the entries only through the members below.
	/// </summary>
	[Serializable]
	public struct Matrix4x4
	{
		// m<row><column>, as in Unity.
		float m00, m10, m20, m30;
		float m01, m11, m21, m31;
		float m02, m12, m22, m32;
		float m03, m13, m23, m33;

		public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3)
		{
			m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
			m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
			m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
			m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
		}

		/// <summary>
		/// The index here is row + column * 4 with no range check. A row or column outside 0 to 3
		/// lands on some other entry, and any index below 0 or above 15 lands on m33, where Unity
		/// throws IndexOutOfRangeException.
		/// </summary>
		float this[int row, int column]
		{
			get
			{
				switch (row + column * 4)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
				}
			}
			set
			{
				switch (row + column * 4)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break;
				}
			}
		}

		/// <summary>Translation, then rotation, then scale, applied to a point right to left: T * R * S.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			var m = new Matrix4x4();
			m.m00 = (1f - 2f * (y * y + z * z)) * s.x; m.m01 = 2f * (x * y - w * z) * s.y; m.m02 = 2f * (x * z + w * y) * s.z; m.m03 = pos.x;
			m.m10 = 2f * (x * y + w * z) * s.x; m.m11 = (1f - 2f * (x * x + z * z)) * s.y; m.m12 = 2f * (y * z - w * x) * s.z; m.m13 = pos.y;
			m.m20 = 2f * (x * z - w * y) * s.x; m.m21 = 2f * (y * z + w * x) * s.y; m.m22 = (1f - 2f * (x * x + y * y)) * s.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		/// <summary>The rotation part, with any scale of the first three columns taken out.</summary>
		public Quaternion rotation
		{
			get
			{
				Vector3 c0 = new Vector3(m00, m10, m20).normalized, c1 = new Vector3(m01, m11, m21).normalized, c2 = new Vector3(m02, m12, m22).normalized;
				float trace = c0.x + c1.y + c2.z;
				Quaternion q;
				if (trace > 0f)
				{
					float s = Mathf.Sqrt(trace + 1f) * 2f;
					q = new Quaternion((c1.z - c2.y) / s, (c2.x - c0.z) / s, (c0.y - c1.x) / s, 0.25f * s);
				}
				else if (c0.x > c1.y && c0.x > c2.z)
				{
					float s = Mathf.Sqrt(1f + c0.x - c1.y - c2.z) * 2f;
					q = new Quaternion(0.25f * s, (c1.x + c0.y) / s, (c2.x + c0.z) / s, (c1.z - c2.y) / s);
				}
				else if (c1.y > c2.z)
				{
					float s = Mathf.Sqrt(1f + c1.y - c0.x - c2.z) * 2f;
					q = new Quaternion((c1.x + c0.y) / s, 0.25f * s, (c2.y + c1.z) / s, (c2.x - c0.z) / s);
				}
				else
				{
					float s = Mathf.Sqrt(1f + c2.z - c0.x - c1.y) * 2f;
					q = new Quaternion((c2.x + c0.z) / s, (c2.y + c1.z) / s, 0.25f * s, (c0.y - c1.x) / s);
				}
				return q;
			}
		}

		/// <summary>The inverse; all zeros when the matrix has none, as in Unity.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				var a = new double[4, 8];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++) a[r, c] = this[r, c];
					a[r, 4 + r] = 1.0;
				}
				for (int col = 0; col < 4; col++)
				{
					int pivot = col;
					for (int r = col + 1; r < 4; r++)
						if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
					if (Math.Abs(a[pivot, col]) < 1e-12) return new Matrix4x4();
					for (int c = 0; c < 8; c++)
					{
						double t = a[col, c];
						a[col, c] = a[pivot, c];
						a[pivot, c] = t;
					}
					double p = a[col, col];
					for (int c = 0; c < 8; c++) a[col, c] /= p;
					for (int r = 0; r < 4; r++)
					{
						if (r == col || a[r, col] == 0.0) continue;
						double f = a[r, col];
						for (int c = 0; c < 8; c++) a[r, c] -= f * a[col, c];
					}
				}
				var inv = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++) inv[r, c] = (float)a[r, 4 + c];
				return inv;
			}
		}

		/// <summary>The point transformed, with the projective divide.</summary>
		public Vector3 MultiplyPoint(Vector3 point)
		{
			Vector3 v = MultiplyPoint3x4(point);
			float w = m30 * point.x + m31 * point.y + m32 * point.z + m33;
			w = 1f / w;
			return new Vector3(v.x * w, v.y * w, v.z * w);
		}

		/// <summary>The point transformed by the first three rows only (no projection): fast, for affine matrices.</summary>
		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		/// <summary>
		/// Unity multiplies matrices with a public * operator, which this stub lacks; this internal
		/// method computes the same product a * b.
		/// </summary>
		internal static Matrix4x4 Multiply(Matrix4x4 a, Matrix4x4 b)
		{
			var m = new Matrix4x4();
			for (int r = 0; r < 4; r++)
				for (int c = 0; c < 4; c++)
					m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
			return m;
		}

		/// <summary>The matrix from world space into <paramref name="t"/>'s local space, through the whole hierarchy.</summary>
		internal static Matrix4x4 WorldToLocal(Transform t)
		{
			Matrix4x4 localToWorld = TRS(t.localPosition, t.localRotation, t.localScale);
			for (Transform p = t.parent; p != null; p = p.parent)
				localToWorld = Multiply(TRS(p.localPosition, p.localRotation, p.localScale), localToWorld);
			return localToWorld.inverse;
		}
	}
}
