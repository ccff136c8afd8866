/*
 * A card view for one chest prize, which builds the card image at depth CardBackDepth and then
 * fills in the card's data.
 */
using NorleTia;
using Model;
using Model.Impl.Chest;
using UI.Battle.UnitCard;
using UI.Components;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.OpenChest
{
    public class ChestCardView : CardViewBase
    {
        /// <summary>
        /// Passed to CreateImage as the depth for the card image and can be changed per prefab in
        /// the inspector.
        /// </summary>
        public int CardBackDepth = 17;

        public void Setup(ChestContent content, UnitFactory factory, ChestPrizeItem owner)
        {
            CreateImage(content.Card, factory, null, CardBackDepth);
            Set(content.Card);
        }
    }
}
