/*
 * Drives one card-choose round in battle around a UserUnitCardSelector. StartChoose plays the show
 * animation, tells the hero ability that the screen is opening, hands the data to the selector and
 * colours the next button. Hide clears the selector, plays the hide animation and, after
 * _hideAnimationDuration seconds, runs the caller's callback and hides the small cards. OnSkip
 * ends the round through Hide and cancels the request only once that delay has passed, while most
 * other public methods just forward to the selector.
 */
using System;
using System.Collections;
using NorleTia;
using JetBrains.Annotations;
using Model;
using UI.Battle.HeroAbility;
using UnityEngine;
using Battle;
using Audio;

namespace UI.Battle
{
    public class UserUnitCardSelectorController
        : MonoBehaviour
    {
        [SerializeField]
        protected UserUnitCardSelector _unitCardSelector;
        [SerializeField]
        protected CardsForSelect _cards;
        [SerializeField]
        protected HeroAbilityController _heroAbility;
        [SerializeField]
        protected float _hideAnimationDuration = 0.2f;
        [SerializeField]
        protected UserUnitCardSelectorAnimation _cardSelectorAnimation;
        [SerializeField]
        protected Player ourPlayer;

        /// <summary>
        /// While set, UpdateButton leaves the next button as it is.
        /// </summary>
        private bool _disableNextButtonChange;
        /// <summary>
        /// Blocks a second Hide until the delayed finish of the first one has run.
        /// </summary>
        private bool _hideInProgress;
        public bool disableNextButtonChange { set { _disableNextButtonChange = value; } }

        public void StartChoose(UnitsChooseActionData chooseData,
                                IUserCardChooseResult chooseRequest,
                                bool animateSmallCards,
                                Action<UnitChooseInfo, bool> onSelect)
        {
            _cardSelectorAnimation.Show();
            _heroAbility.OnChooseScreenOpening();
            _unitCardSelector.Choose(chooseData, chooseRequest, onSelect);

            if (animateSmallCards)
            {
                _cards.Show(true);
            }
            UpdateButton(chooseData);
        }

        private void UpdateButton(UnitsChooseActionData chooseData)
        {
            if (_disableNextButtonChange)
            {
                return;
            }

            // Red wins whenever the player's nextFatigue is nonzero. Otherwise the button is
            // yellow when the hero ability or any hand card can be applied, and green only when
            // nothing can; for example, fatigue 0 with one Yes card gives yellow.
            UserUnitCardSelector.NextButtonState state = UserUnitCardSelector.NextButtonState.Green;

            if (ourPlayer.nextFatigue != 0)
            {
                state = UserUnitCardSelector.NextButtonState.Red;
            }
            else if (chooseData.heroAbilityChooseInfo != null
                && chooseData.heroAbilityChooseInfo.canBeApplied == UnitApplyInfos.Yes)
            {
                state = UserUnitCardSelector.NextButtonState.Yellow;
            }
            else
            {
                foreach (UnitChooseInfo info in chooseData.unitChooseInfos)
                {
                    if (info.canBeApplied == UnitApplyInfos.Yes)
                    {
                        state = UserUnitCardSelector.NextButtonState.Yellow;
                        break;
                    }
                }
            }

            _unitCardSelector.SetButton(state);
        }

        [UsedImplicitly]
        public void OnSkip()
        {
            // Returns without hiding when the player reports that the full-mana skip hint was
            // shown.
            if (ourPlayer != null && ourPlayer.TrueIfFullManaOnSkipHintShown())
            {
                return;
            }

            M3AudioController.PlayEvent(EAudioEventTag.CardsFlyAway);
            // CancelChoose runs inside the delayed finish, after DeselectAllAndSetDirty has
            // already cleared the selector's data.
            Hide(_unitCardSelector.CancelChoose);
        }

        private static IEnumerator Wait(float wait, Action onHided)
        {
            yield return new WaitForSeconds(wait);

            onHided.Fire();
        }

        public void Hide(Action onHided = null)
        {
            if (_hideInProgress)
            {
                return;
            }

            // The finally block schedules the delayed finish even if clearing or animating throws,
            // so _hideInProgress is still reset once the delay ends.
            try
            {
                _hideInProgress = true;
                DeselectAllAndSetDirty();
                _cardSelectorAnimation.Hide();
            }
            finally
            {
                Action onFinish = () =>
                {
                    _hideInProgress = false;

                    if (onHided != null)
                    {
                        onHided();
                    }

                    // The small cards are hidden only after the callback, so the callback runs
                    // while they are still shown.
                    _cards.Show(false);
                };

                CoroutineHelper.Start(Wait(_hideAnimationDuration, onFinish));
            }
        }

        public void SelectHeroAbilitySpell()
        {
            _unitCardSelector.SelectHeroAbilitySpell();
        }

        public void DeselectAllAndSetDirty()
        {
            _unitCardSelector.DeselectAllAndSetDirty();
        }

        public void ShowRedManaOnAllCardsAndMakeThemGray()
        {
            _unitCardSelector.ShowRedManaOnAllCardsAndMakeThemGray();
        }

        public void ShowRedManaIfNeeded(int mana)
        {
            _unitCardSelector.ShowRedManaIfNeeded(mana);
        }

        [NotNull]
        public Transform GetSelectionCardTransform(int indexInHand)
        {
            return _unitCardSelector.GetSelectionCardTransform(indexInHand);
        }

        [NotNull]
        public Transform GetHeroAbilityTransform()
        {
            if (_heroAbility == null || _heroAbility.abiliyVisual == null)
            {
                throw new InvalidOperationException("Hero ability controller not configured.");
            }
            return _heroAbility.abiliyVisual.transform;
        }
    }
}
