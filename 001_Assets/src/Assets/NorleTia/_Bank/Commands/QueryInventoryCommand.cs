/*
 * Asks billing for SKU details, hands the result to the caller's callback and finishes with no
 * follow-up command. On success, the inventory in bank state is also updated. On failure, the
 * callback receives null.
 */
using System;

namespace NorleTia.Bank.Commands {
    public class QueryInventoryCommand : BaseBankCommand {
        private readonly Action<SkuInfo[]> _callback;
        private readonly string[] _skus;

        public QueryInventoryCommand(BankCommandContext context, string[] skus, Action<SkuInfo[]> callback) : base(
            context) {
            _callback = callback;
            _skus = skus;
        }

        public override void Run() {
            _context.billing.OnQueryInventorySucceeded += OnQueryInventorySucceeded;
            _context.billing.OnQueryInventoryFailed += OnQueryInventoryFailed;

            // A null or empty SKU list fails at once without calling billing. The handlers are
            // already attached, so Clear's removals still match them.
            if (_skus == null || _skus.Length == 0) {
                OnQueryInventoryFailed();
                return;
            }

            _context.billing.QueryInventory(_skus);
        }

        protected override void Clear() {
            _context.billing.OnQueryInventorySucceeded -= OnQueryInventorySucceeded;
            _context.billing.OnQueryInventoryFailed -= OnQueryInventoryFailed;
        }

        private void OnQueryInventorySucceeded(SkuInfo[] infos) {
            // The callback sees the infos before bank state is updated.
            _callback.Fire(infos);
            _context.bankState.UpdateInventory(infos);
            Finish(null);
        }

        private void OnQueryInventoryFailed() {
            _callback.Fire(null);
            Finish(null);
        }
    }
}
