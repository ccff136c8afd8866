// Stand-in for Unity Purchasing's products (Unity IAP not available here): Product, ProductDefinition, ProductMetadata,
// ProductCollection, ProductType. The store has no price data: metadata is empty, a price is 0.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public sealed class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; }
		public string storeSpecificId { get; }
	}

	public sealed class ProductMetadata
	{
		public string localizedPriceString { get; } = "";
		public decimal localizedPrice { get; }
		public string isoCurrencyCode { get; } = "";
	}

	public sealed class Product
	{
		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get { return true; } }

		/// <summary>The store's receipt of the last purchase: JSON with Store, TransactionID and Payload; null before one.</summary>
		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }
	}

	public sealed class ProductCollection
	{
		readonly Product[] _all;

		internal ProductCollection(IEnumerable<Product> products)
		{
			_all = products.ToArray();
		}

		public Product[] all { get { return (Product[])_all.Clone(); } }

		public Product WithID(string id)
		{
			return _all.FirstOrDefault(p => p.definition.id == id);
		}
	}
}
