/*
 * Plays a card's animation using the unit's cell coordinates and the opponent's current selection,
 * and ends when the card raises OnAnimationComplete. Stop is subscribed before playback starts, so
 * a completion raised during PlayAnimation still reaches it. Stop unsubscribes, hides the card and
 * clears inProgress.
 */
using M3.Animation;
using M3.Animations;
using UI.Battle;
using UI.Battle.UnitCard;
using Model;

namespace M3.Animation.Implementation
{
    public class CardApplicationAnimation : AnimationWithHandlers
    {
        private readonly OpponentApplicationCard _card;
        private readonly CharacterSelectOpponent _opponent;
        private readonly IUnitBoardAdd _unit;

        public CardApplicationAnimation(IUnitBoardAdd unit, OpponentApplicationCard card, CharacterSelectOpponent selection)
        {
            _card = card;
            _unit = unit;
            _opponent = selection;
        }

        public override void OnPlay()
        {
            _card.ResetAnimator();
            _card.OnAnimationComplete += Stop;
            _opponent.HideSelectedCard();
            _card.PlayAnimation(_unit.cell.x, _unit.cell.y, _opponent.currentSelection);
        }

        public override void Stop()
        {
            _card.OnAnimationComplete -= Stop;
            _card.HideCard();
            OnStop();
        }
    }
}
