/*
 * A write-only view over an analytics parcel. Each setter stores its value in the bundle under a
 * ParameterNames key, with quantity as an integer and price as a real. Nothing can be read back
 * except the parcel itself through bundle.
 */
using NorleTia.Data;

namespace NorleTia.Analytics
{
    /// <summary>
    /// Параметры события "ecommerce_purchase".
    /// </summary>
    public class ParametersInAppPurchase
    {
        /// <summary>
        /// Takes a concrete Parcel but exposes it only as IParcel.
        /// </summary>
        public ParametersInAppPurchase(Parcel bundle)
        {
            this.bundle = bundle;
        }

        public IParcel bundle { get; private set; }

        public string itemId
        {
            set { bundle.PutString(ParameterNames.ITEM_ID, value); }
        }

        public int quantity
        {
            set { bundle.PutInteger(ParameterNames.QUANTITY, value); }
        }

        public double price
        {
            set { bundle.PutReal(ParameterNames.PRICE, value); }
        }

        public string currency
        {
            set { bundle.PutString(ParameterNames.CURRENCY, value); }
        }

        public string transactionId
        {
            set { bundle.PutString(ParameterNames.TRANSACTION_ID, value); }
        }
    }
}
