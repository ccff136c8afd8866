// Stand-in for Unity's legacy WWW (engine not available here): as in Unity, a wrapper over a UnityWebRequest that is sent
// when the WWW is made; a coroutine that yields it waits until it is done. An HTTP status of 400 or more gives the
// error "<code> <reason>"; a failed transfer gives the request's error.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		UnityWebRequest _uwr;
		AssetBundle _assetBundle;

		/// <summary>GETs <paramref name="url"/>.</summary>
		public WWW(string url) : this(UnityWebRequest.Get(url))
		{
		}

		/// <summary>POSTs <paramref name="postData"/> (GET when null), as application/x-www-form-urlencoded unless the headers say otherwise.</summary>
		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(CreatePost(url, postData, headers))
		{
		}

		WWW(UnityWebRequest request)
		{
			_uwr = request;
			_uwr.SendWebRequest();
		}

		static UnityWebRequest CreatePost(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new UnityWebRequest(url, postData == null ? "GET" : "POST");
			if (postData != null)
				request.uploadHandler = new UploadHandlerRaw(postData) { defaultContentType = "application/x-www-form-urlencoded" };
			if (headers != null)
				foreach (KeyValuePair<string, string> header in headers)
					request.SetRequestHeader(header.Key, header.Value);
			request.downloadHandler = new DownloadHandlerBuffer();
			return request;
		}

		/// <summary>Gets a bundle through Caching, as UnityWebRequest.GetAssetBundle does.</summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
		{
			return new WWW(UnityWebRequest.GetAssetBundle(url, hash, crc));
		}

		public override bool keepWaiting { get { return !isDone; } }

		public bool isDone { get { return _uwr == null || _uwr.isDone; } }

		public float progress { get { return _uwr == null ? 1f : Math.Max(0f, _uwr.downloadProgress); } }

		/// <summary>Null while running and on success.</summary>
		public string error
		{
			get
			{
				if (_uwr == null || !_uwr.isDone) return null;
				if (_uwr.isNetworkError) return _uwr.error;
				return _uwr.responseCode >= 400 ? _uwr.responseCode + " " + _uwr.statusText : null;
			}
		}

		/// <summary>The body as text; empty until done and after a failed transfer.</summary>
		public string text
		{
			get
			{
				if (_uwr == null || !_uwr.isDone || _uwr.isNetworkError || _uwr.downloadHandler == null) return "";
				return _uwr.downloadHandler.text;
			}
		}

		/// <summary>The downloaded bundle; null until done and when there is none.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle != null || _uwr == null || !_uwr.isDone || _uwr.isNetworkError) return _assetBundle;
				if (_uwr.downloadHandler is DownloadHandlerAssetBundle) _assetBundle = DownloadHandlerAssetBundle.GetContent(_uwr);
				else if (_uwr.responseCode < 400 && _uwr.downloadHandler?.data != null && _uwr.downloadHandler.data.Length > 0)
					_assetBundle = new AssetBundle(Caching.BundleName(_uwr.url));
				return _assetBundle;
			}
		}

		public void Dispose()
		{
			if (_uwr == null) return;
			_uwr.Dispose();
			_uwr = null;
		}
	}
}
