/*
 * Interchangeable pieces of a chest prize's visuals, each showing or hiding its own objects from a
 * ChestContent in Setup. BackOnly shows its object only when the content type equals its
 * configured type. Card shows and fills a ChestCardView only for card content. CardBack shows a
 * back for card content depending on whether the card count falls inside a configured interval.
 */
using System;
using NorleTia;
using Model;
using Model.Chest;
using Model.Impl.Chest;
using UI.Battle.UnitCard;
using UI.Components;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
    public abstract class ChestPrizeBagContent : MonoBehaviour
    {
        public abstract void Setup(ChestContent content, UnitFactory factory, ChestPrizeItem owner);
    }

    public class ChestPrizeBagContentBackOnly : ChestPrizeBagContent
    {
        public GameObject BackGameObject;
        public ChestContentTypes ChestContentType;

        public override void Setup(ChestContent content, UnitFactory factory, ChestPrizeItem owner)
        {
            // With no back object assigned, Setup does nothing.
            if (!BackGameObject)
            {
                return;
            }
            BackGameObject.SetActive(ChestContentType == content.ChestContentType);
        }
    }

    public class ChestPrizeCard : ChestPrizeBagContent
    {
        public ChestCardView CardVisual;

        public override void Setup(ChestContent content, UnitFactory factory, ChestPrizeItem owner)
        {
            // The view is hidden for non-card content before returning, so a reused slot does not
            // keep an old card.
            CardVisual.gameObject.SetActive(content.isCard);
            if (!content.isCard)
            {
                return;
            }
            CardVisual.Setup(content, factory,owner);
        }
    }

    public class ChestPrizeCardBack : ChestPrizeBagContent
    {
        public GameObject CardBack;
        public IntOpenInterval CardsInterval;
        public bool VisibleWhenValueInInterval;

        public override void Setup(ChestContent content, UnitFactory factory, ChestPrizeItem owner)
        {
            CardBack.SetActive(content.isCard && isVisible(content.Count));
        }

        private bool isVisible(int contentCount)
        {
            // VisibleWhenValueInInterval picks which side of the interval shows the back. When it
            // is true, a count inside the interval shows it; when it is false, a count outside
            // does.
            return CardsInterval.IsInRange(contentCount) ? VisibleWhenValueInInterval : !VisibleWhenValueInInterval;
        }
    }
}
