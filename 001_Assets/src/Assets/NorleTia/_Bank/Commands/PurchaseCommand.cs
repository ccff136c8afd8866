/*
 * Starts the purchase of one card through billing and decides the next command. On success it
 * chains the confirm command built by the injected factory from the purchase data, the server JSON
 * and the transaction id. On failure it reports the result to bank state and chains an inventory
 * refresh for all SKUs. Clear fires the onTerminate callback, which stays set only if no purchase
 * outcome arrived.
 */
using System;

namespace NorleTia.Bank.Commands {
    internal class PurchaseCommand : BaseBankCommand {
        private readonly IConfirmCommandFactory _sendToServerCommandFactory;
        private readonly PurchaseData _purchaseData;

        private Action _onTerminate;

        public PurchaseCommand(BankCommandContext context, PurchaseData purchaseData,
            IConfirmCommandFactory sendToServerCommandFactory, Action onTerminate) : base(context) {
            _sendToServerCommandFactory = sendToServerCommandFactory;
            _purchaseData = purchaseData;
            _onTerminate = onTerminate;
        }

        /// <summary>
        /// Two purchase commands are equal when their card ids match.
        /// </summary>
        public override bool EqualWith(BaseBankCommand other) {
            var c = other as PurchaseCommand;
            if (c == null) {
                return false;
            }

            return c._purchaseData.EqualWith(_purchaseData);
        }

        public override void Run() {
            _context.billing.OnPurchaseCompleteFailed += OnPurchaseCompleteFailed;
            _context.billing.OnPurchaseCompleteSucceeded += OnPurchaseCompleteSucceeded;

            Log.Trace("[BankBehavior] Purchase Command Id: " + _purchaseData.cardId);
            _context.billing.BuyItem(_purchaseData.cardId, _purchaseData.developerPayload);
        }

        protected override void Clear() {
            _context.billing.OnPurchaseCompleteFailed -= OnPurchaseCompleteFailed;
            _context.billing.OnPurchaseCompleteSucceeded -= OnPurchaseCompleteSucceeded;
            _onTerminate.Fire();
        }

        private void OnPurchaseCompleteSucceeded(PurchaseCompleteData data) {
            // Clear fires _onTerminate, so clearing it here means that once an outcome arrives,
            // Clear has no callback left to fire.
            _onTerminate = null;
            Finish(_sendToServerCommandFactory.Create(_context, new PurchaseResult {
                data = _purchaseData,
                json = data.jsonForServer,
                transactionId = data.purchaseId
            }));
        }

        private void OnPurchaseCompleteFailed(bool userCancel) {
            _onTerminate = null;
            // The userCancel flag lets bank state tell a user cancellation apart from other
            // failures.
            _context.bankState.OnConsumeResult(false, userCancel, _purchaseData);
            Finish(new QueryInventoryCommand(_context, _purchaseData.allSkus, _purchaseData.getInventoryCallback));
        }
    }
}
