/*
 * Runs each backend HTTP call as a coroutine on one shared MonoBehaviour. Create returns a
 * BackendUnityAPI bound to an address and timeout; its InvokeAsync derives the call address and
 * forwards to the shared Backend together with the session id. Backend's Worker waits for
 * connectivity, posts a JSON envelope of the command pack, parses the reply into a BackEndResult
 * for the callback and finally marks the AsyncResult complete, which is the signal the caller
 * polls for.
 */
using System;
using System.Collections;
using MiniJSON;
using UnityEngine;
using NorleTia.Network.Web;
using System.Collections.Generic;

namespace NorleTia.Network
{
    public class BackendProviderUnityEngine : IBackendProvider
    {
        /// <summary>
        /// Runs once during static initialization; the holder object is kept across scene loads so
        /// its coroutines outlive scene changes.
        /// </summary>
        static Backend init()
        {
            var backendContainer = new GameObject("[Backend containing object]");
            GameObject.DontDestroyOnLoad(backendContainer);
            var backend = backendContainer.AddComponent<Backend>();
            GameObject.DontDestroyOnLoad(backend);
            return backend;
        }
        
        /// <summary>
        /// Every created backend shares the single static Backend for its coroutines.
        /// </summary>
        public IBackend Create(string address, int timeout)
        {
            return new BackendUnityAPI(address, timeout);
        }
        
        //Static initializer
        static Backend mBackend = init();
		
        //Coroutine holder
        public class Backend : MonoBehaviour
        {
            /// <summary>
            /// Builds the body as a JSON object with the local send time in round-trip "o" format
            /// and the command pack under commands, encoded as UTF-8; a non-empty session id
            /// travels as the sid cookie.
            /// </summary>
            static IWebRequest createRequest(CommandsPack commands, bool commandTypeAsync, string sessionId, Uri address)
            {
                byte[] json = null;
                var data = commands;
                var envelope = new NorleTia.JSON.JsonObject 
                    {
                        { "time", DateTime.Now.ToString("o", System.Globalization.NumberFormatInfo.InvariantInfo) }, 
                        { "commands", data }
                    };
                var text = envelope.ToString();
                json = System.Text.Encoding.UTF8.GetBytes (text);
                var headers = new Dictionary<string, string> { {"Content-Type", "application/json"} };
                if (!sessionId.IsNullOrEmpty()) {
                    headers.Add("Cookie", string.Format("sid={0}", sessionId));
                }
                return WebRequest.Post(address.ToString(), json, headers);
            }
            
            /// <summary>
            /// Turns the web request into one callback: a null request means the connectivity wait
            /// timed out, then transport errors, unparsable JSON, a null parse and a non-object
            /// root each become an error result, and only a JSON object becomes a normal reply.
            /// </summary>
            void parseResponce(IWebRequest request, Action<BackEndResult> onResult)
            {
                if (request == null) {
                    onResult.Fire(new BackEndResult(CommandStatus.Error, CommandCode.ERR_NETWORK_ERROR, "Time out!"));
                    return;
                }
                if (!request.error.IsNullOrEmpty()) {
                    onResult.Fire(new BackEndResult(CommandStatus.Error, CommandCode.ERR_NETWORK_ERROR, request.error));
                    return;
                }
                var responceText = request.text;
                object responce = null;
                try {
                    responce = Json.Deserialize (responceText);
                }
                catch (Exception ex) {
                    onResult.Fire(
                        new BackEndResult(
                            CommandStatus.Error, 
                            CommandCode.ERR_RESPONCE_FORMAT_NOT_JSON, 
                            ex.Message
                            )
                        );
                    return;
                }
                if (responce == null) {
                    onResult.Fire(
                        new BackEndResult(
                            CommandStatus.Error, 
                            CommandCode.ERR_RESPONCE_FORMAT_NOT_OBJECT, 
                            "JSON parser returns null.\n" + responceText
                            )
                        );
                    return;
                }
                var responceAsIDictionary = responce as IDictionary;
                if (responceAsIDictionary == null) {
                    onResult.Fire(
                        new BackEndResult(
                            CommandStatus.Error, 
                            CommandCode.ERR_RESPONCE_FORMAT_NOT_OBJECT, 
                            "Invalid return type: " + responce.GetType()
                            )
                        );
                    return;
                }
                
                onResult.Fire(new BackEndResult(responceAsIDictionary));
            }
            
