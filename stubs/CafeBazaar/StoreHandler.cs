// Stand-in for Cafe Bazaar's billing plugin (a billing service): answers the CafeBazaarManager on its own object, as
// the plugin's native side does. Unpaid ("User is not logged in") unless a test sets paid.
// In namespace Selletix, beside CafeBazaarManager: a global Product would hide Unity Purchasing's Product from IAPManager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selletix
{
	[Serializable]
	public class Product
	{
		public enum ProductType { Consumable, NonConsumable }

		public string productId;
		public ProductType type;
	}

	public class Purchase
	{
		public string productId;
		public string payload;
		public string orderId;
	}

	public class StoreHandler : MonoBehaviour
	{
		/* The developer payload that every purchase of this store carries back */
		public string payload = Guid.NewGuid().ToString("N");
		public bool paid;
		/* Bought non-consumables: product id to order id */
		private readonly Dictionary<string, string> owned = new Dictionary<string, string>();

		public void BuyAndConsume(string sku) { Buy(sku, false); }
		public void BuyProduct(string sku) { Buy(sku, true); }

		private void Buy(string sku, bool keep)
		{
			if (!paid)
			{
				GetComponent<CafeBazaarManager>().purchasedFailed(sku, 8, "User is not logged in");
				return;
			}
			Purchase purchase = new Purchase { productId = sku, payload = payload, orderId = Guid.NewGuid().ToString("N") };
			if (keep) owned[sku] = purchase.orderId;
			GetComponent<CafeBazaarManager>().purchasedSuccessful(purchase);
		}

		public bool CheckInventory()
		{
			foreach (KeyValuePair<string, string> item in owned)
				GetComponent<CafeBazaarManager>().userHasThisProduct(new Purchase { productId = item.Key, payload = payload, orderId = item.Value });
			return owned.Count > 0;
		}
	}
}
