namespace Model.Bank {
    using System;
    using System.Collections.Generic;

    public interface IPurchaseConfig {

        /// <summary>
        /// Called when card list updated (list of all cards in game)
        /// </summary>
        event Action<List<IBankCard>> onUpdate;

        void UpdatePurchaseConfig();

        void BuyChest(int id);

        void BuyProduct(string productId);
    }
}
