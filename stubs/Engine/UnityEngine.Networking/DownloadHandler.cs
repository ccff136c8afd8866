// Stand-in for Unity's DownloadHandler, DownloadHandlerBuffer and DownloadHandlerAssetBundle (engine not available here):
// what a UnityWebRequest does with the body it receives. An asset-bundle request is served from Caching when its version
// is cached (no network), else downloaded and then cached; a non-zero CRC is checked against the CRC-32 of the bytes.
using System;
using System.Text;

namespace UnityEngine.Networking
{
	public abstract class DownloadHandler
	{
		byte[] _data;
		string _contentType;

		/// <summary>The body received, decoded with the charset of its Content-Type (UTF-8 when none); empty when there is no body.</summary>
		public string text { get { return GetText(); } }

		internal byte[] data { get { return _data; } }

		internal virtual string GetText()
		{
			if (_data == null || _data.Length == 0) return "";
			return EncodingOf(_contentType).GetString(_data);
		}

		static Encoding EncodingOf(string contentType)
		{
			const string key = "charset=";
			int at = contentType == null ? -1 : contentType.IndexOf(key, StringComparison.OrdinalIgnoreCase);
			if (at < 0) return Encoding.UTF8;
			string charset = contentType.Substring(at + key.Length).Split(';')[0].Trim().Trim('"');
			try
			{
				return Encoding.GetEncoding(charset);
			}
			catch (ArgumentException)
			{
				return Encoding.UTF8;
			}
		}

		/// <summary>Loop thread, when the request is sent.</summary>
		internal virtual void Prepare() { }

		/// <summary>Transfer thread: the body when it can be had without the network; null to download it.</summary>
		internal virtual byte[] LoadLocal() { return null; }

		/// <summary>Transfer thread: checks and keeps a successful body; returns the request's error when it cannot be used.</summary>
		internal virtual string Accept(byte[] body, bool fromLocal) { return null; }

		/// <summary>Loop thread, when the request ends: the body becomes visible to the game.</summary>
		internal virtual void Publish(byte[] body, string contentType, bool succeeded)
		{
			_data = body;
			_contentType = contentType;
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public sealed class DownloadHandlerAssetBundle : DownloadHandler
	{
		readonly string _url;
		readonly Hash128 _hash;
		readonly uint _crc;
		Caching.Entry _cacheEntry;
		AssetBundle _assetBundle;

		internal DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc)
		{
			_url = url;
			_hash = hash;
			_crc = crc;
		}

		/// <summary>The bundle of a finished request; null when it failed with an HTTP or bundle error; throws on a network error, as Unity does.</summary>
		public static AssetBundle GetContent(UnityWebRequest www)
		{
			if (www == null) throw new NullReferenceException("Cannot get content from a null UnityWebRequest object");
			if (!www.isDone) throw new InvalidOperationException("Cannot get content from an unfinished UnityWebRequest object");
			if (www.isNetworkError) throw new InvalidOperationException(www.error);
			return ((DownloadHandlerAssetBundle)www.downloadHandler)._assetBundle;
		}

		internal override string GetText()
		{
			throw new NotSupportedException("String access is not supported for asset bundles");
		}

		internal override void Prepare()
		{
			_cacheEntry = Caching.EntryFor(_url, _hash);
		}

		internal override byte[] LoadLocal()
		{
			return _cacheEntry == null ? null : Caching.Read(_cacheEntry);
		}

		internal override string Accept(byte[] body, bool fromLocal)
		{
			if (body == null || body.Length == 0) return "Failed to decompress data for the AssetBundle '" + _url + "'.";
			if (_crc != 0)
			{
				uint actual = Crc32(body);
				if (actual != _crc)
					return string.Format("CRC Mismatch. Provided 0x{0:x8}, calculated 0x{1:x8} from data. Will not load AssetBundle '{2}'", _crc, actual, _url);
			}
			if (!fromLocal && _cacheEntry != null) Caching.Write(_cacheEntry, body);
			return null;
		}

		internal override void Publish(byte[] body, string contentType, bool succeeded)
		{
			if (succeeded) _assetBundle = new AssetBundle(Caching.BundleName(_url));
		}

		static uint Crc32(byte[] bytes)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in bytes)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
