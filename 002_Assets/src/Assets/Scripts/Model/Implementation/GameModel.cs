/*
 * Central game model. The constructor wires a JSON-RPC client over a WebSocket transport, sharing
 * one formatter and error handler, a notification table, a reconnector and ping monitoring, then
 * builds each subsystem around the resulting Communicator. The caller must also run CreateNewUser
 * or StartSession. The Initialize coroutine started by StartInitialization waits for a connection,
 * a created user and one of those two to finish, then loads configuration, catalog, events, user
 * settings, profile and localization in turn. One battle request field is kept, filled on demand
 * or by a server notification. Dispose stops coroutines and tears down services and the
 * connection.
 */
using System;
using System.Collections;
using System.Linq;
using BestHTTP;
using NorleTia;
using NorleTia.AssetsManager;
using NorleTia.Components.Analytics;
using NorleTia.Marketing;
using Networking;
using ErrorHandling;
using JetBrains.Annotations;
using M3.AI.API;
using M3.AI.API.Service;
using Main;
using Model.Bank;
using Model.Chest;
using Model.Events;
using Model.News;
using Model.Profile;
using Model.Impl.Bank;
using Model.Impl.Catalog;
using Model.Impl.Events;
using Model.Impl.EventSystemEvents;
using Model.Impl.News;
using Model.Impl.PVE;
using Model.Journey;
using Model.Impl.Profile;
using Tutorial.Base;
using UnityEngine;
using Funnel;
using Model.Impl.Journey;

namespace Model.Impl
{
    /// <summary>
    /// Getters that call ThrowIfDisposed throw InvalidOperationException once Dispose has run, so
    /// holders of the model must not use it after a restart.
    /// </summary>
    public class GameModel: IGameModel
    {
        private Communicator _communicator;
	    private ErrorLogger _errorLogger;
        private ViewController _viewController;
	    /// <summary>
	    /// One error handler instance is shared by the transport, the socket reconnector, the
	    /// JSON-RPC error wrapper and the asset bundle manager's error policy, so all connection
	    /// and loading failures funnel through it.
	    /// </summary>
	    private ErrorHandler _errorHandler = new ErrorHandler();
        /// <summary>
        /// The same formatter is given to both the transport and the JSON-RPC client so both sides
        /// serialize messages the same way.
        /// </summary>
        private jsonrpc.v2.MiniJsonFormatter _formatter = new jsonrpc.v2.MiniJsonFormatter();
	    private jsonrpc.v2.JsonRpc _rpc;
	    /// <summary>
	    /// Table of server-pushed notification handlers that the JSON-RPC client dispatches into;
	    /// Dispose clears it with OffAll so no callback reaches a torn-down model.
	    /// </summary>
	    private JsonRpcNotificationsHandler _notifs = new JsonRpcNotificationsHandler();
        private JsonRpcWebSocketTransport _transport;
        /// <summary>
        /// Holds at most one battle request; it is filled by CreateBattleRequest or by the battle
        /// info notification and emptied by ClearBattleRequest or Dispose.
        /// </summary>
        private BattleRequest _activeBattleRequest;
        private INewsSystem _newsSystem;
        private Configuration _configuration;
        private IUserProfileController _profileController;
        private JourneyController _journeyController;
        private ILocalizationController _localizationController;
        private OptionsMenuSettings _optionsMenuSettings;
        private IPVESystem _pveSystem;
        private M3AiService _m3AiService;
        private IABManagerManualInit _assetBundleManager;
        private global::Notifications.NotificationEmitterContainer _notificationEmitterContainer;
        private UserSettings _userSettings;
        /// <summary>
        /// Coroutine handles are kept only so Dispose can stop whichever of initialization, user
        /// creation or session start is still running.
        /// </summary>
        private Coroutine _initializationCoroutine;
        private Coroutine _createUserCoroutine;
        private Coroutine _startSessionCoroutine;
        private EntitiesCatalog _catalog;
        private TutorialSystem<IGameModel> _tutorialSystem = new TutorialSystem<IGameModel>();
        private bool _isDisposed;
        /// <summary>
        /// Becomes true only after CreateNewUser or StartSession finishes its server call;
        /// Initialize polls this flag and cannot progress until it is set.
        /// </summary>
        private bool _serverSessionInitialized = false;
        private PurchaseConfig _purchaseConfig;

