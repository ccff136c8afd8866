/*
 * Registered windows, queued requests, open windows and block counts live in four collections that
 * the public calls read and change. ProcessQueue reruns after each change that can let a request
 * through: registering, queueing, unblocking and a window closing. Show gives a registered window
 * its request and reorders the open list, and the close handler removes the window and lets the
 * next request in. Restart drops requests, blocks and open windows without raising close events
 * and keeps registrations.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorleTia.WinSystem
{
    /// <summary>
    /// Shows windows by request. Requests wait in a queue ordered by BaseWindowInfo.CompareTo; the first one is shown
    /// when no window is open or when it is more urgent than the active one, and when its window type is registered,
    /// not blocked and not already open. The open window with the lowest priority value is the active one, on top.
    /// </summary>
    public class WinManager : Singleton<WinManager>
    {
        /// <summary>
        /// Each window type has one registration, and a later RegisterWindow for the same type
        /// replaces the earlier one.
        /// </summary>
        private readonly Dictionary<WindowType, BaseWindowToRegister> mRegistered = new Dictionary<WindowType, BaseWindowToRegister>();
        /// <summary>
        /// The queue is re-sorted after each insert, so the first entry CanShow accepts is the most
        /// urgent showable request.
        /// </summary>
        private readonly List<BaseWindowInfo> mPended = new List<BaseWindowInfo>();
        /// <summary>
        /// Ordered by ascending priority after each change, so index 0 is the active window and
        /// receives SetSortingOrder(0).
        /// </summary>
        private readonly List<BaseWindow> mShowing = new List<BaseWindow>();
        /// <summary>
        /// Block counts per type let nested block and unblock pairs balance. A type stays blocked
        /// until every block is undone, and a missing key means it is not blocked.
        /// </summary>
        private readonly Dictionary<WindowType, int> mBlocked = new Dictionary<WindowType, int>();

        public event Action<WindowType> OnWindowOpened;
        public event Action<WindowType> OnWindowClosed;
        public event Action<WindowType, BaseWindowToRegister> OnWindowUnregistered;
        public event Action OnRestart;

        public IEnumerable<BaseWindow> allShowingWindows
        {
            // Returns a copy, so callers may close windows while iterating.
            get { return mShowing.ToArray(); }
        }

        internal void RegisterWindow(BaseWindowToRegister window)
        {
            // Requests queued before their window type was registered wait in mPended until this
            // call.
            mRegistered[window.windowType] = window;
            ProcessQueue();
        }

        internal void UnregisterWindow(BaseWindowToRegister window)
        {
            BaseWindowToRegister registered;
            // Ignores an unregister from an object that a newer registration of the type has
            // replaced. Open windows and queued requests of the type are left as they are.
            if (!mRegistered.TryGetValue(window.windowType, out registered) || registered != window)
            {
                return;
            }
            mRegistered.Remove(window.windowType);
            OnWindowUnregistered.Fire(window.windowType, window);
        }

        public void ShowWindow(BaseWindowInfo info)
        {
            // A request equal to one already queued, or to the info of an open window, is dropped
            // silently and never gets OnAddedToTheQueue.
            if (mPended.Any(p => p.Equals(info)) || mShowing.Any(w => w.GetInfo() != null && w.GetInfo().Equals(info)))
            {
                return;
            }
            info.OnAddedToTheQueue();
            mPended.Add(info);
            // List.Sort is not stable, so requests that compare equal may not keep their arrival
            // order.
            mPended.Sort();
            ProcessQueue();
        }

        public bool CloseWindow(WindowType windowType)
        {
            // Queued requests of the type are dropped even when no such window is open, in which
            // case the result is false.
            mPended.RemoveAll(p => p.windowType == windowType);
            var window = mShowing.FirstOrDefault(w => w.windowType == windowType);
            if (window == null)
            {
                return false;
            }
            // mShowing changes only in WindowClosedHandler when the window raises OnWinClose, so
            // true means a close was requested.
            window.TryClose();
            return true;
        }

        public bool IsWindowOpened(WindowType windowType)
        {
            return mShowing.Any(w => w.windowType == windowType);
        }

        public bool IsWindowPended(WindowType windowType)
        {
            return mPended.Any(p => p.windowType == windowType);
        }

        public void BlockWindowShowing(WindowType windowType)
        {
            int count;
            mBlocked.TryGetValue(windowType, out count);
            // A missing key reads as 0, so the first block stores 1.
            mBlocked[windowType] = count + 1;
        }

        public void UnblockWindowShowing(WindowType windowType)
        {
            int count;
            // Unblocking a type that is not blocked does nothing, so extra unblocks never push the
            // count below zero.
            if (!mBlocked.TryGetValue(windowType, out count))
            {
                return;
            }
            // Blocked twice, the count goes from 2 to 1 and the type stays blocked. The next
            // unblock removes the key, and only then can ProcessQueue show its requests.
            if (count > 1)
            {
                mBlocked[windowType] = count - 1;
            }
            else
            {
                mBlocked.Remove(windowType);
            }
            ProcessQueue();
        }

        public bool HasAnyNotBlockedOpenRequests()
        {
            // Requests whose type is unregistered or already open still count here.
            return mPended.Any(p => !mBlocked.ContainsKey(p.windowType));
        }

        public BaseWindow GetActiveWindow()
        {
            // Index 0 holds the lowest priority value because UpdateSortingOrders keeps the list
            // sorted.
            return mShowing.Count > 0 ? mShowing[0] : null;
        }

        public bool HandleBackButtonAction()
        {
            var active = GetActiveWindow();
            if (active == null)
            {
                return false;
            }
            // A window that ignores the back button still consumes it. The result is false only
            // when no window is open.
            if (active.canBeClosedWithBackButton)
            {
                active.TryClose();
            }
            return true;
        }

        public void Restart()
        {
            // Registrations survive a restart, while queued requests, blocks and open windows do
            // not.
            mPended.Clear();
            mBlocked.Clear();
            // Iterates a copy because the list is cleared afterwards. The unsubscribe comes first
            // so any OnWinClose raised during Terminate never reaches WindowClosedHandler.
            foreach (var window in mShowing.ToArray())
            {
                window.OnWinClose -= WindowClosedHandler;
                window.Terminate();
            }
            mShowing.Clear();
            OnRestart.Fire();
        }

        private void ProcessQueue()
        {
            BaseWindowInfo next;
            // Requests ahead of the first showable one, whether blocked, unregistered or already
            // open, are skipped rather than waited on.
            while ((next = mPended.FirstOrDefault(CanShow)) != null)
            {
                var active = GetActiveWindow();
                // A request opens only with a strictly lower priority value than the active
                // window. With active priority 10, a request of 5 opens on top, while 10 or 20
                // stays queued and stops this pass.
                if (active != null && active.priority <= next.priority)
                {
                    return;
                }
                // Removed from the queue before Show, so the next loop pass looks at the following
                // request.
                mPended.Remove(next);
                Show(next);
            }
        }

        private bool CanShow(BaseWindowInfo info)
        {
            return mRegistered.ContainsKey(info.windowType) && !mBlocked.ContainsKey(info.windowType) && !IsWindowOpened(info.windowType);
        }

        private void Show(BaseWindowInfo info)
        {
            var window = mRegistered[info.windowType].GetWindowInstance();
            // Inserted at the front, and because OrderBy is stable, a new window of equal priority
            // stays ahead of older ones and becomes active.
            mShowing.Insert(0, window);
            UpdateSortingOrders();
            // Subscribed before Show, so a window that closes during its own Show is still
            // removed.
            window.OnWinClose += WindowClosedHandler;
            window.Show(info);
            OnWindowOpened.Fire(info.windowType);
        }

        private void WindowClosedHandler(BaseWindow window)
        {
            // A window not in mShowing, such as one cleared by Restart, raises no event and starts
            // no request.
            window.OnWinClose -= WindowClosedHandler;
            if (!mShowing.Remove(window))
            {
                return;
            }
            UpdateSortingOrders();
            OnWindowClosed.Fire(window.windowType);
            ProcessQueue();
        }

        private void UpdateSortingOrders()
        {
            // For example, priorities [5 new, 3, 5] become [3, 5 new, 5] with sorting orders 0, 1
            // and 2.
            var ordered = mShowing.OrderBy(w => w.priority).ToList();
            mShowing.Clear();
            mShowing.AddRange(ordered);
            for (int i = 0; i < mShowing.Count; ++i)
            {
                mShowing[i].SetSortingOrder(i);
            }
        }
    }
}
