/*
 * Forwards Setup to a list of child card elements and keeps the data, so that ShowInfo can open
 * the card craft window in info mode for this unit.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UI.Windows.Match3.Wnd.CardCraft;
using User;

namespace UI.Battle.UnitCard {
    public class UnitCardGroupOfElements : UnitCardElement {
        public UnitCardElement[] Elements;

        private  UnitCardData _cardData;

        public override void Setup(UnitCardData cardData) {
            _cardData = cardData; 
            Elements.ForEach(x => x.Setup(cardData));
        }

        [UsedImplicitly]
        public void ShowInfo() {
            // Opens only when every child from GetChildren is active in the hierarchy; with no
            // children, All returns true.
            var isAll = transform.GetChildren().All(child => child.gameObject.activeInHierarchy);
            if (isAll) {
                var cardInfo = new WndCardCraftInfo {
                    infoMode = true,
                    unitId = _cardData.info.id,
                    userDeckInfo = new UserDeckInfo(),
                    userCollectionInfo = Main.Game.GetModel().profileController.collectionInfo
                };
                WndCardCraft.Show(cardInfo);

            }
        }
    }
}
