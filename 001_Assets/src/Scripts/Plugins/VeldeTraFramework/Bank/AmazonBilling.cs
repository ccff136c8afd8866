/*
 * Turns a completed Amazon purchase from Unity IAP into a JSON payload for the game server and
 * reports it through the base class's success event. Buying goes unchanged through the shared
 * Unity IAP purchase path. Only the payment type and the receipt conversion are specific to
 * Amazon.
 */
using NorleTia.JSON;
using UnityEngine.Purchasing;

namespace NorleTia.Bank
{
    public class AmazonBillingBehaviorUnityInApp : UnityIAPBillingBhvBase
    {
        public override void BuyItem(string productId, string developerPayload)
        {
            PurchaseProduct(productId, developerPayload);
        }

        public override string GetPaymentType() {
			return "amazon";
			}

        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Log.Trace("[Billing]: ProcessPurchase {0}", args.purchasedProduct.receipt);
            string jsonForServer = ConvertReceiptJson(args);
            string productId = args.purchasedProduct.definition.storeSpecificId;
            string transactionId = args.purchasedProduct.transactionID;
            OnPurchaseCompleteSucceededFire(productId, jsonForServer, transactionId);
            // Pending keeps the Unity IAP transaction open instead of finishing it here, so it
            // stays open until it is confirmed.
            return PurchaseProcessingResult.Pending;
        }

        string ConvertReceiptJson(PurchaseEventArgs args)
        {
            // The unified receipt carries the store data as a JSON string in its Payload field, so
            // the receipt is parsed twice.
            JsonObject receipt = new JsonObject(args.purchasedProduct.receipt);
            JsonObject payload = new JsonObject(receipt.GetString("Payload"));

            // A missing isSandbox counts as false, and the flag is sent as the string "1" or "0".
            // The sku is the store-specific id, the same value reported as productId.
            var paymentData = new JsonObject
            {
                {"paymentType", GetPaymentType()},
                {"receiptId", payload.GetString("receiptId")},
                {"amazonUserId", payload.GetString("userId")},
                {"isTest", payload.GetBoolean("isSandbox", false) ? "1" : "0"},
                {"sku", args.purchasedProduct.definition.storeSpecificId},
                {"currency", args.purchasedProduct.metadata.isoCurrencyCode},
            };

            return paymentData.ToString();
        }
		}
}
