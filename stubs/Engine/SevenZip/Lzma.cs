// Stand-in for the LZMA SDK's SevenZip.Compression.LZMA Encoder and Decoder (their classes are not in the tree);
// hands on to SharpCompress's LzmaStream. The SDK's CoderPropID enum lives in the game's assembly, so the
// properties come in as an Array of those enum values, read by name.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
	public class Encoder
	{
		int _dictionarySize = 1 << 22;
		int _numFastBytes = 32;
		bool _endMarker;

		/// <summary>Takes DictionarySize, NumFastBytes and EndMarker; the other properties are LzmaStream's defaults (pb 2, lc 3, lp 0, bt4).</summary>
		public void SetCoderProperties(Array propIDs, object[] properties)
		{
			for (int i = 0; i < propIDs.Length; i++)
			{
				switch (propIDs.GetValue(i).ToString())
				{
					case "DictionarySize": _dictionarySize = Convert.ToInt32(properties[i]); break;
					case "NumFastBytes": _numFastBytes = Convert.ToInt32(properties[i]); break;
					case "EndMarker": _endMarker = Convert.ToBoolean(properties[i]); break;
				}
			}
		}

		LzmaEncoderProperties Properties() { return new LzmaEncoderProperties(_endMarker, _dictionarySize, _numFastBytes); }

		/// <summary>Writes the 5 property bytes that Decoder.SetDecoderProperties reads.</summary>
		public void WriteCoderProperties(Stream outStream)
		{
			using (var probe = new LzmaStream(Properties(), false, new MemoryStream()))
				outStream.Write(probe.Properties, 0, probe.Properties.Length);
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress)
		{
			using (var lzma = new LzmaStream(Properties(), false, outStream))
				inStream.CopyTo(lzma);
		}
	}

	public class Decoder
	{
		byte[] _properties;

		public void SetDecoderProperties(byte[] properties)
		{
			_properties = new byte[5];
			Array.Copy(properties, _properties, 5);
		}

		public void Code(Stream inStream, Stream outStream, long inSize, long outSize, object progress)
		{
			using (var lzma = new LzmaStream(_properties, inStream, inSize, outSize))
				lzma.CopyTo(outStream);
		}
	}
}
