/*
 * One rarity row of the disenchant window, showing a card count prefixed with "x", a dust amount
 * and the faction's dust icon. SetAsZero shows "x0" and "0" for rarities that have no entry.
 */
namespace UI.Windows.Match3.Wnd.Disenchant
{
    using UI.Helpers;
    using UnityEngine;

    public class DisenchantWindowItem : MonoBehaviour
    {
        public UILabel cardsCount;
        public UILabel dustAmount;
        public SetActiveById factionDustIcon;

        public void Set(DisenchantWindowInfo.DisenchantWindowInfoEntry entry)
        {
            cardsCount.text = "x" + entry.count;
            dustAmount.text = entry.dustAmount.ToString();
            factionDustIcon.Set(entry.factionId);
        }


        public void SetAsZero(int factionId)
        {
            cardsCount.text = "x0";
            dustAmount.text = "0";
            factionDustIcon.Set(factionId);
        }
    }
}
