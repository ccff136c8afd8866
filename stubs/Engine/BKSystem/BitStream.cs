// Stand-in for BKSystem.IO.BitStream (Bill Koukoutsis' bit stream library, not available here): a growable stream of
// bits with a bit position. Values are written and read bit by bit from their least significant bit (bit index 0).
using System;
using System.Collections.Generic;

namespace BKSystem.IO
{
	public class BitStream
	{
		readonly List<bool> _bits = new List<bool>();
		long _position;

		/// <summary>The position in bits.</summary>
		public long Position
		{
			get { return _position; }
			set
			{
				if (value < 0 || value > _bits.Count) throw new ArgumentOutOfRangeException("value");
				_position = value;
			}
		}

		public void Write(int bits)
		{
			Write(bits, 0, 32);
		}

		public void Write(int bits, int bitIndex, int count)
		{
			CheckRange(bitIndex, count, 32);
			for (var i = 0; i < count; i++) WriteBit(((bits >> (bitIndex + i)) & 1) != 0);
		}

		public void Write(byte bits, int bitIndex, int count)
		{
			CheckRange(bitIndex, count, 8);
			for (var i = 0; i < count; i++) WriteBit(((bits >> (bitIndex + i)) & 1) != 0);
		}

		public void Write(byte[] bits, int offset, int count)
		{
			if (bits == null) throw new ArgumentNullException("bits");
			if (offset < 0 || count < 0 || offset + count > bits.Length) throw new ArgumentOutOfRangeException("count");
			for (var i = offset; i < offset + count; i++) Write(bits[i], 0, 8);
		}

		/// <summary>Reads up to count bits into bits, from bit bitIndex on; returns how many bits were read.</summary>
		public int Read(out int bits, int bitIndex, int count)
		{
			CheckRange(bitIndex, count, 32);
			bits = 0;
			var read = 0;
			while (read < count && _position < _bits.Count)
			{
				if (_bits[(int)_position++]) bits |= 1 << (bitIndex + read);
				read++;
			}
			return read;
		}

		void WriteBit(bool bit)
		{
			if (_position < _bits.Count) _bits[(int)_position] = bit;
			else _bits.Add(bit);
			_position++;
		}

		static void CheckRange(int bitIndex, int count, int width)
		{
			if (bitIndex < 0 || count < 0 || bitIndex + count > width) throw new ArgumentOutOfRangeException("count");
		}
	}
}
