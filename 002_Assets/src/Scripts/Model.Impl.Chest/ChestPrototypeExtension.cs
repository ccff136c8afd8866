/*
 * Adds read helpers to a chest prototype that look fields up by name in its kept source object:
 * per-rarity minimum card counts, soft and hard money ranges, buy prices, and an affordability
 * check against a user profile.
 */
using Model.Chest;
using Model.Profile;

namespace Model.Impl.Chest
{
    public static class ChestPrototypeExtension
    {
        /// <summary>
        /// Rarity 2 to 5 picks the matching key, so 3 reads cardsMinRare; any other rarity, such as
        /// 1, returns 0 without reading the object.
        /// </summary>
        public static int GetCardsMinByRarity(this IChestPrototype chest, int rarity)
        {
            switch (rarity)
            {
                case 2:
                    return chest.sourceObj.GetInt("cardsMinUncommon");

                case 3:
                    return chest.sourceObj.GetInt("cardsMinRare");

                case 4:
                    return chest.sourceObj.GetInt("cardsMinEpic");

                case 5:
                    return chest.sourceObj.GetInt("cardsMinLegendary");
            }
            return 0;
        }

        public static int GetMoneySoftMin(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("moneySoftMin");
        }

        public static int GetMoneySoftMax(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("moneySoftMax");
        }

        public static int GetMoneyHardMin(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("moneyHardMin");
        }

        public static int GetMoneyHardMax(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("moneyHardMax");
        }

        public static int GetPriceBuySoft(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("priceBuySoft");
        }

        public static int GetPriceBuyHard(this IChestPrototype chest)
        {
            return chest.sourceObj.GetInt("priceBuyHard");
        }

        /// <summary>
        /// Both balances must cover their own price: with priceBuyHard 10 and moneyHard 9 the
        /// result is false whatever the soft balance is.
        /// </summary>
        public static bool CanBuy(this IChestPrototype chest, IUserProfile profile)
        {
            return profile.moneyHard >= GetPriceBuyHard(chest) && profile.moneySoft >= GetPriceBuySoft(chest);
        }
    }
}
