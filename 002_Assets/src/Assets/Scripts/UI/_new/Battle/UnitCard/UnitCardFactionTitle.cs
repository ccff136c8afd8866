/*
 * Shows the faction title of a card's unit. Setup stores the card data, fetches the game catalogue
 * once, and starts a coroutine that waits frame by frame until the catalogue is ready.
 */
using System.Collections;
using Model;
using UnityEngine;

namespace UI.Battle.UnitCard {
    public class UnitCardFactionTitle : UnitCardElement {
        [SerializeField]
        protected UILabel label;

        [SerializeField]
        protected UITable table;

        private ICatalog _catalogue;
        private UnitCardData _data;

        public override void Setup(UnitCardData cardInfo) {
            _data = cardInfo;
            if (_catalogue == null) {
                var model = Main.Game.GetModel();
                _catalogue = model.catalog;
            }
            StartCoroutine(WaitAndUpdate());
        }

        /// <summary>
        /// Reads _data only on finishing, so overlapping Setup calls all write the latest card's
        /// faction.
        /// </summary>
        private IEnumerator WaitAndUpdate() {
            while (!_catalogue.isReady) {
                yield return new WaitForEndOfFrame();
            }
            var fucktion = _catalogue.GetFactionById((_data.info.factionId));
            label.text = fucktion.title;
            if (table != null) {
                table.Reposition();
            }
        }
    }
}
