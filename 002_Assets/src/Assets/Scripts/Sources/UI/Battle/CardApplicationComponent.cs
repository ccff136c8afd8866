/*
 * Builds the opponent card-play animation. When played, the sequence first loads the unit and
 * faction into _card, then runs a CardApplicationAnimation for that unit, card and selection.
 */
using NorleTia;
using M3.Animation.Implementation;
using M3.Animations;
using Model;

using UnityEngine;

namespace UI.Battle
{
    public class CardApplicationComponent : MonoBehaviour
    {
        [SerializeField]
        protected UnitCard.OpponentApplicationCard _card;

        [SerializeField]
        protected float _waitBeforePlace = 0.3f;

        public IAnimation CreateShowCardAnimation(IUnitBoardAdd unit, int factionId, CharacterSelectOpponent selection)
        {
            var animation = new AnimationsPlayedOneByOne();
            animation.AppendAction(() => _card.SetData(unit, factionId));
            animation.AddAnimation(new CardApplicationAnimation(unit, _card, selection));
            return animation;
        }
    }
}
