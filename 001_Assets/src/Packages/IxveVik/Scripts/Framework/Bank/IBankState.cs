/*
 * Bank state sink that takes purchase availability, the SKU inventory and the outcome of consuming
 * a purchase.
 */
namespace NorleTia.Bank
{
    public interface IBankState
    {
        void SetPurchaseAvailable(bool value);
        void UpdateInventory(SkuInfo[] infos);
        void OnConsumeResult(bool success, bool userCancel, PurchaseData purchaseData);
    }
}
