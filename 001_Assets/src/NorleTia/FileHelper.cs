/*
 * Returns a file's length in bytes; a missing file throws FileNotFoundException.
 */
using System.IO;

namespace NorleTia
{
	public static class FileHelper
	{
		public static long GetFileSize(string path)
		{
			return new FileInfo(path).Length;
		}
	}
}
