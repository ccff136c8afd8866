/*
 * The kinds of content a chest can hold, with None as zero.
 */
namespace Model.Chest
{
    public enum ChestContentTypes
    {
        None,
        Card,
        ManyCards,
        SoftCurrency,
        HardCurrency
    }
}
