/*
 * Two card elements that show how many units a card stands for: one as a stack of objects, one as
 * a text label.
 */
using System.Collections.Generic;
using UI.Battle;
using UI.Battle.UnitCard;
using UI.Helpers;
using UnityEngine;

public class UnitCardAmountStack : UnitCardElement
{
    public List<GameObject> stackItems;

    public override void Setup(UnitCardData cardInfo)
    {    
        for (int i = 0; i < stackItems.Count; i++)
        {
            // Item 0 is always shown. An amount of 3 shows items 0 to 2, and an amount of 0 or 1
            // shows item 0 only.
            stackItems[i].SetActive(i == 0 || i < cardInfo.amount);
        }
    }
}

namespace UI.Battle.UnitCard
{
    public class UnitCardAmountValue : UnitCardElement
    {
        public MultiLabelText amountValue;
        public GameObject container;

        #region implemented abstract members of UnitCardElement

        public override void Setup(UnitCardData cardInfo)
        {
            // For example, 5 becomes "x5" and 150 becomes "99+". The label's container is hidden
            // when the amount is 1 or less.
            if (cardInfo.amount < 100)
            {
                amountValue.text = "x" + cardInfo.amount;
            }
            else
            {
                amountValue.text = "99+";
            }

            container.SetActive(cardInfo.amount > 1);
        }

        #endregion
    }
}
