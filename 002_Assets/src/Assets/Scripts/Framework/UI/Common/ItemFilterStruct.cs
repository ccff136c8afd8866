/*
 * Holds a card-collection filter made of a faction id, an optional title search, and lists of
 * allowed mana costs and rarities; isFilterd tests a unit against all of them at once. The factory
 * methods start with every mana value 1–7 and every rarity allowed. The copy constructor clones
 * both lists, so editing the copy leaves the source untouched. The Add/Remove methods keep each
 * list free of duplicates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using Model;

namespace UI.Components
{
    public class ItemsFilter
    {
        private readonly List<int> _manaList;
        
        /// <summary>
        /// Mana 7 stands for "7 or more" in isFilterd: with 7 allowed, a unit costing 9 passes.
        /// </summary>
        private const int MAX_MANA = 7;


        public ItemsFilter(ItemsFilter filter, int fractionId)
        {
            this.fractionId = fractionId;
            searchString = filter.searchString;
            _manaList = new List<int>(filter._manaList);
            rarityList = new List<Rarity>(filter.rarityList);
        }

        /// <summary>
        /// Used only by the static factories through object initializers, which then set the
        /// faction and search text.
        /// </summary>
        private ItemsFilter()
        {
            _manaList = new List<int> {1, 2, 3, 4, 5, 6, 7};
            rarityList = new List<Rarity>
            {
                Rarity.Common, Rarity.Unusual, Rarity.Rare, Rarity.Epic, Rarity.Legendary
            };
        }

        public enum Rarity
        {
            Common,
            Unusual,
            Rare,
            Epic,
            Legendary
        }
        

        public int fractionId { get; set; }
        [CanBeNull]
        public string searchString { get; set; }
        private List<Rarity> rarityList { get; set; }

        public static ItemsFilter FilterByFractionId(int id)
        {
            return new ItemsFilter
            {
                fractionId = id
            };
        }

        public static ItemsFilter FilterByFIdAndString(int factionId, string searchString)
        {
            return new ItemsFilter
            {
                fractionId = factionId,
                searchString = searchString
            };
        }

        public void AddRarityToFilter(Rarity rar)
        {
            if (!rarityList.Contains(rar))
            {
                rarityList.Add(rar);
            }
        }

        public void RemoveRarityFromFilter(Rarity rar)
        {
            if (rarityList.Contains(rar))
            {
                rarityList.Remove(rar);
            }
        }

        public void AddManaToFilter(int mana)
        {
            if (!_manaList.Contains(mana))
            {
                _manaList.Add(mana);
            }
        }

        public void RemoveManaFromFilter(int mana)
        {
            if (_manaList.Contains(mana))
            {
                _manaList.Remove(mana);
            }
        }

        /// <summary>
        /// Returns true when the unit passes the filter; a unit that isn't visible always fails,
        /// and every other test is ANDed into result.
        /// </summary>
        public bool isFilterd(IUnitInfo unit)
        {
            if (!unit.isVisible)
                return false;

            bool result = true;

            var culture = CultureInfo.CurrentCulture;
            if (!string.IsNullOrEmpty(searchString))
            {
                // Case-insensitive substring match under the current culture: a search of "kni"
                // matches a title "Knight".
                result &= (culture.CompareInfo.IndexOf(unit.title, searchString, CompareOptions.IgnoreCase) >= 0);
            }

            // Example: with the list {2, 7}, mana 2 passes, mana 8 passes through the 7-or-more
            // clause, and mana 3 fails; an empty list lets every cost through.
            result &= _manaList.Contains(MAX_MANA) && (unit.mana >= MAX_MANA) ||
                      _manaList.Contains(unit.mana) || _manaList.Count==0;

            // unit.rarity is 1-based, so 1 maps to Common and 5 to Legendary; an empty rarity list
            // lets every rarity through.
            result &= rarityList.Contains((Rarity)(unit.rarity-1)) || rarityList.Count == 0;

            // The faction must match exactly, whatever the other tests gave.
            result &= fractionId == unit.factionId;
            return result;
        }
    }
}
