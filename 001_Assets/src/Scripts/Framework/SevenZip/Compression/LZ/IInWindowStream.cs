/*
 * Sliding input window over a stream: attach, init and release it, read a byte by index, measure
 * match length and count the bytes available.
 */
using System.IO;

namespace SevenZip.Compression.LZ
{
	interface IInWindowStream
	{
		void SetStream(Stream inStream);
		void Init();
		void ReleaseStream();
		byte GetIndexByte(int index);
		uint GetMatchLen(int index, uint distance, uint limit);
		uint GetNumAvailableBytes();
	};
	
}
