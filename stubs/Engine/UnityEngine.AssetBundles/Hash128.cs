// Stand-in for Unity's Hash128 (engine not available here): 16 bytes, written as 32 hex digits.
using System;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Hash128, this stub has no == or != operators.
	/// </summary>
	public struct Hash128
	{
		ulong _u64_0;
		ulong _u64_1;

		/// <summary>Reads up to 32 hex digits, two per byte; missing digits and characters that are no hex digits count as 0.</summary>
		public static Hash128 Parse(string hashString)
		{
			if (hashString == null) throw new ArgumentNullException(nameof(hashString));
			var hash = new Hash128();
			for (int i = 0; i < 32 && i < hashString.Length; i++)
			{
				ulong nibble = (ulong)HexValue(hashString[i]);
				int shift = (i / 2 % 8) * 8 + (i % 2 == 0 ? 4 : 0);
				if (i < 16) hash._u64_0 |= nibble << shift;
				else hash._u64_1 |= nibble << shift;
			}
			return hash;
		}

		static int HexValue(char c)
		{
			if (c >= '0' && c <= '9') return c - '0';
			if (c >= 'a' && c <= 'f') return c - 'a' + 10;
			if (c >= 'A' && c <= 'F') return c - 'A' + 10;
			return 0;
		}

		/// <summary>False for the all-zero hash, which names no version.</summary>
		internal bool isValid { get { return _u64_0 != 0 || _u64_1 != 0; } }

		public override string ToString()
		{
			var sb = new StringBuilder(32);
			for (int i = 0; i < 16; i++)
			{
				ulong part = i < 8 ? _u64_0 : _u64_1;
				sb.Append(((byte)(part >> (i % 8 * 8))).ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
