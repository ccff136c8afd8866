/*
 * Fetches the API server URL from a fixed settings endpoint. Run builds a JSON body with project,
 * version, environment and a fixed "android" platform, then hooks into the EventDispatcher update.
 * On the first update the POST is sent, and later updates poll until it finishes. The response
 * must have status "ok"; data.urlApi then becomes serverUrl, and otherwise error is set. State is
 * then cleared and OnComplete fires. Terminate cancels without firing.
 */
using System;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

namespace NorleTia.Network
{
	public class ServerURLInitializer
	{
		private const string KEY_PROJECT = "project";
		private const string KEY_VERSION = "version";
		private const string KEY_ENV = "env";
		private const string KEY_PLATFORM = "platform";
		private const string KEY_SOCIAL = "social";
		private const string KEY_STATUS = "status";
		private const string KEY_DATA = "data";
		private const string KEY_URL_API = "urlApi";

		private const string STATUS_OK = "ok";
		private const string STATUS_ERROR = "error";

		private const string ENV_DEBUG = "debug";
		private const string ENV_RELEASE = "release";

		private const string PLATFORM = "android";

		private const string URL = "https://settings.backend.example/";

		private string _serverUrl;
		private string _error;
		private string _postData;
		private UnityWebRequest _www;
		private bool _isCompleted;

		public event Action OnComplete;

		public string serverUrl { get { return _serverUrl; } }

		public string error { get { return _error; } }

		public bool isError { get { return !string.IsNullOrEmpty(_error); } }

		public bool isCompleted { get { return _isCompleted; } }

		/// <summary>
		/// True from Run until cleanup. _postData alone makes it true before the first update sends
		/// the request.
		/// </summary>
		public bool inProgress { get { return _www != null || _postData != null; } }

		/// <summary>
		/// Only prepares the body and subscribes to updates; nothing goes out until the next
		/// dispatcher update.
		/// </summary>
		public void Run(string project, string readableVersion, bool isDebug) {
			var jsonRequest = new JSONClass();
			jsonRequest.Add(KEY_PROJECT, project);
			jsonRequest.Add(KEY_VERSION, readableVersion);
			jsonRequest.Add(KEY_ENV, isDebug ? ENV_DEBUG : ENV_RELEASE);
			jsonRequest.Add(KEY_PLATFORM, PLATFORM);

			_postData = jsonRequest.ToString();

			NorleTia.SingletonBehaviour<NorleTia.EventDispatcher>.instance.OnUpdate += OnUpdate;
		}

		public void Terminate() {
			ClearActiveState();
		}

		private void OnUpdate() {
			// The request is created lazily on the first update after Run.
			if (_www == null)
			{
				_www = new UnityWebRequest(URL, "POST");
				_www.uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(_postData));
				_www.downloadHandler = new DownloadHandlerBuffer();

				Log.Trace("[SErverURLInitializer] send: {0}", _postData);

				_www.SendWebRequest();
			}

			if (!_www.isDone) {
				return;
			}

			// Set on both success and failure; use isError to tell the two apart.
			_isCompleted = true;

			if (!_www.isNetworkError) {
				try {
					var jsonParser = SimpleJSON.JSON.Parse(_www.downloadHandler.text);

					Log.Trace("[SErverURLInitializer] response: {0}", _www.downloadHandler.text);

					// Any status other than "ok" throws with the raw response body as its message,
					// so error ends up holding the whole response text.
					if (jsonParser[KEY_STATUS].Value != STATUS_OK) {
						throw new Exception(_www.downloadHandler.text);
					}

					_serverUrl = jsonParser[KEY_DATA][KEY_URL_API];
				} catch (Exception e) {
					Debug.LogException(e);
					_error = e.Message;
				}
			}
			else {
				Debug.LogError("[ServerUrlInitializer] www error: " + _www.error);
				_error = _www.error;
			}

			// Cleanup runs before OnComplete, so handlers already see inProgress as false.
			ClearActiveState();

			OnComplete.Fire();
		}

		/// <summary>
		/// Shared by normal completion and Terminate. Unsubscribing stops any further polling.
		/// Terminate does not set isCompleted or fire OnComplete.
		/// </summary>
		private void ClearActiveState() {
			if (_www != null) {
				_www.Abort();
				_www.Dispose();
				_www = null;
			}
			_postData = null;
			NorleTia.SingletonBehaviour<NorleTia.EventDispatcher>.instance.OnUpdate -= OnUpdate;
		}
	}
}