            /// <summary>
            /// The timeout is in milliseconds, so 30000 allows 30 seconds of waiting for
            /// connectivity before the call fails; Worker completes the returned object.
            /// </summary>
            public IBackendAsyncResult InvokeAsync(CommandsPack commands, Action<BackEndResult> onResult, bool commandTypeAsync, int timeout, string sessionId, Uri address)
            {
                var span = TimeSpan.FromMilliseconds(timeout);
                var asyncResult = new AsyncResult(span);
                StartCoroutine(Worker(asyncResult, commands, onResult, commandTypeAsync, span, sessionId, address));
                return asyncResult;
            }
            
            IEnumerator Worker(AsyncResult asyncResult, CommandsPack commands, Action<BackEndResult> onResult, bool commandTypeAsync, TimeSpan timeout, string sessionId, Uri address)
            {
                var sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                
                try {
                    
                    // While offline, checks every frame and gives up with the timeout error once
                    // the elapsed time exceeds the span.
                    while (Platform.internetReachability == NetworkReachability.NotReachable) {
                        if (sw.Elapsed > timeout) {
                            parseResponce(null, onResult);
                            yield break;
                        }
                        yield return null;
                    }
                    
                    // The request is disposed after its reply has been parsed.
                    using (var request = createRequest(commands, commandTypeAsync, sessionId, address)) {
                        asyncResult.yieldInstruction = request.Send ();
                        
                        // The send operation is stored on the async result before yielding so a
                        // holder of the result can also wait on it.
                        yield return asyncResult.yieldInstruction;
                        
                        parseResponce(request, onResult);
                    }
                }
                finally
                {
                    // Set in finally so completion is signalled on every exit, including timeout
                    // and exceptions; BackEndRequest.Process polls this flag.
                    asyncResult.isCompleted = true;
                }
            }
			
            /// <summary>
            /// Completion flag and yield instruction shared between Worker and the waiting caller.
            /// </summary>
            class AsyncResult : IBackendAsyncResult
            {
                bool _completed;
                object _yieldInstruction;

                public AsyncResult (TimeSpan timeout)
                {}

                public bool isCompleted
                {
                    get {return _completed;}
                    set {_completed = value;}
                }
                
                public object yieldInstruction
                {
                    get {return _yieldInstruction;}
                    set {_yieldInstruction = value;}
                }
            }
        }
        
        /// <summary>
        /// Binds one base address and timeout; the session id is taken from the base class on each
        /// call.
        /// </summary>
        class BackendUnityAPI : AbstractBackend
        {
            readonly Uri mAddress;
            readonly Int32 mTimeout;
            
            public BackendUnityAPI(String address, Int32 timeout)
            {
                mAddress = new Uri(address);
                // An address with a query part such as ?a=1 throws ArgumentException; each call's
                // address is derived from the stored one by BuildAddress.
                if (mAddress.Query != null && !mAddress.Query.IsNullOrEmpty()) {
                    throw new ArgumentException ("Query not supported in address", "address");
                }
                mTimeout = timeout;
            }
            
            public override IBackendAsyncResult InvokeAsync(CommandsPack commands, Action<BackEndResult> onResult, bool commandTypeAsync)
            {
                var fa = BuildAddress (mAddress, commands, commandTypeAsync);
                return mBackend.InvokeAsync(commands, onResult, commandTypeAsync, mTimeout, SessionIdentifier, fa);
            }
        }
    }
}
