/*
 * Sends command packs to the backend through Unity coroutines and turns each reply into success or
 * error callbacks. An instance wraps one pack, and its Process coroutine calls
 * NetworkService.InvokeAsync, polls until the call completes and keeps the reply in mResult. The
 * static Call and CallWithSession paths then check that reply step by step before handing the
 * command's data to the caller. A second, one-way path queues commands in a shared static pack,
 * persists it to a file, and sends it in chunks every ONE_WAY_SEND_INTERVAL seconds once a session
 * exists. All coroutines run on one lazily created holder object, so Reset stops every request in
 * flight and restarts only the one-way loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using NorleTia.JSON;
using UnityEngine;
using Object = System.Object;

namespace NorleTia.Network
{
    public class BackEndRequest
    {
        /// <summary>
        /// Shared by every request; DoRequest notifies it when a request waits for internet, begins
        /// and ends, each keyed by the command id as text.
        /// </summary>
        private static RequestStateListenerContainer mRequestStateListenerContainer = new RequestStateListenerContainer();

#region OneWay Call Stuff

        /// <summary>
        /// Largest number of queued one-way commands sent in one request; a longer queue is split
        /// into consecutive chunks of this size.
        /// </summary>
        private const int MAX_BUNCH_SIZE = 8;

        /// <summary>
        /// Queue that CallOneWay appends to; OneWayProcessor swaps it for an empty pack when it
        /// starts sending, so commands added during a send go into the next cycle.
        /// </summary>
        private static CommandsPack _pack = new CommandsPack();
        /// <summary>
        /// Set by the first CallOneWay; until then nothing is loaded from disk, the one-way
        /// coroutines are not running and Reset does not start them.
        /// </summary>
        private static bool _isInitialized = false;
        /// <summary>
        /// Time of the latest CallOneWay, used by the persistence loop only as a change marker to
        /// decide whether the queue needs saving again.
        /// </summary>
        private static DateTime mLastCallOneWay = DateTime.UtcNow;
        /// <summary>
        /// Pack currently being sent by OneWayProcessor, or null between sends; while it is set the
        /// persistence loop skips saving, and RevertCurrentSendTask puts its remaining commands
        /// back at the front of the queue.
        /// </summary>
        private static CommandsPack mCurrentSendTask = null;
        /// <summary>
        /// May be null or empty, in which case the one-way queue is neither loaded nor saved to
        /// disk.
        /// </summary>
        private static readonly string mPersistentCommandsFileName = Platform.TryGetPathInPersistentDataPath("oneWayCalls.json");
        /// <summary>
        /// Seconds between one-way send attempts; it is read anew at the start of each wait, so a
        /// change takes effect on the next cycle.
        /// </summary>
        public static float ONE_WAY_SEND_INTERVAL = 5f;

#endregion
        
        private static CoroutineHelper _coroutineHolder;

        /// <summary>
        /// Pack sent by this request; the constructors reject null, so it is always set.
        /// </summary>
        private CommandsPack mPack;
        /// <summary>
        /// Written by the result callback while Process waits, and read by the static handlers
        /// after the coroutine finishes.
        /// </summary>
        private volatile BackEndResult mResult;
        private bool mAsyncCommand;
        /// <summary>
        /// Set only by the single-command constructors; a request built from a bare pack has none,
        /// so GetCommandStatus returns null and GetCommandResult throws.
        /// </summary>
        private Command    mCommand;

        public BackEndRequest(CommandsPack pack)
        {
            if (pack == null) {
                throw new ArgumentNullException ("pack");
            }
            
            mPack = pack;
        }

        /// <summary>
        /// Keeps the command so its result can later be found in the reply by its id.
        /// </summary>
        public BackEndRequest(Command command) : this(new CommandsPack(command))
        {
            mCommand = command;
        }

        public BackEndRequest(string cmdName, Object args) : this(new Command(cmdName, args))
        { }

        /// <summary>
        /// Creates on first use a GameObject kept across scene loads with DontDestroyOnLoad, so
        /// request coroutines survive a scene change; every coroutine in this class starts on it.
        /// </summary>
        private static CoroutineHelper coroutineHolder
        {
            get { 
                if (_coroutineHolder != null) {
                    return _coroutineHolder;
                }
            
                var obj = new GameObject("[BackEndRequest.Coroutines]");
                GameObject.DontDestroyOnLoad(obj);
                _coroutineHolder = obj.AddComponent<CoroutineHelper>();
                return _coroutineHolder;
            }
        }

        public BackEndResult Result {
            get { return mResult; }
        }

        public override string ToString()
        {
            return mPack.ToString();
        }

        /// <summary>
        /// When true the pack is handed to InvokeAsync as an async command type; OneWayProcessor
        /// sets it on each of its chunks.
        /// </summary>
        public bool IsCommandTypeAsync {
            get { return mAsyncCommand; }
            set { mAsyncCommand = value; }
        }
        
        //Coroutine instance
        IEnumerator Process()
        {
            // Cleared first because the same request can be processed again, as CallWithSession
            // does on its retry, and a reply from the earlier run must not count as the new one.
            mResult = null;
            // The backend delivers the reply through this callback; mResult is set only after
            // NetworkService.OnPacket has been given the commands result.
            Action<BackEndResult> onResult = (result) => {
                if (result == null) {
                    throw new ArgumentNullException("result");
                }
                
                NetworkService.OnPacket(result.result);
                
                mResult = result;
            };
            
            IBackendAsyncResult async = NetworkService.InvokeAsync(mPack, onResult, IsCommandTypeAsync);
            
            // Polls once per frame; the provider's worker marks completion in a finally block, so
            // this loop ends on timeout and failure too.
            while (!async.isCompleted) {
                yield return null;
            }
            
            var disp = async as IDisposable;
            if (disp != null) {
                disp.Dispose();
            }
            
            // A completed call that never delivered a reply ends the coroutine with an exception.
            if (mResult == null) {
                throw new InvalidOperationException("Success signal received, but data not set.");
            }
        }

        /// <summary>
        /// Returns the Unity coroutine so a caller can yield on it; Result is meaningful only after
        /// it finishes.
        /// </summary>
        public Coroutine DoRequest()
        {
            return coroutineHolder.StartCoroutine(Process());
        }
        
        /// <summary>
        /// Gets the command status. Valid only after success DoRequest()
        /// </summary>
        /// <returns>The command status.</returns>
        public CommandResult GetCommandStatus()
        {
            // Returns null rather than throwing when anything needed for the lookup is absent.
            if (mCommand == null || Result == null || Result.result == null) {
                return null;
            }

            return Result.result.GetResultById(mCommand.Id);
        }

        /// <summary>
        /// Gets the command json data. Throw exception if something goes wrong.
        /// </summary>
        /// <returns>The command result.</returns>
        public JsonObject GetCommandResult()
        {
            if (mCommand == null) {
                throw new InvalidOperationException("Command not set");
            }
            
            if (Result == null) {
                throw new InvalidOperationException("Result not retrieved");
            }
            
            // A fatal error sets the maintenance flag only when its code is ERR_MAINTENANCE_MODE,
            // is logged through DefaultErrorHandler and then thrown; without a fatal error the
            // flag is cleared below.
            if (Result.fatalError != null) {
                NetworkService.isServerMaintenance =
                    Result.fatalError.Code == CommandCode.ERR_MAINTENANCE_MODE;
                DefaultErrorHandler(Result);
                throw new InvalidOperationException(
                    "Fatal error during call.\n" + Result
                );
            }


            NetworkService.isServerMaintenance = false;
            CommandResult ret = Result.result.GetResultById(mCommand.Id);
            if (ret == null) {
                throw new InvalidOperationException(
                    "Result of specified command not found.\n" + Result
                );
            }
            
            // Any status other than Ok is an error here, including Undefined when the reply has no
            // recognised status string.
            if (ret.Status != CommandStatus.Ok) {
                throw new InvalidOperationException(
                    string.Format(
                        "Bad result status {0} message: {1}",
                        ret.Status, ret.Message
                    )
                );
            }
            
            JsonObject data = ret.data;
            if (data == null) {
                throw new InvalidOperationException(
                    "Field data not found in response.\n" + Result
                );
            }
            
            return data;
        }
        
        /// <summary>
        /// Used by OneWayProcessor, where no caller waits for data: a missing reply or missing
        /// commands list becomes a synthetic error for onError, a fatal error goes to onError after
        /// session handling, and otherwise each command result in the reply is passed to onCommand
        /// in order.
        /// </summary>
        private static void HandleErrorResult(BackEndResult result, BackEndRequest request, Action<BackEndResult> onError, Action<CommandResult> onCommand)
        {
            if (result == null) {
                if (onError != null) {
                    onError(
                        new BackEndResult(
                            CommandStatus.Error, 
                            CommandCode.ERR_UNDEFINED, 
                            "Result is not delivered.\n" + request
                            )
                        );
                }
                return;
            }
            if (result.fatalError != null) {

                // An authorization error while a session is believed to exist is logged as a lost
                // session and the local session id is reset.
                if (result.fatalError.Code == CommandCode.ERR_AUTHORIZATION_REQUIRED_FOR_METHOD && NetworkService.IsSessionIntialized) {
                    Log.Warning("Session lost on server.");
                    NetworkService.ResetSessionIdentifier();
                }
                
                // If session expeired and external custom handler return true then ignore further error process
                if (result.fatalError.Code == CommandCode.ERR_DEVICE_CHANGED &&
                    NetworkService.ProcessDeviceChange(result, onError))
                {
                    return;
                }
            
                if (onError != null) onError(result);
                return;
            }

            CommandsResult commandsResult = null;
            if (request.Result != null && request.Result.result != null) {
                commandsResult = request.Result.result;
            }
            
            if (commandsResult == null) {
                if (onError != null) {
                    onError(new BackEndResult(
                        CommandStatus.Error,
                        CommandCode.ERR_RESPONCE_FORMAT_NOT_OBJECT,
                        "Command result not found.\n" + request 
                        )
                    );
                }
                return;
            }
            
            // Each entry of the commands list is enumerated as a dictionary and wrapped anew as a
            // CommandResult.
            foreach (IDictionary part in commandsResult) {
                var commandResult = new CommandResult(part);
                if (onCommand != null) {
                    onCommand(commandResult);
                }
            }
        }


        /// <summary>
        /// Runs one request end to end: optional session wait, internet wait, the request itself,
        /// then result extraction. The handlers are wrapped only after the request returns, so
        /// listeners get OnEndRequest before the caller's handler runs, with the fatal error
        /// message on failure and null on success.
        /// </summary>
        static IEnumerator
        DoRequest(BackEndRequest request, long cmdId, Action<JsonObject> onRequest, Action<BackEndResult> onError, bool waitSession = false)
        {
            var requestTag = cmdId.ToString();
            
            // During maintenance a session-bound call fails at once with ERR_MAINTENANCE_MODE
            // instead of waiting for a session.
            if (waitSession) {
                if (NetworkService.isServerMaintenance) {
                    onError.Fire(new BackEndResult(CommandStatus.Error, CommandCode.ERR_MAINTENANCE_MODE, string.Empty));
                    yield break;
                }
                // Checked once per frame at end of frame with no timeout, so the coroutine waits
                // until a session exists or the holder's coroutines are stopped.
                while (!IsSessionIntialized) {
                    yield return new WaitForEndOfFrame();
                }
            }

            // Listeners get OnWaitForInternet only when the device is offline right now, but
            // OnWaitForInternetStop is sent in every case after the wait.
            if (Platform.internetReachability == NetworkReachability.NotReachable) {
                mRequestStateListenerContainer.OnWaitForInternet();
            }

            yield return Platform.WaitForInternetConnection();

            mRequestStateListenerContainer.OnWaitForInternetStop();
            mRequestStateListenerContainer.OnBeginRequest(requestTag);

            yield return request.DoRequest();

            onRequest = MakeHandlerWrapper(
                onRequest,
                (arg) => mRequestStateListenerContainer.OnEndRequest(requestTag, null)
            );
            
            onError = MakeHandlerWrapper(
                onError,
                (error) => mRequestStateListenerContainer.OnEndRequest(requestTag, GetFatalErrorMessageIfAny(error))
            );

            ExtractRequestResult(request, cmdId, onRequest, onError);
        }

        private static string GetFatalErrorMessageIfAny(BackEndResult result)
        {
            if (result == null) {
                return null;
            }

            var fatalErrorResult = result.fatalError;

            return fatalErrorResult == null ? null : fatalErrorResult.Message;
        }


        /// <summary>
        /// Checks the reply in a fixed order and stops at the first failure: no reply, fatal error,
        /// no result for cmdId, non-Ok status, missing data. Only when all checks pass is onRequest
        /// given the command's data object.
        /// </summary>
        private static void ExtractRequestResult(BackEndRequest request, long cmdId, Action<JsonObject> onRequest, Action<BackEndResult> onError)
        {
            BackEndResult result = request.Result;
            if (result == null) {
                onError.Fire(
                    new BackEndResult(
                        CommandStatus.Error, 
                        CommandCode.ERR_UNDEFINED, 
                        "Result is not delivered.\n" + request
                        )
                    );
                return;
            }
            
            if (result.fatalError != null) {
                // Every fatal error updates the shared maintenance flag, setting it to false when
                // the code is anything other than ERR_MAINTENANCE_MODE.
                NetworkService.isServerMaintenance = result.fatalError.Code == CommandCode.ERR_MAINTENANCE_MODE;
                onError.Fire(result);
                return;
            }
            
            CommandResult commandResult = null;
            if (request.Result != null && request.Result.result != null) {
                commandResult = request.Result.result.GetResultById(cmdId);
            }
            
            if (commandResult == null) {
                onError.Fire(
                    new BackEndResult(
                        CommandStatus.Error,
                        CommandCode.ERR_RESPONCE_FORMAT_CMD_ID,
                        "Command result not found.\n" + request
                        )
                    );
                return;
            }
            
            // The command's own failure is repacked as a result whose fatalError carries its
            // status, code and message plus the request text, so onError always finds the problem
            // in fatalError.
            if (commandResult.Status != CommandStatus.Ok)
            {
                onError.Fire(
                    new BackEndResult(
                        commandResult.Status, 
                        commandResult.Code, 
                        commandResult.Message + "\n" + request
                        )
                    );
                return;
            }
            
            JsonObject data = commandResult.data;
            if (data == null) {
                onError.Fire(
                    new BackEndResult(
                        CommandStatus.Error,
                        CommandCode.ERR_RESPONCE_FORMAT_DATA_NOT_SET,
                        "Data field not set.\n" + request
                        )
                    );
                return;
            }
            
            onRequest.Fire(data);
        }

        /// <summary>
        /// Mirrors NetworkService.IsSessionIntialized; the session wait in DoRequest and the
        /// one-way loop poll it.
        /// </summary>
        public static bool IsSessionIntialized
        {
            get {return NetworkService.IsSessionIntialized;}
        }
        
        private static void DefaultSuccessHandler(JsonObject obj)
        {}
        
        /// <summary>
        /// Logs a command-level error unless its code is ERR_QUEST_NOT_FOUND, and logs each warning
        /// the result carries whatever its status.
        /// </summary>
        private static void DefaultCommandHandler(CommandResult result)
        {
            if (result.Status == CommandStatus.Error) {
                switch (result.Code) {
                    case CommandCode.ERR_QUEST_NOT_FOUND: {
                        break;
                    }
                    default: {
                        Log.Error(
                            "{0}\nResponce:\n{1}",
                            result.Message,
                            result
                        );
                        break;
                    }
                }
            }
            
            IList<CommandWarning> warnings = result.warnings;
            if (warnings != null) {
                foreach (CommandWarning e in warnings) {
                    Log.Warning("#{0}: {1}", e.code, e.message);
                }
            }
        }
        
        /// <summary>
        /// Default onError for Call and CallWithSession and the error handler of the one-way loop;
        /// a fatal error is reported through DefaultCommandHandler, anything else as an
        /// undetermined failure.
        /// </summary>
        public static void DefaultErrorHandler(BackEndResult result)
        {
            if (result == null || result.fatalError == null) {
                Log.Error(
                    "Network error handler could not determine whats goes wrong.\nResponce:\n" +
                    result
                );
                return;
            }
            
            CommandResult cmd = result.fatalError;
            DefaultCommandHandler(cmd);
        }

        /// <summary>
        /// Does not wait for a session; a missing handler falls back to the default one.
        /// </summary>
        public static Coroutine Call(string command, Object args, Action<JsonObject> onRequest = null, Action<BackEndResult> onError = null)
        {
            var cmd = new Command(command, args);
            var request = new BackEndRequest(cmd);


            onRequest = onRequest ?? DefaultSuccessHandler;
            onError = onError ?? DefaultErrorHandler;

            var waitSessionEstablish = false;
            return coroutineHolder.StartCoroutine(DoRequest(request, cmd.Id, onRequest, onError, waitSessionEstablish));
        }
        
        /// <summary>
        /// Like Call, but waits until a session exists and retries once when the server reports
        /// that authorization is required. Nothing is returned, so the caller cannot yield on the
        /// request. During maintenance it fails at once through the caller's onError before any
        /// defaults are applied.
        /// </summary>
        public static void CallWithSession(string command, Object args, Action<JsonObject> onRequest = null, Action<BackEndResult> onError = null)
        {
            if (NetworkService.isServerMaintenance) {
                onError.Fire(new BackEndResult(CommandStatus.Error, CommandCode.ERR_MAINTENANCE_MODE, string.Empty));
                return;
            }            
            
            var cmd = new Command(command, args);
            var request = new BackEndRequest(cmd);
            
            onRequest = onRequest ?? DefaultSuccessHandler;
            onError   = onError   ?? DefaultErrorHandler;

            var reInitializeSessionProcess = false;
            var waitSessionEstablish = true;
            
            // Declared before assignment so the lambda can pass itself as the error handler of the
            // retry.
            Action<BackEndResult> error = null;
            error = result => {
                // reInitializeSessionProcess limits the retry to one: a second authorization error
                // after the retry goes straight to onError.
                if (!reInitializeSessionProcess && result != null && result.fatalError != null) {

                    if (result.fatalError.Code == CommandCode.ERR_AUTHORIZATION_REQUIRED_FOR_METHOD)
                    {
                        // The retry reuses the same request and command id, resets the session id
                        // and waits for a new session because waitSessionEstablish is true;
                        // listeners see the same tag begin again.
                        if (NetworkService.IsSessionIntialized)
                        {
                            reInitializeSessionProcess = true;
                            NetworkService.ResetSessionIdentifier();
                            coroutineHolder.StartCoroutine(DoRequest(request, cmd.Id, onRequest, error, waitSessionEstablish));
                            return;
                        }
                    }

                    // If session expeired and external custom handler return true then ignore further error process
                    if (result.fatalError.Code == CommandCode.ERR_DEVICE_CHANGED &&
                        NetworkService.ProcessDeviceChange(result, onError))
                    {
                        return;
                    }
                }
                
                onError(result);
            };
            
            coroutineHolder.StartCoroutine(DoRequest(request, cmd.Id, onRequest, error, waitSessionEstablish));
        }
        
        /// <summary>
        /// Stops every coroutine on the holder, including requests in flight from Call and
        /// CallWithSession, whose handlers then never run. If the one-way queue is active, the pack
        /// being sent is put back at the front of the queue and both one-way loops start again.
        /// </summary>
        public static void Reset()
        {
            coroutineHolder.StopAllCoroutines();
            if (_isInitialized) {
                RevertCurrentSendTask();
                coroutineHolder.StartCoroutine(OneWayProcessorPersistence());
                coroutineHolder.StartCoroutine(OneWayProcessor());
            }
        }

        /// <summary>
        /// Интерфейс "выстрелил в воздух" - вызов одностороний, результат вызывающему не возвращается,
        /// команды накапливаются и отсылаются блоками каждые ONE_WAY_SEND_INTERVAL секунд, если есть данные на отсыл
        /// </summary>
        /// <param name="command">Command.</param>
        public static void CallOneWay(Command command)
        {
            if (command == null) {
                throw new ArgumentNullException("command");
            }
            
            mLastCallOneWay = DateTime.UtcNow;
         
            // The first call loads any commands saved earlier and deletes the file even when
            // loading fails; the nested finally blocks start both one-way loops even if loading
            // throws, though the exception still leaves this call without adding the command.
            if (!_isInitialized) {
                _isInitialized = true;
                try {
                    if (!mPersistentCommandsFileName.IsNullOrEmpty() && File.Exists(mPersistentCommandsFileName)) {
                        try {
                            _pack = CommandsPack.Load(mPersistentCommandsFileName);
                        }
                        finally {
                            File.Delete(mPersistentCommandsFileName);
                        }
                    }
                }
                finally {
                    coroutineHolder.StartCoroutine(OneWayProcessorPersistence());
                    coroutineHolder.StartCoroutine(OneWayProcessor());
                }
            }
            
            // Commands are only queued here; OneWayProcessor sends them once a session and
            // internet are available.
            _pack.Add(command);
        }

        public static void CallOneWay(string command, Object args)
        {
            CallOneWay(new Command(command, args));
        }

        /// <summary>
        /// Replaces the queue with an empty pack and saves that empty pack, returning false and
        /// logging if saving throws.
        /// </summary>
        private static bool CleanupPack()
        {
            try {
                _pack = new CommandsPack();
                if (!mPersistentCommandsFileName.IsNullOrEmpty()) {
                    _pack.Save(mPersistentCommandsFileName);
                }
                return true;
            }
            catch (Exception ex) {
                Log.Error(
                    "CleanupPack", 
                    "FAILED with: " + ex.Message
                );
                return false;
            }
        }
        
        /// <summary>
        /// Every 30 seconds saves the queue, but only when no send is in progress and CallOneWay
        /// has run since the last save; with no storage path it logs an error and ends at once.
        /// </summary>
        private static IEnumerator OneWayProcessorPersistence()
        {
            if (mPersistentCommandsFileName.IsNullOrEmpty()) {
                Log.Error("Persistent storage path is empty.");
                yield break;
            }
            
            var lastProcessed = DateTime.MinValue;
            while (true) {
                yield return new WaitForSeconds(30);
                if (mCurrentSendTask != null) {
                    continue;
                }
                if (lastProcessed != mLastCallOneWay) {
                    lastProcessed = mLastCallOneWay;
                    _pack.Save(mPersistentCommandsFileName);
                }
            }
        }
        
        /// <summary>
        /// Each cycle clears mCurrentSendTask, waits ONE_WAY_SEND_INTERVAL seconds and skips the
        /// cycle when there is no session, no internet or nothing queued. Otherwise the queue is
        /// detached and sent in chunks of at most MAX_BUNCH_SIZE. With 20 queued commands the
        /// chunks are 8, 8 and 4: after each partial chunk the sent commands are removed from the
        /// front, and the final chunk is the detached pack itself, which ends the loop.
        /// </summary>
        private static IEnumerator OneWayProcessor()
        {
            while (true) {
                mCurrentSendTask = null;
                yield return new WaitForSeconds(ONE_WAY_SEND_INTERVAL);
                
                if (!IsSessionIntialized) {
                    continue;
                }
                
                if (Application.internetReachability == NetworkReachability.NotReachable) {
                    continue;
                }
                
                if (_pack.Count == 0) {
                    continue;
                }
                
                mCurrentSendTask = _pack;
                _pack = new CommandsPack();

                var hasErrors = false;
                
                BackEndRequest request;
                
                while(true)
                {
                    CommandsPack subTask = (mCurrentSendTask.Count <= MAX_BUNCH_SIZE) ? mCurrentSendTask : mCurrentSendTask.Range(0, MAX_BUNCH_SIZE);
                    
                    request = new BackEndRequest(subTask);
                    request.IsCommandTypeAsync = true;
                    
                    yield return request.DoRequest();
                    
                    if (mCurrentSendTask == null) {
                        break;
                    }
                    
                    // A fatal error puts every command not yet confirmed, including the failed
                    // chunk, back at the front of the queue and adds a 15-second pause after this
                    // cycle.
                    if (request.Result != null && request.Result.fatalError != null) {
                        hasErrors = true;
                        RevertCurrentSendTask();
                        break;
                    }
                    
                    // When the chunk was the whole remaining task, everything has been sent.
                    if (ReferenceEquals(mCurrentSendTask, subTask)) {
                        break;
                    }
                    
                    // Drops the chunk just sent from the front of the task; the guard keeps the
                    // removal within the task's count.
                    if (subTask.Count > 0 && mCurrentSendTask.Count >= subTask.Count) {
                        mCurrentSendTask.RemoveRange(0, subTask.Count);
                    }
                }
                
                // Saves the queue, which now holds commands added during the send plus any
                // reverted ones.
                if (!mPersistentCommandsFileName.IsNullOrEmpty()) {
                    _pack.Save(mPersistentCommandsFileName);
                }
                
                // Only the reply to the last request of the cycle is reported, through the default
                // handlers.
                HandleErrorResult(request.Result, request, DefaultErrorHandler, DefaultCommandHandler);

                if (hasErrors) 
                    yield return new WaitForSeconds(15);
            }
        }

        /// <summary>
        /// Inserts the unsent commands at indexes 0, 1, 2 and so on, so they keep their order ahead
        /// of commands queued since the send began: task [a,b] and queue [c] become [a,b,c].
        /// </summary>
        private static void RevertCurrentSendTask()
        {
            if (mCurrentSendTask == null) {
                return;
            }
            Int32 i = 0;
            foreach (var t in mCurrentSendTask) {
                _pack.Insert(i++, t);
            }
            mCurrentSendTask = null;
        }

        /// <summary>
        /// Returns a handler that runs onBeforeAction and then action with the same argument.
        /// </summary>
        private static Action<T> MakeHandlerWrapper<T>(Action<T> action, Action<T> onBeforeAction)
        {
            Action<T> result = (T param) => {
                onBeforeAction.Fire(param);
                action.Fire(param);
            };
            
            return result;
        }
        
        public static void AddListener(IRequestStateListener listener)
        {
            mRequestStateListenerContainer.AddListener(listener);
        }

        public static void RemoveListener(IRequestStateListener listener)
        {
            mRequestStateListenerContainer.RemoveListener(listener);
        }
    }
}
