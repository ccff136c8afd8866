/*
 * Simpler matchmaking window with only a cancel button. Its info carries the cancel action, and
 * Show passes that info straight to the window manager. Pressing cancel fires the action and then
 * closes the window. The info uses the same LookingForOpponent window type as the animated
 * matchmaking window.
 */
namespace UI.Windows.Match3.Wnd.LookingForOpp
{
    using System;
    using NorleTia.WinSystem;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public class WndLookingForOpponentInfo : BaseWindowInfo
    {
        public readonly Action onCancel;

        public WndLookingForOpponentInfo(Action onCancel)
        {
            this.onCancel = onCancel;
        }

        public override WindowType windowType => (M3WindowType)EWindowType.LookingForOpponent;
        public override bool isUrgent => true;
        protected override bool isSingle => true;
    }

    public class WndWinLookingForOpponent : Window
    {
        private WndLookingForOpponentInfo _info;
        protected override EWindowType WindowType => EWindowType.LookingForOpponent;

        public static void Show(WndLookingForOpponentInfo info)
        {
            Singleton<WinManager>.instance.ShowWindow(info);
        }

        protected override void onShow(BaseWindowInfo info)
        {
            // The cast requires the info to be a WndLookingForOpponentInfo.
            _info = (WndLookingForOpponentInfo)info;
            base.onShow(info);
        }

        [UsedImplicitly]
        public void onCancelPress()
        {
            _info.onCancel.Fire();
            Close();
        }
    }
}
