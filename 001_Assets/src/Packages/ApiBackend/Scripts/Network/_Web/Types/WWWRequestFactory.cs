/*
 * Builds IWebRequest objects on the legacy WWW class, with the same three request kinds as the
 * UnityWebRequest factory. No watchdog is applied here. Post passes the headers straight to the
 * WWW constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Network.Web.Types
{
	internal class WWWRequestFactory : IWebRequestFactory
	{
		public IWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return new WWWWrapper(WWW.LoadFromCacheOrDownload(uri, hash, crc));
		}

		public IWebRequest Get(string url)
		{
			return new WWWWrapper(new WWW(url));
		}

		public IWebRequest Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			return new WWWWrapper(new WWW(url, postData, headers));
		}
		private class WWWWrapper : IWebRequest, IDisposable
		{
			private readonly WWW _request;

			public WWWWrapper(WWW request)
			{
				if (request == null)
					throw new ArgumentNullException("request");

				_request = request;
			}

			public IEnumerator Send()
			{
				// Yielding the WWW itself makes a coroutine wait until it finishes.
				yield return _request;
			}

			public bool isDone { get { return _request.isDone; } }

			public float downloadProgress { get { return _request.progress; } }

			/// <summary>
			/// Any non-empty error string counts, HTTP errors included, unlike the UnityWebRequest
			/// wrapper.
			/// </summary>
			public bool isError { get { return !_request.error.IsNullOrEmpty(); } }

			public string error { get { return _request.error; } }

			public string text { get { return _request.text; } }

			public AssetBundle assetBundle { get { return _request.assetBundle; } }

			/// <summary>
			/// Abort leaves the WWW running; only Dispose releases it.
			/// </summary>
			public void Abort() { }

			public void Dispose()
			{
				_request.Dispose();
			}
		}
	}
}
