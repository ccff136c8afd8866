/*
 * In-game menu window. onShow binds each button to an action read from the menu info: opening the
 * group or FAQ link, opening support through the settings, or closing and then opening the locale
 * chooser. It binds the music and sound toggles to the audio controller flags. It also fills the
 * user id and game version label, and uses the serialized animator for opening and closing.
 */
namespace UI.Windows.Match3.Wnd.InGameMenu
{
    using Audio;
    using NorleTia.WinSystem;
    using UI.Windows.Match3.Wnd.ChooseLocale;
    using UnityEngine;

    public class InGameMenuWindow : Window
    {
        public InGameMenuButton FBGroupButton;
        public InGameMenuButton FAQButton;
        public InGameMenuButton contactUsButton;
        public InGameMenuButton chooseLocaleButton;
        public InGameMenuButtonToggle musicOnButton;
        public InGameMenuButtonToggle soundOnButton;

        public UILabel userIdLabel;
        public OpenCloseAnimator openCloseAnimation;
        private WindowInfo _info;

        protected override EWindowType WindowType => EWindowType.InGameMenu;

        public static void Show(InGameMenuWindowInfo windowInfo)
        {
            var wndInfo = new WindowInfo(windowInfo);
            Singleton<WinManager>.instance.ShowWindow(wndInfo);
        }

        /// <summary>
        /// Replaces the base open/close animation with the one assigned in the inspector.
        /// </summary>
        protected override IOpenCloseAnimation CreateOpenCloseAnimation()
        {
            return openCloseAnimation;
        }

        protected override void onShow(BaseWindowInfo info)
        {
            // The cast assumes the descriptor was built by Show.
            _info = (WindowInfo)info;
            FBGroupButton.Set(() =>
            {
                Application.OpenURL(_info.info.faceBookGroupURL);
            });

            FAQButton.Set(() =>
            {
                Application.OpenURL(_info.info.faqURL);
            });

            contactUsButton.Set(() =>
            {
                _info.info.settings.OpenSupport();
            });

            chooseLocaleButton.Set(() =>
            {
                Close();
                WndChooseLocale.Show();
            });

            // The toggles start from the current audio flags. Because Set fires at once, each flag
            // is written back with its own value.
            musicOnButton.Set(x => M3AudioController.musicOn = x, M3AudioController.musicOn);
            soundOnButton.Set(x => M3AudioController.audioEffectsOn = x, M3AudioController.audioEffectsOn);
            // For example, user id 12345 gives "UID: 12345 v: " followed by the game version.
            userIdLabel.text = "UID: " + _info.info.userId + " v: " + Main.Game.GetVersion();
            base.onShow(info);
        }

        /// <summary>
        /// Descriptor wrapping the menu info for the window manager, with the urgent and single
        /// flags set to true.
        /// </summary>
        private class WindowInfo : BaseWindowInfo
        {
            public WindowInfo(InGameMenuWindowInfo info)
            {
                this.info = info;
            }

            public InGameMenuWindowInfo info { get; private set; }
            public override WindowType windowType => (M3WindowType)EWindowType.InGameMenu;
            public override bool isUrgent => true;
            protected override bool isSingle => true;
        }
    }
}
