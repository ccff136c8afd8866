/*
 * Base for the bank's queued commands. The constructor requires a context with both bank state and
 * billing. Finish reports completion, with an optional follow-up command, and then clears the
 * command.
 */
using System;

namespace NorleTia.Bank.Commands
{
    public abstract class BaseBankCommand
    {
        protected readonly BankCommandContext _context;

        public abstract void Run();

        protected abstract void Clear();

        public BaseBankCommand(BankCommandContext context)
        {
            if (context.bankState == null)
                throw new ArgumentNullException("bankState");

            if (context.billing == null)
                throw new ArgumentNullException("billingBehaviour");

            _context = context;
        }

        public void Terminate()
        {
            Clear();
        }

        /// <summary>
        /// Returns false by default, so commands count as duplicates only when a subclass overrides
        /// this.
        /// </summary>
        public virtual bool EqualWith(BaseBankCommand other)
        {
            return false;
        }

        protected void Finish(BaseBankCommand nextCommand = null)
        {
            // onComplete runs first, so the bank may start the next command before this one's
            // Clear runs.
            _context.onComplete.Fire(nextCommand);
            Clear();
        }
    }
}
