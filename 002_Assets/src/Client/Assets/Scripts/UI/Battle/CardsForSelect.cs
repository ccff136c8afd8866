/*
 * Keeps a pool of preinstantiated card visuals for a selection screen. At Start, one unit card and
 * one spell card are created under every place in CardPlaces, and all of them are switched off.
 * Callers then fetch a visual by slot index and card type, switch single slots on or off, or
 * switch off everything from some index onward. Each switch-off also clears tap callbacks. Every
 * method that reads the pools, apart from ClearAllTapCallbacks, needs Start to have run first.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using JetBrains.Annotations;
using Model;
using UnityEngine;

namespace UI.Battle
{
    public class CardsForSelect : MonoBehaviour
    {
        public Transform[] CardPlaces;
        public UnitCardVisual SpellCardPrefab;
        public UnitCardVisual UnitCardPrefab;

        /// <summary>
        /// Both arrays are filled in Start with one entry per CardPlaces element, so they share the
        /// same length and index i means the same place in both.
        /// </summary>
        UnitCardVisual[] _cachedSpellCards;
        UnitCardVisual[] _cachedUnitCards;

        /// <summary>
        /// Resets card effects, hides the object, then removes tap and long-tap handlers so a
        /// hidden card keeps no callbacks.
        /// </summary>
        static void ResetAndSwitchOff(UnitCardVisual cardVisual)
        {
            cardVisual.GetActionsPlayer().ResetCardAndSwitchOff();
            cardVisual.gameObject.SetActive(false);
            cardVisual.RemoveTapAndLongTapCallbacks();
        }

        /// <summary>
        /// This is the opposite order to switch-off: the object is activated before its effects
        /// controller resets it.
        /// </summary>
        static void ResetAndSwitchOn(UnitCardVisual cardVisual)
        {
            cardVisual.gameObject.SetActive(true);
            cardVisual.GetActionsPlayer().ResetCardAndSwitchOn();
        }

        [NotNull]
        public UnitCardVisual GetCardVisual(int index, UnitType cardType)
        {
            if (cardType == UnitType.None)
            {
                throw new ArgumentOutOfRangeException("cardType");
            }

            if (_cachedSpellCards == null)
            {
                throw new InvalidOperationException("Not initialized yet! _cachedSpellCards == null");
            }

            if (_cachedUnitCards == null)
            {
                throw new InvalidOperationException("Not initialized yet! _cachedUnitCards == null");
            }

            // Any type other than Unit selects the spell pool. The index is not range-checked
            // here, so an out-of-range index fails in the array access.
            var usedComponents = cardType == UnitType.Unit ? _cachedUnitCards : _cachedSpellCards;
            return usedComponents[index];
        }

        public void ResetAndSwitchOff(int index, UnitType cardType)
        {
            ResetAndSwitchOff(GetCardVisual(index, cardType));
        }

        public void ResetAndSwitchOffAll()
        {
            if (_cachedSpellCards == null)
                throw new InvalidOperationException();

            if (_cachedUnitCards == null)
                throw new InvalidOperationException();

            _cachedUnitCards.ForEach(ResetAndSwitchOff);
            _cachedSpellCards.ForEach(ResetAndSwitchOff);            
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        public void ResetAndSwitchOffTail(int @from)
        {
            // Walks both pools from the given index. For example, with five places and from = 2,
            // slots 2, 3 and 4 are switched off for unit and spell cards alike, while slots 0 and
            // 1 stay as they are.
            for (int i = @from; i < _cachedUnitCards.Length; i++)
            {
                ResetAndSwitchOff(_cachedUnitCards[i]);
                ResetAndSwitchOff(_cachedSpellCards[i]);
            }
        }

        public void ClearAllTapCallbacks()
        {
            // Unlike the other methods, this one can be called before Start; it simply skips any
            // pool that is not built yet.
            if (_cachedSpellCards != null)
            {
                _cachedSpellCards.ForEach((v) =>
                {
                    v.RemoveTapAndLongTapCallbacks();
                });
            }

            if (_cachedUnitCards != null)
            {
                _cachedUnitCards.ForEach((v) =>
                {
                    v.RemoveTapAndLongTapCallbacks();
                });
            }
        }

        internal void ResetAndSwitchOn(int index, UnitType cardType)
        {
            ResetAndSwitchOn(GetCardVisual(index, cardType));
        }

        [UsedImplicitly]
        private void Start()
        {
            _cachedUnitCards = CardPlaces.Select(place => place.AddChildSimple(UnitCardPrefab, true, false)).ToArray();
            _cachedSpellCards = CardPlaces.Select(place => place.AddChildSimple(SpellCardPrefab, true, false)).ToArray();
            // Every card starts hidden, and ResetAndSwitchOn is then used per slot.
            ResetAndSwitchOffAll();
        }
    }
}
