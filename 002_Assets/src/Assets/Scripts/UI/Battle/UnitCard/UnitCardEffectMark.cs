/*
 * Card element marked obsolete whose Setup does nothing.
 */
using Model;

namespace UI.Battle.UnitCard
{
    [System.Obsolete]
    public class UnitCardEffectMark : UnitCardElement
    {
        public override void Setup(UnitCardData cardData)
        {
        }
    }
}
