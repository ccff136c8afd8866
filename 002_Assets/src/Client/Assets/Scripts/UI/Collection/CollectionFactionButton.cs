/*
 * Faction selector button that holds its faction id and a new-cards badge; the badge shows only
 * for a positive count, though its label is always updated.
 */
namespace UI.Collection
{
    using UI.Common;
    using UnityEngine;
    using Model;
    using Main;
    using Model.Impl;

    public class CollectionFactionButton : MonoBehaviour
    {
        public GameObject newMarkerContainer;
        public UILabel newMarkerCountValue;

        public EFaction factionId;

        public void Set(int newCardsCount)
        {
            newMarkerContainer.SetActive(newCardsCount > 0);
            newMarkerCountValue.text = newCardsCount.ToString();
        }
    }
}
