/*
 * Turns network failures, server errors and app resumes into either a silent socket reconnect or a
 * game restart. Exceptions, closed connections and ping timeouts record a reason in _lastError and
 * go through CheckForSilentReconnectOrRestart. That method first tries the optional
 * SocketReconnector, then restarts at once if the app resumed less than two seconds ago, and
 * otherwise hands the reason to ShowError, which also restarts. Server errors and RestartWithError
 * skip the reconnect attempt. _isRestartPended lets only the first restart through per instance,
 * and after Dispose every other public method returns without acting.
 */
namespace ErrorHandling
{
    using System;
    using System.Diagnostics;

    using BestHTTP.Extensions;

    using NorleTia;
    using NorleTia.AssetsManager;

    using JetBrains.Annotations;

    using jsonrpc.v2.packet;

    using Networking;

    using UnityEngine;

    [UsedInProject]
    public class ErrorHandler : IErrorHandler
    {
        #region Constants

        /// <summary>
        /// Seconds after a resume within which a failure restarts the game directly; for example a
        /// drop 1.5 s after resuming restarts, while one at 3 s goes through ShowError.
        /// </summary>
        const double TIME_LIMIT_FOR_SILENT_RESTART = 2;

        #endregion

        #region Fields

        [NotNull]
        readonly Exception _unexpectedCloseException = ExceptionHelper.ServerClosedTCPStream();

        /// <summary>
        /// Set by the first RestartGame and never cleared in this class, so later restart requests
        /// on this instance are ignored.
        /// </summary>
        bool _isRestartPended;

        string _lastError;

        /// <summary>
        /// Started on resume and nulled by RestartGame; null means there is no recent resume to
        /// consider.
        /// </summary>
        Stopwatch _whenApplicationResumed;

        bool _isDisposed = false;

        #endregion

        #region Constructors

        [UsedImplicitly]
        public ErrorHandler()
        {
            assetBundlesErrorHandlingPolicy = new ErrorHandlingPolicy(this);
        }

        #endregion

        #region Properties

        [CanBeNull]
        public SocketReconnector socketReconnector { get; set; }

        [NotNull]
        public ErrorHandlingPolicy assetBundlesErrorHandlingPolicy { get; private set; }

        #endregion

        #region Public methods

        public void OnException([CanBeNull] Exception e)
        {
            if (_isDisposed) return;

            Log.Trace("[EH] OnException: {0}", e);
            
            if (e == null) return;

            Log.WriteException(e, false);

            // CloseSocket + SocketError = WTF
            if (_unexpectedCloseException.Message == e.Message)
            {
                _lastError = e.Message;
                OnConnectionClosed();
                return;
            }

            // Any other exception counts as a disconnect only when the ping service already
            // reports an error state; otherwise it is just logged.
            if (PingService.instance.connectionState == EConnectionState.Error)
            {
                _lastError = "Ping timed out!";
                OnConnectionClosed();
            }
        }

        public void OnConnectionClosed()
        {
            if (_isDisposed) return;

            Log.Trace("[EH] OnConnectionClosed");

            // A reason set earlier, for example by OnException, is kept; only a missing one gets
            // the generic text.
            if (_lastError.IsNullOrEmpty())
                _lastError = "Connection closed";

            CheckForSilentReconnectOrRestart();
        }

        public void OnApplicationResumed()
        {
            if (_isDisposed) return;

            Log.Trace("[EH] OnApplicationResumed");

            _whenApplicationResumed = Stopwatch.StartNew();
        }

        public void OnServerSendError([NotNull] JsonRpcResponce.JsonRpcResponceError error)
        {
            if (_isDisposed) return;

            Log.ErrorWitoutStack("[EH] OnServerSendError: {0}", error.message);

            _lastError = error.message;
            RestartGame();
        }

        #endregion

        #region Class Methods

        /// <summary>
        /// Returns true only when a reconnector is set, permits reconnecting, the internet is
        /// reachable and ReconnectSocket itself succeeds; any exception is logged and counted as
        /// failure, so the caller falls back to a restart.
        /// </summary>
        bool TrySilentReconnect()
        {
            try
            {
                if(socketReconnector == null) return false;
                if (!socketReconnector.isAllowedForReconnect) return false;

                if (!Platform.IsInternetReachable())
                    return false;

                return socketReconnector.ReconnectSocket();
            }
            catch (Exception e)
            {
                Log.WriteException(e, false);
            }

            return false;
        }

        void CheckForSilentReconnectOrRestart()
        {
            if (_isDisposed) return;

            if (TrySilentReconnect())
                return;

            // Restarting without the error step applies only in the short window after
            // OnApplicationResumed.
            if (_whenApplicationResumed != null)
            {
                if(_whenApplicationResumed.Elapsed.TotalSeconds < TIME_LIMIT_FOR_SILENT_RESTART)
                { 
                    RestartGame();
                    return;
                }
            }

            // Falls back to a generic reason when none was recorded.
            ShowError(_lastError ?? "Something went wrong", RestartGame);
        }

        void ShowError([UsedImplicitly]string message, Action restartGame)
        {
            if (_isDisposed) return;

            Log.Trace("[EH] ShowError: {0}", message);
            // The message is only traced; the callback, RestartGame here, runs immediately.
            restartGame();

            _lastError = null;
        }

        void RestartGame()
        {
            if (_isDisposed) return;

            if (_isRestartPended)
                return;

            _isRestartPended = true;

            Log.ErrorWitoutStack("[EH] Restart Game. Reason: {0}", _lastError);

            // Resets the resume timer and reason so they do not carry over past this restart.
            _whenApplicationResumed = null;
            _lastError = null;

            Main.Game.RestartGame();
        }

        public void RestartWithError(string error)
        {
            if (_isDisposed) return;

            // Checked before setting _lastError so the reason of a restart already pending is not
            // overwritten.
            if (_isRestartPended) return;
            _lastError = error;
            RestartGame();
        }

        public void OnPingTimedout()
        {
            if (_isDisposed) return;

            // Overwrites any earlier reason, unlike OnConnectionClosed, which keeps one.
            _lastError = "Ping timed out";
            CheckForSilentReconnectOrRestart();
        }

        #endregion

        /// <summary>
        /// Only sets the flag; it unsubscribes nothing and leaves socketReconnector as it is.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
        }
    }
}
