/*
 * Turns a completed Google Play purchase from Unity IAP into the JSON the game server expects and
 * takes a transaction id from the purchase token. Both are then reported through the base class's
 * success event.
 */
using NorleTia.JSON;
using UnityEngine.Purchasing;

namespace NorleTia.Bank
{
    public class AndroidBillingBehaviorUnityInApp : UnityIAPBillingBhvBase
    {
        public override void BuyItem(string productId, string developerPayload)
        {
            PurchaseProduct(productId, developerPayload);
        }

        public override string GetPaymentType() {
            return "google";
        }

        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Log.Trace("[Billing]: ProcessPurchase {0}", args.purchasedProduct.receipt);
            string transactionId;
            string jsonForServer = ParseReceipt(args, out transactionId);
            string productId = args.purchasedProduct.definition.storeSpecificId;
            OnPurchaseCompleteSucceededFire(productId, jsonForServer, transactionId);
            // Pending leaves the transaction unfinished in Unity IAP until it is confirmed.
            return PurchaseProcessingResult.Pending;
        }

        string ParseReceipt(PurchaseEventArgs args, out string transactionId)
        {
            JsonObject receipt = new JsonObject(args.purchasedProduct.receipt);
            JsonObject payload = new JsonObject(receipt.GetString("Payload"));

            // purchaseData is the store's own purchase JSON string, passed on untouched together
            // with its signature.
            string jsonService = payload.GetString("json");
            var paymentData = new JsonObject
            {
                {"paymentType", GetPaymentType()},
                {"purchaseData", jsonService},
                {"signature", payload.GetString("signature")},
            };

            var json = new JsonObject(jsonService);
            string purchaseToken = json.GetString("purchaseToken");

            // The transaction id is the token text before the first '.', or the whole token if it
            // has no '.'. For "ab.cd.ef" it is "ab".
            string[] orderIdSplit = purchaseToken.Split('.');
            transactionId = orderIdSplit[0];

            return paymentData.ToString();
        }
    }
}
