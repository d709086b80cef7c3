// Stand-in for Unity Purchasing (a billing service): makes the configured products and answers every purchase as
// unpaid. Only a test sets UnityPurchasing.paid; then the product gets a receipt in Unity's unified form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	/* In AndroidStoreU's order: IAPManager casts one to the other */
	public enum AndroidStore { GooglePlay, AmazonAppStore, CloudMoolah, SamsungApps, NotSpecified }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { UserCancelled, PaymentDeclined }
	public enum PurchaseProcessingResult { Complete, Pending }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AmazonApps { public const string Name = "AmazonAppStore"; }
	public static class SamsungApps { public const string Name = "SamsungApps"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class TizenStore { public const string Name = "TizenStore"; }
	public static class WindowsStore { public const string Name = "WindowsStore"; }
	public static class MacAppStore { public const string Name = "MacAppStore"; }

	/* A product's id in each store, by store name */
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> ids = new Dictionary<string, string>();
		public void Add(string id, string storeName) { ids[storeName] = id; }
		internal string For(string storeName) { return ids.TryGetValue(storeName, out string id) ? id : null; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		internal AndroidStore store;
		public static StandardPurchasingModule Instance(AndroidStore androidStore) { return new StandardPurchasingModule { store = androidStore }; }

		internal string storeName
		{
			get
			{
				switch (store)
				{
					case AndroidStore.GooglePlay: return GooglePlay.Name;
					case AndroidStore.AmazonAppStore: return AmazonApps.Name;
					case AndroidStore.SamsungApps: return SamsungApps.Name;
					default: return store.ToString();
				}
			}
		}
	}

	public class ConfigurationBuilder
	{
		internal StandardPurchasingModule module;
		internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder { module = module }; }

		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId = storeIDs.For(module.storeName);
			definitions.Add(new ProductDefinition { id = id, storeSpecificId = string.IsNullOrEmpty(storeId) ? id : storeId, type = type });
			return this;
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { }

	public class ProductCollection
	{
		public ProductCollection(Product[] all) { this.all = all; }
		public Product[] all { get; }
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class ProductDefinition
	{
		public string id { get; set; }
		public string storeSpecificId { get; set; }
		public ProductType type { get; set; }
	}

	public class ProductMetadata
	{
		public string localizedTitle { get; set; }
		public string localizedDescription { get; set; }
		public string localizedPriceString { get; set; }
		public decimal localizedPrice { get; set; }
		public string isoCurrencyCode { get; set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; set; }
		public ProductMetadata metadata { get; set; }
		public bool availableToPurchase { get; set; }
		public bool hasReceipt { get; set; }
		public string receipt { get; set; }
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
		public Product purchasedProduct { get; }
	}

	public static class UnityPurchasing
	{
		public static bool paid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			Store store = new Store { listener = listener, module = builder.module };
			store.products = new ProductCollection(builder.definitions.Select(d => new Product
			{
				definition = d,
				/* The stand-in has no catalogue: no title of its own, no price, no currency (ISO 4217 "XXX") */
				metadata = new ProductMetadata { localizedTitle = d.id, localizedDescription = string.Empty, localizedPriceString = "0", isoCurrencyCode = "XXX" },
				availableToPurchase = true
			}).ToArray());
			// Unity finishes initializing asynchronously after the store answers; this stub calls
			// OnInitialized before Initialize returns, with every product available and no real
			// price.
			listener.OnInitialized(store, store);
		}

		private sealed class Store : IStoreController, IExtensionProvider
		{
			internal IStoreListener listener;
			internal StandardPurchasingModule module;
			public ProductCollection products { get; set; }

			public void InitiatePurchase(Product product)
			{
				if (!paid)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = Receipt(product);
				product.hasReceipt = true;
				// The ProcessPurchase result is ignored here: Unity keeps a Pending purchase until
				// it is confirmed, this stub does not, and it calls the listener before
				// InitiatePurchase returns.
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			/* {"Store", "TransactionID", "Payload"}: Google Play's payload holds the purchase JSON and its signature */
			private string Receipt(Product product)
			{
				string token = Guid.NewGuid().ToString("N");
				string payload = token;
				if (module.store == AndroidStore.GooglePlay)
				{
					string json = JsonSerializer.Serialize(new
					{
						packageName = typeof(UnityPurchasing).Assembly.GetName().Name,
						productId = product.definition.storeSpecificId,
						purchaseToken = token,
						purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
						purchaseState = 0
					});
					// The signature is a base64 SHA-256 hash of the JSON, not an RSA signature
					// over it as Google Play gives.
					payload = JsonSerializer.Serialize(new { json, signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json))) });
				}
				return JsonSerializer.Serialize(new { Store = module.storeName, TransactionID = Guid.NewGuid().ToString("N"), Payload = payload });
			}
		}
	}
}
