/*
 * Sets the title label to the unit's title from the card data.
 */
namespace UI.Battle.UnitCard {
    public class UnitCardTitle : UnitCardElement {
        public UILabel Label;

        public override void Setup(UnitCardData cardData) {
            var info = cardData.info;
            Label.text = info.title;
        }
    }
}
