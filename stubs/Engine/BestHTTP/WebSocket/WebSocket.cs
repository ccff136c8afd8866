// Stand-in for BestHTTP's WebSocket and its delegates (BestHTTP not available here): hands on to
// System.Net.WebSockets.ClientWebSocket. Open connects on the thread pool (ws:// or wss://; http:// and https:// are taken
// as those); a background task receives, and every event is delivered on the engine loop's thread at the start of a frame
// (EngineLoop.Post), as BestHTTP delivers on Unity's main thread, in the order things happened: OnOpen once connected,
// OnMessage with the text of each whole message, OnClosed with the server's code and reason once the server has closed
// (after Close too: the server's answer). Send queues the text; one sender task sends the queue in order. Close sends the
// closing handshake (1000 "Bye!"), or gives up a connection still being made. Failures read as BestHTTP's: OnError with
// the exception, then OnErrorDesc "Request Finished with Error! Exception: ..." when connecting fails or the connection
// drops (a connection ended without the closing handshake gives ExceptionHelper.ServerClosedTCPStream()); OnError with
// null when the server refuses the upgrade (InternalRequest.Response holds its status), when connecting takes over 20 s
// (InternalRequest.State ConnectionTimedOut) or when Close gives up the connecting (Aborted). IsOpen is what the loop's
// thread has been told: true from OnOpen until Close, Dispose, OnClosed or OnError. After Dispose (which closes) nothing
// more is delivered; once the engine is Reset nothing is, and the connection is dropped within a second. Binary messages
// are dropped (the game sets no OnBinary).
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using BestHTTP.Logger;
using UnityEngine;

namespace BestHTTP.WebSocket
{
	public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

	public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

	public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

	public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

	public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

	public sealed class WebSocket : IDisposable
	{
		/// <summary>BestHTTP's default HTTPManager.ConnectTimeout.</summary>
		static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);

		/// <summary>How long a closing handshake this side began may wait for the server's answer.</summary>
		static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(5);

		public OnWebSocketOpenDelegate OnOpen;
		public OnWebSocketMessageDelegate OnMessage;
		public OnWebSocketClosedDelegate OnClosed;
		public OnWebSocketErrorDelegate OnError;
		public OnWebSocketErrorDescriptionDelegate OnErrorDesc;

		readonly Uri _uri;
		readonly Channel<Outgoing> _outgoing = Channel.CreateUnbounded<Outgoing>(new UnboundedChannelOptions { SingleReader = true });
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		int _world;

		// Loop thread only.
		bool _started;
		bool _openDelivered;
		bool _isOpen;
		bool _closing;

		// Set on the loop thread, read by the tasks.
		volatile bool _disposed;
		volatile bool _aborted;

		// Tasks only.
		volatile bool _closeSent;
		Exception _sendFailure;

		public WebSocket(Uri uri)
		{
			if (uri == null) throw new ArgumentNullException(nameof(uri));
			_uri = uri;
			InternalRequest = new HTTPRequest();
		}

		/// <summary>True from OnOpen until Close, Dispose, OnClosed or OnError.</summary>
		public bool IsOpen { get { return _isOpen; } }

		/// <summary>The upgrade request: its state, and the server's status line once it answered.</summary>
		public HTTPRequest InternalRequest { get; private set; }

		/// <summary>Starts connecting; returns at once. OnOpen, or OnError and OnErrorDesc, follow on the loop's thread.</summary>
		public void Open()
		{
			if (_disposed) throw new ObjectDisposedException(nameof(WebSocket));
			if (_started) throw new InvalidOperationException("Can't open the websocket twice!");
			_started = true;
			_world = EngineLoop.world;
			InternalRequest.State = HTTPRequestStates.Processing;
			Uri target = ToWebSocketUri(_uri);
			Task.Run(() => Run(target));
		}

		/// <summary>Queues <paramref name="message"/> to be sent as a text message after those queued before it; dropped when not open.</summary>
		public void Send(string message)
		{
			if (message == null) throw new ArgumentNullException(nameof(message));
			if (!_isOpen)
			{
				HTTPManager.Log(Loglevels.Warning, "WebSocket", "Send on a WebSocket that is not open: message dropped");
				return;
			}
			_outgoing.Writer.TryWrite(new Outgoing(message));
		}

