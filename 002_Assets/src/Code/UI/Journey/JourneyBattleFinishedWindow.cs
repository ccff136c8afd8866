/*
 * Window shown after a journey battle. It switches between a win and a lose layout and shows the
 * character's avatar and localized text; on a win with a reward it also shows the reward card. The
 * JourneyBattleFinishedWindowInfo given to onShow is kept so the buttons can call its OnWin or
 * OnLose before closing. Avatars are created under the layout's parent on each show and removed
 * again in OnClose.
 */
using JetBrains.Annotations;
using Model.Journey;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.OpenChest;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace UI.Journey
{
    public class JourneyBattleFinishedWindow : Windows.Window
    {
        /// <summary>
        /// Localization keys for the button label: ET_GET when there is a reward, ET_CONTINUE
        /// otherwise.
        /// </summary>
        private const string CONTINUE_KEY = "ET_CONTINUE";
        private const string GET_REWARD_KEY = "ET_GET";
        
        [SerializeField] protected GameObject _winContainer;
        [SerializeField] protected Transform _winCharacterParent;
        [SerializeField] protected UILabel _winText;
        [SerializeField] protected GameObject _rewardContainer;
        [SerializeField] protected UILabel _buttonText;
        [SerializeField] protected GameObject _loseContainer;
        [SerializeField] protected Transform _loseCharacterParent;
        [SerializeField] protected UILabel _loseText;
        [SerializeField] protected ChestRewardView _rewardView;
        [SerializeField] protected JourneyDialogueCharacter _avatarPrefab;

        private JourneyBattleFinishedWindowInfo _windowInfo;

        protected override EWindowType WindowType => EWindowType.JourneyBattleFinished;
        public override bool isWholeScreenWindow => true;
        
        protected override void onShow(NorleTia.WinSystem.BaseWindowInfo info)
        {
            _windowInfo = (JourneyBattleFinishedWindowInfo) info;
            
            // Only the Win case sets the button text and the reward container; on Lose they keep
            // whatever state they already had.
            switch (_windowInfo.battleResult)
            {
                case JourneyBattleResult.Win:
                    SetView(_winContainer, _loseContainer, _winText, _winCharacterParent);
                    // With a reward, the card and the get-reward label are shown; without one, the
                    // reward area is hidden and the continue key is used.
                    if (_windowInfo.reward != null)
                    {
                        _rewardContainer.SetActive(_windowInfo.reward != null);
                        _rewardView.SetIdleStateCard(_windowInfo.reward);
                        _buttonText.text = Locale.GetText(GET_REWARD_KEY);
                    }
                    else
                    {
                        _buttonText.text = Locale.GetText(CONTINUE_KEY);
                        _rewardContainer.SetActive(false);
                    }
                    break;
                case JourneyBattleResult.Lose:
                    SetView(_loseContainer, _winContainer, _loseText, _loseCharacterParent);
                    break;
            }
        }

        /// <summary>
        /// Removes the avatars added by SetView so that the next show does not stack another one
        /// beside them.
        /// </summary>
        protected override void OnClose()
        {
            GameObjectUtils.ClearChildren(_loseCharacterParent);
            GameObjectUtils.ClearChildren(_winCharacterParent);
            base.OnClose();
        }

        /// <summary>
        /// Ignored while the window is animating; otherwise it reports a win for the event and
        /// closes.
        /// </summary>
        [UsedImplicitly]
        public void GetRewardAndClose()
        {
            if (!isAnimationInProgress)
            {
                _windowInfo.OnWin();
                Close();
            }
        }

        /// <summary>
        /// Same guard, but reports a loss instead.
        /// </summary>
        [UsedImplicitly]
        public void TryAgain()
        {
            if (!isAnimationInProgress)
            {
                _windowInfo.OnLose();
                Close();
            }
        }

        /// <summary>
        /// Enables one layout and disables the other, and writes the localized info text into the
        /// given label. It then creates a new avatar under characterParent, filled from the info's
        /// character and catalog.
        /// </summary>
        private void SetView(GameObject enableContainer, GameObject disaableContainer, UILabel text, 
            Transform characterParent)
        {
            enableContainer.SetActive(true);
            disaableContainer.SetActive(false);
            text.text = Locale.GetText(_windowInfo.text);
            var ava = GameObjectUtils.AddChildSimple(characterParent, _avatarPrefab, true, true);
            ava.SetData(_windowInfo.character, _windowInfo.catalog);
        }
    }
}
