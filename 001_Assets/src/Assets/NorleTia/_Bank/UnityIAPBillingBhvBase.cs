/*
 * Implements the billing behaviour on Unity IAP and turns store callbacks into the events the bank
 * commands listen to. An inventory query registers every SKU as a consumable and calls
 * UnityPurchasing.Initialize. OnInitialized then stores the controller and extension provider in
 * static properties and fires the inventory, while OnInitializeFailed fires the query failure.
 * Init never contacts the store and fires OnInit at once. Purchases and consumes therefore work
 * only after a successful inventory query. Subclasses supply BuyItem, GetPaymentType and
 * ProcessPurchase, and can rely on PurchaseProduct and the success helper.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NorleTia.Bank {
    public abstract class UnityIAPBillingBhvBase : IBillingBehavior, IStoreListener {
        public event Action OnInit;
        public event Action OnInitFailed;

        public event Action OnReset;

        public event Action<SkuInfo[]> OnQueryInventorySucceeded;
        public event Action OnQueryInventoryFailed;

        public event Action<PurchaseCompleteData> OnPurchaseCompleteSucceeded;
        public event Action<bool> OnPurchaseCompleteFailed;

        public event Action OnConsumePurchaseSucceeded;
        public event Action OnConsumePurchaseFailed;

        #region Abstract Members

        public abstract void BuyItem([NotNull] string productId, string developerPayload);

        public abstract string GetPaymentType();

        public abstract PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);

        #endregion

        /// <summary>
        /// Because this is static, the controller from the last successful initialization is shared
        /// by every instance.
        /// </summary>
        [CanBeNull]
        protected static IStoreController storeController { get; private set; }

        [CanBeNull]
        protected static IExtensionProvider storeExtensionProvider { get; private set; }

        /// <summary>
        /// True only after OnInitialized has stored both values.
        /// </summary>
        protected static bool isInitialized => storeController != null && storeExtensionProvider != null;

        public void Trace(string message) {
            Log.Trace("[Billing]: " + message);
        }

        protected void OnPurchaseCompleteSucceededFire(string productId, string purchaseJsonForServer,
            string purchaseId) {
            // Fires only when there is a subscriber, packing the three strings into a
            // PurchaseCompleteData.
            if (OnPurchaseCompleteSucceeded != null) {
                OnPurchaseCompleteSucceeded(new PurchaseCompleteData(productId, purchaseJsonForServer, purchaseId));
            }
        }

        #region IBillingBehavior implementation

        public void Init(string key) {
            Trace("Init billing behaviour");
            // Reports success immediately without setting up the store. Store setup happens in
            // QueryInventory.
            OnInit.Fire();
            GC.KeepAlive(OnReset);
            GC.KeepAlive(OnInitFailed);
        }

        public void StopBilling() {
            Trace("Stop billing");
        }

        #endregion

        protected virtual void PurchaseProduct([NotNull] string productId, string developerPayload) {
            // A null id throws before anything is logged. An uninitialized store throws an
            // InvalidOperationException rather than firing a failure event.
            if (productId == null) {
                throw new ArgumentNullException("productId");
            }

            Trace("PurchaseProduct: " + productId);
            if (!isInitialized) {
                throw new InvalidOperationException("IAP System not initialized.");
            }

            var product = storeController.products.WithID(productId);

            // A product that is missing or not available fires the failure event with userCancel
            // false. PurchaseCommand then reports a non-cancel failure and refreshes the
            // inventory.
            if (product == null || !product.availableToPurchase) {
                Log.Trace("Product: {0}", productId);
                Log.Trace("Is IAP Found: {0}", product != null);
                Log.Error(
                    "PurchaseProduct: FAIL. Not purchasing product, either is not found or is not available for purchase.");
                OnPurchaseCompleteFailed.Fire(false);
                return;
            }

            Log.Trace("Purchasing product asychronously: '{0}'", product.definition.id);
            // The result arrives later through ProcessPurchase or OnPurchaseFailed.
            storeController.InitiatePurchase(product, developerPayload);
        }

        public void QueryInventory([NotNull] string[] skus) {
            if (skus == null) {
                throw new ArgumentNullException("skus");
            }

            Trace("QueryInventory, count:" + skus.Length);

            // Each query builds a new configuration and initializes Unity IAP again, registering
            // every SKU as a consumable product.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (var i = 0; i < skus.Length; i++) {
                builder.AddProduct(skus[i], ProductType.Consumable);
            }

            // Results arrive asynchronously through OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        public void Consume(string productId, bool success) {
            Trace("consume:" + productId + ":" + success);

            // Consuming before a successful initialization throws instead of firing the failure
            // event.
            if (storeController == null) {
                throw new InvalidOperationException("storeController == null");
            }

            var product = storeController.products.WithID(productId);

            // A found product is confirmed and success is reported at once. An unknown id reports
            // failure.
            if (product != null) {
                storeController.ConfirmPendingPurchase(product);
                OnConsumePurchaseSucceeded.Fire();
            } else {
                Log.Error("[Consume]Product with id:" + productId + " is not found");
                OnConsumePurchaseFailed.Fire();
            }
        }

        public void OnAppRestoredAfterPause(bool purchasing) {
            Trace("OnAppRestoredAfterPause:" + purchasing);
        }

        #region IStoreListener impl

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            Trace("OnInitialized: PASS");
            storeController = controller;
            storeExtensionProvider = extensions;

            ProcesssItemsInfo(controller);
        }

        private void ProcesssItemsInfo(IStoreController controller) {
            var infos = new List<SkuInfo>();
            var products = controller.products.all;

            // Each entry uses the store-specific id, and price is the decimal localized price
            // formatted with Locale.currentCulture.
            foreach (var p in products) {
                var info = new SkuInfo() {
                    id = p.definition.storeSpecificId,
                    currencyCode = p.metadata.isoCurrencyCode,
                    price = p.metadata.localizedPrice.ToString(Locale.currentCulture),
                    priceString = p.metadata.localizedPriceString
                };
                infos.Add(info);
            }

            OnQueryInventorySucceeded.Fire(infos.ToArray());
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            Log.Error("OnInitializeFailed InitializationFailureReason:" + error);
            OnQueryInventoryFailed.Fire();
        }


        public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason) {
            Trace("OnPurchaseFailed: " + product.definition.storeSpecificId + " : " + failureReason + " - " +
                  failureReason.GetDescription());
            // Only UserCancelled is reported as a user cancel, and every other reason reports
            // false.
            OnPurchaseCompleteFailed.Fire(failureReason == PurchaseFailureReason.UserCancelled);
        }

        #endregion
    }
}