        /// <summary>
        /// Builds the whole object graph synchronously; only asset bundle manager Init and tutorial
        /// setup do work beyond construction, and no server request is sent here.
        /// </summary>
        public GameModel([NotNull] GameSettingsInfo settings)
        {
            Log.Trace("[Model] Constructor started at: {0}", Time.realtimeSinceStartup);
            HTTPManager.Setup();
            isInitialized = false;
            _viewController = new ViewController();
            _optionsMenuSettings = settings.optionsMenuSettings;
            
            if (settings == null)
                throw new ArgumentNullException("settings");
            if (settings.assetBundleManagerSettings == null)
                throw new ArgumentException("Asset manager settings not provided.", "settings");

            // Stores the server host in the static UserInfo, so user data is scoped to whichever
            // server this model talks to.
            UserInfo.Context = settings.serverUri.Host;
            _transport = new JsonRpcWebSocketTransport (settings.serverUri, _errorHandler, _formatter);
            // The reconnector gets the same transport and URI so it can reopen the socket;
            // SetAllowanceForSilentReconnect later toggles whether it may do so.
            _errorHandler.socketReconnector = new SocketReconnector (_transport, settings.serverUri);
            var errorHandler = new JsonRpcErrorHandler (_errorHandler);

            _rpc = new jsonrpc.v2.JsonRpc(_formatter, _transport, errorHandler, _notifs);
            // The battle info handler is registered on the notification table before the
            // Communicator and subsystems exist, so the model itself is the first listener for
            // that notification.
            _notifs.On ("client.battle.battleActiveInfo", OnActiveBattleInfo);

            // The Communicator must exist before the lines below, since news, logger, AI service,
            // localization, user settings and PVE all receive it.
            _communicator = new Communicator(_rpc, _notifs, this);
            _newsSystem = new Impl.News.NewsSystem(_communicator);
            _configuration = new Configuration (this);
            _catalog = new EntitiesCatalog(this);
            _profileController = new UserProfileController (this);
            _journeyController = new JourneyController();
            eventManager = new EventManager(this);
	        // Runs after eventManager is assigned on the previous line, since registration is
	        // given this model.
	        EventHandlerRegistrator.RegisterHandlers(this);
            // The ping service monitors this transport; Dispose unregisters it and resets the
            // service so a later model starts clean.
            PingService.instance.Init(_transport);

            _errorLogger = ErrorLogger.CreateLogger(settings.version, communicator);
            _m3AiService = new M3AiService(_communicator);
            _notificationEmitterContainer = new global::Notifications.NotificationEmitterContainer(this);
            _localizationController = new LocalizationController(_profileController, _communicator);

            _assetBundleManager = new NorleTia.AssetsManager.AssetBundleManager(
                CoroutineHelper.instance, settings.assetBundleManagerSettings);
            // Receives the shared error handler's asset bundle policy so bundle failures go
            // through the same handling as network errors.
            _assetBundleManager.Init(_errorHandler.assetBundlesErrorHandlingPolicy);
            _userSettings = new UserSettings(_communicator);
            _pveSystem = new PVESystem (_communicator);
            _purchaseConfig = new PurchaseConfig(this);

            // Scenarios are added to the tutorial system before it is initialized with the model.
            Tutorial.Scenarios.FillTutorial(_tutorialSystem);
            _tutorialSystem.Initialize(this);
            Log.Trace("[Model] Constructor ends at: {0}", Time.realtimeSinceStartup);
        }

        #region IGameModel
        /// <summary>
        /// Reads and writes static UserInfo rather than a field, so every model instance sees the
        /// same user. The setter copies only userId and token, and a null value throws
        /// NullReferenceException.
        /// </summary>
        public IUserInfo userInfo
        {
            get
            {
                ThrowIfDisposed();
                return UserInfo.Info;
            }
            set
            {
                ThrowIfDisposed();
                UserInfo.Initialize(value.userId, value.token);
            }
        }

        public OptionsMenuSettings optionsMenuSettings
        {
            get
            {
                ThrowIfDisposed();
                return _optionsMenuSettings;
            }
        }

