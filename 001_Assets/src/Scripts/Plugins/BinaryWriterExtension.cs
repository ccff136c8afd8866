/*
 * Extends BinaryWriter and BinaryReader with matched write/read pairs for GUIDs, vectors, UTF-8
 * strings, string dictionaries and 7-bit encoded integers. Each Read method expects the exact byte
 * layout its Write counterpart produced, in the same order. Fixed ASCII fence patterns are written
 * between sections and checked on read, so a misaligned stream fails with an exception instead of
 * returning wrong values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace NorleTia
{
	public static class BinaryWriterExtension
	{
		#region MetaData
		private static readonly byte[] _dictionaryCountFence = Encoding.ASCII.GetBytes("!");
		private static readonly byte[] _beginDictionaryFence = Encoding.ASCII.GetBytes("<dict>");
		private static readonly byte[] _endDictionaryFence = Encoding.ASCII.GetBytes("</dict>");
		private static readonly byte[] _defaultFence = Encoding.ASCII.GetBytes("<-fence->");
		#endregion

		#region Primitives
		public static void Write(this BinaryWriter Writer, Guid guid)
		{
			Writer.Write(guid.ToByteArray());
		}

		/// <summary>
		/// Reads exactly the 16 bytes that Write(Guid) emits via ToByteArray.
		/// </summary>
		public static Guid ReadGuid(this BinaryReader Reader)
		{
			var guid = new Guid(Reader.ReadBytes(16));
			return guid;
		}

		public static void WriteFence(this BinaryWriter Writer) { WriteFence(Writer, _defaultFence); }
		public static void WriteFence(this BinaryWriter Writer, byte[] pattern)
		{
			Writer.Write(pattern);
		}

		public static void ReadFence(this BinaryReader Reader) { ReadFence(Reader, _defaultFence); }
		public static void ReadFence(this BinaryReader Reader, byte[] pattern)
		{
			// Near the end of the stream ReadBytes returns a shorter array, so the loop then
			// throws IndexOutOfRangeException rather than the fence error.
			var readPattern = Reader.ReadBytes(pattern.Length);
			for (int i = 0; i < pattern.Length; i++)
			{
				if (readPattern[i] != pattern[i])
				{
					throw new InvalidOperationException("ReadFence Error");
				}
			}
		}

		public static void WriteVector2(this BinaryWriter Writer, Vector2 param)
		{
			Writer.Write(param.x);
			Writer.Write(param.y);
		}

		public static void WriteVector3(this BinaryWriter Writer, Vector3 param)
		{
			Writer.Write(param.x);
			Writer.Write(param.y);
			Writer.Write(param.z);
		}

		/// <summary>
		/// Prefixes a fixed 4-byte int length, unlike BinaryWriter.Write(string), which uses a
		/// 7-bit length; ReadUTF8String expects this 4-byte prefix.
		/// </summary>
		public static void WriteUTF8String(this BinaryWriter Writer, string param)
		{
			var bytes = Encoding.UTF8.GetBytes(param);
			Writer.Write(bytes.Length);
			Writer.Write(bytes);
		}

		public static Vector2 ReadVector2(this BinaryReader Reader)
		{
			// Arguments evaluate left to right, so x is read before y, matching WriteVector2.
			var vec = new Vector2(Reader.ReadSingle(), Reader.ReadSingle());
			return vec;
		}

		public static Vector3 ReadVector3(this BinaryReader Reader)
		{
			var vec = new Vector3(Reader.ReadSingle(), Reader.ReadSingle(), Reader.ReadSingle());
			return vec;
		}

		public static string ReadUTF8String(this BinaryReader Reader)
		{
			var len = Reader.ReadInt32();
			// A zero or negative length yields an empty string without consuming any further
			// bytes.
			return len <= 0 ? string.Empty : new string(Encoding.UTF8.GetChars(Reader.ReadBytes(len)));
		}
		#endregion

		#region Compound
		/// <summary>
		/// Layout: the "!" fence and a 7-bit count, then, only when the count is nonzero, the
		/// "&lt;dict&gt;" fence, the key/value pairs as BinaryWriter strings, and the
		/// "&lt;/dict&gt;" fence.
		/// </summary>
		public static void Write(this BinaryWriter writer, IDictionary<string, string> info)
		{
			writer.WriteFence(_dictionaryCountFence);
			writer.Write7BitEncodedInt(info.Count);
			if (info.Count == 0)
				return;
			writer.WriteFence(_beginDictionaryFence);
			foreach (var pair in info)
			{
				// A null value throws after the earlier pairs have already been written, leaving a
				// partial dictionary on the stream.
				if (pair.Value == null)
					throw new ArgumentException("info", "null-value for key " + pair.Key);

				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
			writer.WriteFence(_endDictionaryFence);
		}

		/// <summary>
		/// Clears and refills a caller-supplied dictionary, or creates a new one; a duplicate key
		/// in the stream makes Add throw.
		/// </summary>
		public static IDictionary<string, string> ReadDictionary(this BinaryReader reader, IDictionary<string, string> info = null)
		{
			if (info != null)
				info.Clear();
			else
			{
				info = new Dictionary<string, string>();
			}
			reader.ReadFence(_dictionaryCountFence);
			var pairsCount = reader.Read7BitEncodedInt();
			if (pairsCount == 0)
				return info;
			reader.ReadFence(_beginDictionaryFence);
			for (var i = 0; i != pairsCount; i++)
			{
				var key = reader.ReadString();
				var val = reader.ReadString();
				info.Add(key, val);
			}
			reader.ReadFence(_endDictionaryFence);
			return info;
		}

		/// <summary>
		/// Emits 7 bits per byte, low bits first, with the high bit set on every byte except the
		/// last; 300 becomes 0xAC 0x02. Negative values are cast to uint and take five bytes.
		/// </summary>
		public static void Write7BitEncodedInt(this BinaryWriter writer, int value)
		{
			var v = (uint)value;
			while (v >= 0x80)
			{
				writer.Write((byte)((v & 0x7F) | 0x80));
				v >>= 7;
			}
			writer.Write((byte)v);
		}

		public static int Read7BitEncodedInt(this BinaryReader reader)
		{
			byte b;
			var value = 0;
			var offset = 0;
			do
			{
				// Stops after five bytes, which is enough for 32 bits; a sixth continuation byte
				// throws FormatException.
				if (offset == 5 * 7)
				{
					throw new FormatException("Format_Bad7BitInt32");
				}
				b = reader.ReadByte();
				value |= (b & 0x7F) << offset;
				offset += 7;
			} while ((b & 0x80) != 0);
			return value;
		}
		#endregion
	}
}
