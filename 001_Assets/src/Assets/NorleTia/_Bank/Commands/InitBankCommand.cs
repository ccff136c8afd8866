/*
 * Initializes billing with a store key and records in bank state whether purchases are available.
 * It finishes with no follow-up command on either outcome. Handlers are attached before Init, so a
 * callback raised during Init is caught, and Clear detaches them.
 */
namespace NorleTia.Bank.Commands {
    public class InitBankCommand : BaseBankCommand {
        private string _storeKey;

        public InitBankCommand(BankCommandContext context, string storeKey) : base(context) {
            _storeKey = storeKey;
        }

        public override void Run() {
            _context.billing.OnInit += OnInitCompleted;
            _context.billing.OnInitFailed += OnInitFailed;
            _context.billing.Init(_storeKey);
        }

        protected override void Clear() {
            _context.billing.OnInit -= OnInitCompleted;
            _context.billing.OnInitFailed -= OnInitFailed;
        }

        private void OnInitCompleted() {
            _context.bankState.SetPurchaseAvailable(true);
            Finish(null);
        }

        private void OnInitFailed() {
            _context.bankState.SetPurchaseAvailable(false);
            Finish(null);
        }
    }
}
