/*
 * Re-raises the app-wide pause event of the AppPauseEventService singleton as this tracker's own
 * Paused event.
 */
using NorleTia.Utils;

namespace NorleTia.BetterNotifications {
    public class DefaultPauseTracker : IPauseTracker {
        public DefaultPauseTracker() {
            Singleton<AppPauseEventService>.instance.Paused += OnPaused;
        }

        private void OnPaused(bool paused) {
            Paused.Fire(paused);
        }

        public event System.Action<bool> Paused;
    }
}
