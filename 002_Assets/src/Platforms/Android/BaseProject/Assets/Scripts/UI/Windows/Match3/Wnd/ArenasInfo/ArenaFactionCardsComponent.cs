/*
 * Groups the cards of one faction under a name label. Each card is added to a grid from the prefab
 * that matches its unit type, and the grid is repositioned after every addition.
 */
using Model;
using UI.Battle;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.ArenasInfo
{
    public class ArenaFactionCardsComponent : MonoBehaviour
    {
        [SerializeField]
        protected UILabel factionName;


        [SerializeField]
        protected UIGrid cardsGrid;

        [SerializeField]
        protected UnitCardVisual unitCardPrefab;

        [SerializeField]
        protected UnitCardVisual spellCardPrefab;

        [SerializeField]
        protected UITable factionCardsTable;

        public void SetName(string faction)
        {
            factionName.text = faction;
        }

        public void AddCard(IUnitInfo unit)
        {
            // Spell and Unit each have their own prefab. Any other type adds nothing, yet the grid
            // is still repositioned.
            switch (unit.type)
            {
                case UnitType.Spell:
                    cardsGrid.transform.AddChildSimple(spellCardPrefab).Set(unit);
                    break;
                case UnitType.Unit:
                    cardsGrid.transform.AddChildSimple(unitCardPrefab).Set(unit);
                    break;
            }
            cardsGrid.Reposition();
        }
    }
}
