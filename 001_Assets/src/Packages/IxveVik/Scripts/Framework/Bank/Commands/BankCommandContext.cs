/*
 * Groups what a bank command is given: bank state, billing behavior and a callback that receives
 * the command on completion.
 */
using System;

namespace NorleTia.Bank.Commands
{
    public struct BankCommandContext
    {
        public IBankState bankState;
        public IBillingBehavior billing;
        public Action<BaseBankCommand> onComplete;
    }
}
