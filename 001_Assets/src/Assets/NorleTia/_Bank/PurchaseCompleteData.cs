/*
 * Carries a finished store purchase's product id, the JSON to send to the server and the purchase
 * id.
 */
namespace NorleTia.Bank {
    public struct PurchaseCompleteData {
        public string productId;
        public string jsonForServer;
        public string purchaseId;

        public PurchaseCompleteData(string productId, string jsonForServer, string purchaseId) {
            this.productId = productId;
            this.jsonForServer = jsonForServer;
            this.purchaseId = purchaseId;
        }
    }
}
