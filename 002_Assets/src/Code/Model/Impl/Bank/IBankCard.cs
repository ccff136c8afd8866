/*
 * A bank item: id, code, product id, price as a number and as text, price and card currency types,
 * chest id, amount, and a store display price with a setter method.
 */
namespace Model.Bank
{
    public interface IBankCard
    {
        int id { get; }
        string code { get; }
        string productId { get; }
        float price { get; }

        string priceFormated { get; }

        CurrencyType priceCurrencyType { get; }

        CurrencyType cardType { get; }

        int chestId { get; }

        int amount { get; }

        string displayPriceFromStore { get; }

        void SetDisplayPrice(string price);
    }
}
