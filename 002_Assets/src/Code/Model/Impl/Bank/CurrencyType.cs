/*
 * The currency a bank card's price is paid in, and what the card gives; Chest is included.
 */
namespace Model.Bank
{
    public enum CurrencyType
    {
        Undefined,
        Real,
        SoftCurrency,
        HardCurrency,
        Chest
    }
}
