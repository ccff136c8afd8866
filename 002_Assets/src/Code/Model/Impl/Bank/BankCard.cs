/*
 * Builds a read-only bank offer from its JSON description: id, title, code, store product id,
 * price and price currency, plus the bonus it grants.
 */
using System.Text;
using NorleTia;
using Model.Bank;

namespace Model.Impl.Bank
{
    public class BankCard : IBankCard
    {
        public BankCard(IObject srcObj)
        {
            id = srcObj.GetInt("id");
            title = srcObj.GetString("title");
            code = srcObj.GetString("code");
            productId = srcObj.GetString("id_product");
            chestId = -1;

            float price_local;
            // Price is parsed with the invariant culture, so "4.99" becomes 4.99 whatever the
            // device locale; if parsing fails, TryParse leaves 0.
            float.TryParse(srcObj.GetString("price"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out price_local);
            price = price_local;
            // Formatted back with the invariant culture, so 4.99 is shown as "4.99", not with a
            // comma.
            priceFormated = price.ToString(System.Globalization.CultureInfo.InvariantCulture);
            best = false;
            priceCurrencyType = srcObj.GetEnum("price_type", CurrencyType.Undefined);

            // An unknown or missing bonus_type leaves cardType at its default enum value.
            switch (srcObj.GetString("bonus_type"))
            {
                case "soft":
                    cardType = CurrencyType.SoftCurrency;
                    break;
                case "hard":
                    cardType = CurrencyType.HardCurrency;
                    break;
                case "chest":
                    cardType = CurrencyType.Chest;
                    break;
            }

            amount = srcObj.GetInt("bonus_amount");
            // chestId stays -1 unless the bonus is a chest.
            if (cardType == CurrencyType.Chest)
            {
                chestId = srcObj.GetInt("idChest");
            }
        }

        public int id { get; private set; }
        public string title { get; private set; }
        public string code { get; private set; }
        public string productId { get; private set; }
        public float price { get; private set; }

        public string priceFormated { get; set; }

        public CurrencyType priceCurrencyType { get; private set; }

        public CurrencyType cardType { get; private set; }

        public int chestId { get; private set; }

        public bool best { get; private set; }

        public int amount { get; private set; }

        public string displayPriceFromStore { get; private set; }

        /// <summary>
        /// displayPriceFromStore stays null until this is called; it is kept apart from
        /// priceFormated.
        /// </summary>
        public void SetDisplayPrice(string price)
        {
            displayPriceFromStore = price;
        }
    }
}
