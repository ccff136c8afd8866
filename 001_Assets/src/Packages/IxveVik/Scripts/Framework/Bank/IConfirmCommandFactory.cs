/*
 * Builds the confirm command for one purchase result inside a bank command context.
 */
using NorleTia.Bank.Commands;

namespace NorleTia.Bank
{
    public interface IConfirmCommandFactory
    {
        BaseConfirmCommand Create(BankCommandContext context, PurchaseResult result);
    }
}
