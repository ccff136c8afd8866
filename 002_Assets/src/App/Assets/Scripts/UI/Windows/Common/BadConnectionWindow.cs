/*
 * Shows a blurred, click-blocking window that the back button cannot dismiss, and closes it on the
 * first connection-state change reported by the PingService from its info, whatever the new state
 * is. The window subscribes in onShow and unsubscribes in OnClose.
 */
using UI.Windows.Match3;
using UnityEngine;

namespace UI.Windows.Common
{
    public class BadConnectionWindow : Window
    {
        [SerializeField]
        protected Animation _animation;
        
        private BadConnectionWindowInfo _info;

        protected override EWindowType WindowType => EWindowType.BadConnection;
        public override bool isNeedToUseBlur => true;
        public override bool needToBlockClicks => true;
        public override bool canBeClosedWithBackButton => false;
        
        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            base.onShow(info);
            // The info must be a BadConnectionWindowInfo; any other type leaves _info null and the
            // next line throws.
            _info = info as BadConnectionWindowInfo;

            _info.pingService.OnConnectionStateChanged += StateChangeHandler;
            _animation.Play();
        }

        private void StateChangeHandler(Networking.EConnectionState eConnectionState)
        {
            TryClose();
        }

        protected override void OnClose()
        {
            _info.pingService.OnConnectionStateChanged -= StateChangeHandler;
        }
    }
}
