/*
 * Fills the lobby bank table from the purchase config. After game initialization, it subscribes to
 * config updates and requests one. Each update clears the table and rebuilds it as a timed chest
 * slot followed by a chest group and a hard currency group. The table is repositioned later by a
 * coroutine. A card press looks up the card by id, checks the player's balance for its price
 * currency, and then either buys a chest by id or buys a product by productId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Model;
using Model.Bank;
using Model.Profile;
using UI.Bank;
using UI.Chest;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyBankItem : MonoBehaviour
    {
        /// <summary>
        /// Pairs a card prefab with the currency type of the group it is used for.
        /// </summary>
        [Serializable]
        public class BankCardPrefabConfig
        {
            public UIBankCard cardPrefab;
            public CurrencyType type;
        }
        
        public LobbyChestTimedSlot timedChestsInstance;
        public BankGroupOfCards groupOfCardsInstance;
        public UITable groupOfCardsTable;
        public List<BankCardPrefabConfig> cardInstances;

        private IPurchaseConfig _purchaseConfig;
        private IGameModel _model;
        private List<IBankCard> _cards;

        private IEnumerator Start()
        {
            yield return Main.Game.WaitForInitialization();
            _model = Main.Game.GetModel();
            _purchaseConfig = _model.purchaseConfig;
            _purchaseConfig.onUpdate += OnUpdatePurchaseConfig;
            // The subscription is in place before the request, so an update raised during the call
            // still reaches the handler.
            _purchaseConfig.UpdatePurchaseConfig();
        }

        private void OnUpdatePurchaseConfig(List<IBankCard> cards)
        {
            _cards = cards;

            // Clearing first keeps repeated updates from stacking duplicate groups.
            GameObjectUtils.ClearChildren(groupOfCardsTable.gameObject);
            var timedChestsView = GameObjectUtils.AddChild(groupOfCardsTable.gameObject, timedChestsInstance);
            timedChestsView.gameObject.SetActive(true);
            
            ShowGroup(CurrencyType.Chest, groupOfCardsTable.gameObject);
            ShowGroup(CurrencyType.HardCurrency, groupOfCardsTable.gameObject);
            StartCoroutine(UpdateTable());
        }

        private void ShowGroup(CurrencyType type, GameObject parent)
        {
            var instance = GameObjectUtils.AddChild(parent, groupOfCardsInstance);
            instance.gameObject.SetActive(true);
            // List.Find returns null when no entry has this type, and that null is passed on to
            // Set.
            var config = cardInstances.Find( x => x.type == type);
            instance.Set(config, _cards, OnPressCard, _model);
        }

        private void OnPressCard(int id)
        {
            // Looks the card up in the latest list received from the config.
            var card = _cards.FirstOrDefault( x => x.id == id);
            if (card == null)
            {
                throw new InvalidDataContractException("bank card not found, id:" + id);
            }

            IUserProfile profile = _model.profileController.profile;
            // Example: a HardCurrency price of 50 with 40 hard money fails and shows the message.
            // Real-money cards always pass. Any other price currency fails.
            bool hasEnough = (card.priceCurrencyType == CurrencyType.HardCurrency && profile.moneyHard >= card.price) ||
                             (card.priceCurrencyType == CurrencyType.SoftCurrency && profile.moneySoft >= card.price) ||
                             (card.priceCurrencyType == CurrencyType.Real);
            
            if (!hasEnough)
            {
                var cancel = new MessageBoxButtonInfo { type = MessageBoxButtonType.Close };
                WndMessageBox.ShowMessage(Locale.GetText("ET_NO_ENOUGH_GOLD"), new[] { cancel }, null, false);
                return;
            }
            
            // Chests are bought by card id; every other card is bought by its productId.
            if (card.cardType == CurrencyType.Chest)
            {
                _purchaseConfig.BuyChest(id);
                return;
            }
            
            _purchaseConfig.BuyProduct(card.productId);
        }

        /// <summary>
        /// Waits for the end of two frames after the rebuild before asking the table to reposition.
        /// </summary>
        private IEnumerator UpdateTable()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            groupOfCardsTable.repositionNow = true;
        }

        private void OnDestroy()
        {
            // Also stops a pending UpdateTable, so it cannot touch the table after destruction.
            StopAllCoroutines();
            if (_purchaseConfig != null)
            {
                _purchaseConfig.onUpdate -= OnUpdatePurchaseConfig;
            }
        }
    }
}
