/*
 * Fills a grid with one SelectFractionItem per catalogue faction, cloned from a template item.
 * Every item's tap is routed to the single selection callback given to Set.
 */
using System;
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Deck
{
    public class SelectFractionUIView : MonoBehaviour
    {
        public UIGrid itemsGrid;

        public UnitFactory factory;

        public SelectFractionItem fractionItemInstance;

        private Action<int> _onFactionSelect;

        public void Set(ICatalog catalogue, Action<int> onSelect)
        {
            // With no factions, the grid and the previous callback are left exactly as they were.
            if (catalogue.factions.Length <= 0)
            {
                return;
            }

            _onFactionSelect = onSelect;
            itemsGrid.transform.ClearChildren();

            for (int i = 0; i < catalogue.factions.Length; i++)
            {
                var newItem = itemsGrid.transform.AddChildSimple(fractionItemInstance);
                // The lambda reads the field at tap time rather than capturing onSelect, so taps
                // always reach the callback stored by the latest Set.
                newItem.Set(catalogue.factions[i], factory, x => { _onFactionSelect.Fire(x); });
            }

            // Flags the grid to lay out the newly added children.
            itemsGrid.repositionNow = true;
        }
    }
}
