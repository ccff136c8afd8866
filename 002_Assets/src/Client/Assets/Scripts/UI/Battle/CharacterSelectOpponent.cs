/*
 * Shows the opponent's face-down card choices during character selection. Up to three card backs
 * are created once and filled from the opponent's unit parameters, using each unit's viewed flag
 * and the given faction id. One of them can be highlighted as the current selection and later
 * hidden. SetData must be called before SetSelection.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Model.Impl.BattleEventArgs;
using UI.Battle.UnitCard;
using UnityEngine;
using OpponentUnitChooseParams = Model.Impl.BattleEventArgs.OpponentState.OpponentUnitChooseParams;

namespace UI.Battle
{
    public class CharacterSelectOpponent : MonoBehaviour
    {
        [SerializeField]
        protected BattleUnitCardBack _cardBackPrefab;

        [SerializeField]
        protected Transform[] _cardSlots;

        List<BattleUnitCardBack> _cardBacks;

        /// <summary>
        /// Defaults to 0, so HideSelectedCard before any SetSelection hides the first card.
        /// </summary>
        public int currentSelection { get; private set; }

        public void SetData(OpponentUnitChooseParams chooseParams, int factionId)
        {
            InstantiateCards();
            SetDataInternal(chooseParams.unitParams, factionId);
        }

        public void SetSelection(int index)
        {
            if (_cardBacks == null)
            {
                throw new InvalidOperationException("Not initialized. Call SetData first.");
            }

            // Only the upper bound is checked here.
            if (index >= _cardBacks.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            currentSelection = index;
            for (int i = 0; i < _cardBacks.Count; i++)
            {
                _cardBacks[i].SetSelected(currentSelection == i);
            }
        }

        public void HideSelectedCard()
        {
            this._cardBacks[this.currentSelection].SetEnabled(false);
        }

        void SetDataInternal(List<OpponentUnitChooseParams.UnitParam> units, int factionId)
        {
            for (int i = 0; i < _cardBacks.Count; i++)
            {
                // Slots without a unit are disabled. For example, with two units, slots 0 and 1
                // get data and slot 2 is disabled.
                if (i < units.Count)
                {
                    _cardBacks[i].SetData(factionId, units[i].isViewed);
                }
                else
                {
                    _cardBacks[i].SetEnabled(false);
                }
                
            }
        }

        void InstantiateCards()
        {
            // Cards are built only on the first call, and later SetData calls reuse them. Exactly
            // three slots are filled, so _cardSlots needs at least three entries, and each new
            // card starts disabled.
            if (_cardBacks == null)
            {
                _cardBacks = new List<BattleUnitCardBack>();
                for (int slot = 0; slot < 3; slot++)
                {
                    _cardSlots[slot].ClearChildren();
                    _cardBacks.Add(_cardSlots[slot].AddChildSimple(_cardBackPrefab, true, true));
                    _cardBacks[slot].SetEnabled(false);
                }
            }
        }
    }
}
