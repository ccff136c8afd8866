/*
 * One store product with its id, raw price, formatted price string and currency code; the debugger
 * shows id, price and currency.
 */
using System.Diagnostics;

namespace NorleTia.Bank
{
    [DebuggerDisplay("{id} {price} {currencyCode}")]
    public struct SkuInfo
    {
        public string id;
        public string price;
        public string priceString;
        public string currencyCode;
    }
}
