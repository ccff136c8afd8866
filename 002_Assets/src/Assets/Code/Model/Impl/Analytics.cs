/*
 * Starts the configured analytics manager at most once per run, passing it a fixed context built
 * from the user id, version and tester flag.
 */
using NorleTia.Components.Analytics;
using UnityEngine;

namespace Model.Impl
{
    public static class Analytics
    {
        static bool _isInitialized;
        
        public static void InitializeOnce(string userId, string version, bool isTester)
        {
            if (_isInitialized)
                return;
            // The flag is set before the manager is looked up, so if no manager is configured the
            // first call still counts and later calls do nothing.
            _isInitialized = true;
            var analyticsManager = GameSettings.GetGameSettings().analyticsManager;
            if (analyticsManager == null)
                return;
            analyticsManager.Init(new AnalyticsContext(userId, version, isTester));
        }

        class AnalyticsContext : IAnalyticsContext
        {
            public AnalyticsContext(string userId, string version, bool isTester)
            {
                appVersion = version;
                this.userId = userId;
                this.isTester = isTester;
            }

            public string appVersion { get; private set; }

            public bool isReady
            {
                // Always reports ready, and the network name is a constant.
                get { return true; }
            }

            public string userId { get; private set; }

            public bool isTester { get; private set; }

            public string activeNetwork
            {
                get { return "fb"; }
            }
        }
    }
}
