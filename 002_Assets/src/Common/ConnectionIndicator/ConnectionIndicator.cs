/*
 * Reflects the ping service's connection state in the UI. Init subscribes to the shared
 * PingService and applies its current state at once, and the static handler maps each state to
 * windows. An error state closes the bad-connection window, shuts down the tutorial and shows a
 * localized message box whose single button restarts the game. A warning state opens the
 * bad-connection window, and any other state closes it if it is open. Restart and OnDestroy
 * unsubscribe and drop the reference, so Init must run again before further changes are shown.
 */
using NorleTia.WinSystem;
using Main;
using Networking;
using UI;
using UI.Windows;
using UI.Windows.Common;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.Permanent
{
    public class ConnectionIndicator : MonoBehaviour
    {
        private PingService _pingService;

        public void Init()
        {
            _pingService = PingService.instance;
            _pingService.OnConnectionStateChanged += ConnectionStateChangedHandler;
            // Applying the current state right away covers a state that was set before the
            // subscription existed.
            ConnectionStateChangedHandler(_pingService.connectionState);
        }

        public void Restart()
        {
            if (_pingService != null)
            {
                _pingService.OnConnectionStateChanged -= ConnectionStateChangedHandler;
                // The current state is applied once more after unsubscribing, so the UI matches it
                // when the restart begins.
                ConnectionStateChangedHandler(_pingService.connectionState);
                _pingService = null;
            }
        }

        private void OnDestroy()
        {
            if (_pingService != null)
            {
                _pingService.OnConnectionStateChanged -= ConnectionStateChangedHandler;
                _pingService = null;
            }
        }

        private static void ConnectionStateChangedHandler(EConnectionState newState)
        {
            switch (newState)
            {
                case EConnectionState.Error:
                    if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.BadConnection))
                        WinManager.instance.CloseWindow((M3WindowType)EWindowType.BadConnection);
                    Game.ShutdownTutorial();
                    WndMessageBox.ShowLocalized("ET_CONNECTION_ERROR",
                    new[] { new MessageBoxButtonInfo {type = MessageBoxButtonType.CustomGreen, customButtonTitle = "ET_RESTART", onPressButton = Game.RestartGame } },
                    null, false, true);
                    break;

                case EConnectionState.Warning:
                    WinManager.instance.ShowWindow(new BadConnectionWindowInfo(PingService.instance));
                    break;

                default:
                    if (WinManager.instance.IsWindowOpened((M3WindowType)EWindowType.BadConnection))
                        WinManager.instance.CloseWindow((M3WindowType)EWindowType.BadConnection);
                    break;
            }
        }
    }
}