        public IUserProfileController profileController
        {
            get
            {
                ThrowIfDisposed();
                return _profileController;
            }
        }

        public IJourneyController journeyController
        {
            get
            {
                ThrowIfDisposed();
                return _journeyController;
            }
        }

        public ICommunicator communicator
        {
            get
            {
                ThrowIfDisposed();
                return _communicator;
            }
        }

        public ICatalog catalog
        {
            get
            {
                ThrowIfDisposed();
                return _catalog;
            }
        }

        /// <summary>
        /// Assigned once in the constructor.
        /// </summary>
        public IEventManager eventManager { get; private set; }

        public IConfig configuration
        {
            get
            {
                ThrowIfDisposed();
                return _configuration;
            }
        }

        public IViewController viewController
        {
            get
            {
                ThrowIfDisposed();
                return _viewController;
            }
        }

        public INewsSystem newsSystem
        {
            get
            {
                ThrowIfDisposed();
                return _newsSystem;
            }
        }

        public IPVESystem pveSystem
        {
            get
            {
                ThrowIfDisposed ();
                return _pveSystem;
            }
        }

        public IPurchaseConfig purchaseConfig
        {
            get { return _purchaseConfig; }
        }
        
        public IBattleRequest activeBattleRequest
        {
            get
            {
                ThrowIfDisposed ();
                return _activeBattleRequest;
            }
        }

        public IAssetBundleManager assetBundleManager
        {
            get
            {
                ThrowIfDisposed ();
                return _assetBundleManager;
            }
        }
        
        public ILocalizationController localizationController
        {
            get
            {
                ThrowIfDisposed ();
                return _localizationController;
            }
        }
        public IUserSettings userSettings
        {
            get { return _userSettings; }
        }

        public TutorialSystem<IGameModel> tutorialSystem
        {
            get { return _tutorialSystem; }
        }

        /// <summary>
        /// Set true only at the end of Initialize; it stays false if initialization is stopped
        /// early, for example by a required app update.
        /// </summary>
        public bool isInitialized { get; private set; }

        /// <summary>
        /// Throws once initialization has completed; the coroutine runs on the shared
        /// CoroutineHelper and its handle is kept for Dispose.
        /// </summary>
        public void StartInitialization()
        {
            if (isInitialized)
                throw new InvalidOperationException("Already initialized");
            _initializationCoroutine = CoroutineHelper.Start(Initialize());
            NorleTia.Analytics.TrackGameEvent.LogAppOpen();
        }
        
        /// <summary>
        /// Coroutine; every yield return of a step waits for that step to finish, so the loads
        /// below run strictly one after another.
        /// </summary>
        private IEnumerator Initialize()
        {
            Log.Trace("[Model] Start initialization at: {0}", Time.realtimeSinceStartup);
            isInitialized = false;

            // Polls once per frame until the socket is connected, the user is created and a user
            // creation or session start has completed.
            while (!_communicator.isConnected || !_communicator.userInfo.isUserCreated || !_serverSessionInitialized)
            {
                yield return null;
            }
            // When the news system reports a mandatory app update, initialization stops here:
            // isInitialized stays false and OnInitComplete is never raised.
            if (_newsSystem.newsAboutUpdate != null &&  
                _newsSystem.newsAboutUpdate.appUpdateType == UpdateType.Must)
            {
                yield break;
            }
            
            yield return _configuration.UpdateConfig ();
            yield return _catalog.UpdateCatalog();
            yield return eventManager.UpdateEvents();
            yield return _userSettings.UpdateUserSettings();
            yield return _profileController.Init ();
            
            yield return _localizationController.Init();
            // Journey setup is synchronous and comes after all awaited loads, so it runs with
            // configuration, catalog and profile already in place.
            _journeyController.Setup(this);

            isInitialized = true;
            // Listeners run before analytics is set up on the next lines.
            if (OnInitComplete != null)
                OnInitComplete.Invoke();
            _initializationCoroutine = null;
            // Uses the user id and the tester flag from the profile loaded by
            // profileController.Init above.
            Analytics.InitializeOnce(userInfo.userId.ToString(), Game.GetVersion(), profileController.profile.isTester);
            Log.Trace("[Model] End initialization at: {0}", Time.realtimeSinceStartup);
        }

