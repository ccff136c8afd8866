/*
 * Card element that is shown only when the card has at least one effect of the type set in Effect.
 */
using System.Linq;
using Model;
using UnityEngine;

namespace UI.Battle.UnitCard
{
    public class UnitCardEffect : UnitCardElement
    {
        public EffectTypes Effect;

        public override void Setup(UnitCardData cardData)
        {
            gameObject.SetActive(cardData.effects.Any(x => x.type == Effect));
        }
    }
}
