/*
 * Card element that shows a unit's colour price. Setup hides the element for non-unit types,
 * filters the demands and passes them to SetColorDemands. SetColorDemands creates the price view
 * once, rebuilds it only when a hash of the demands changes, and then shows it.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using UI.Components;
using UnityEngine;

namespace UI.Battle.UnitCard
{
    public class UnitCardColorDemands : UnitCardElement
    {
        public GameObject PricePlace;
        public ColorDemandsView priceInstance;
        public int priceWidgetsDepth;
        private ColorDemandsView _price;
        /// <summary>
        /// The start value marks that no demands have been applied yet, so the first non-null list
        /// normally triggers a rebuild.
        /// </summary>
        private int _lastColorDemandsHash = int.MinValue;

        private static ICollection<UnitColorDemand> GetDemands(UnitCardData cardInfo)
        {
            // With a Match3MoreOthersIgnore effect, demands whose count is 255 are dropped from a
            // copied list. Without it, the catalog list is returned unchanged.
            var hasZeroEffect = cardInfo.effects.Any(x => x.type == EffectTypes.Match3MoreOthersIgnore);
            if (!hasZeroEffect)
                return cardInfo.info.colorDemands;

            return cardInfo.info.colorDemands.Where(x => x.count != 255).ToList();
        }

        public override void Setup(UnitCardData cardInfo)
        {
            gameObject.SetActive(cardInfo.info.type == UnitType.Unit);
            var infoColorDemands = GetDemands(cardInfo);
            SetColorDemands(infoColorDemands);
        }

        private static int GetColorDemandsHash(IEnumerable<UnitColorDemand> infoColorDemands)
        {
            // The hash starts at 17; for each demand it multiplies by 31, adds the colour's hash,
            // multiplies by 31 again and adds the count, with unchecked wraparound. An empty list
            // gives 17. The result depends on order, so the same demands in a different order give
            // a different hash.
            return infoColorDemands.Aggregate(17, (current, colorDemand) => unchecked(
                (current * 31 + colorDemand.color.GetHashCode()) * 31 + colorDemand.count
            ));
        }

        private void SetColorDemands(ICollection<UnitColorDemand> infoColorDemands)
        {
            // Null hides any existing view and leaves the stored hash as it was.
            if (infoColorDemands == null)
            {
                if (_price != null)
                    _price.gameObject.SetActive(false);
                return;
            }

            if (_price == null)
            {
                // A prefab set in the inspector is used first; otherwise the shared ItemCardPrice
                // prefab is created.
                if (priceInstance != null)
                    _price = GameObjectUtils.AddChildSimple(PricePlace.transform, priceInstance, true, true);
                else
                    _price = PrefabsCreator.CreatePrefab<ColorDemandsView>(PrefabsCreator.Prefabs.ItemCardPrice, PricePlace.transform, true, true);

            }

            var newHash = GetColorDemandsHash(infoColorDemands);

            // When the hash matches, the view keeps its current contents and is only shown again.
            if (newHash != _lastColorDemandsHash)
            {
                _lastColorDemandsHash = newHash;
                _price.Setup(infoColorDemands, priceWidgetsDepth);
            }

            _price.gameObject.SetActive(true);
        }
    }
}
