/*
 * Drives the rate-us dialog across three views: a "do you like the game" view, a rating view and a
 * support view. Each button handler records an action type, a yes/no result and an analytics
 * view/choice pair, then calls Close. OnClose turns what was recorded into exactly one result
 * message and one analytics message through the window info. If the window closes without any
 * button having recorded a choice, OnClose reports a "later" answer on the like view. Extra "show"
 * and answer events are sent as the user moves between views.
 */
using NorleTia.WinSystem;
using Components;
using JetBrains.Annotations;
using Model.Impl.EventSystemEvents;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.RateUs
{
    public class RateUsWindow : Window
    {
        private const string FIVE_STARS_QUESTION = "ET_RATE_US_5_STARS_ANDROID";
        private const string SUPPORT_VIEW = "Support";
        private const string LIKE_VIEW = "LikeGame";
        private const string RATE_VIEW = "RateUs";

        protected override EWindowType WindowType { get { return EWindowType.RateUs; } }

        /// <summary>
        /// The back button may close the dialog only while the like view is up. It is blocked on
        /// the rating view and on the support view.
        /// </summary>
        public override bool canBeClosedWithBackButton
        {
            get { return _currentActionType == RateUsEvent.Action.Like && _isSupportView == false; }
        }

        [SerializeField]
        protected GameObject _rateUsMainView;

        [SerializeField]
        protected GameObject _setRatingView;

        [SerializeField]
        protected GameObject _supportView;

        [SerializeField]
        protected OptionsMenuSettings _supportSettings;

        [SerializeField]
        protected UILabel _fiveStarsQuestionLabel;

        [SerializeField]
        protected GameObject _closeButton;
        
        bool _isSupportView;

        /// <summary>
        /// Null means no button has recorded an outcome yet. OnClose treats that as a deferred like
        /// answer and resets it to null after every close.
        /// </summary>
        private bool? _currentChoise;
        private RateUsWindowInfo _windowInfo;
        private RateUsEvent.Action _currentActionType;

        /// <summary>
        /// The analytics view and choice chosen by the last button, sent once in OnClose.
        /// </summary>
        string _currentAnalyticsView;
        string _currentAnalyticsChoise;

        protected override void onShow(BaseWindowInfo info)
        {
            base.onShow(info);
            _isSupportView = false;
            _windowInfo = (RateUsWindowInfo)info;
            _fiveStarsQuestionLabel.text = Locale.GetText(FIVE_STARS_QUESTION);
            SetMode(_windowInfo.action);
        }

        /// <summary>
        /// For example, SendFiveStars leaves Rate/true and RateUs/"yes", so OnClose sends a Rate
        /// result of true and that analytics pair.
        /// </summary>
        protected override void OnClose()
        {
            if (_currentChoise == null)
            {
                _windowInfo.SendResult(RateUsEvent.Action.Like, false);
                _windowInfo.SendAnalytics(LIKE_VIEW, "later");
            }
            else
            {
                _windowInfo.SendResult(_currentActionType, _currentChoise.Value);
                _windowInfo.SendAnalytics(_currentAnalyticsView, _currentAnalyticsChoise);
            }
            _currentChoise = null;
        }

        [UsedImplicitly]
        public void CloseAndSendResult()
        {
            // The result is false, but the action type stays whatever the current view set.
            _currentChoise = false;
            _currentAnalyticsView = LIKE_VIEW;
            _currentAnalyticsChoise = "later";
            Close();
        }

        [UsedImplicitly]
        public void OpenSupportView()
        {
            _isSupportView = true;

            // Two events go out here: the support view being shown, and the like question being
            // answered "no".
            _windowInfo.SendAnalytics(SUPPORT_VIEW, "show");
            _windowInfo.SendAnalytics(LIKE_VIEW, "no");
            _currentActionType = RateUsEvent.Action.Like;
            _rateUsMainView.SetActive(false);
            _setRatingView.SetActive(false);
            // Hiding the close button and setting _isSupportView leave the user only the support
            // choices; the back button is blocked too.
            _closeButton.SetActive(false);
            _supportView.SetActive(true);
        }

        [UsedImplicitly]
        public void OpenRateView()
        {
            SetMode(RateUsEvent.Action.Rate);
            _windowInfo.SendAnalytics(LIKE_VIEW, "yes");
        }

        [UsedImplicitly]
        public void SendFiveStars()
        {
            // The store page opens before the window closes; the recorded result is Rate with
            // true.
            Application.OpenURL(GetMarketUrl());
            _currentActionType = RateUsEvent.Action.Rate;
            _currentChoise = true;
            _currentAnalyticsView = RATE_VIEW;
            _currentAnalyticsChoise = "yes";
            Close();
        }

        [UsedImplicitly]
        public void SendLikeButNotRate()
        {
            _currentActionType = RateUsEvent.Action.Rate;
            _currentChoise = false;
            _currentAnalyticsView = RATE_VIEW;
            _currentAnalyticsChoise = "later";
            Close();
        }

        [UsedImplicitly]
        public void OpenSupportWebPage()
        {
            _supportSettings.OpenSupport();
            _currentActionType = RateUsEvent.Action.Like;
            _currentChoise = false;
            _currentAnalyticsView = SUPPORT_VIEW;
            _currentAnalyticsChoise = "yes";
            Close();
        }

        [UsedImplicitly]
        public void SendDontLikeButNoMessage()
        {
            _currentActionType = RateUsEvent.Action.Like;
            _currentChoise = false;
            _currentAnalyticsView = SUPPORT_VIEW;
            _currentAnalyticsChoise = "later";
            Close();
        }

        /// <summary>
        /// Sends a "show" event for the view being entered and enables only that view. The close
        /// button is visible only in the like view.
        /// </summary>
        private void SetMode(RateUsEvent.Action action)
        {
            _windowInfo.SendAnalytics(action == RateUsEvent.Action.Like ? LIKE_VIEW : RATE_VIEW, "show");
            _rateUsMainView.SetActive(action == RateUsEvent.Action.Like);
            _setRatingView.SetActive(action == RateUsEvent.Action.Rate);
            _closeButton.SetActive(action == RateUsEvent.Action.Like);
            _supportView.SetActive(false);
            _currentActionType = action;
        }


        /// <summary>
        /// Reads the store address from the game model's options settings; it is public and static
        /// so it can be used without a window instance.
        /// </summary>
        public static string GetMarketUrl()
        {
            return Main.Game.GetModel().optionsMenuSettings.GetMarketUrl();
        }
    }
}
