/*
 * Copies primitive values into a byte array at an offset and reads integers back, using
 * BitConverter and so the machine's byte order. Each Write returns the number of bytes it wrote,
 * so callers can advance their own offset by the result. Each Read takes the offset by ref and
 * moves it past the value. DecompressLZMA in Digest uses ReadInt32 to pull out the length stored
 * after the LZMA properties.
 */
using System;

namespace NorleTia
{
	public static class BitConverterExtensions
	{
        /// <summary>
        /// Returns 4. The Int64, Double and UInt64 overloads return 8, Single and UInt32 return 4,
        /// Char and UInt16 return 2, and Boolean returns 1. Array.Copy throws if data is too short
        /// from offset onward.
        /// </summary>
        public static Int32 Write(this Int32 value, byte[] data, Int32 offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this Int64 value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this Single value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this Double value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this Boolean value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this Char value, byte[] data, Int32 offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this UInt32 value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this UInt16 value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        public static Int32 Write(this UInt64 value, byte[] data, int offset = 0) {
            var valueBytes = BitConverter.GetBytes(value);
            Array.Copy(valueBytes, 0, data, offset, valueBytes.Length);
            return valueBytes.Length;
        }

        #region Each FromBites
        public static Int32 ReadInt32(this byte[] data, ref int offset) {
            var value = 0;
            // BitConverter throws if fewer than 4 bytes remain after offset, and offset is then
            // left unchanged.
            value = BitConverter.ToInt32(data, offset);
            // The advance matches the value size, so consecutive reads walk the buffer; for
            // example, offset 5 becomes 9.
            offset += 4;
            return value;
        }

        public static UInt32 ReadUInt32(this byte[] data, ref int offset) {
            UInt32 value = 0;
            value = BitConverter.ToUInt32(data, offset);
            offset += 4;
            return value;
        }

        /// <summary>
        /// Advances by 8; ReadUInt64 follows the same pattern, while ReadUInt32 advances by 4.
        /// </summary>
        public static Int64 ReadInt64(this byte[] data, ref int offset) {
            Int64 value = 0;
            value = BitConverter.ToInt64(data, offset);
            offset += 8;
            return value;
        }

        public static UInt64 ReadUInt64(this byte[] data, ref int offset) {
            UInt64 value = 0;
            value = BitConverter.ToUInt64(data, offset);
            offset += 8;
            return value;
        }
        #endregion
    }
}
