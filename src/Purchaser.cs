/*
 * Registers eight products with Unity IAP and turns the shop's Buy calls into store purchase
 * requests. Setup is asynchronous: UnityPurchasing.Initialize answers later in OnInitialized,
 * which fills the two static fields, and until then IsInitialized is false and every Buy call only
 * logs and returns. Each request's outcome comes back from the store in ProcessPurchase or
 * OnPurchaseFailed. The product id strings are shared by registration, buying and the dispatch in
 * ProcessPurchase.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through Unity IAP: diamond packs, weapon packs and the daily chest. It sits
/// beside MoneyShopManager and SpecialOffersManager, which call the Buy methods; only a paid
/// purchase (ProcessPurchase) gives the goods, through their ...Confirmed methods.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static so that a Purchaser in a later scene finds the store ready and skips
	/// InitializePurchasing; set only in OnInitialized.
	/// </summary>
	public static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	public static string kProductIDConsumableDiamondsPack1 = "diamonds_pack_1";
	public static string kProductIDConsumableDiamondsPack2 = "diamonds_pack_2";
	public static string kProductIDConsumableDiamondsPack3 = "diamonds_pack_3";
	public static string kProductIDConsumableDiamondsPack4 = "diamonds_pack_4";
	public static string kProductIDNonConsumableWeaponPack1 = "weapon_pack_1";
	public static string kProductIDNonConsumableWeaponPack2 = "weapon_pack_2";
	public static string kProductIDNonConsumableWeaponPack3 = "weapon_pack_3";
	public static string kProductIDConsumableChest = "chest";

	void Start()
	{
		// The store is set up once per run; the static controller outlives scene changes.
		if (!IsInitialized())
		{
			InitializePurchasing();
		}
	}

	private void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		// Diamond packs and the chest are consumable and can be bought again; the weapon packs are
		// non-consumable, bought once.
		builder.AddProduct(kProductIDConsumableDiamondsPack1, ProductType.Consumable);
		builder.AddProduct(kProductIDConsumableDiamondsPack2, ProductType.Consumable);
		builder.AddProduct(kProductIDConsumableDiamondsPack3, ProductType.Consumable);
		builder.AddProduct(kProductIDConsumableDiamondsPack4, ProductType.Consumable);
		builder.AddProduct(kProductIDNonConsumableWeaponPack1, ProductType.NonConsumable);
		builder.AddProduct(kProductIDNonConsumableWeaponPack2, ProductType.NonConsumable);
		builder.AddProduct(kProductIDNonConsumableWeaponPack3, ProductType.NonConsumable);
		builder.AddProduct(kProductIDConsumableChest, ProductType.Consumable);
		// Returns before the store answers; the result arrives in OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	public static bool IsInitialized()
	{
		// Both are set together in OnInitialized, so either being null means setup has not
		// finished or has failed.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void BuyDiamondsPack1()
	{
		BuyProductID(kProductIDConsumableDiamondsPack1);
	}
	public void BuyDiamondsPack2()
	{
		BuyProductID(kProductIDConsumableDiamondsPack2);
	}
	public void BuyDiamondsPack3()
	{
		BuyProductID(kProductIDConsumableDiamondsPack3);
	}
	public void BuyDiamondsPack4()
	{
		BuyProductID(kProductIDConsumableDiamondsPack4);
	}
	public void BuyWeaponPack1()
	{
		BuyProductID(kProductIDNonConsumableWeaponPack1);
	}
	public void BuyWeaponPack2()
	{
		BuyProductID(kProductIDNonConsumableWeaponPack2);
	}
	public void BuyWeaponPack3()
	{
		BuyProductID(kProductIDNonConsumableWeaponPack3);
	}
	public void BuyChest()
	{
		BuyProductID(kProductIDConsumableChest);
	}

	private void BuyProductID(string productId)
	{
		// A failed check only writes to the log; the player is told nothing.
		if (!IsInitialized())
		{
			Debug.Log("Purchase of " + productId + " failed: the store is not initialized.");
			return;
		}

		// Null for an id not registered in InitializePurchasing; availableToPurchase is false when
		// the store does not offer the product.
		Product product = m_StoreController.products.WithID(productId);
		if (product == null || !product.availableToPurchase)
		{
			Debug.Log("Purchase of " + productId + " failed: the product is not available.");
			return;
		}
		// Nothing is given here; the goods follow only from ProcessPurchase.
		m_StoreController.InitiatePurchase(product);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// The controller stays null, so Buy calls keep failing until a later Purchaser's Start
		// tries to initialize again.
		Debug.Log("Store initialization failed: " + error);
	}

	/// <summary>
	/// The store may answer after the scene that asked has been replaced, so the receivers are
	/// looked up in the scene now loaded, not on this object.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		string productId = args.purchasedProduct.definition.id;
		// Logged first, so the event carries the balances from before the goods are given.
		FlurryManager.Instance.PurchaseEvent(productId, Data.Diamonds, Data.Coins);

		// Ids are compared with the fields above; an id matching none gives nothing but is still
		// reported complete.
		if (productId == kProductIDConsumableDiamondsPack1)
		{
			FindObjectOfType<MoneyShopManager>().BuyDiamondsPackConfirmed(1);
		}
		else if (productId == kProductIDConsumableDiamondsPack2)
		{
			FindObjectOfType<MoneyShopManager>().BuyDiamondsPackConfirmed(2);
		}
		else if (productId == kProductIDConsumableDiamondsPack3)
		{
			FindObjectOfType<MoneyShopManager>().BuyDiamondsPackConfirmed(3);
		}
		else if (productId == kProductIDConsumableDiamondsPack4)
		{
			FindObjectOfType<MoneyShopManager>().BuyDiamondsPackConfirmed(4);
		}
		else if (productId == kProductIDNonConsumableWeaponPack1)
		{
			FindObjectOfType<MoneyShopManager>().BuySpecialPackConfirmed(1);
		}
		else if (productId == kProductIDNonConsumableWeaponPack2)
		{
			FindObjectOfType<MoneyShopManager>().BuySpecialPackConfirmed(2);
		}
		else if (productId == kProductIDNonConsumableWeaponPack3)
		{
			FindObjectOfType<MoneyShopManager>().BuySpecialPackConfirmed(3);
		}
		else if (productId == kProductIDConsumableChest)
		{
			FindObjectOfType<SpecialOffersManager>().OpenChestConfirmed();
		}
		// Tells the store the purchase has been handled, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// No goods are given and the balances stay as they were.
		Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
	}
}
