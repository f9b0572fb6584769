// Stand-in for the Unity IAP API (UnityEngine.Purchasing) that Purchaser and AutoFetchingPrice use:
// a ConfigurationBuilder lists the products, UnityPurchasing.Initialize hands them to the store
// (StandInStore) and the listener hears back at once: OnInitialized, then ProcessPurchase or
// OnPurchaseFailed for each InitiatePurchase.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IPurchasingModule
	{
	}

	public interface IExtensionProvider
	{
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		/// <summary>
		/// The modules are ignored here; the builder only collects product ids.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The product type is dropped here; Unity IAP keeps it in the definition.
			definitions.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener, builder.definitions);
			// Succeeds at once inside this call; Unity IAP initializes asynchronously and can
			// fail.
			listener.OnInitialized(store, store);
		}
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(string priceString)
		{
			localizedPriceString = priceString;
		}

		public string localizedPriceString { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }

		public bool availableToPurchase
		{
			// Always true in this stub; in Unity IAP it depends on what the store returned for the
			// product.
			get { return true; }
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> products;

		internal ProductCollection(List<Product> products)
		{
			this.products = products;
		}

		/// <summary>
		/// Null for an id the store was not given.
		/// </summary>
		public Product WithID(string id)
		{
			return products.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; private set; }
	}
}
