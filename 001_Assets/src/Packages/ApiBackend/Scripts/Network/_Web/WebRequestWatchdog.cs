/*
 * Wraps an IWebRequest and aborts it once its download progress has stayed unchanged for a set
 * number of seconds. There is no timer thread: the check runs only when Send's loop steps or when
 * downloadProgress is read. On timeout, a fixed error string is recorded and the wrapped request
 * is aborted. isError and error then report the timeout ahead of the wrapped request's own error.
 */
using System;
using System.Collections;
using System.Diagnostics;
using JetBrains.Annotations;
using UnityEngine;

namespace NorleTia.Network.Web.Types
{
    public class WebRequestWatchdog : IWebRequest, IDisposable
    {
        private const string WATCHDOG_DETECTED_TIMEOUT = "Watchdog detected timeout";

        private readonly Watchdog _watchdog;
        private readonly IWebRequest _wpappedRequest;
        private string _timeoutError;

        /// <summary>
        /// The timeout must be positive; 30 seconds is used when none is given.
        /// </summary>
        public WebRequestWatchdog([NotNull] IWebRequest requestToGuard, float secondsTimeout = 30)
        {
            if (requestToGuard == null)
                throw new ArgumentNullException("requestToGuard");

            if (secondsTimeout <= 0)
                throw new ArgumentOutOfRangeException("secondsTimeout");

            _wpappedRequest = requestToGuard;
            _watchdog = new Watchdog(secondsTimeout, OnTimeout);
        }

        public void Dispose()
        {
            _wpappedRequest.Dispose();
        }

        public IEnumerator Send()
        {
            // Arms the clock with the current progress as its baseline.
            _watchdog.StartProtect(_wpappedRequest.downloadProgress);

            IEnumerator sendProcess = _wpappedRequest.Send();
            // Steps the wrapped enumerator by hand so that progress can be checked at each step.
            // Every value it yields is passed on, so the caller waits exactly as it would on the
            // bare request.
            while (sendProcess.MoveNext())
            {
                _watchdog.Update(_wpappedRequest.downloadProgress);
                yield return sendProcess.Current;
            }

            // Disarms only when the wrapped send finishes normally. If the caller stops the
            // coroutine early, later reads of downloadProgress can still trigger a timeout.
            _watchdog.StopProtect();
        }

        public float downloadProgress
        {
            get
            {
                var progress = _wpappedRequest.downloadProgress;
                _watchdog.Update(progress);
                return progress;
            }
        }

        public bool isDone { get { return _wpappedRequest.isDone; } }

        public bool isError { get { return _timeoutError != null || _wpappedRequest.isError; } }

        /// <summary>
        /// The timeout message takes priority over the wrapped request's error.
        /// </summary>
        public string error { get { return _timeoutError ?? _wpappedRequest.error; } }

        public string text { get { return _wpappedRequest.text; } }

        public AssetBundle assetBundle { get { return _wpappedRequest.assetBundle; } }

        public void Abort()
        {
            _wpappedRequest.Abort();
        }

        private void OnTimeout()
        {
            _timeoutError = WATCHDOG_DETECTED_TIMEOUT;
            // Abort forwards to the wrapped request, so its effect depends on the transport.
            Abort();
        }

        /// <summary>
        /// Tracks how long a float progress value has stayed unchanged and calls the abort action
        /// once when that reaches the limit.
        /// </summary>
        private class Watchdog
        {
            private readonly Action _abortFunction;
            private readonly float _time;
            private float _state;
            private Stopwatch _stopwatch;

            public Watchdog(float time, Action abortFunction)
            {
                _time = time;
                _abortFunction = abortFunction;
            }

            public void StartProtect(float initialState)
            {
                _state = initialState;
                _stopwatch = Stopwatch.StartNew();
            }

            /// <summary>
            /// Does nothing unless armed. With a 30 s limit and progress stuck at 0.4, a check at
            /// 31 s aborts; a change to 0.5 at 20 s restarts the clock from that moment.
            /// </summary>
            public void Update(float newState)
            {
                if (_stopwatch == null)
                    return;

                // Exact float comparison, so any change at all counts as progress.
                if (newState != _state)
                {
                    _stopwatch.Reset();
                    _stopwatch.Start();
                    _state = newState;
                }
                else
                {
                    var elapsedTime = _stopwatch.Elapsed.TotalSeconds;
                    if (elapsedTime >= _time)
                    {
                        _abortFunction.Fire();
                        // Disarms after firing, so each StartProtect aborts at most once.
                        _stopwatch = null;
                    }
                }
            }

            public void StopProtect()
            {
                _stopwatch = null;
            }
        }
    }
}
