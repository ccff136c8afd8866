/*
 * Builds IWebRequest objects on UnityWebRequest. Post adds optional headers, a raw upload body and
 * a buffered download. Only asset-bundle requests are guarded by a watchdog, and only when
 * WebRequest.secondsTimeout is positive. The nested wrapper maps UnityWebRequest members onto
 * IWebRequest.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace NorleTia.Network.Web.Types
{
	internal class UnityWebRequestFactory : IWebRequestFactory
	{
		public IWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			var webRequest = new UnityWebRequestWrapper(UnityWebRequest.GetAssetBundle(uri, hash, crc));
			// For example, secondsTimeout 0 returns the bare wrapper, while 20 wraps it so that 20
			// s without a progress change aborts it.
			return WebRequest.secondsTimeout <= 0
				? (IWebRequest)webRequest
				: new WebRequestWatchdog(webRequest, WebRequest.secondsTimeout);
		}

		public IWebRequest Get(string url)
		{
			return new UnityWebRequestWrapper(UnityWebRequest.Get(url));
		}

		public IWebRequest Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new UnityWebRequest(url, "POST");
			// Null or empty headers skip header setup entirely.
			if (headers != null && headers.Count != 0)
			{
				headers.ForEach(header => request.SetRequestHeader(header.Key, header.Value));
			}

			request.uploadHandler = new UploadHandlerRaw(postData);
			request.downloadHandler = new DownloadHandlerBuffer();

			return new UnityWebRequestWrapper(request);
		}
		private class UnityWebRequestWrapper : IWebRequest, IDisposable
		{
			private readonly UnityWebRequest _request;

			public UnityWebRequestWrapper(UnityWebRequest request)
			{
				if (request == null)
					throw new ArgumentNullException("request");

				_request = request;
			}

			public IEnumerator Send()
			{
				// Yields the send operation, so a coroutine resumes after the request completes.
				yield return _request.SendWebRequest();
			}

			public bool isDone { get { return _request.isDone; } }

			/// <summary>
			/// Any negative progress value is clamped to 0.
			/// </summary>
			public float downloadProgress { get { return Math.Max(0, _request.downloadProgress); } }

			/// <summary>
			/// Only network failures count; HTTP error status codes do not make this true.
			/// </summary>
			public bool isError { get { return _request.isNetworkError; } }

			public string error { get { return _request.error; } }

			public string text { get { return _request.downloadHandler.text; } }

			/// <summary>
			/// Valid only for requests created by GetAssetBundle, whose download handler holds the
			/// bundle.
			/// </summary>
			public AssetBundle assetBundle { get { return DownloadHandlerAssetBundle.GetContent(_request); } }

			public void Abort()
			{
				_request.Abort();
			}

			public void Dispose()
			{
				_request.Dispose();
			}
		}
	}
}
