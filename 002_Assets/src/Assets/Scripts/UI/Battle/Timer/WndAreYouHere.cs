/*
 * Window that asks whether the player is still present. WndAreYouHereInfo carries the callback,
 * onShow stores that info, and the button handler fires the callback and then closes the window.
 */
using System;
using UI.Windows;
using UI.Windows.Match3;

namespace UI.Battle.Timer
{

    public class WndAreYouHere : Window
    {
        private WndAreYouHereInfo _info;

        protected override EWindowType WindowType => EWindowType.AreYouHere;

        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            base.onShow(info);
            // The cast gives null for any other info type; UserIsHerePressed reads _info, so it
            // relies on onShow having received a WndAreYouHereInfo.
            _info = info as WndAreYouHereInfo;
        }

        public void UserIsHerePressed()
        {
            // The callback runs before Close, while the window is still open.
            _info.callback.Fire();
            Close();
        }
    }

    public class WndAreYouHereInfo : NorleTia.WinSystem.BaseWindowInfo
    {
        public WndAreYouHereInfo(Action callback)
        {
            this.callback = callback;
        }

        public override NorleTia.WinSystem.WindowType windowType => (M3WindowType)EWindowType.AreYouHere;

        public override bool isUrgent => false;

        protected override bool isSingle => true;

        public readonly Action callback;
    }

}
