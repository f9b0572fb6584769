// Stand-in for the app store behind Unity IAP (not a Unity name). It knows the products the game
// configured but has no price list, so every localizedPriceString is empty. Payments are declined:
// InitiatePurchase reports PaymentDeclined to the listener, unless a test sets PaymentsAccepted,
// and then the listener's ProcessPurchase gets the product. Nothing else sets it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandInStore : IStoreController, IExtensionProvider
	{
		public static bool PaymentsAccepted { get; set; }

		private readonly IStoreListener listener;
		private readonly ProductCollection productCollection;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				products.Add(new Product(definition, new ProductMetadata(string.Empty)));
			}
			productCollection = new ProductCollection(products);
		}

		public ProductCollection products
		{
			get { return productCollection; }
		}

		public void InitiatePurchase(Product product)
		{
			if (PaymentsAccepted)
			{
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
			else
			{
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public static void ResetForHost()
		{
			PaymentsAccepted = false;
		}
	}
}
