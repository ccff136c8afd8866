/*
 * Base for commands that confirm a completed purchase. The constructor requires purchase data and
 * non-empty server JSON. The helpers finish the command by chaining a ConsumeCommand for the same
 * purchase, flagged as a success or a failure.
 */
using System;

namespace NorleTia.Bank.Commands {
    public abstract class BaseConfirmCommand : BaseBankCommand {
        protected readonly PurchaseResult _purchaseResult;

        public BaseConfirmCommand(BankCommandContext context, PurchaseResult purchaseResult) : base(context) {
            if (purchaseResult.data == null) {
                throw new ArgumentNullException("purchaseResult.data");
            }

            if (purchaseResult.json.IsNullOrEmpty()) {
                throw new ArgumentNullException("purchaseResult.json");
            }

            _purchaseResult = purchaseResult;
        }

        protected void Succeed() {
            Finish(new ConsumeCommand(_context, _purchaseResult.data, true));
        }

        protected void Fail() {
            Finish(new ConsumeCommand(_context, _purchaseResult.data, false));
        }

        /// <summary>
        /// With consume false, the command does not finish here, so the caller must finish it some
        /// other way.
        /// </summary>
        protected void Fail(bool consume) {
            if (consume) {
                Finish(new ConsumeCommand(_context, _purchaseResult.data, false));
            }
        }

        /// <summary>
        /// The error text is not used, and the result is the same as Fail().
        /// </summary>
        protected void Fail(string error) {
            Finish(new ConsumeCommand(_context, _purchaseResult.data, false));
        }
    }
}
