/*
 * Confirms a pending purchase with billing and reports the outcome to bank state. Run subscribes
 * to the consume events before calling Consume, so an event raised during that call is still
 * handled. Either handler ends the command with no follow-up, and Clear removes both handlers.
 */
namespace NorleTia.Bank.Commands {
    public class ConsumeCommand : BaseBankCommand {
        private readonly PurchaseData mPurchaseData;
        private readonly bool mSuccess;

        public ConsumeCommand(BankCommandContext context, PurchaseData purchaseData, bool success) : base(context) {
            mPurchaseData = purchaseData;
            mSuccess = success;
        }

        public override void Run() {
            _context.billing.OnConsumePurchaseFailed += OnConsumePurchaseFailed;
            _context.billing.OnConsumePurchaseSucceeded += OnConsumePurchaseSucceeded;
            _context.billing.Consume(mPurchaseData.cardId, mSuccess);
        }

        protected override void Clear() {
            _context.billing.OnConsumePurchaseFailed -= OnConsumePurchaseFailed;
            _context.billing.OnConsumePurchaseSucceeded -= OnConsumePurchaseSucceeded;
        }

        private void OnConsumePurchaseFailed() {
            // A failed confirmation always reports false, whatever success flag was requested.
            _context.bankState.OnConsumeResult(false, false, mPurchaseData);
            Finish(null);
        }

        private void OnConsumePurchaseSucceeded() {
            // A confirmed purchase reports the requested success flag. A purchase that the server
            // rejected is therefore still consumed but reported as unsuccessful.
            _context.bankState.OnConsumeResult(mSuccess, false, mPurchaseData);
            Finish(null);
        }
    }
}
