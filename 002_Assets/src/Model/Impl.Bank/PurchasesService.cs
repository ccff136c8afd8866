/*
 * Connects the game's purchase flow to the store component and to the server. Server notifications
 * drive the setup. A client.purchase.items message rebuilds the card list, recreates the
 * BankBehavior and asks the store for prices of the real-money cards; the prices then fill in
 * display prices and raise onUpdate. Store purchases go through BuyProduct, and chest purchases go
 * straight to the server through BuyChest. Both open a wait window, which a
 * client.purchase.confirm notification or a failure closes later; only non-chest purchases show a
 * success message. _cards stays null until the first items notification arrives, and _skuInfos
 * until the store returns prices, so the lookups depend on that order.
 */
namespace Model.Impl.Bank {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using NorleTia;
    using NorleTia.Bank;
    using NorleTia.Bank.Commands;
    using JetBrains.Annotations;
    using Networking;
    using UI.Windows.Match3.Wnd.MessageBox;
    using UI.Windows.Match3.Wnd.Wait;

    public class PurchaseConfig : IConfirmCommandFactory, Model.Bank.IPurchaseConfig, IDisposable {

        /// <summary>
        /// Called when card list updated (list of all cards in game)
        /// </summary>
        public event Action<List<Model.Bank.IBankCard>> onUpdate;

        private BankBehavior _bank;
        private bool _initialized;

        /// <summary>
        /// Dispatches notifications by method name. It is subscribed to the communicator in the
        /// constructor, and again in UpdatePurchaseConfig when the model is fetched anew.
        /// </summary>
        private readonly JsonRpcNotificationsHandler _notifications = new JsonRpcNotificationsHandler();

        private List<Model.Bank.IBankCard> _cards;
        private IGameModel _model;
        private SkuInfo[] _skuInfos;

        private Action _confirmComplete;
        /// <summary>
        /// Set by BuyChest and BuyProduct; it decides whether a confirmed purchase shows the
        /// success message.
        /// </summary>
        private bool _currentPurchaseIsChest;
        /// <summary>
        /// Closer for the wait window that ShowWait opened, kept so that every path that ends a
        /// purchase can close it.
        /// </summary>
        private Action _closeWaitWindow;

        public PurchaseConfig(IGameModel model) {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }
            _model = model;
            _model.communicator.Subscribe(_notifications);
            // On a model restart, only the open wait window is closed.
            _model.OnRestart += OnRestartModel;

            _notifications.On("client.purchase.items", OnPurchaseItemsReceived);
            _notifications.On("client.purchase.confirm", OnPurchaseConfirm);
        }

        public SkuInfo GetSkuInfo([NotNull] string productId) {
            if (productId.IsNullOrEmpty()) {
                throw new ArgumentNullException("productId");
            }
            if (_skuInfos == null) {
                throw new InvalidOperationException("_skuInfos == null");
            }
            // First throws when no SKU has this id, so only products the store has returned can be
            // looked up.
            return _skuInfos.First(x => x.id == productId);
        }

        public int? GetProductInternalId(string productId) {
            // Returns null when no card has the product id, and the internal id when one does.
            var result = _cards.FirstOrDefault(x => x.productId == productId);
            if(result == null) {
                return null;
            }
            return result.id;
        }

        /// <summary>
        /// Compares cardId with each card's productId, not with its internal id, and returns the
        /// first match or null.
        /// </summary>
        public Model.Bank.IBankCard GetBankCardById(string cardId) {
            foreach(var item in _cards) {
                if(item.productId == cardId) {
                    return item;
                }
            }
            return null;
        }

        private void OnPurchaseItemsReceived(IObject obj) {
            // Each notification replaces the whole list, so earlier cards and their display prices
            // are discarded.
            _cards = new List<Model.Bank.IBankCard>();
            var cards = obj.GetArray("list");
            for (var i = 0; i < cards.Count; ++i)
            {
                _cards.Add(new BankCard(cards.GetObject(i)));
            }
            // The order matters: UpdateInventory calls into _bank, which InitPurchases has just
            // created.
            InitPurchases();
            UpdateInventory();
        }

        private void InitPurchases() {
            // Handlers are detached before the old behaviour is destroyed, so its events no longer
            // reach this instance.
            if (_bank != null)
            {
                _bank.OnGetInventoryFinish -= OnInventoryGet;
                _bank.OnConsumeSuccess -= OnConsumeSuccess;
                _bank.OnConsumeFailed -= OnPurchaseFailed;
                UnityEngine.Object.Destroy(_bank);
            }
            _bank = BankBehavior.Create(this);
            _bank.OnGetInventoryFinish += OnInventoryGet;
            _bank.OnConsumeSuccess += OnConsumeSuccess;
            _bank.OnConsumeFailed += OnPurchaseFailed;
            // Ready is marked before prices arrive, so BuyProduct stops returning early even if
            // the inventory query never finishes.
            SetInitialized();
        }

        private void OnPurchaseConfirm(IObject obj) {
            var status = obj.GetString("status");
            // Any status other than "success" or "duplicate" counts as a failure with cancelled
            // set to false, which shows the generic error.
            if(status == "success") {
                _closeWaitWindow.Fire();
                _confirmComplete.Fire();
                if(!_currentPurchaseIsChest) {
                    WndMessageBox.ShowLocalized(
                        "ET_PURCHASE_SUCCESS",
                        new[] {
                            new MessageBoxButtonInfo {
                                type =  MessageBoxButtonType.Ok
                            }
                    });
                }
                
            }else if(status == "duplicate") {
                _closeWaitWindow.Fire();
                _confirmComplete.Fire();
            }else {
                OnPurchaseFailed(false);
            }
        }

