using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Melmera.IAP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class IAPTests : Scene
{
	private bool? answer;
	private IPurchaseData bought;

	public IAPTests()
	{
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/* As the inspector sets them: gems and noads for Google Play, one excluded, one for Amazon only */
	private static IProductData[] Products()
	{
		return new[] {
			"{\"m_key\":\"gems\",\"m_type\":0,\"m_googleKey\":\"com.game.gems\"}",
			"{\"m_key\":\"noads\",\"m_type\":1,\"m_googleKey\":\"com.game.noads\"}",
			"{\"m_key\":\"old\",\"m_type\":0,\"m_googleKey\":\"com.game.old\",\"m_exclude\":true}",
			"{\"m_key\":\"kindle\",\"m_type\":0,\"m_amazonKey\":\"amzn.kindle\"}"
		}.Select(json => {
			ProductData data = new ProductData();
			JsonUtility.FromJsonOverwrite(json, data);
			return (IProductData)data;
		}).ToArray();
	}

	private void NewManager()
	{
		Remake("IAPManager").AddComponent<IAPManager>();
	}

	private bool? Init(AndroidStoreU store)
	{
		bool? initialized = null;
		NewManager();
		IAPManager.Init(store, Products(), ok => initialized = ok);
		return initialized;
	}

	private void Buy(string productId, Action onCancel = null)
	{
		answer = null;
		bought = null;
		IAPManager.PurchaseProduct(productId, (ok, purchase) => { answer = ok; bought = purchase; }, onCancel);
	}

	private static string[] Ids() { return IAPManager.GetProducts().Select(p => p.definition.id).ToArray(); }

	/* The store answering a purchase with the user's cancel */
	private sealed class CancellingStore : IStoreController
	{
		public ProductCollection products { get; } = new ProductCollection(IAPManager.GetProducts());
		public void InitiatePurchase(Product product) { IAPManager.instance.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled); }
	}

	[Fact]
	public void InitRegistersTheProductsOfTheStore()
	{
		Assert.True(Init(AndroidStoreU.NotSpecified));
		Assert.Equal(new[] { "gems", "noads", "kindle" }, Ids());

		Application.platform = RuntimePlatform.Android;
		Assert.True(Init(AndroidStoreU.AmazonAppStore));
		Assert.Equal("amzn.kindle", IAPManager.GetProducts().Single().definition.storeSpecificId);
		Assert.True(Init(AndroidStoreU.GooglePlay));
		Assert.Equal(new[] { "gems", "noads" }, Ids());

		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False(Init(AndroidStoreU.NotSpecified));

		UnityEngine.Object.Destroy(IAPManager.instance.gameObject);
		Melmera.DebugU.enabled = true;
		bool? initialized = null;
		Assert.Contains("IAPManager instance is null;", Logged(() => IAPManager.Init(Products(), ok => initialized = ok)));
		Assert.Null(initialized);
	}

	[Fact]
	public void APaidPurchaseGivesTheReceiptsPurchase()
	{
		Application.platform = RuntimePlatform.Android;
		Init(AndroidStoreU.GooglePlay);
		UnityPurchasing.paid = true;
		string log = Logged(() => Buy("gems"));

		Assert.True(answer);
		GooglePurchase purchase = Assert.IsType<GooglePurchase>(bought);
		Dictionary<string, object> receipt = (Dictionary<string, object>)MiniJSON.Json.Deserialize(IAPManager.GetProduct("gems").receipt);
		Dictionary<string, object> payload = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)receipt["Payload"]);
		Assert.Equal(receipt["TransactionID"], purchase.transactionId);
		Assert.Equal(payload["signature"], purchase.signature);
		Assert.Equal(payload["json"], purchase.originalJson);
		Assert.Equal("com.game.gems", purchase.productId);
		Assert.Contains("\"purchaseToken\":\"" + purchase.purchaseToken + "\"", purchase.originalJson);
		Assert.Contains("Analytics transaction: com.game.gems 0 XXX", log);

		Init(AndroidStoreU.AmazonAppStore);
		Buy("kindle");
		Assert.True(answer);
		Assert.Equal("amzn.kindle", Assert.IsType<NonGooglePurchase>(bought).productId);
	}

	[Fact]
	public void PurchasesUnpaidCancelledBeforeInitOwnedOrUnknown()
	{
		NewManager();
		Buy("gems");
		Assert.False(answer);

		Init(AndroidStoreU.NotSpecified);
		Buy("gems");
		Assert.False(answer);
		Assert.Null(bought);

		Buy("nothing");
		Assert.Null(answer);

		UnityPurchasing.paid = true;
		Buy("noads");
		string token = bought.purchaseToken;
		UnityPurchasing.paid = false;
		Buy("noads");
		Assert.True(answer);
		Assert.Equal(token, bought.purchaseToken);

		bool cancelled = false;
		IAPManager.instance.OnInitialized(new CancellingStore(), null);
		Buy("gems", () => cancelled = true);
		Assert.True(cancelled);
		Assert.Null(answer);
	}

	[Fact]
	public void QueriesAnswerAfterInitOnly()
	{
		NewManager();
		Assert.Null(IAPManager.GetProducts());
		Assert.Null(IAPManager.GetProduct("gems"));
		Assert.Null(IAPManager.GetProductMetaData("gems"));
		Assert.Null(IAPManager.GetPurchaseData("gems"));

		Init(AndroidStoreU.NotSpecified);
		Assert.Equal(3, IAPManager.GetProducts().Length);
		Assert.Equal(ProductType.NonConsumable, IAPManager.GetProduct("noads").definition.type);
		Assert.Equal("noads", IAPManager.GetProductMetaData("noads").localizedTitle);
		Assert.False(IAPManager.GetPurchaseData("noads").hasReceipt);
	}

	[Fact]
	public void RestoreOnlyWarns()
	{
		Init(AndroidStoreU.NotSpecified);
		Melmera.DebugU.enabled = true;
		bool called = false;
		Assert.Contains("this is an iOS only function", Logged(() => IAPManager.RestorePurchasesiOSOnly(ok => called = true)));
		Assert.False(called);
	}

	[Fact]
	public void ReceiptsAreReadIntoPurchases()
	{
		string json = JsonSerializer.Serialize(new { packageName = "com.game", productId = "com.game.gems", purchaseToken = "TOKEN", purchaseTime = 1700000000000L, purchaseState = 0 });
		Product product = new Product {
			definition = new ProductDefinition { id = "gems", storeSpecificId = "com.game.gems", type = ProductType.Consumable },
			hasReceipt = true,
			receipt = JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = "T1", Payload = JsonSerializer.Serialize(new { json, signature = "SIG" }) })
		};
		GooglePurchase google = new GooglePurchase(product);
		Assert.Equal(("GooglePlay", "T1", "SIG", "com.game.gems", "gems", ProductType.Consumable, "TOKEN", json, true),
			(google.store, google.transactionId, google.signature, google.productId, google.unityProductId, google.type, google.purchaseToken, google.originalJson, google.hasReceipt));
		Assert.Equal(("com.game", 1700000000000L, 0), (google.packageName, google.purchaseTime, google.purchaseState));

		NewManager();
		Assert.Equal(PurchaseProcessingResult.Pending, IAPManager.instance.ProcessPurchase(new PurchaseEventArgs(product)));

		product.definition.storeSpecificId = "amzn.gems";
		product.receipt = JsonSerializer.Serialize(new { Store = "AmazonAppStore", TransactionID = "T2", Payload = "TOKEN2" });
		NonGooglePurchase other = new NonGooglePurchase(product);
		Assert.Equal(("AmazonAppStore", "T2", null, "amzn.gems", "gems", ProductType.Consumable, "TOKEN2", product.receipt, true),
			(other.store, other.transactionId, other.signature, other.productId, other.unityProductId, other.type, other.purchaseToken, other.originalJson, other.hasReceipt));
	}
}
