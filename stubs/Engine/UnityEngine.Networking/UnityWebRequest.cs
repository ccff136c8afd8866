// Stand-in for Unity's UnityWebRequest and UnityWebRequestAsyncOperation (engine not available here). A real HTTP client
// (System.Net.Http.HttpClient) does the transfer on the thread pool; file:// URLs read the file. Only the download
// progress shows while the transfer runs: its outcome becomes visible on the engine loop's thread at the start of the
// next frame, when the operation that SendWebRequest returned completes. Errors read as Unity's: a failed transfer sets
// isNetworkError ("Cannot connect to destination host", "Request aborted", ...); an HTTP status of 400 or more gives the
// error "HTTP/1.1 <code> <reason>" without isNetworkError. There is no timeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public sealed class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation()
		{
		}
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler
		{
			UseCookies = false,
			AllowAutoRedirect = true,
			MaxAutomaticRedirections = 32,
			AutomaticDecompression = DecompressionMethods.All
		}) { Timeout = Timeout.InfiniteTimeSpan };

		readonly string _url;
		readonly string _method;
		readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
		UploadHandler _uploadHandler;
		DownloadHandler _downloadHandler;
		UnityWebRequestAsyncOperation _operation;
		CancellationTokenSource _cancel;
		bool _disposed;
		bool _done;
		string _networkError;
		long _responseCode;
		string _status;
		long _received;
		long _expected = -1;

		public UnityWebRequest(string url, string method)
		{
			_url = url;
			_method = method;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
		}

		/// <summary>Gets a bundle through Caching: a cached version of <paramref name="hash"/> loads without the network, a downloaded one is cached.</summary>
		public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
		{
			return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, hash, crc) };
		}

		public UploadHandler uploadHandler
		{
			get { return _uploadHandler; }
			set { ThrowIfSent(); _uploadHandler = value; }
		}

		public DownloadHandler downloadHandler
		{
			get { return _downloadHandler; }
			set { ThrowIfSent(); _downloadHandler = value; }
		}

		public bool isDone { get { return _done; } }

		public bool isNetworkError { get { return _networkError != null; } }

		public string error
		{
			get
			{
				if (_networkError != null) return _networkError;
				return _responseCode >= 400 ? "HTTP/1.1 " + _responseCode + " " + _status : null;
			}
		}

		/// <summary>-1 before the request is sent; then the share of the body received (0 while its length is unknown); 1 when done.</summary>
		public float downloadProgress
		{
			get
			{
				if (_operation == null) return -1f;
				if (_done) return 1f;
				long expected = Interlocked.Read(ref _expected);
				return expected > 0 ? Math.Min(1f, (float)Interlocked.Read(ref _received) / expected) : 0f;
			}
		}

		/// <summary>
		/// Unity's url and responseCode are public, and url can also be set there; here they are
		/// internal and read-only.
		/// </summary>
		internal string url { get { return _url; } }
		internal long responseCode { get { return _responseCode; } }
		internal string statusText { get { return _status; } }

		public void SetRequestHeader(string name, string value)
		{
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
			if (value == null) throw new ArgumentException("Cannot set a Request header with a null");
			ThrowIfSent();
			_headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
			_headers.Add(new KeyValuePair<string, string>(name, value));
		}

		void ThrowIfSent()
		{
			if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be changed");
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (_disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
			if (_operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
			_operation = new UnityWebRequestAsyncOperation();
			_cancel = new CancellationTokenSource();
			DownloadHandler handler = _downloadHandler;
			handler?.Prepare();
			var transfer = new Transfer
			{
				method = _method,
				headers = _headers.ToArray(),
				body = _uploadHandler?.payload,
				bodyContentType = _uploadHandler?.defaultContentType,
				handler = handler,
				cancel = _cancel.Token
			};
			int world = EngineLoop.world;
			Task.Run(async () =>
			{
				await Run(transfer);
				EngineLoop.Post(world, () => Finish(transfer));
			});
			return _operation;
		}

		/// <summary>Ends a running request at once with the error "Request aborted".</summary>
		public void Abort()
		{
			if (_operation == null || _done) return;
			_cancel.Cancel();
			_networkError = "Request aborted";
			_done = true;
			_operation.Complete();
		}

		/// <summary>Aborts a running request and lets go of its handlers.</summary>
		public void Dispose()
		{
			if (_disposed) return;
			Abort();
			_disposed = true;
			// Unity by default also disposes the upload and download handlers; this stub only
			// drops its references to them.
			_uploadHandler = null;
			_downloadHandler = null;
		}

		// --- the transfer ------------------------------------------------------------------------------

		sealed class Transfer
		{
			public string method;
			public KeyValuePair<string, string>[] headers;
			public byte[] body;
			public string bodyContentType;
			public DownloadHandler handler;
			public CancellationToken cancel;
			public byte[] received;
			public string contentType;
			public long responseCode;
			public string status;
			public string networkError;
			public Exception unexpected;
		}

		/// <summary>Transfer thread: fills in the outcome; never throws.</summary>
		async Task Run(Transfer t)
		{
			try
			{
				byte[] local = t.handler?.LoadLocal();
				if (local != null)
				{
					t.received = local;
					t.networkError = t.handler.Accept(local, true);
					return;
				}
				if (!Uri.TryCreate(_url, UriKind.Absolute, out Uri uri))
				{
					t.networkError = "Malformed URL";
					return;
				}
				if (uri.IsFile) t.received = await ReadFile(uri.LocalPath, t.cancel);
				else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) await Download(uri, t);
				else
				{
					t.networkError = "Unsupported Protocol";
					return;
				}
				if (t.handler != null && t.responseCode < 400) t.networkError = t.handler.Accept(t.received, false);
			}
			catch (OperationCanceledException) when (t.cancel.IsCancellationRequested)
			{
				t.networkError = "Request aborted";
			}
			catch (OperationCanceledException)
			{
				t.networkError = "Request timeout";
			}
			catch (HttpRequestException e)
			{
				t.networkError = ErrorOf(e);
			}
			catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
			{
				t.networkError = "Cannot connect to destination host";
			}
			catch (IOException)
			{
				t.networkError = "Failed to receive data";
			}
			catch (UnauthorizedAccessException)
			{
				t.networkError = "Access denied";
			}
			catch (Exception e)
			{
				t.networkError = "Unknown Error";
				t.unexpected = e;
			}
		}

		async Task<byte[]> ReadFile(string path, CancellationToken cancel)
		{
			byte[] data = await File.ReadAllBytesAsync(path, cancel);
			Interlocked.Exchange(ref _expected, data.Length);
			Interlocked.Exchange(ref _received, data.Length);
			return data;
		}

		async Task Download(Uri uri, Transfer t)
		{
			using (var request = new HttpRequestMessage(new HttpMethod(t.method), uri))
			{
				if (t.body != null) request.Content = new ByteArrayContent(t.body);
				foreach (KeyValuePair<string, string> header in t.headers)
				{
					if (request.Headers.TryAddWithoutValidation(header.Key, header.Value)) continue;
					if (request.Content == null) request.Content = new ByteArrayContent(Array.Empty<byte>());
					request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
				if (!request.Headers.Contains("User-Agent"))
					request.Headers.TryAddWithoutValidation("User-Agent", "UnityPlayer/" + Application.unityVersion + " (UnityWebRequest/1.0, libcurl/7.52.0-DEV)");
				if (!request.Headers.Contains("X-Unity-Version")) request.Headers.TryAddWithoutValidation("X-Unity-Version", Application.unityVersion);
				if (t.body != null && request.Content.Headers.ContentType == null)
					request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(t.bodyContentType);
				using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, t.cancel))
				{
					t.responseCode = (long)response.StatusCode;
					t.status = response.ReasonPhrase;
					t.contentType = response.Content.Headers.ContentType?.ToString();
					Interlocked.Exchange(ref _expected, response.Content.Headers.ContentLength ?? -1);
					using (Stream stream = await response.Content.ReadAsStreamAsync(t.cancel))
					using (var body = new MemoryStream())
					{
						var buffer = new byte[16384];
						int n;
						while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, t.cancel)) > 0)
						{
							body.Write(buffer, 0, n);
							Interlocked.Add(ref _received, n);
						}
						t.received = body.ToArray();
					}
				}
			}
		}

		static string ErrorOf(HttpRequestException e)
		{
			switch (e.HttpRequestError)
			{
				case HttpRequestError.NameResolutionError: return "Cannot resolve destination host";
				case HttpRequestError.ConnectionError: return "Cannot connect to destination host";
				case HttpRequestError.SecureConnectionError: return "Unable to complete SSL connection";
				case HttpRequestError.ProxyTunnelError: return "Cannot resolve proxy";
				case HttpRequestError.ResponseEnded: return "Received no data in response";
				case HttpRequestError.ConfigurationLimitExceeded: return "Redirect limit exceeded";
				default: return "Unknown Error";
			}
		}

		/// <summary>Loop thread: the outcome becomes visible and the operation completes (unless aborted meanwhile).</summary>
		void Finish(Transfer t)
		{
			if (_done) return;
			if (t.unexpected != null) Debug.LogWarning("UnityWebRequest " + _method + " " + _url + ": Unknown Error from " + t.unexpected);
			_networkError = t.networkError;
			_responseCode = t.responseCode;
			_status = t.status;
			t.handler?.Publish(t.received, t.contentType, t.networkError == null && t.responseCode < 400);
			_done = true;
			_operation.Complete();
		}
	}
}
