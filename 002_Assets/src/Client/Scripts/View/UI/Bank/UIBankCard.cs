/*
 * Displays one bank card. It sets the amount, the price (a formatted price for chests, the store
 * price for others) and an icon prefab matched by code. For chest cards it looks up the chest
 * prototype to show its arena and enable the hint. Taps report the card id through the callback
 * given to Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Main;
using UI.Chest;
using UnityEngine;

namespace UI.Bank
{
    /// <summary>
    /// Maps a card code to the icon prefab shown for it.
    /// </summary>
    [Serializable]
    public class BankCardIconByCode
    {
        public string code;
        public GameObject prefab;
    }

    public class UIBankCard : MonoBehaviour
    {
        public UILabel arenaName;
        public UILabel titleLabel;
        public GameObject titleHardIcon;
        public UITable TitleTable;
        public UILabel priceLabel;
        public GameObject priceHardIcon;
        public UITable priceTable;
        public Transform iconPlaceholder;
        public Transform hintPlaceholder;

        public LobbyChestHint hintInstance;

        public List<BankCardIconByCode> iconPrefabs;

        private System.Action<int> _onTap;
        private Model.Bank.IBankCard _info;
        private Model.IGameModel _model;
        private Model.Chest.IChestPrototype _chest;

        public void Set(Model.Bank.IBankCard info, System.Action<int> onTap, Model.IGameModel model)
        {
            _model = model;
            _info = info;
            _onTap = onTap;
            titleLabel.text = info.amount.ToString();
            if (info.cardType == Model.Bank.CurrencyType.Chest)
            {
                priceLabel.text = info.priceFormated;
            }
            else
            {
                priceLabel.text = info.displayPriceFromStore;
            }
            // The previous icon is cleared before the matching one is added.
            iconPlaceholder.ClearChildren();

            // The arena lookup runs only for chest cards, and only when the arena label is
            // assigned.
            if (arenaName != null && info.cardType == Model.Bank.CurrencyType.Chest)
            {
                // Looks up the first prototype with the card's chest id. If none matches, the
                // arena label and _chest are left as they were.
                var chest = _model.catalog.chestPrototypes.FirstOrDefault(x => x.id == info.chestId);
                if(chest != null)
                {
                    _chest = chest;
                    arenaName.text = string.Format(Locale.GetText("ET_ARENA_ID"), chest.arenaId);
                }
            }

            // The first entry with a matching code is used. A missing entry, or one with no
            // prefab, leaves the placeholder empty.
            var prefab = iconPrefabs.Find(x => x.code == info.code);
            if (prefab != null && prefab.prefab != null)
            {
                iconPlaceholder.AddChildSimple(prefab.prefab.transform);
            }

            // The title and price tables are optional. Each hard-currency icon is toggled only
            // when its table exists, and the table is then re-laid out.
            if (TitleTable != null)
            {
                titleHardIcon.SetActive(info.cardType == Model.Bank.CurrencyType.HardCurrency);
                TitleTable.repositionNow = true;   
            }

            if (priceTable != null)
            {
                priceHardIcon.SetActive(info.priceCurrencyType == Model.Bank.CurrencyType.HardCurrency);
                priceTable.repositionNow = true;
            }
        }

        [UsedImplicitly]
        public void OnTap()
        {
            _onTap.Fire(_info.id);
        }

        [UsedImplicitly]
        public void ShowHint()
        {
            // The hint is shown only when Set found a chest prototype. Tapping the hint leads to
            // the same OnTap.
            if (_chest != null)
            {
                LobbyChestHint.ShowFromBank(new LobbyChestHint.LobbyHintInfo
                {
                    parentTransform = hintPlaceholder,
                    instancePrefab = hintInstance,
                    arenaNumber = -1,
                    chest = _chest,
                    onTap = OnTap,
                    priceFormatted = _info.priceFormated,
                    currencyType = _info.priceCurrencyType
                });
            }
        }
    }

}
