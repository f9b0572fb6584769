// Stand-in for the app store behind Unity IAP (not a Unity name). It knows the products the game
// configured, each at the price its store listing gives (Prices; a product not listed shows an empty
// price). Payments are declined: InitiatePurchase reports PaymentDeclined to the listener, unless a
// test sets PaymentsAccepted, and then the listener's ProcessPurchase gets the product. Nothing else sets it.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandInStore : IStoreController, IExtensionProvider
	{
		public static bool PaymentsAccepted { get; set; }

		// The prices the store lists for the game's products, as the store shows them.
		static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
		{
			{ "diamonds_pack_1", "$0.99" }, { "diamonds_pack_2", "$2.99" }, { "diamonds_pack_3", "$6.99" },
			{ "diamonds_pack_4", "$49.99" }, { "weapon_pack_1", "$4.99" }, { "weapon_pack_2", "$9.99" },
			{ "weapon_pack_3", "$19.99" }, { "chest", "$1.99" }
		};

		private readonly IStoreListener listener;
		private readonly ProductCollection productCollection;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in definitions)
			{
				string price;
				Prices.TryGetValue(definition.id, out price);
				products.Add(new Product(definition, new ProductMetadata(price ?? string.Empty)));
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
