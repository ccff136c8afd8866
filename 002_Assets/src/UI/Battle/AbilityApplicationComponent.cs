/*
 * Builds an animation that pops up a card for a spell applied from hand. The coroutine activates
 * the card and fills it with the spell's unit, then hides the opponent's selected card if an
 * opponent is given. It scales the card up, holds it, scales it down and deactivates it. With the
 * default settings the visible part lasts 0.3 + 2.7 + 0.3 = 3.3 seconds, plus a few frames.
 */
using System.Linq;
using NorleTia;
using DG.Tweening;
using JetBrains.Annotations;
using M3.Animations;
using Model;
using Model.Impl.BattleEventArgs;
using UnityEngine;


namespace UI.Battle
{
    public class AbilityApplicationComponent : MonoBehaviour
    {
        [SerializeField] protected float _appearSeconds = 0.3f;

        [SerializeField] protected float _disappearSeconds = 0.3f;

        [SerializeField] protected Ease _hideEase = Ease.InBack;

        [SerializeField] protected Ease _showEase = Ease.OutBack;

        [SerializeField] protected float _showSeconds = 2.7f;

        [SerializeField] protected UnitCardVisual _card;

        private bool _animationInProgress;


        public M3.Animations.IAnimation BuildShowSpellAppliedAnimation(IAppliedSpellFromHandInfo appliedSpell,
            [CanBeNull] CharacterSelectOpponent characterSelectOpponent)
        {
            // Wraps the coroutine as the single step of an AnimationsPlayedOneByOne, so callers
            // get an IAnimation.
            var parallelAnimation = new M3.Animations.AnimationsPlayedOneByOne();

            parallelAnimation.AppendAction(this, () => Animation(appliedSpell.unit, appliedSpell.unitParameters,
                characterSelectOpponent));

            return parallelAnimation;
        }

        private System.Collections.IEnumerator Animation([NotNull] IUnitInfo unitInfo,
            UnitParameters unitParameters,
            [CanBeNull] CharacterSelectOpponent characterSelectOpponent)
        {
            _animationInProgress = true;

            // The card starts at 0.01 scale so it is effectively invisible while it is set up.
            transform.SetScaleXY(0.01f);

            _card.gameObject.SetActive(true);
            // One frame passes between activating the card and filling it.
            yield return null;

            _card.GetActionsPlayer().ResetCardAndSwitchOn();
            _card.SetWithCanChoose(unitInfo, unitParameters, true);
            _card.GetActionsPlayer().ShowSelection();

            if (characterSelectOpponent != null)
            {
                characterSelectOpponent.HideSelectedCard();
            }

            yield return null;

            // WaitForCompletion holds the coroutine until the scale-up tween ends.
            yield return DOTween.To(SetCardScale, 0.01f, 1f, _appearSeconds).SetEase(_showEase).
                WaitForCompletion();

            yield return new WaitForSeconds(_showSeconds);

            yield return DOTween.To(SetCardScale, 1f, 0.01f, _disappearSeconds).SetEase(_hideEase).
                WaitForCompletion();

            // The card is reset and switched off after it has shrunk, then deactivated one frame
            // later.
            _card.GetActionsPlayer().ResetCardAndSwitchOff();

            yield return null;

            _card.gameObject.SetActive(false);

            _animationInProgress = false;
        }

        private void SetCardScale(float scale)
        {
            transform.SetScaleXY(scale);
        }


        [InspectorButton]
        [UsedImplicitly]
        protected void TestPlay()
        {
            // Test helper: takes the first spell unit in the catalog and plays the animation
            // without an opponent. First throws if the catalog has no spell.
            var unitInfo = Main.Game.GetModel().catalog.units.First(x => x.type == UnitType.Spell);
            var animation = BuildShowSpellAppliedAnimation(
                new AppliedSpellFromHandInfo(0, unitInfo, new UnitParameters(unitInfo), 0, 0), null);

            StartCoroutine(animation.PlayAndWaitForCompletion());
        }
    }
}