        public event Action OnRestart;
        public event Action OnInitComplete;
        public event Action OnBattleStarted;

        #endregion
        /// <summary>
        /// Handler for the server's battle info notification. It builds the info from the payload,
        /// creates a battle request if none exists or else replaces the info on the current one,
        /// and raises OnBattleStarted on every notification.
        /// </summary>
        private void OnActiveBattleInfo (ObjectOrArray obj)
        {
            ThrowIfDisposed ();
            Log.Trace ("[GM] OnActiveBattleInfo");
            var info = new ActiveBattleInfo (obj, catalog);
            if (_activeBattleRequest == null)
            {
                _activeBattleRequest = new BattleRequest (communicator, catalog, info, _userSettings);
            }
            else
            {
                _activeBattleRequest.activeBattleInfo = info;
            }
            if (OnBattleStarted != null)
                OnBattleStarted ();
            InitializationFunnel.PostBreadcrumb("battle.onBattleInfo");
        }

        /// <summary>
        /// Teardown order matters. Bundles are unloaded and notifications are detached first, then
        /// OnRestart listeners run while services still exist, then coroutines are stopped and
        /// services and connection are disposed. Fields are cleared last.
        /// </summary>
        public void Dispose()
        {
            InitializationFunnel.PostBreadcrumb("init.modelDispose");
            CleanupAndUnloadAssetBundleManager();
            _errorHandler.Dispose();
            _notifs.OffAll();
            if (OnRestart != null)
                OnRestart();
            if (_initializationCoroutine != null)
            {
                CoroutineHelper.Stop(_initializationCoroutine);
                _initializationCoroutine = null;
            }
            if (_createUserCoroutine != null)
            {
                CoroutineHelper.Stop(_createUserCoroutine);
                _createUserCoroutine = null;
            }
            if (_startSessionCoroutine != null)
            {
                CoroutineHelper.Stop(_startSessionCoroutine);
                _startSessionCoroutine = null;
            }
            
            if (_m3AiService != null)
            {
                _m3AiService.Dispose();
                _m3AiService = null;
            }
            
            if (_communicator != null)
            {
                _communicator.Dispose();
            }
            if(_rpc!=null)
                _rpc.Dispose();
            if (_transport != null)
            {
                PingService.instance.Unregister (_transport);
                PingService.instance.Reset ();
                _transport.Dispose ();
            }
            if(_errorLogger!=null)
                _errorLogger.Dispose();
            // Goes through the checked property; this works because _isDisposed is only set at the
            // very end of this method.
            if (activeBattleRequest != null)
            {
                activeBattleRequest.Dispose ();
            }

            if (_tutorialSystem != null)
            {
                _tutorialSystem.Dispose();
            }
            if (_purchaseConfig != null)
                _purchaseConfig.Dispose();
            // The notification emitters are restarted rather than disposed, and their container
            // field is not cleared.
            _notificationEmitterContainer.Restart();
            _tutorialSystem = null;
            _communicator = null;
            _rpc = null;
            _transport = null;
            _errorLogger = null;
            _activeBattleRequest = null;
            // From here on, getters that call ThrowIfDisposed throw.
            _isDisposed = true;
        }
        
        private void ThrowIfDisposed()
        {
            if (_isDisposed)
                throw new InvalidOperationException("Model is disposed");
        }
        /// <summary>
        /// Returns without work when there is no manager or no bundle map. Bundles still loading
        /// are unloaded anyway, with a warning.
        /// </summary>
        private void CleanupAndUnloadAssetBundleManager ()
        {
            if (_assetBundleManager == null || _assetBundleManager.allBundles == null)
                return;

            foreach (var assetBundle in _assetBundleManager.allBundles.Values)
            {
                Log.Trace ("Unload bundle: {0}", assetBundle.info.name);
                if (assetBundle.inProgress)
                    Log.WarningWitoutStack ("Bundle unload during load: {0}", assetBundle.info.name);
                var bundle = assetBundle.assetBundle;
                // Unity object truth test, false for null or destroyed bundles. Unload(true) also
                // unloads assets already loaded from the bundle.
                if (bundle)
                    bundle.Unload (true);
            }
        }