		/// <summary>
		/// Open: sends what is queued, then the closing handshake (1000 "Bye!"); OnClosed follows with the server's answer.
		/// Still connecting: gives the connection up (OnError, state Aborted). Returns at once.
		/// </summary>
		public void Close()
		{
			if (!_started || _closing) return;
			_closing = true;
			if (_isOpen)
			{
				_isOpen = false;
				_outgoing.Writer.TryWrite(new Outgoing(WebSocketCloseStatus.NormalClosure, "Bye!"));
				_outgoing.Writer.TryComplete();
				return;
			}
			if (!_openDelivered)
			{
				_aborted = true;
				_cancel.Cancel();
			}
		}

		/// <summary>Closes (as Close does) and delivers nothing more.</summary>
		public void Dispose()
		{
			if (_disposed) return;
			Close();
			_disposed = true;
		}

		static Uri ToWebSocketUri(Uri uri)
		{
			if (!uri.IsAbsoluteUri) return uri;
			string scheme = uri.Scheme == Uri.UriSchemeHttp ? "ws" : uri.Scheme == Uri.UriSchemeHttps ? "wss" : null;
			if (scheme == null) return uri;
			return new UriBuilder(uri) { Scheme = scheme, Port = uri.IsDefaultPort ? -1 : uri.Port }.Uri;
		}

		// --- loop thread: what gets delivered ------------------------------------------------------------------

		void Post(Action action)
		{
			EngineLoop.Post(_world, () =>
			{
				if (!_disposed) action();
			});
		}

		void Opened()
		{
			InternalRequest.Response = new HTTPResponse(101, "Switching Protocols");
			if (_closing) return;
			_openDelivered = true;
			_isOpen = true;
			if (OnOpen != null) OnOpen(this);
		}

		void Received(string message)
		{
			if (_openDelivered && OnMessage != null) OnMessage(this, message);
		}

		void Closed(ushort code, string reason)
		{
			_isOpen = false;
			InternalRequest.State = HTTPRequestStates.Finished;
			if (OnClosed != null) OnClosed(this, code, reason);
		}

		void Failed(HTTPRequestStates state, Exception exception, string reason, HTTPResponse response)
		{
			_isOpen = false;
			InternalRequest.State = state;
			if (response != null) InternalRequest.Response = response;
			if (OnError == null && OnErrorDesc == null)
			{
				HTTPManager.Log(Loglevels.Error, "WebSocket", reason);
				return;
			}
			if (OnError != null) OnError(this, exception);
			if (OnErrorDesc != null) OnErrorDesc(this, reason);
		}

		// --- the connection (thread pool) ----------------------------------------------------------------------

		sealed class Outgoing
		{
			public readonly string text;
			public readonly WebSocketCloseStatus closeStatus;
			public readonly string closeReason;

			public Outgoing(string text)
			{
				this.text = text;
			}

			public Outgoing(WebSocketCloseStatus closeStatus, string closeReason)
			{
				this.closeStatus = closeStatus;
				this.closeReason = closeReason;
			}
		}

		sealed class ServerClose
		{
			public ushort code;
			public string reason;
		}

		/// <summary>Connects, receives until the connection ends, then lets go of it; never throws.</summary>
		async Task Run(Uri uri)
		{
			var client = new ClientWebSocket();
			Task sender = Task.CompletedTask;
			// Once the engine is Reset nothing is delivered any more: the connection goes, even an idle one.
			var resetWatch = new Timer(_ =>
			{
				if (EngineLoop.world != _world) _cancel.Cancel();
			}, null, 1000, 1000);
			try
			{
				client.Options.CollectHttpResponseDetails = true;
				if (!await Connect(client, uri)) return;
				sender = SendQueued(client);
				Post(Opened);
				ServerClose close;
				try
				{
					close = await ReceiveUntilClosed(client);
				}
				catch (Exception e)
				{
					client.Abort();
					ReportDrop(e);
					return;
				}
				if (close == null) return;
				if (!_closeSent) _outgoing.Writer.TryWrite(new Outgoing((WebSocketCloseStatus)close.code, string.Empty));
				_outgoing.Writer.TryComplete();
				await Task.WhenAny(sender, Task.Delay(CloseTimeout));
				Post(() => Closed(close.code, close.reason));
			}
			catch (Exception e)
			{
				Post(() => Failed(HTTPRequestStates.Error, e, Describe(e), null));
			}
			finally
			{
				resetWatch.Dispose();
				_outgoing.Writer.TryComplete();
				_cancel.Cancel();
				await sender;
				client.Dispose();
			}
		}

