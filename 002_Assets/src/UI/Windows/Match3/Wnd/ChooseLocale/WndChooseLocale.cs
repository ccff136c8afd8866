/*
 * Offers English and Russian. A chosen locale is remembered and applied only after the close
 * animation finishes, which starts a crossfade and asks the model's localization controller to
 * switch. Picking the locale already in use, or having no current locale, just closes the window.
 */
namespace UI.Windows.Match3.Wnd.ChooseLocale
{
    using System;
    using NorleTia.WinSystem;
    using JetBrains.Annotations;

    public class WndChooseLocale : Window
    {
        private string _switchAfterCloseWindow;
        protected override EWindowType WindowType => EWindowType.ChooseLocale;

        public static void Show()
        {
            var wndInfo = new WndChooseLocaleInfo();
            Singleton<WinManager>.instance.ShowWindow(wndInfo);
        }

        [UsedImplicitly]
        public void SetEn()
        {
            ChangeLocale("en");
        }

        [UsedImplicitly]
        public void SetRu()
        {
            ChangeLocale("ru");
        }

        private void ChangeLocale(string localeShortString)
        {
            // Null means there is nothing to switch. For example, with "en" current, SetEn gives
            // null and only closes, while SetRu gives "ru".
            _switchAfterCloseWindow = Locale.currentLocale == null || Locale.currentLocale.locale == localeShortString
                                          ? null
                                          : localeShortString;
            Close();
        }

        protected override void OnCloseAnimFinished()
        {
            base.OnCloseAnimFinished();
            // A null or empty value means the close was not a locale change, so no crossfade or
            // switch starts.
            if (_switchAfterCloseWindow.IsNullOrEmpty())
            {
                return;
            }
            InitSwitchLocaleProcedure(_switchAfterCloseWindow);
        }

        private static void InitSwitchLocaleProcedure(string localeShortString)
        {
            CrossfadeEffect.BeginEffect();
            Main.Game.GetModel().localizationController.ChangeLocale(localeShortString);
        }
    }
}