        /// <summary>
        /// Only one battle request may exist; call ClearBattleRequest before creating another, or
        /// this throws InvalidOperationException.
        /// </summary>
        public IBattleRequest CreateBattleRequest()
        {
            if (activeBattleRequest != null)
                throw new InvalidOperationException("Already started");
            _activeBattleRequest = new BattleRequest(_communicator, catalog, _userSettings);
            return activeBattleRequest;
        }
        
        /// <summary>
        /// Coroutine used for a first launch instead of StartSession. It waits for internet, sends
        /// device data and then marks the server session ready, which lets Initialize continue.
        /// </summary>
        public IEnumerator CreateNewUser()
        {
            ThrowIfDisposed();

            yield return Platform.WaitForInternetConnection ();
            
            InitializationFunnel.PostBreadcrumb("init.createUser");
            string os = Game.GetPlatform();
            string osVersion = SystemInfo.operatingSystem;
            string deviceId = DeviceId.id;
            string deviceModel = SystemInfo.deviceModel;
            string deviceParams = GetDeviceParams();
            string deviceLang = _localizationController.currentLocaleId;
            // The install referrer is sent twice, as invite and as invite_referrer.
            string installReferrer = AndroidInstallReferrer.referrer;
            string appsflyerId = AppsFlyer.getAppsFlyerId();
            
            // OnUserCreated is passed as the callback and stores the user data returned for this
            // request.
            var iterator = _communicator.SendMessage("user.create", "client.user.create", 
                               new 
                               {
                                   invite = installReferrer,
                                   invite_referrer = installReferrer,
                                   app_version = Game.GetVersionInt(),
                                   os_name = os,
                                   os_version = osVersion,
                                   device_id = deviceId,
                                   device_model = deviceModel,
                                   device_params = deviceParams,
                                   device_lang = deviceLang,
                                   appsflyerId = appsflyerId,
                               }, OnUserCreated);
            // The request iterator runs as its own coroutine so Dispose can stop it; yielding the
            // Coroutine waits for it to finish.
            _createUserCoroutine = CoroutineHelper.Start(iterator);
            yield return _createUserCoroutine;

            // Reached only when the request coroutine ends, so the session flag is never set while
            // the request is still pending.
            _serverSessionInitialized = true;
        }

        /// <summary>
        /// Fills the static UserInfo from the server reply and tags the initialization funnel with
        /// the new user id.
        /// </summary>
        private static void OnUserCreated(ObjectOrArray obj)
        {
            UserInfo.Initialize(obj);
            InitializationFunnel.SetUserId(UserInfo.userId.ToString());
        }

        /// <summary>
        /// Coroutine for a returning user. It sends the same device fields as CreateNewUser, minus
        /// referrer and AppsFlyer id, with no reply callback, then marks the session ready.
        /// </summary>
        public IEnumerator StartSession()
        {
            ThrowIfDisposed();
            
            yield return Platform.WaitForInternetConnection ();
            
            InitializationFunnel.PostBreadcrumb("init.startSession");
            // Tags the funnel with the user id already held in static UserInfo.
            InitializationFunnel.SetUserId(UserInfo.userId.ToString());
            int appVersion = Game.GetVersionInt();
            string os = Game.GetPlatform();
            string osVersion = SystemInfo.operatingSystem;
            string deviceId = DeviceId.id;
            string deviceModel = SystemInfo.deviceModel;
            string deviceParams = GetDeviceParams();
            string deviceLang = _localizationController.currentLocaleId;
            
            var iterator = _communicator.SendMessage("session.start",
                new 
                {
                    app_version = appVersion,
                    os_name = os,
                    os_version = osVersion,
                    device_id = deviceId,
                    device_model = deviceModel,
                    device_params = deviceParams,
                    device_lang = deviceLang
                });
            _startSessionCoroutine = CoroutineHelper.Start(iterator);
            yield return _startSessionCoroutine;
    
            // Like CreateNewUser, this releases the wait loop in Initialize once the session.start
            // coroutine has ended.
            _serverSessionInitialized = true;
        }
        
        public void ApplicationQuitting()
        {
            Log.Trace("ApplicationQuitting");
            if (_transport != null)
                _transport.OnApplicationQuitting();
        }