		async Task<bool> Connect(ClientWebSocket client, Uri uri)
		{
			using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(_cancel.Token))
			{
				timeout.CancelAfter(ConnectTimeout);
				try
				{
					await client.ConnectAsync(uri, timeout.Token);
					return true;
				}
				catch (Exception e)
				{
					HttpStatusCode status = client.HttpStatusCode;
					if (_cancel.IsCancellationRequested)
						Post(() => Failed(HTTPRequestStates.Aborted, null, "Request Aborted!", null));
					else if (timeout.IsCancellationRequested)
						Post(() => Failed(HTTPRequestStates.ConnectionTimedOut, null, "Connection Timed Out!", null));
					else if (status != 0 && status != HttpStatusCode.SwitchingProtocols)
					{
						var response = new HTTPResponse((int)status, ReasonPhrase(status));
						string reason = string.Format("Request Finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
							response.StatusCode, response.Message, string.Empty);
						Post(() => Failed(HTTPRequestStates.Finished, null, reason, response));
					}
					else
						Post(() => Failed(HTTPRequestStates.Error, e, Describe(e), null));
					return false;
				}
			}
		}

		/// <summary>Posts each whole text message; returns the server's close, or null when the engine was Reset meanwhile.</summary>
		async Task<ServerClose> ReceiveUntilClosed(ClientWebSocket client)
		{
			var buffer = new byte[16384];
			using (var message = new MemoryStream())
			{
				for (;;)
				{
					WebSocketReceiveResult result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), _cancel.Token);
					if (EngineLoop.world != _world) return null;
					if (result.MessageType == WebSocketMessageType.Close)
					{
						return new ServerClose
						{
							code = result.CloseStatus.HasValue ? (ushort)result.CloseStatus.Value : (ushort)WebSocketCloseStatus.Empty,
							reason = result.CloseStatusDescription ?? string.Empty
						};
					}
					message.Write(buffer, 0, result.Count);
					if (!result.EndOfMessage) continue;
					if (result.MessageType == WebSocketMessageType.Text)
					{
						string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
						Post(() => Received(text));
					}
					message.SetLength(0);
				}
			}
		}

		/// <summary>Sends the queue in order until the closing handshake is sent or the connection ends; never throws.</summary>
		async Task SendQueued(ClientWebSocket client)
		{
			ChannelReader<Outgoing> queue = _outgoing.Reader;
			try
			{
				while (await queue.WaitToReadAsync(_cancel.Token))
				{
					Outgoing item;
					while (queue.TryRead(out item))
					{
						if (item.text != null)
						{
							byte[] bytes = Encoding.UTF8.GetBytes(item.text);
							await client.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _cancel.Token);
							continue;
						}
						_closeSent = true;
						_cancel.CancelAfter(CloseTimeout);
						await client.CloseOutputAsync(item.closeStatus, item.closeReason, _cancel.Token);
						return;
					}
				}
			}
			catch (Exception e)
			{
				if (_cancel.IsCancellationRequested) return;
				Interlocked.CompareExchange(ref _sendFailure, e, null);
				client.Abort();
			}
		}

		void ReportDrop(Exception e)
		{
			if (_aborted)
			{
				Post(() => Failed(HTTPRequestStates.Aborted, null, "Request Aborted!", null));
				return;
			}
			Exception failure = Volatile.Read(ref _sendFailure);
			if (failure == null && _closeSent && _cancel.IsCancellationRequested)
				failure = new TimeoutException("The server did not answer the closing handshake");
			if (failure == null)
			{
				var closed = e as WebSocketException;
				failure = closed != null && closed.WebSocketErrorCode == WebSocketError.ConnectionClosedPrematurely && closed.InnerException == null
					? ExceptionHelper.ServerClosedTCPStream()
					: e;
			}
			Post(() => Failed(HTTPRequestStates.Error, failure, Describe(failure), null));
		}

		static string Describe(Exception e)
		{
			string text = e.Message;
			for (Exception inner = e.InnerException; inner != null; inner = inner.InnerException)
				if (!text.Contains(inner.Message)) text += ": " + inner.Message;
			return "Request Finished with Error! Exception: " + text;
		}

		static string ReasonPhrase(HttpStatusCode status)
		{
			using (var response = new HttpResponseMessage(status))
				return response.ReasonPhrase ?? string.Empty;
		}
	}
}
