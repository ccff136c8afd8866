/*
 * Provides hashing, hex and Base64 encoding, stream copying and LZMA compression as extension
 * methods. The string hashes encode the text as UTF-8 and delegate to the byte-array overloads.
 * Those hash with the System.Security.Cryptography algorithm and render the result with
 * ToHexString, treating null as empty input. CompressLZMA and DecompressLZMA share one layout: 5
 * coder-property bytes, a 4-byte uncompressed length, then the compressed stream.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SevenZip.Compression.LZMA;

namespace NorleTia
{
    public static class Digest
    {
        private static readonly byte[] EmptyData = new byte[0];

        public static string MD5(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return data.MD5();
        }

        public static string SHA1(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return data.SHA1();
        }

        public static string SHA256(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return data.SHA256();
        }

        public static string SHA384(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return data.SHA384();
        }

        public static string SHA512(this string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            return data.SHA512();
        }
        
        public static string ToHexString(this byte[] data)
        {
            data = data ?? EmptyData;
            // Writes two lowercase hex digits per byte, so { 0x0A, 0xFF } becomes "0aff"; a null
            // array yields an empty string.
            var sb = new StringBuilder(data.Length * 2 + 1);
            foreach (var b in data)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public static string MD5(this byte[] data) {
            var hash = System.Security.Cryptography.MD5.Create().ComputeHash(data ?? EmptyData);
			return hash.ToHexString();
        }

		public static string SHA1(this byte[] data) {
			var hash = System.Security.Cryptography.SHA1.Create().ComputeHash(data ?? EmptyData);
			return hash.ToHexString();
		}
		
		public static string SHA256(this byte[] data) {
			var hash = System.Security.Cryptography.SHA256.Create().ComputeHash(data ?? EmptyData);
			return hash.ToHexString();
		}

        public static string SHA384(this byte[] data) {
            var hash = System.Security.Cryptography.SHA384.Create().ComputeHash(data ?? EmptyData);
            return hash.ToHexString();
        }
		
		public static string SHA512(this byte[] data) {
			var hash = System.Security.Cryptography.SHA512.Create().ComputeHash(data ?? EmptyData);
			return hash.ToHexString();
		}

        public static string ToBase64(this byte[] data) {
            // Null maps to null here rather than throwing, and FromBase64 does the same in
            // reverse.
            if (data == null) return null;
            return System.Convert.ToBase64String(data);
        }

        public static byte[] FromBase64(this string base64) {
            if (base64 == null) return null;
            return System.Convert.FromBase64String(base64);
        }

        /// <summary>
        /// Copies in bufferSize chunks until Read returns 0 and returns the total bytes copied;
        /// neither stream is closed or rewound.
        /// </summary>
        public static long CopyTo(this Stream input, Stream output, int bufferSize = 10 * 1024)
        {
            var buffer = new byte[bufferSize];
            var processedCount = (long)0;
            while (true) {
                var cnt = input.Read(buffer, 0, buffer.Length);
                if (cnt == 0) return processedCount;
                output.Write(buffer, 0, cnt);
                processedCount += cnt;
            }
        }
        
        public static byte[] CompressLZMA(this byte[] data) {
            if (data == null) return null;
            var encoder = new SevenZip.Compression.LZMA.Encoder();
            SetupLZMA(encoder, data.Length);
            // The initial capacity is only a size guess, three quarters of the input with a floor
            // of 16; the stream grows if needed.
            var cap = System.Math.Max(16, data.Length * 3 / 4);
            using (var output = new MemoryStream(cap)) {
                // The property header comes first, followed by the original length, which
                // DecompressLZMA reads to size its output.
                encoder.WriteCoderProperties(output);
                output.Write(System.BitConverter.GetBytes(data.Length), 0, 4); //data.Length using for buffer allocation in DecompressLZMA
                encoder.Code(new MemoryStream(data, 0, data.Length, false, true), output, 0L, 0L, null);
                return output.ToArray();
            }
        }

        public static byte[] DecompressLZMA(this byte[] data) {
            if (data == null) return null;

            var propertiesSize = 5;
            var intSize = sizeof(int);

            // Any array shorter than the 9-byte header is rejected before parsing.
            if (data.Length < propertiesSize + intSize)
                throw new System.ArgumentException("Bad LZMA stream. Props not found.");

            var offset = propertiesSize;
            // Offset starts past the 5 property bytes, and ReadInt32 moves it to 9, the start of
            // the compressed payload.
            var bufferLen = BitConverterExtensions.ReadInt32(data, ref offset);

            var pd = new SevenZip.Compression.LZMA.Decoder();
            pd.SetDecoderProperties(data);

            using (var output = new MemoryStream(bufferLen)) {
                var input = new MemoryStream(data, offset, data.Length - offset, false, true);
                // The stored length is passed as the expected output size.
                pd.Code(input, output, input.Length, bufferLen, null);

                return output.ToArray();
            }
        }

        private static void SetupLZMA(SevenZip.Compression.LZMA.Encoder e, int dataLen)
        {
            // Uses the input length rounded down to a multiple of 1024, but at least 32768: 100000
            // bytes gives 99328, while 10000 gives 32768.
            var dictionary = System.Math.Max(1 << 15, dataLen / 1024 * 1024);
            var posStateBits = 2;
            var litContextBits = 3;
            var litPosBits = 0;
            var algorithm = 2;
            var numFastBytes = 128;
            var matchFinder = "bt4";
            // With the end marker on, the stream carries an explicit end marker in addition to the
            // stored length.
            var eos = true;

            var properties = new SevenZip.CoderPropID[]
			{
				SevenZip.CoderPropID.DictionarySize,
				SevenZip.CoderPropID.PosStateBits,
				SevenZip.CoderPropID.LitContextBits,
				SevenZip.CoderPropID.LitPosBits,
				SevenZip.CoderPropID.Algorithm,
				SevenZip.CoderPropID.NumFastBytes,
				SevenZip.CoderPropID.MatchFinder,
				SevenZip.CoderPropID.EndMarker
			};

            var propert = new object[]
			{
				dictionary,
				posStateBits,
				litContextBits,
				litPosBits,
				algorithm,
				numFastBytes,
				matchFinder,
				eos
			};

            // The two arrays are matched by position, so a new property needs its ID and its value
            // at the same index.
            e.SetCoderProperties(properties, propert);
        }
    }
}
