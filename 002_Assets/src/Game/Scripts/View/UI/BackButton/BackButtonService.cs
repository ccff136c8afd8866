/*
 * Back-button rules outside battle. A press is handled in this order: it is swallowed while a
 * tutorial runs or no model exists, then the base handling is tried, then an open hint is closed.
 * Returning false marks the press unhandled, and quitting the app is allowed.
 */
using NorleTia.Android;
using NorleTia.WinSystem;


namespace UI.BackButton
{
    public class BackButtonService : BaseBackButtonService
    {
        protected override bool HandlePress()
        {
            if (IsTutorialInProgress())
            {
                return true;
            }

            if (base.HandlePress())
            {
                return true;
            }

            if (Components.HintView.CloseCurrentHint())
            {
                return true;
            }

            return false;
        }

        private static bool IsTutorialInProgress()
        {
            var gameModel = Main.Game.GetModelUnsafe();
            // A missing model counts as a tutorial in progress, so back presses are swallowed
            // before the model exists.
            return gameModel == null || gameModel.tutorialSystem.isTutorialRunning;
        }

        protected override bool allowAppQuit
        {
            get { return true; }
        }

        protected override void OnHintTapTwiceToQuit()
        {
            // Shows a localized toast when the quit hint is requested.
            Toast.Show(Locale.GetText("ET_ANDROID_TOAST_FOLLOWING_BACK_QUITS_APP"));
        }
    }
}
