/*
 * Stream coder contracts. Code processes an input stream into an output stream, given sizes and a
 * progress sink for input and output counts. The other interfaces set properties by id or from
 * bytes, or write the properties out to a stream.
 */
using System;
using System.IO;

namespace SevenZip
{
	public interface ICodeProgress
	{
		void SetProgress(Int64 inSize, Int64 outSize);
	};

	public interface ICoder
	{
		void Code(Stream inStream, Stream outStream, 
				  Int64 inSize, Int64 outSize, ICodeProgress progress);
	};

	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	};

	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(Byte[] properties);
	}

	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(System.IO.Stream outStream);
	}
}
