/*
 * Describes one requested purchase: the card id to buy, the developer payload and extra key/value
 * data. It also holds the full SKU list and the inventory callback used when a failed purchase
 * triggers an inventory refresh.
 */
using System;
using System.Diagnostics;

namespace NorleTia.Bank {
    [DebuggerDisplay("{cardId}")]
    public class PurchaseData {
        public readonly string[] allSkus;
        public readonly ExtraData[] extraData;

        public PurchaseData(string[] allSkus, Action<SkuInfo[]> getInventoryCallback, string cardId,
            string developerPayload, ExtraData[] extraData) {
            this.allSkus = allSkus;
            this.getInventoryCallback = getInventoryCallback;
            this.cardId = cardId;
            this.developerPayload = developerPayload;
            this.extraData = extraData;
        }

        public string cardId { get; private set; }
        public string developerPayload { get; private set; }

        public Action<SkuInfo[]> getInventoryCallback { get; private set; }

        /// <summary>
        /// Only card ids are compared, so payload, SKUs and extra data are ignored. A null argument
        /// throws a NullReferenceException.
        /// </summary>
        public bool EqualWith(PurchaseData other) {
            return cardId == other.cardId;
        }

        public struct ExtraData {
            public string Key;
            public string Value;

            public ExtraData(string key, string value) {
                Key = key;
                Value = value;
            }
        }
    }
}
