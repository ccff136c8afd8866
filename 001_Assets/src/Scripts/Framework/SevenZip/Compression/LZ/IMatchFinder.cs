/*
 * Window stream that also fills a distances array with matches and skips a number of bytes.
 */
namespace SevenZip.Compression.LZ
{
	interface IMatchFinder : IInWindowStream
	{
		void Create(uint historySize, uint keepAddBufferBefore, uint matchMaxLen, uint keepAddBufferAfter);
		uint GetMatches(uint[] distances);
		void Skip(uint num);
	};
}
