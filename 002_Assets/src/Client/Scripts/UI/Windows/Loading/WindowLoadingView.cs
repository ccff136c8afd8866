/*
 * Shows a loading indicator while the active window's loading controller reports loading in
 * progress. Each UpdateView swaps the controller subscription to the new window and starts a lock
 * lasting _showLockTime seconds. During the lock, UpdateVisibility keeps the indicator hidden;
 * when the lock ends, visibility is checked again. Controller state-change events set the
 * indicator directly.
 */
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using UnityEngine;


namespace UI.Windows.Loading
{
    public class WindowLoadingView : MonoBehaviour
    {
        [SerializeField] protected float _showLockTime;

        [SerializeField] protected GameObject _viewPart;

        private IWindowLoadingController _loadingController;
        private bool _showIsLocked;


        private static IWindowLoadingController GetLoadingController(BaseWindow activeWindow)
        {
            var window = activeWindow as Window;
            // Any window that is not a Window yields no controller, which keeps the indicator
            // hidden.
            return window == null ? null : window.loadingController;
        }

        public void Init()
        {
            SetActive(false);
        }

        public void UpdateView(BaseWindow activeWindow)
        {
            SetLoadingController(GetLoadingController(activeWindow));

            // Each update restarts the lock, so the indicator stays hidden for the first
            // _showLockTime seconds after the active window changes.
            SetShowLock();
            UpdateVisibility();
        }



        [UsedImplicitly]
        private void OnDestroy()
        {
            // Removes any pending unlock callback so it cannot run after the view is destroyed.
            Timer.instance.Remove(ResetShowLock);
        }

        private void SetShowLock()
        {
            // The previous callback is removed first, so only one unlock is ever pending.
            Timer.instance.Remove(ResetShowLock);
            _showIsLocked = true;
            Timer.instance.AddDelayCall(ResetShowLock, _showLockTime);
        }

        private void ResetShowLock()
        {
            _showIsLocked = false;
            UpdateVisibility();
        }

        private void SetLoadingController(IWindowLoadingController lc)
        {
            if (_loadingController != null)
            {
                // Only the current controller drives the view; the old one is unsubscribed before
                // the swap.
                _loadingController.OnStateChanged -= OnControllerStateChanged;
            }

            _loadingController = lc;

            if (_loadingController != null)
            {
                _loadingController.OnStateChanged += OnControllerStateChanged;
            }
        }

        private void OnControllerStateChanged()
        {
            // This path does not check _showIsLocked, so a state change during the lock can show
            // the indicator at once.
            SetActive(_loadingController.isLoadingInProgress);
        }

        private void UpdateVisibility()
        {
            // Hidden when locked, when there is no controller, or when nothing is loading.
            // Example: unlocked with loading in progress gives SetActive(true).
            var true_if_no_loading = _showIsLocked || _loadingController == null;
            true_if_no_loading = true_if_no_loading || !_loadingController.isLoadingInProgress;
            SetActive(!true_if_no_loading);
        }

        private void SetActive(bool value)
        {
            _viewPart.SetActive(value);
        }
    }
}
