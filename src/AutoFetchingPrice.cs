/*
 * Shows a store product's localized price in the Text on the same GameObject. Awake maps the
 * chosen Product to a Purchaser product ID and starts a coroutine. The coroutine shows a
 * connecting message, waits frame by frame until Purchaser reports it is initialized, then writes
 * the price string from that product's store metadata.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoFetchingPrice : MonoBehaviour {
	public enum Product{Nothing, DiamondsPack1, DiamondsPack2, DiamondsPack3, DiamondsPack4, WeaponPack1, WeaponPack2, WeaponPack3, Chest};
	public Product product = Product.Nothing;

	private bool doTheFetch = true;

	// Use this for initialization
	void Awake () {
		if (!doTheFetch)
			return;
		// With Nothing selected there is no lookup, and the Text keeps whatever it already shows.
		if (product == Product.Nothing)
			return;

		string productId = string.Empty;

		switch (product) {
		case Product.DiamondsPack1: productId = Purchaser.kProductIDConsumableDiamondsPack1;
			break;
		case Product.DiamondsPack2: productId = Purchaser.kProductIDConsumableDiamondsPack2;
			break;
		case Product.DiamondsPack3: productId = Purchaser.kProductIDConsumableDiamondsPack3;
			break;
		case Product.DiamondsPack4: productId = Purchaser.kProductIDConsumableDiamondsPack4;
			break;
		case Product.WeaponPack1: productId = Purchaser.kProductIDNonConsumableWeaponPack1;
			break;
		case Product.WeaponPack2: productId = Purchaser.kProductIDNonConsumableWeaponPack2;
			break;
		case Product.WeaponPack3: productId = Purchaser.kProductIDNonConsumableWeaponPack3;
			break;
		case Product.Chest: productId = Purchaser.kProductIDConsumableChest;
			break;
		}

		StartCoroutine (FetchPrice(productId));
	}

	IEnumerator FetchPrice(string productId)
	{
		Text text = GetComponent<Text> ();
		if (text == null)
			yield break;

		text.text = "Conecting...";
		// Polls once per frame with no time limit, so the connecting message stays until the store
		// initializes.
		while (!Purchaser.IsInitialized ()) {
			yield return new WaitForEndOfFrame ();
		}

		text.text = Purchaser.m_StoreController.products.WithID (productId).metadata.localizedPriceString;
	}
}
