// Stand-in for Unity Purchasing's UnityPurchasing, ConfigurationBuilder and StandardPurchasingModule (Unity IAP not
// available here): a store with no payment. It initializes with the configured products (no price data) and every
// purchase ends with OnPurchaseFailed(product, PaymentDeclined): "not paid". Only a test may make a purchase succeed,
// through StandardPurchasingModule.testOnlyPayment. The store answers on the next engine frame, as a real store does later.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		/// <summary>Opens the store with the builder's products; the listener hears OnInitialized or OnInitializeFailed next frame.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (listener == null) throw new ArgumentNullException(nameof(listener));
			if (builder == null) throw new ArgumentNullException(nameof(builder));
			var products = new List<Product>();
			foreach (ProductDefinition definition in builder.products) products.Add(new Product(definition));
			var store = new StandInStore(listener, new ProductCollection(products));
			EngineLoop.Post(EngineLoop.world, store.Initialize);
		}
	}

	public sealed class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		ConfigurationBuilder()
		{
		}

		/// <summary>A builder for the stand-in store, whatever the module.</summary>
		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			if (module == null) throw new ArgumentNullException(nameof(module));
			return new ConfigurationBuilder();
		}

		/// <summary>Adds a product whose store-specific id is its id; a second product with the same id is ignored.</summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			if (string.IsNullOrEmpty(id)) throw new ArgumentException("Product id must not be empty", nameof(id));
			if (!products.Exists(p => p.id == id)) products.Add(new ProductDefinition(id, id));
			return this;
		}
	}

	public sealed class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

		/// <summary>
		/// For tests only: the game and the host never set it. Called with the product and the developer payload of a
		/// purchase, it returns the store's payload of a paid purchase (it becomes the "Payload" of the receipt), or null
		/// for "not paid". Unset, every purchase fails with PaymentDeclined.
		/// </summary>
		public static Func<Product, string, string> testOnlyPayment;

		StandardPurchasingModule()
		{
		}

		public static StandardPurchasingModule Instance() { return s_instance; }
	}

	/// <summary>The store of one UnityPurchasing.Initialize: its products and its purchases awaiting confirmation.</summary>
	sealed class StandInStore : IStoreController, IExtensionProvider
	{
		const string StoreName = "fake";

		readonly IStoreListener _listener;
		readonly HashSet<string> _pendingTransactions = new HashSet<string>();

		internal StandInStore(IStoreListener listener, ProductCollection products)
		{
			_listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; }

		internal void Initialize()
		{
			if (products.all.Length == 0)
			{
				Debug.LogWarning("UnityIAP: no products configured");
				_listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Debug.Log("UnityIAP: initialized with " + products.all.Length + " products");
			_listener.OnInitialized(this, this);
		}

		public void InitiatePurchase(Product product, string payload)
		{
			if (product == null)
			{
				Debug.LogWarning("UnityIAP: trying to purchase a null Product");
				return;
			}
			Product known = products.WithID(product.definition.id);
			if (known == null || !known.availableToPurchase)
			{
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}
			Debug.Log("UnityIAP: purchase of " + known.definition.id + " started");
			EngineLoop.Post(EngineLoop.world, () => Pay(known, payload));
		}

		void Pay(Product product, string developerPayload)
		{
			Func<Product, string, string> payment = StandardPurchasingModule.testOnlyPayment;
			string storePayload = payment == null ? null : payment(product, developerPayload);
			if (storePayload == null)
			{
				Debug.Log("UnityIAP: purchase of " + product.definition.id + " failed: not paid");
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			string transactionId = Guid.NewGuid().ToString("N");
			product.transactionID = transactionId;
			product.receipt = JsonSerializer.Serialize(new { Store = StoreName, TransactionID = transactionId, Payload = storePayload });
			Debug.Log("UnityIAP: purchase of " + product.definition.id + " paid, transaction " + transactionId);
			if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
				_pendingTransactions.Add(transactionId);
		}

		public void ConfirmPendingPurchase(Product product)
		{
			if (product == null)
			{
				Debug.LogError("UnityIAP: unable to confirm purchase with null Product");
				return;
			}
			if (string.IsNullOrEmpty(product.transactionID))
			{
				Debug.LogError("UnityIAP: unable to confirm purchase; Product has missing or empty transactionID");
				return;
			}
			if (_pendingTransactions.Remove(product.transactionID))
				Debug.Log("UnityIAP: transaction " + product.transactionID + " finished");
			else
				Debug.LogWarning("UnityIAP: transaction " + product.transactionID + " is not pending");
		}
	}
}
