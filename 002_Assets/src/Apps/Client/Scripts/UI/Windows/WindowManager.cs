/*
 * Keeps the active window under mainWinParent and moves every other showing window under a parent
 * found by tag, or the fallback parent if the tag finds nothing. It rebuilds the placement on each
 * WinManager open or close event. Two lists swap roles: before a pass, the windows this class
 * moved out last time become the "old" list. Windows still showing and inactive are carried over.
 * Any window left in the old list is put back under the main parent. Unregistered windows are
 * destroyed, and a restart or scene unload returns every moved window to the main parent.
 */
using System.Collections.Generic;
using NorleTia;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using UI.Lobby;
using UnityEngine;


namespace UI.Windows
{
    public class WindowManager : MonoBehaviour
    {
        public GameObject fallbackNotActiveParent;
        public GameObject mainWinParent;
        public string notActiveWindowParentTag;

        public WindowRegistrator permanentWindowsRegistrator;

        /// <summary>
        /// Windows this manager has moved under the not-active parent during the latest pass.
        /// </summary>
        private List<Window> _inNotActiveParentWindows;
        private Transform _mainWinParentTrans;
        /// <summary>
        /// Scratch list: holds the previous pass's moved windows while a pass runs, and is empty
        /// between passes.
        /// </summary>
        private List<Window> _oldInNotActiveParentWindows;


        private static void SetParent(Window window, GameObject parent)
        {
            window.transform.AddTo(parent);
            // Tells NGUI that the hierarchy above the window changed, so its widgets look up their
            // panel again.
            NGUITools.MarkParentAsChanged(window.gameObject);
        }

        public void Restart()
        {
            // Moved windows go back under the main parent before WinManager restarts.
            FlushAllNotInMain();
            WinManager.instance.Restart();
        }

        [UsedImplicitly]
        private void Awake()
        {
            _inNotActiveParentWindows = new List<Window>();
            _oldInNotActiveParentWindows = new List<Window>();
            // mainWinParent must be assigned before Awake, or this line throws.
            _mainWinParentTrans = mainWinParent.transform;
            WinManager.instance.OnWindowUnregistered += WindowUnregisteredHandler;
            WinManager.instance.OnWindowOpened += WindowOpenedHandler;
            WinManager.instance.OnWindowClosed += WindowClosedHandler;

            WindowSceneEvents.OnBeforeSceneUnload += OnBeforeSceneUnload;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Every subscription made in Awake is removed here, so the static and singleton events
            // drop their references to a destroyed manager.
            WindowSceneEvents.OnBeforeSceneUnload -= OnBeforeSceneUnload;

            WinManager.instance.OnWindowUnregistered -= WindowUnregisteredHandler;
            WinManager.instance.OnWindowOpened -= WindowOpenedHandler;
            WinManager.instance.OnWindowClosed -= WindowClosedHandler;
        }

        private void FlushAllNotInMain()
        {
            SwapNotActiveLists();
            ReturnOldWindowsToMain();
        }

        private void OnBeforeSceneUnload()
        {
            FlushAllNotInMain();
        }

        private void WindowUnregisteredHandler(WindowType winType, BaseWindowToRegister window)
        {
            DestroyWindow(window.GetWindowInstance());
        }


        private void DestroyWindow([NotNull] BaseWindow windowToDestroy)
        {
            if (windowToDestroy == null)
            {
                throw new System.ArgumentNullException("windowToDestroy");
            }
            // The cast throws if the unregistered instance is not a Window.
            var window = (Window) windowToDestroy;

            if (window.gameObject != null)
            {
                Destroy(window.gameObject);
            }
            else
            {
                Debug.LogWarning("[WindowManager] window is already destroyed: " +
                                 windowToDestroy.windowType.nameId);
            }
        }

        private void WindowOpenedHandler(WindowType winType)
        {
            UpdateWindowsParents();
        }

        private void WindowClosedHandler(WindowType winType)
        {
            UpdateWindowsParents();
        }

        private void UpdateWindowsParents()
        {
            // The active window is read once and used for the whole pass.
            BaseWindow activeWindow = WinManager.instance.GetActiveWindow();

            // After the swap, the old list holds last pass's moved windows and the current list is
            // empty, because each pass ends by clearing the old list.
            SwapNotActiveLists();

            foreach (BaseWindow w in WinManager.instance.allShowingWindows)
            {
                // A window stays tracked only if it was tracked before, is not active, and is
                // still outside the main parent. Remove also takes it off the old list so it is
                // not sent back. Example: window A was moved out last pass and B is now active; A
                // is carried over, and B is removed from the old list and moved to main by
                // CheckParent.
                if (_oldInNotActiveParentWindows.Remove(w as Window) && w != activeWindow && !IsInMainParent(w as Window))
                {
                    _inNotActiveParentWindows.Add(w as Window);
                }
                CheckParent(w, w == activeWindow);
            }

            // Windows still on the old list have stopped showing, so they are returned to the main
            // parent.
            ReturnOldWindowsToMain();
        }

        private void ReturnOldWindowsToMain()
        {
            foreach (Window window in _oldInNotActiveParentWindows)
            {
                CheckParent(window, true);
            }
            _oldInNotActiveParentWindows.Clear();
        }

        private void CheckParent(BaseWindow w, bool shouldBeInMainParent)
        {
            var window = w as Window;
            // IsChildOf also matches deeper descendants, so a window nested anywhere under the
            // main parent counts as placed there.
            if (IsInMainParent(window) == shouldBeInMainParent)
            {
                return;
            }

            GameObject parent = shouldBeInMainParent ? mainWinParent : GetNotActiveWindowParent();
            SetParent(window, parent);
            // Only moves out of the main parent are recorded. Already-placed windows return early
            // above, so they are never added twice.
            if (!shouldBeInMainParent)
            {
                _inNotActiveParentWindows.Add(window);
            }
        }

        private bool IsInMainParent(Window window)
        {
            return window.transform.IsChildOf(_mainWinParentTrans);
        }

        private GameObject GetNotActiveWindowParent()
        {
            // The tag is searched on every call, so a parent created later is found on the next
            // move.
            var parent = GameObject.FindGameObjectWithTag(notActiveWindowParentTag);
            if (parent != null)
            {
                return parent;
            }

            parent = fallbackNotActiveParent;
            Log.WarningWitoutStack("[WindowManager] Can't find not active window parent by tag: {0}",
                                   notActiveWindowParentTag);


            return parent;
        }

        private void SwapNotActiveLists()
        {
            // The two lists trade places, so no new list is allocated per pass.
            List<Window> swap = _oldInNotActiveParentWindows;
            _oldInNotActiveParentWindows = _inNotActiveParentWindows;
            _inNotActiveParentWindows = swap;
        }
    }
}
