/*
 * Reports startup progress as breadcrumbs to an HTTP funnel service. Posting a breadcrumb queues
 * it and, on first use while playing, creates the shared session, subscribes to Unity's log so
 * that errors, asserts and exceptions become "error" breadcrumbs, and starts Process. Process
 * first obtains a game start id from the start endpoint, then sends queued items one at a time to
 * the step endpoint, retrying each until it succeeds. The first success-marked item also triggers
 * a single request to the finish endpoint, and a done-marked item closes the session, so later
 * done-marked items are dropped.
 */
namespace Funnel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;

    using NorleTia;
    using NorleTia.ErrorHandling;
    using NorleTia.JSON;

    using JetBrains.Annotations;

    using MiniJSON;

    using Model.Impl;

    using UnityEngine;

    public static class InitializationFunnel
    {
        private const int API_VERSION = 1;

        /// <summary>
        /// False, so ordinary breadcrumbs keep being sent after a done-marked item; only further
        /// done-marked items are skipped.
        /// </summary>
        static readonly bool DontSendBreadcumbsAfterSessionDone = false;

        /// <summary>
        /// Filled by any caller and drained only by Process, one item per pass.
        /// </summary>
        private static readonly Queue<FunnelItem> Breadcumbs = new Queue<FunnelItem>();

        /// <summary>
        /// Created once on the first enqueue and never replaced, so one game start id covers the
        /// whole run.
        /// </summary>
        private static Session _session;

        #region Public static methods

        public static void PostBreadcrumb(string tag, string param = null)
        {
            EnqueueFunnelItem(new FunnelItem { tag = tag, param = param, succesMarker = false, doneMarker = false });
        }

        /// <summary>
        /// The arguments go through string.Format, so braces in the format string must match them.
        /// </summary>
        public static void PostErrorBreadcrumb(string format, params object[] param)
        {
            PostBreadcrumb("error", string.Format(format, param));
        }

        public static void PostBreadcrumbWithSuccessMark(string tag, string param = null)
        {
            EnqueueFunnelItem(new FunnelItem { tag = tag, param = param, succesMarker = true, doneMarker = false });
        }

        public static void PostBreadcrumbWithSuccessAndDoneMark(string tag, string param = null)
        {
            EnqueueFunnelItem(new FunnelItem { tag = tag, param = param, succesMarker = true, doneMarker = true });
        }

        /// <summary>
        /// Has no effect before the first breadcrumb creates the session. After that, the uid is
        /// read when each item is sent, so items queued earlier but sent later also carry it.
        /// </summary>
        public static void SetUserId(string uid)
        {
            if (_session != null)
            {
                _session.uid = uid;
            }
        }

        #endregion

        #region Class Methods

        private static void EnqueueFunnelItem(FunnelItem item)
        {
            // Outside play mode, breadcrumbs are dropped instead of queued.
            if (!Application.isPlaying) return;
            Breadcumbs.Enqueue(item);
            EnsureInitialized();
        }

        private static void EnsureInitialized()
        {
            if (!Application.isPlaying) return;
            if (_session != null) return;

            _session = new Session();
            _session.successMarkSended = false;
            _session.done = false;
            // Subscribed only once, together with the single Process coroutine, because the
            // null-session check above stops repeats.
            Application.logMessageReceived += Application_logMessageReceived;
            CoroutineHelper.Start(Process(_session));
        }

        /// <summary>
        /// Warnings and plain log messages are ignored.
        /// </summary>
        static void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:
                    OnError(condition, stackTrace);
                    break;
            }
        }

        /// <summary>
        /// Joins the message and stack trace with line breaks and skips empty parts; if both are
        /// empty, the param is an empty string.
        /// </summary>
        static void OnError(string condition, string stackTrace)
        {
            var sb = new System.Text.StringBuilder();

            if (!condition.IsNullOrEmpty())
            {
                sb.AppendLine(condition);
            }

            if (!stackTrace.IsNullOrEmpty())
            {
                sb.AppendLine(stackTrace);
            }

            PostBreadcrumb("error", sb.ToString());
        }

        private static IEnumerator Process(Session session)
        {
            // Nothing is sent until a start id exists; items posted in the meantime wait in the
            // queue.
            yield return InitializeStartupSession(session);
            while (true)
            {
                if (Breadcumbs.Count == 0)
                {
                    yield return null;
                    continue;
                }

                var item = Breadcumbs.Dequeue();

                // The item is already dequeued here, so with the flag set it would be discarded.
                if (session.done && DontSendBreadcumbsAfterSessionDone)
                {
                    continue;
                }

                // Ordinary items are always sent; a done-marked one is sent only while the session
                // is still open.
                if (!item.doneMarker)
                {
                    yield return SendFunnelItem(session, item);
                }
                else if (!session.done)
                {
                    yield return SendFunnelItem(session, item);
                }

                // Sent after the item itself and at most once per session. Example: a first item
                // with both marks on a fresh session sends a step request, then a finish request,
                // then closes the session.
                if (item.succesMarker && !session.successMarkSended)
                {
                    yield return SendSuccessMark(session);
                    session.successMarkSended = true;
                }

                if (item.doneMarker)
                {
                    session.done = true;
                }
            }
        }

        /// <summary>
        /// Loops until the server returns a non-zero id. While offline it waits in 5-second steps,
        /// and after a request error or an unusable response it waits 5 seconds before asking
        /// again. A response that parses but lacks an id, or has id 0, repeats the request at once.
        /// A negative id ends the loop, and the senders then skip every item.
        /// </summary>
        private static IEnumerator InitializeStartupSession(Session session)
        {
            do
            {
                // If Internet Reachability is disabled, wait 5 seconds.
                while (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return new WaitForSeconds(5);
                }

                var request = Core.createStartRequest();
                yield return request;
                if (!request.error.IsNullOrEmpty())
                {
                    yield return new WaitForSeconds(5);
                    continue;
                }

                IObject data;
                try
                {
                    // Format problems surface as ArgumentException and are treated like an empty
                    // result.
                    data = Core.extractCommandResult(request);
                }
                catch (ArgumentException)
                {
                    data = null;
                }

                if (data == null)
                {
                    yield return new WaitForSeconds(5);
                    continue;
                }

                // Example: a body of [{"params":{"id":42}}] gives gameStartId 42 and ends the
                // loop.
                session.gameStartId = data.GetInt64("id", 0);
            }
            while (session.gameStartId == 0);
        }

        private static IEnumerator SendFunnelItem(Session session, FunnelItem item)
        {
            // A negative start id turns sending off; the item is consumed without a request.
            if (session.gameStartId < 0)
                yield break;

            while (true)
            {
                // Checks reachability every frame, unlike the 5-second polling at startup.
                while (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return null;
                }

                var uid = session.uid;
                var logRequest = Core.createRequest(Core.FunnelRequest.Step, new
                {
                    ver = API_VERSION,
                    uid = uid,
                    game_start_id = session.gameStartId,
                    tag = item.tag,
                    param = item.param,
                });
                // Yielding the WWW waits for it to finish. On error the same item is sent again
                // straight away, so one item holds up the queue until the service answers.
                yield return logRequest;
                if (!logRequest.error.IsNullOrEmpty())
                {
                    continue;
                }

                break;
            }
        }

        private static IEnumerator SendSuccessMark(Session session)
        {
            // Same skip and retry rules as SendFunnelItem, but the body carries only the version
            // and start id.
            if (session.gameStartId < 0)
                yield break;

            while (true)
            {
                while (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    yield return null;
                }

                var logRequest = Core.createRequest(Core.FunnelRequest.Finish, new
                {
                    ver = API_VERSION,
                    game_start_id = session.gameStartId,
                });
                yield return logRequest;
                if (!logRequest.error.IsNullOrEmpty())
                {
                    continue;
                }

                break;
            }
        }

        #endregion

        /// <summary>
        /// ConditionalAttribute removes calls to this method from builds that do not define
        /// UNITY_EDITOR.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        static void trace([NotNull] string text, params object[] a)
        {
            Log.Trace("[InitializationFunnel]: " + text, a);
        }

        /// <summary>
        /// Shared state for the run: the server's start id, an optional user id and the two
        /// once-only flags.
        /// </summary>
        private class Session
        {
            public long gameStartId { get; set; }

            public string uid { get; set; }

            public bool successMarkSended { get; set; }

            public bool done { get; set; }
        }

        /// <summary>
        /// One queued breadcrumb: tag and param are sent as they are, succesMarker asks Process for
        /// the one-time finish request, and doneMarker closes the session.
        /// </summary>
        private sealed class FunnelItem//actually Brekumb
        {
            public string tag { get; set; }

            public string param { get; set; }

            public bool succesMarker { get; set; }

            public bool doneMarker { get; set; }
        }

        /// <summary>
        /// Builds and parses the HTTP requests for the three funnel endpoints, which are read from
        /// the game settings.
        /// </summary>
        [PublicAPI]
        // ReSharper disable once ClassNeverInstantiated.Local
        private static class Core
        {
            /// <summary>
            /// The start request describes the device: DeviceId as uid, hardware and graphics
            /// capabilities, OS, platform, Unity and game version, and the current connection type.
            /// </summary>
            public static WWW createStartRequest()
            {
                var data = new
                {
                    ver = API_VERSION,
                    uid = DeviceId.id,
                    device_model = SystemInfo.deviceModel,
                    alpha_texture = ExceptionLogger.SupportedAlphaTextures,
                    graphics_device_name = SystemInfo.graphicsDeviceName,
                    graphics_device_vendor = SystemInfo.graphicsDeviceVendor,
                    graphics_device_version = SystemInfo.graphicsDeviceVersion,
                    operating_system = SystemInfo.operatingSystem,
                    platform_str = Application.platform.ToString(),
                    unity_version = Application.unityVersion,
                    gm_mem = SystemInfo.graphicsMemorySize,
                    gm_shader_level = SystemInfo.graphicsShaderLevel,
                    max_texture_size = SystemInfo.maxTextureSize,
                    npot = SystemInfo.npotSupport != NPOTSupport.None,
                    processor_count = SystemInfo.processorCount,
                    processor_type = SystemInfo.processorType,
                    render_targets = SystemInfo.supportedRenderTargetCount,
                    support_3d_texure = SystemInfo.supports3DTextures,
                    sys_mem_size = SystemInfo.systemMemorySize,
                    version = GetVersion(),
                    internet = GetInternetState(),
                };

                return createRequest(FunnelRequest.Start, data);
            }

            private static GameSettingsInfo Settings { get { return Main.Game.settings; } }

            /// <summary>
            /// Accepts only a response body that is a JSON array holding exactly one object whose
            /// "params" entry is itself an object, and returns that entry wrapped. Every other
            /// shape throws ArgumentException after tracing the raw text, and a null argument
            /// throws ArgumentNullException, which derives from ArgumentException.
            /// </summary>
            public static IObject extractCommandResult(WWW www)
            {
                if (www == null)
                    throw new ArgumentNullException("www");

                if (!www.error.IsNullOrEmpty())
                    throw new ArgumentException(www.error, "www");

                var json = www.text;

                if (json.IsNullOrEmpty())
                    throw new ArgumentException("JSON data not available", "www");

                var data = Json.Deserialize(json);

                if (data == null)
                {
                    Log.Trace("Cant parse JSON: {0}", json);
                    throw new ArgumentException("Cant parse JSON", "www");
                }

                var list = data as List<object>;
                if (list == null)
                {
                    Log.Trace("JSON document is not list: {0}", json);
                    throw new ArgumentException("JSON document is not list", "www");
                }

                if (list.Count != 1)
                {
                    Log.Trace("JSON document list should contain only one element: {0}", json);
                    throw new ArgumentException("JSON document list should contain only one element", "www");
                }

                var x = list[0];
                if (x == null)
                {
                    Log.Trace("JSON document list contain one NULL element: {0}", json);
                    throw new ArgumentException("JSON document list contain one NULL element", "www");
                }

                var obj = x as IDictionary<string, object>;
                if (obj == null)
                {
                    Log.Trace("JSON document list contain one NON object element: {0}", json);
                    throw new ArgumentException("JSON document list contain one NON object element", "www");
                }

                var paramsValue = obj.GetValue("params");
                if (paramsValue == null)
                {
                    Log.Trace("JSON document list contain one NON object element: {0}", json);
                    throw new ArgumentException("JSON payload dont have 'params'", "www");
                }

                var resp = paramsValue as IDictionary;
                if (resp == null)
                {
                    Log.Trace("{0}", json);
                    throw new ArgumentException("JSON payload 'params' is not a object", "www");
                }

                return new JsonObject(resp);
            }

            public enum FunnelRequest
            {
                Start,
                Step,
                Finish,
            }

            [NotNull]
            public static Uri GetFunnelApiUri(FunnelRequest request)
            {
                // Any value outside the three members throws ArgumentOutOfRangeException.
                switch (request)
                {
                    case FunnelRequest.Start:
                        return Settings.initializationFunnelSettings.startApiUri;
                    case FunnelRequest.Step:
                        return Settings.initializationFunnelSettings.stepApiUri;
                    case FunnelRequest.Finish:
                        return Settings.initializationFunnelSettings.finishApiUri;
                    default:
                        throw new ArgumentOutOfRangeException("request", request, null);
                }
            }

            /// <summary>
            /// Serializes the anonymous object to JSON and posts it as UTF-8 bytes; passing WWW a
            /// byte array makes it a POST.
            /// </summary>
            public static WWW createRequest(FunnelRequest command, object data)
            {
                var payload = JsonObject.FromObject(data);
                var json = payload.ToString();

                var bytes = System.Text.Encoding.UTF8.GetBytes(json);
                var url = GetFunnelApiUri(command);
                var logRequest = new WWW(url.ToString(), bytes);
                return logRequest;
            }

            /// <summary>
            /// A local-area connection maps to "local", a carrier network to "mobile", and anything
            /// else, including no connection, to "none".
            /// </summary>
            private static string GetInternetState()
            {
                switch (Application.internetReachability)
                {
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        return "mobile";
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        return "local";
                    default:
                        return "none";
                }
            }

            /// <summary>
            /// Sends the game's integer version as a decimal string.
            /// </summary>
            private static string GetVersion()
            {
                return Main.Game.GetVersionInt().ToString();
            }
        }
    }
}
