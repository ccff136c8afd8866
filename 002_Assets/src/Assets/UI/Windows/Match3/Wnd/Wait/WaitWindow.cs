/*
 * Shows a blocking wait window and gives the caller an Action that closes it. The private info
 * keeps a closed flag and a close-request event. If the caller closes before the window has been
 * shown, onShow sees the flag and closes at once. Otherwise the window subscribes to the event
 * until its state is cleared. An optional handler fires when the show animation finishes.
 */
using NorleTia.WinSystem;
using System;

namespace UI.Windows.Match3.Wnd.Wait
{
    public class WaitWindow : Window
    {
        private class WaitWindowInfo : BaseWindowInfo
        {
            public bool closed { get; private set; }
            public event Action OnCloseRequest;
            public Action OnOpenComplete;

            /// <summary>
            /// Repeated calls do nothing after the first, so the returned Action can be called more
            /// than once.
            /// </summary>
            public void Close()
            {
                if(!closed)
                {
                    closed = true;
                    OnCloseRequest.Fire();
                }
            }

            public override WindowType windowType { get { return (M3WindowType) EWindowType.WaitWindow; } }
            public override bool isUrgent { get { return true; } }

            protected override bool isSingle { get { return false; } }
        }

        private WaitWindowInfo _info;

        /// <summary>
        /// The returned delegate is bound to this info, so it closes only this wait window.
        /// </summary>
        public static Action Show()
        {
            var info = new WaitWindowInfo();
            WinManager.instance.ShowWindow(info);
            return info.Close;
        }

        /// <summary>
        /// Same as Show, but onShowComplete runs when the opening animation finishes.
        /// </summary>
        public static Action ShowWithCompleteHandler(Action onShowComplete)
        {
            var info = new WaitWindowInfo()
            {
                OnOpenComplete = onShowComplete
            };

            WinManager.instance.ShowWindow(info);

            return info.Close;
        }

        public override WindowType windowType { get { return (M3WindowType) EWindowType.WaitWindow; } }
        public override bool canBeClosedWithBackButton { get { return false; } }
        protected override EWindowType WindowType { get { return EWindowType.WaitWindow; } }

        protected override void onShow(BaseWindowInfo info)
        {
            _info = info as WaitWindowInfo;
            base.onShow(info);
            // Covers a close requested while the window was still queued; without this check the
            // window would never close.
            if(_info.closed)
            {
                OnCloseRequest();
            }
            else
            {
                _info.OnCloseRequest += OnCloseRequest;
            }
        }

        /// <summary>
        /// Fires the open-complete handler before the base finishes its own animation handling.
        /// </summary>
        protected override void OnShowAnimFinished()
        {
            _info.OnOpenComplete.Fire();
            base.OnShowAnimFinished();
        }

        protected override void OnClearState()
        {
            base.OnClearState();
            // Unsubscribes so an old info's close request cannot close this window after it has
            // been reused.
            _info.OnCloseRequest -= OnCloseRequest;
        }

        private void OnCloseRequest()
        {
            Close();
        }

        public override void TryClose()
        {
            //do nothing
        }
    }
}
