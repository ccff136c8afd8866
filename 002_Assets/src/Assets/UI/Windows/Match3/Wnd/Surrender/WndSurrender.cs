/*
 * Asks the player to confirm surrendering. The info carries a required callback, and the window
 * runs it when the player presses yes.
 */
using System;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Main;
using Model;

namespace UI.Windows.Match3.Wnd.Surrender
{
    public class WndSurrender : Window
    {
        private WndSurrenderInfo _info;

        public static void Show(WndSurrenderInfo info)
        {
            WinManager.instance.ShowWindow(info);
        }

        protected override void onShow(BaseWindowInfo info)
        {
            _info = (WndSurrenderInfo) info;
            base.onShow(info);
        }

        protected override EWindowType WindowType { get { return EWindowType.Surrender; } }

        [UsedImplicitly]
        public void onYes()
        {
            // The window closes before the callback runs, so the callback sees it already closing.
            Close();
            _info.onYes.Invoke();
        }
    }

    public class WndSurrenderInfo : BaseWindowInfo
    {
        [NotNull]
        public readonly Action onYes;

        public WndSurrenderInfo([NotNull] Action onYes)
        {
            // A null callback is rejected at construction, so onYes can invoke it without a check.
            if (onYes == null) throw new ArgumentNullException("onYes");
            this.onYes = onYes;
        }

        public override WindowType windowType { get { return (M3WindowType) EWindowType.Surrender; } }
        public override bool isUrgent { get { return true; } }
        protected override bool isSingle { get { return false; } }
    }
}
