/*
 * Collects JSON-RPC error reports as text in one StringBuilder, so hasErrors stays true until
 * Clear is called and ToString returns everything recorded so far. Exceptions and server error
 * notifications are also forwarded to an inner IErrorHandler, which defaults to an
 * EmptyErrorHandler that ignores them. After each report, ToLog writes the whole accumulated text
 * as a warning unless dontLogErrors is set, so earlier entries repeat in later log lines.
 */
using System;
using System.Text;
using NorleTia;
using ErrorHandling;
using JetBrains.Annotations;
using jsonrpc.v2;
using jsonrpc.v2.packet;

namespace Networking
{
    public class JsonRpcErrorHandler : IJsonRpcErrorHandler
    {
        /// <summary>
        /// Null-object handler used by the parameterless constructor; every callback does nothing.
        /// </summary>
        public class EmptyErrorHandler : IErrorHandler
        {
            public void OnException(Exception e)
            {
            }

            public void OnConnectionClosed()
            {
            }

            public void OnApplicationResumed()
            {
            }

            public void OnServerSendError(JsonRpcResponce.JsonRpcResponceError error)
            {
            }
        }

        public JsonRpcErrorHandler([NotNull] IErrorHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            _handler = handler;
        }

        public JsonRpcErrorHandler() : this(new EmptyErrorHandler())
        {
            
        }

        public bool dontLogErrors { get; set; }

        public void OnException(Exception obj)
        {
            // The inner handler sees every exception, including the ones skipped below.
            _handler.OnException(obj);

            if (obj != null)
            {
                // A DNS failure while the platform reports no internet is neither recorded nor
                // logged, so hasErrors is unaffected.
                if(SkipErrorsWhileNoInternet(obj)) return;

                _errors.AppendLine(obj.Message);
                _errors.AppendLine(obj.StackTrace);
            }
            else
            {
                _errors.AppendLine("Null Exception");
            }
			
            ToLog();
        }
        [System.Diagnostics.Contracts.Pure]
        private static bool SkipErrorsWhileNoInternet([NotNull]Exception exception)
        {
            var msg = exception.Message;
            // Both conditions are needed: the same message with a working connection is still
            // recorded.
            if (msg.Contains("DNS resolve") && !Platform.hasInternetConnection)
            {
                return true;
            }
            return false;
        }

        public void OnErrorWithText(string obj)
        {
            _errors.AppendLine(obj);
            ToLog();
        }

        public void OnWrongMessage(IObject jsonObject)
        {
            _errors.AppendFormat("Wrong message: {0}", jsonObject);
			
            ToLog();
        }

        public void OnErrorNotification(JsonRpcResponce responce)
        {
            var error = responce.error;
            // A notification without an error object is ignored entirely, including logging.
            if (error == null) return;
			
            _handler.OnServerSendError(error);
			
            _errors.AppendFormat("Error Notification: {0} {1}", error.code, error.message);
			
            ToLog();
        }

        public void OnRequestError(JsonRpcResponce responce)
        {
            var error = responce.error;
            // Without an error object nothing is appended, yet the existing text is still logged.
            if (error != null)
            {
                _errors.AppendFormat("Request Error: {0} {1}", error.code, error.message);
            }
			
            ToLog();
        }

        public void OnResponderNotFound(JsonRpcResponce responce)
        {
            var error = responce.error;
            if (error != null)
            {
                _errors.AppendFormat("Responder Not Found: {0} {1}", error.code, error.message);
            }
			
            ToLog();
        }

        public bool hasErrors { get { return _errors.Length > 0; } }

        public void Clear()
        {
            _errors.Remove(0, _errors.Length);
        }

        /// <summary>
        /// Ordinal, case-sensitive substring search over all accumulated text.
        /// </summary>
        public bool ContainsErrorText(string errorText)
        {
            return ToString().Contains(errorText);
        }

        public override string ToString()
        {
            return _errors.ToString();
        }

        private void ToLog()
        {
            if (dontLogErrors) return;
            Log.Warning(ToString());
        }

        private readonly IErrorHandler _handler;

        private readonly StringBuilder _errors = new StringBuilder();
    }
}
