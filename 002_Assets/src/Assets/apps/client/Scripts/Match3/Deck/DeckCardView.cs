/*
 * Shows one deck card together with its copy count. Set wires the tap and long-tap handlers and
 * loads the card art. SetAmount updates the "x" label, the stacked pack and the grayscale state.
 * The grayscale choice is kept in _bwState so the art-loaded callback can reapply it if the image
 * arrives after SetAmount.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using JetBrains.Annotations;
using Model;
using UI.Components;

namespace UI.Deck
{
    public class DeckCardView : CardViewBase
    {
        public CardsPack cardsPack;

        public ColoredAndGrayscaleHelper bwComponent;

        [FormerlySerializedAs("amountValue")] public UILabel AmountLabel;

        private Action _longTapAct;

        private bool _bwState;

        public void Set(
            IUnitInfo info, 
            UnitFactory factory, 
            Action<IUnitInfo> onTap,
            Action<IUnitInfo> onLongTap)
        {
            Set(info, onTap);
            CreateImage(
                info, 
                factory, 
                () =>
                {
                    if (bwComponent != null)
                    {
                        bwComponent.Setup(_bwState, true);
                    }
                }, 
                null);
            _longTapAct = () => { onLongTap(info); };
        }

        public void SetAmount(int amount)
        {
            if (AmountLabel == null)
            {
                // Without a label, the pack count and grayscale state are left unchanged as well.
                return;
            }

            AmountLabel.text = buildAmointString(amount);
            // The label shows only for counts above one: 3 shows "x3", while 1 hides the label.
            AmountLabel.gameObject.SetActive((amount > 1));

            cardsPack.SetCount(amount);

            // Zero or negative counts draw the card in grayscale.
            _bwState = (amount <= 0);
            if (bwComponent != null)
            {
                bwComponent.Setup(_bwState, true);
            }
        }

        [UsedImplicitly]
        public void OnLongTap()
        {
            _longTapAct.Fire();
        }

        protected virtual string buildAmointString(int amount)
        {
            return "x" + amount;
        }
    }
}
