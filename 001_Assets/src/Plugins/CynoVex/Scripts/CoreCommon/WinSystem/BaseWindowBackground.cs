/*
 * Base class for a backdrop whose visibility follows the manager's active window. Init subscribes
 * to the manager's open, close and restart events and refreshes once. Each event then passes
 * WinManager.instance.GetActiveWindow() to the subclass's UpdateVisibility. Init is not a Unity
 * message, so some caller must invoke it; OnDestroy unsubscribes.
 */
using UnityEngine;

namespace NorleTia.WinSystem
{
    public abstract class BaseWindowBackground : MonoBehaviour
    {
        public virtual void Init()
        {
            WinManager.instance.OnWindowClosed += OnWindownClosed;
            WinManager.instance.OnWindowOpened += OnWindowOpened;
            WinManager.instance.OnRestart += WinManagerRestartHandler;
            UpdateVisibility();
        }

        protected virtual void OnDestroy()
        {
            WinManager.instance.OnWindowClosed -= OnWindownClosed;
            WinManager.instance.OnWindowOpened -= OnWindowOpened;
            WinManager.instance.OnRestart -= WinManagerRestartHandler;
        }

        private void OnWindowOpened(WindowType winType)
        {
            UpdateVisibility();
        }

        private void OnWindownClosed(WindowType winType)
        {
            UpdateVisibility();
        }

        private void WinManagerRestartHandler()
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            UpdateVisibility(WinManager.instance.GetActiveWindow());
        }

        protected abstract void UpdateVisibility(BaseWindow activeWindow);
    }

}