        public void UpdatePurchaseConfig()
        {
            // Fetches the current game model when none is held or it has no communicator, and
            // subscribes the notification handler to it before the request is sent.
            if (_model == null || _model.communicator == null) {
                _model = Main.Game.GetModel();
                _model.communicator.Subscribe(_notifications);
            }
            _model.communicator.Send("purchase.configuration", null);
        }

        public void ConfirmPurchase(IObject obj, Action onConfirmCoplete) {
            // Only the latest callback is kept; a second call before confirmation replaces the
            // first.
            _confirmComplete = onConfirmCoplete;
            CoroutineHelper.Start(SendConfirm(obj));
        }

        IEnumerator SendConfirm(IObject obj) {
            yield return _model.communicator.SendMessage(
                _model.userInfo,
                "purchase.confirm",
                obj,
                15);
        } 

        private void ShowWait() {
            // Any wait window still open is closed first, so only one is tracked at a time.
            _closeWaitWindow.Fire();
            _closeWaitWindow = WaitWindow.Show();
        }

        public void BuyChest(int id)
        {
            ShowWait();
            _currentPurchaseIsChest = true;
            // Chests bypass the store and are confirmed with the server by their purchase id.
            _model.communicator.Send("purchase.confirm", new {
                idPurchase = id
            });
        }

        public void BuyProduct(string productId) {
            // Purchases are ignored until the first items notification has created the bank.
            if (!_initialized)
            {
                return;
            }
            // An unknown product only logs a trace; the purchase still goes to the store.
            var skuInfoIsNullOrEmpty = _skuInfos == null || _skuInfos.All(si => si.id != productId);
            if (skuInfoIsNullOrEmpty)
            {
                Trace("No card in inventory:" + productId);
            }
            ShowWait();
            _currentPurchaseIsChest = false;
            _bank.BuyProduct(
                new PurchaseData(
                    allSkus: null, getInventoryCallback: null, cardId: productId,
                    developerPayload: string.Empty, extraData: null));
        }

        private void UpdateInventory() {
            var productsIds = new List<String>();
            foreach (var card in _cards)
            {
                // Only real-currency cards are queried from the store; the other cards get no
                // store price.
                if (card.priceCurrencyType != Model.Bank.CurrencyType.Real)
                {
                    continue;
                }
                productsIds.Add(card.productId);
            }

            if (productsIds.Count > 0)
            {
                _bank.TryUpdateInventory(productsIds.ToArray());
            } else
            {
                // With nothing to query, setup is marked finished at once, and onUpdate is not
                // raised.
                Log.Warning("No real price cards");
                SetInitialized();
            }

        }

        private void OnInventoryGet(SkuInfo[] infos) {
            _skuInfos = infos;
            foreach (var info in infos)
            {
                var card = _cards.FirstOrDefault(x => x.productId == info.id);
                if (card != null)
                {
                    // The display price is the store price, a space and the currency code, e.g.
                    // "0.99" with "USD" gives "0.99 USD".
                    card.SetDisplayPrice(info.price + " " + info.currencyCode);
                }
            }
            onUpdate.Fire(_cards);
            SetInitialized();
        }

        private void OnConsumeSuccess() {
            Trace("OnConsumeSuccess");
        }

        private void OnPurchaseFailed(bool cancelled) {
            _closeWaitWindow.Fire();
            // A cancelled purchase shows a box with a support button; any other failure shows the
            // generic error.
            if (cancelled) {
                // Captured at this point, so the button uses the settings of the model that is
                // current when the purchase fails.
                var settings = _model.optionsMenuSettings;
                WndMessageBox.ShowLocalized("ET_PURCHASE_CANCELLED",
                    
                    new[] {
                        new MessageBoxButtonInfo {
                            type =  MessageBoxButtonType.Close,
                        },
                        new MessageBoxButtonInfo {
                            type =  MessageBoxButtonType.CustomGreen,
                            customButtonTitle = "ET_CONTACTUSBUTTON",
                            onPressButton = () => { settings.OpenSupport(); },
                        }
                });
            }
            else {
                WndMessageBox.ShowLocalized("ET_PURCHASE_ERROR");
            }
            
        }

        private void SetInitialized() {
            // The flag only ever changes from false to true; nothing resets it.
            if (!_initialized) {
                _initialized = true;
            }
        }

        private void OnRestartModel() {
            _closeWaitWindow.Fire();
        }
        
        /// <summary>
        /// Builds the confirmation command from the store context and result, with this config as
        /// its third argument.
        /// </summary>
        public BaseConfirmCommand Create(BankCommandContext context, PurchaseResult result) {
            return new Model.Bank.ConfirmCommand(context, this, result);
        }

        private static void Trace(string message) {
            Log.Trace("[PurchasesService]: " + message);
        }

        /// <summary>
        /// Releases only the bank behaviour and nulls _bank, so a second call returns early; the
        /// notification subscription and the restart handler stay in place.
        /// </summary>
        public void Dispose() {
            if (_bank == null)
            {
                return;
            }
            _bank.OnGetInventoryFinish -= OnInventoryGet;
            _bank.OnConsumeSuccess -= OnConsumeSuccess;
            _bank.OnConsumeFailed -= OnPurchaseFailed;

            UnityEngine.Object.Destroy(_bank);
            _bank = null;
        }
    }
}
