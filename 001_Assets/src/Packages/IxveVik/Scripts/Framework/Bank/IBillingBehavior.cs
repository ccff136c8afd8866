/*
 * Contract for a billing backend. Init starts it with a key, StopBilling shuts it down, and
 * OnAppRestoredAfterPause reports a resume along with whether a purchase was in progress.
 * QueryInventory, BuyItem and Consume return nothing, so their results arrive through the events
 * with matching names, each with a succeeded and a failed form. Callers should subscribe to those
 * events before calling the methods.
 */
using System;

namespace NorleTia.Bank
{
    public interface IBillingBehavior
    {
        event Action OnInit;
        event Action OnInitFailed;
        event Action OnReset;
        event Action<SkuInfo[]> OnQueryInventorySucceeded;
        event Action OnQueryInventoryFailed;
        event Action<PurchaseCompleteData> OnPurchaseCompleteSucceeded;
        event Action<bool> OnPurchaseCompleteFailed;
        event Action OnConsumePurchaseSucceeded;
        event Action OnConsumePurchaseFailed;

        void Init(string key);
        void StopBilling();
        void BuyItem(string id, string developerPayload);
        void QueryInventory(string[] skus);
        void Consume(string id, bool success);
        void OnAppRestoredAfterPause(bool purchasing);
        string GetPaymentType();
    }
}
