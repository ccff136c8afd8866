// Stand-in for Unity's UploadHandler and UploadHandlerRaw (engine not available here): the body a UnityWebRequest sends.
using System;

namespace UnityEngine.Networking
{
	public abstract class UploadHandler
	{
		/// <summary>
		/// Unity's public data property holds this.
		/// </summary>
		internal byte[] payload = Array.Empty<byte>();

		/// <summary>The Content-Type sent when the request sets none (Unity's default: application/octet-stream).</summary>
		internal string defaultContentType = "application/octet-stream";
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		/// <summary>Copies <paramref name="data"/>, as the engine does.</summary>
		public UploadHandlerRaw(byte[] data)
		{
			if (data != null) payload = (byte[])data.Clone();
		}
	}
}
