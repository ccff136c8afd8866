/*
 * Sets up the dust panel under a card: the faction's dust total and icons, the sell and buy
 * prices, and which variant of each create and disenchant button is active, then lays out the
 * button tables again.
 */
namespace UI.Windows.Match3.Wnd.CardCraft
{
    using System.Collections.Generic;
    using System.Linq;
    using Helpers;
    using Model;
    using UnityEngine;
    using User;

    public class WndCardCraftDustBlock : MonoBehaviour
    {
#pragma warning disable 0649
        public GameObject   btnDisenchantDisabled;
        public GameObject   btnDisenchantEnabled;
        public GameObject   btnDisenchantAllDisabled;
        public GameObject   btnDisenchantAllEnabled;
        public GameObject   btnDisenchantHalfEnabled;
        public GameObject   btnCreateDisabled;
        public GameObject   btnCreateEnabled;
        public MultiLabelText sellPrice;
        public MultiLabelText buyPrice;
        public List<SetActiveById> dustFactionIcons;
        public List<UITable> buttonTables;
        public UILabel      dustCount;
#pragma warning restore 0649

        public void Set(IUnitInfo unit, int amount, UserCollectionInfo collectionInfo)
        {
            var maxRarityAmount = collectionInfo.MaxCardsByRarity(unit.rarity);
            var dust = collectionInfo.GetDustAmountForFaction(unit.factionId);
            dustCount.text = dust.ToString();

            dustFactionIcons.ForEach(x => x.Set(unit.factionId));

            var haveUnits = amount > 0;
            // Creating needs the buy price to fit within the faction's dust and the unit to be
            // available by arena; the create button also needs fewer owned cards than the rarity
            // maximum.
            var enoughiDusts = (unit.buyPrice <= dust) && collectionInfo.AvailableByArena(unit);

            // The disenchant-all button is enabled when the faction has any excess cards, summing
            // cardsCount over its excess entries.
            var excessOfUnitsCount = collectionInfo.GetExcessOfUnitsCost(unit.factionId).excessOfUnitsCost.Sum(x => x.cardsCount);
            btnDisenchantAllDisabled.SetActive(excessOfUnitsCount == 0);
            btnDisenchantAllEnabled.SetActive(excessOfUnitsCount != 0);

            sellPrice.text = unit.sellPrice.ToString();
            buyPrice.text = unit.buyPrice.ToString();

            btnCreateDisabled.SetActive(!enoughiDusts || !(amount < maxRarityAmount));
            btnCreateEnabled.SetActive(enoughiDusts && amount < maxRarityAmount);
            btnDisenchantDisabled.SetActive(!haveUnits);
            // Example with a rarity maximum of 2: owning 3 shows the full disenchant button,
            // owning 1 or 2 shows the half variant, and owning 0 shows only the disabled one.
            btnDisenchantEnabled.SetActive(haveUnits && amount > maxRarityAmount);
            btnDisenchantHalfEnabled.SetActive(haveUnits && !(amount > maxRarityAmount));

            // Tables reposition last because the set of active buttons has just changed.
            buttonTables.ForEach(x => x.Reposition());
        }
    }
}
