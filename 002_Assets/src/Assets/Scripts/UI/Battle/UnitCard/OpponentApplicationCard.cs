/*
 * Opponent unit card that is flipped by an Animator. SetData creates the back and face children
 * the first time it runs and reuses them on later calls. It then fills them and switches the face
 * back on. PlayAnimation passes the grid position and start position as animator integers and
 * fires the flip trigger. AnimationCompleteHandler re-raises completion as the OnAnimationComplete
 * event.
 */
using System;
using Model;
using UnityEngine;

namespace UI.Battle.UnitCard
{
    public class OpponentApplicationCard : MonoBehaviour
    {
        [SerializeField]
        protected BattleUnitCardBack _cardBackPrefab;
        
        [SerializeField]
        protected Transform _cardBackParent;

        [SerializeField]
        protected UnitCardVisual _cardVisualPrefab;

        [SerializeField]
        protected Transform _cardVisualParent;

        [SerializeField]
        protected Animator _animator;

        public event Action OnAnimationComplete;

        private BattleUnitCardBack _back;

        private UnitCardVisual _visual;

        /// <summary>
        /// These strings must match the parameter and trigger names defined in the Animator
        /// controller.
        /// </summary>
        private const string X_PARAM = "x";
        private const string Y_PARAM = "y";
        private const string FLIP_TRIGGER = "flip";
        private const string RESET_TRIGGER = "reset";
        private const string START_POS_PARAM = "startPosition";



        public void SetData(IUnitBoardAdd unit, int factionId)
        {
            if (_back == null)
                _back = GameObjectUtils.AddChildSimple(_cardBackParent, _cardBackPrefab, true, true);

            // The back is always filled as not selected.
            _back.SetData(factionId, false);

            if (_visual == null)
                _visual = GameObjectUtils.AddChildSimple(_cardVisualParent, _cardVisualPrefab, true, true);
            _visual.Set(unit.unit);
            
            // Resets the face and switches it on, so a reused card doesn't keep the state of its
            // previous unit.
            _visual.GetActionsPlayer().ResetCardAndSwitchOn();
        }



        public void PlayAnimation(int x, int y, int startPos)
        {
            _animator.SetInteger(X_PARAM, x);
            _animator.SetInteger(Y_PARAM, y);
            _animator.SetTrigger(FLIP_TRIGGER);
            _animator.SetInteger(START_POS_PARAM, startPos);
        }

        public void ResetAnimator()
        {
            // Sets only the reset trigger; the integer parameters keep their last values.
            _animator.SetTrigger(RESET_TRIGGER);
        }

        public void HideCard()
        {
            // SetData must have run once before this, because _visual is only created there.
            _visual.GetActionsPlayer().ResetCardAndSwitchOff();
        }

        public void AnimationCompleteHandler()
        {
            OnAnimationComplete.Fire();
        }
    }
}
