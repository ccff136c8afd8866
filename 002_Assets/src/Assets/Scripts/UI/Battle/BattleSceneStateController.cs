/*
 * Tracks the battle scene stage and drives the animator's "Stage" integer from it. Switches are
 * queued on the caller's animation composite, while the tracked state changes at once.
 * OnSwitchComplete is raised when the animator calls OnAnimationComplete, and subscribers receive
 * the current state.
 */
using System;
using JetBrains.Annotations;
using M3;
using M3.Animations;
using UnityEngine;

namespace UI.Battle
{
    public class BattleSceneStateController : MonoBehaviour
    {
        private const string ANIMATOR_SWITCH_PARAM = "Stage";

        public Animator GameStatesAnimator;
        public event Action<BattleSceneStates> OnSwitchComplete;

        /// <summary>
        /// Read through userUnitCardSelectorController, which throws if it is unset.
        /// OnStopUserCardSelect instead skips the hide when it is null.
        /// </summary>
        [SerializeField] protected UserUnitCardSelectorController _unitCardSelectorController; 

        private BattleSceneStates _currentState;

        public BattleSceneStates state { get { return _currentState; } }

        [NotNull]
        public UserUnitCardSelectorController userUnitCardSelectorController { get {
            if(_unitCardSelectorController == null)
                throw new InvalidOperationException("Controller not set");
            return _unitCardSelectorController;
        } }

        

        public void SwitchToM3(ICompositeOfAnimations animations)
        {
            SwitchToState(BattleSceneStates.StageM3, animations);
        }

        public void SwitchToOpponentM3(ICompositeOfAnimations animations)
        {
            SwitchToState(BattleSceneStates.StageOpponent, animations);
        }

        public void SwitchToOpponentCardSelect(ICompositeOfAnimations animations)
        {
            SwitchToState(BattleSceneStates.StageOpponentCardSelect, animations);
        }

        public void SwitchToOpponentMoveUnits(ICompositeOfAnimations animations)
        {
            SwitchToState(BattleSceneStates.StageOpponentMoveUnits, animations);
        }

        /// <summary>
        /// Returns the state before the call. Leaving StageSelectCard queues hiding the card
        /// selector and a 0.3 s wait ahead of the animator change. For example, going from
        /// StageSelectCard to StageBattle queues Hide, then the wait, then Stage =
        /// (int)StageBattle. Asking for the current state queues nothing and returns it unchanged.
        /// </summary>
        public BattleSceneStates SwitchToState(BattleSceneStates newState, ICompositeOfAnimations animations)
        {
            if(_currentState == newState)
                return _currentState;
            BattleSceneStates previous = _currentState;
            if(previous == BattleSceneStates.StageSelectCard && newState != BattleSceneStates.StageSelectCard)
            {
                animations.AppendAction(OnStopUserCardSelect);
                animations.AppendWaitForSeconds(.3f);
            }
            animations.AppendAction(()=>StartSwitchAmimation(newState));

            // Updated immediately rather than in the queued action, so state already reports
            // newState while the switch animation is still pending.
            _currentState = newState;

            return previous;
        }

        private void StartSwitchAmimation(BattleSceneStates newState)
        {
            // The enum's integer value is the animator parameter, so animator conditions must
            // match the enum's numbering.
            GameStatesAnimator.SetInteger(ANIMATOR_SWITCH_PARAM, (int)newState);
            
        }

        private void OnStopUserCardSelect()
        {
            if(_unitCardSelectorController != null)
                _unitCardSelectorController.Hide();
        }

        /// <summary>
        /// Reports _currentState, which may already be a newer target if another switch was queued
        /// since.
        /// </summary>
        public void OnAnimationComplete() {
            OnSwitchComplete.Fire(_currentState);
        }
    }
}
