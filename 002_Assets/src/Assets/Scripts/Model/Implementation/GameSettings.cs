/*
 * Settings asset loaded from Resources. It chooses the debug or release server URL and funnel
 * endpoints by Debug.isDebugBuild and copies them, with version, bundle, options and analytics
 * settings, into a plain GameSettingsInfo. That info object can later have its host swapped with
 * ChangeHost.
 */
using NorleTia.Components.Analytics;
using UnityEngine;
using NorleTia.AssetsManager;
using JetBrains.Annotations;
using System;

namespace Model.Impl
{
    [CreateAssetMenu(fileName = "GameSettings", menuName = "M3/GameSettings")]
    public class GameSettings: ScriptableObject
    {
        public string ServerUrlDebug;
        public string ServerUrlRelease;
        public AssetBundleManagerSettings AbmSettings;
        public OptionsMenuSettings optionsMenuSettings;
        public InitializationFunnelApiSettings DebugFunnelApiSettings;
        public InitializationFunnelApiSettings ReleaseFunnelApiSettings;
        public AnalyticsManager AnalyticsManager;

        /// <summary>
        /// Caches the loaded asset statically so Resources.Load runs only while no live asset is
        /// cached.
        /// </summary>
        private static GameSettings _loadedGameSettings = null;
        
        public Uri GetServerUri()
        {
            // new Uri throws UriFormatException if the chosen string is empty or not an absolute
            // URI.
            return Debug.isDebugBuild ? new Uri(ServerUrlDebug) : new Uri(ServerUrlRelease);
        }

        public InitializationFunnelApiSettings GetFunnelApiSettings()
        {
            return Debug.isDebugBuild ? DebugFunnelApiSettings : ReleaseFunnelApiSettings;
        }

        public string GetVersion()
        {
            return AbmSettings.GetVersion();
        }
        
        public static GameSettingsInfo GetGameSettings()
        {
            // Unity object truth test; a null or destroyed cached asset triggers a fresh load.
            _loadedGameSettings = _loadedGameSettings ? _loadedGameSettings : Resources.Load<GameSettings>("GameSettings");
            // A new info object is returned on each call, and GetFunnelApi makes new Uri objects,
            // so ChangeHost on one info does not alter the asset or other infos.
            return new GameSettingsInfo
            {
                serverUri = _loadedGameSettings.GetServerUri(),
                baseUrl = _loadedGameSettings.GetServerUri(),
                version = _loadedGameSettings.GetVersion(),
                assetBundleManagerSettings = _loadedGameSettings.AbmSettings,
                optionsMenuSettings = _loadedGameSettings.optionsMenuSettings,
                initializationFunnelSettings = _loadedGameSettings.GetFunnelApiSettings().GetFunnelApi(),
                analyticsManager = _loadedGameSettings.AnalyticsManager
            };
        }
    }
    
    public class GameSettingsInfo
    {
        public Uri serverUri { get; set; }
        public Uri baseUrl { get; set; }
        public string version { get; set; }
        public IAssetBundleManagerSettings assetBundleManagerSettings { get; set; }
        public OptionsMenuSettings optionsMenuSettings { get; set; }
        public Funnel.InitializationFunnelApi initializationFunnelSettings { get; set; }
        public AnalyticsManager analyticsManager { get; set; }

        /// <summary>
        /// Replaces only the host on the server URI and on all three funnel URIs, keeping scheme,
        /// port and path; baseUrl is reset to the new server URI. Null or empty host throws
        /// ArgumentException.
        /// </summary>
        public void ChangeHost([NotNull] string host)
        {
            if (string.IsNullOrEmpty(host))
                throw new ArgumentException("Value cannot be null or empty.", "host");
            serverUri = new UriBuilder(serverUri) { Host = host }.Uri;
            baseUrl = serverUri;
            initializationFunnelSettings.finishApiUri = new UriBuilder(initializationFunnelSettings.finishApiUri) { Host = host }.Uri;
            initializationFunnelSettings.startApiUri = new UriBuilder(initializationFunnelSettings.startApiUri) { Host = host }.Uri;
            initializationFunnelSettings.stepApiUri = new UriBuilder(initializationFunnelSettings.stepApiUri) { Host = host }.Uri;
        }
    }
}