        /// <summary>
        /// Disposes the current request, if any, and always clears the field, so
        /// CreateBattleRequest may be called again.
        /// </summary>
        public void ClearBattleRequest()
        {
            if (activeBattleRequest != null)
            {
                activeBattleRequest.Dispose ();
            }
            _activeBattleRequest = null;
        }

        public void ApplicationResumed()
        {
            Log.Trace("ApplicationResumed");
            _errorHandler.OnApplicationResumed();
        }

        public void PingTimedout()
        {
            InitializationFunnel.PostBreadcrumb("init.pingTimeout");
            Log.Trace("PingTimedout");
            _errorHandler.OnPingTimedout();
        }

        public void DisconnectFromServer()
        {
            Log.Trace("DisconnectFromServer");
            _transport.Disconnect();
        }
        public void RestartWithError(string error)
        {
            _errorHandler.RestartWithError(error);
        }
        public void PendMatch3TaskForSolve(ITask task, IResultConsumer result)
        {
            _m3AiService.PendTask(task, result);
        }

        /// <summary>
        /// Writes straight into the reconnector created in the constructor; when false, the
        /// reconnector is told reconnecting is not allowed.
        /// </summary>
        public void SetAllowanceForSilentReconnect(bool silentReconnectIsAllowed)
        {
            _errorHandler.socketReconnector.isAllowedForReconnect = silentReconnectIsAllowed;
        }
        /// <summary>
        /// Builds one "name value" line per property, separated by newlines with no trailing
        /// newline. npotSupport is reduced to True or False: True for any support level other than
        /// None.
        /// </summary>
        private static string GetDeviceParams()
        {
            var params_t = new System.Text.StringBuilder();
            params_t.Append("deviceModel ");
            params_t.Append(SystemInfo.deviceModel);
            params_t.AppendLine();
            params_t.Append("deviceName ");
            params_t.Append(SystemInfo.deviceName);
            params_t.AppendLine();
            params_t.Append("deviceType ");
            params_t.Append(SystemInfo.deviceType);
            params_t.AppendLine();
            params_t.Append("graphicsDeviceName ");
            params_t.Append(SystemInfo.graphicsDeviceName);
            params_t.AppendLine();
            params_t.Append("graphicsDeviceVendor ");
            params_t.Append(SystemInfo.graphicsDeviceVendor);
            params_t.AppendLine();
            params_t.Append("graphicsDeviceVersion ");
            params_t.Append(SystemInfo.graphicsDeviceVersion);
            params_t.AppendLine();
            params_t.Append("graphicsMemorySize ");
            params_t.Append(SystemInfo.graphicsMemorySize);
            params_t.AppendLine();
            params_t.Append("operatingSystem ");
            params_t.Append(SystemInfo.operatingSystem);
            params_t.AppendLine();
            params_t.Append("platform ");
            params_t.Append(Application.platform.ToString());
            params_t.AppendLine();
            params_t.Append("unityVersion ");
            params_t.Append(Application.unityVersion);
            params_t.AppendLine();
            params_t.Append("graphicsShaderLevel ");
            params_t.Append(SystemInfo.graphicsShaderLevel);
            params_t.AppendLine();
            params_t.Append("maxTextureSize ");
            params_t.Append(SystemInfo.maxTextureSize);
            params_t.AppendLine();
            params_t.Append("npotSupport ");
            params_t.Append(SystemInfo.npotSupport != NPOTSupport.None);
            params_t.AppendLine();
            params_t.Append("processorCount ");
            params_t.Append(SystemInfo.processorCount);
            params_t.AppendLine();
            params_t.Append("processorType ");
            params_t.Append(SystemInfo.processorType);
            params_t.AppendLine();
            params_t.Append("supportedRenderTargetCount ");
            params_t.Append(SystemInfo.supportedRenderTargetCount);
            params_t.AppendLine();
            params_t.Append("supports3DTextures ");
            params_t.Append(SystemInfo.supports3DTextures);
            params_t.AppendLine();
            params_t.Append("systemMemorySize ");
            params_t.Append(SystemInfo.systemMemorySize);
            params_t.AppendLine();
            params_t.Append("InternetReachability ");
            params_t.Append(Application.internetReachability);
            return params_t.ToString();
        }
    }
}
