/*
 * One completed purchase: parsed data, raw JSON and a transaction id, which the debugger shows.
 */
using System.Diagnostics;

namespace NorleTia.Bank
{
    [DebuggerDisplay("{transactionId}")]
    public struct PurchaseResult
    {
        public PurchaseData data;
        public string json;
        public string transactionId;
    }
}
