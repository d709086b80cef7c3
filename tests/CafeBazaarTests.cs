using System.Collections.Generic;
using Melmera.IAP;
using Selletix;
using UnityEngine;
using Xunit;

public class CafeBazaarTests : Scene, IPurchaseListener
{
	private readonly List<string> heard = new List<string>();
	private readonly GameObject bazaar;
	private readonly CafeBazaarManager manager;
	private readonly StoreHandler store;

	/* gem_pack is consumable, no_ads non-consumable, as the inspector sets them */
	public CafeBazaarTests()
	{
		bazaar = Make("CafeBazaar");
		manager = bazaar.AddComponent<CafeBazaarManager>();
		JsonUtility.FromJsonOverwrite("{\"products\":[{\"productId\":\"gem_pack\",\"type\":0},{\"productId\":\"no_ads\",\"type\":1}]}", manager);
		store = bazaar.GetComponent<StoreHandler>();
	}

	void IPurchaseListener.OnPurchased(object productId, IPurchaseData purchase) { heard.Add("purchased " + productId); }
	void IPurchaseListener.OnPurchaseFailed(object productId, string error) { heard.Add("failed " + productId + " " + error); }
	void IPurchaseListener.OnPurchaseCanceled(object productId) { heard.Add("canceled " + productId); }

	[Fact]
	public void BuyingReachesTheListener()
	{
		manager.Init(this);
		manager.purchaseProduct("gem_pack");
		store.paid = true;
		manager.purchaseProduct("gem_pack");
		manager.purchaseProduct("no_ads");
		manager.purchaseProduct("gold_pack");
		manager.purchasedSuccessful(new Purchase { productId = "gem_pack", payload = "forged", orderId = "1" });

		Assert.Equal(new[] { "failed gem_pack 8", "purchased gem_pack", "purchased no_ads", "failed gold_pack 7", "failed gem_pack 16" }, heard);
	}

	[Fact]
	public void ErrorCodesMapToFailureOrCancel()
	{
		manager.Init(this);
		foreach (int code in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 })
			manager.purchasedFailed("gem_pack", code, "info");

		Assert.Equal(new[] { "failed gem_pack 1", "failed gem_pack 2", "failed gem_pack 4", "failed gem_pack 5", "canceled gem_pack",
			"failed gem_pack 7", "failed gem_pack 8", "failed gem_pack 12", "failed gem_pack 13", "failed gem_pack 14",
			"failed gem_pack 15", "failed gem_pack 16", "failed gem_pack 17" }, heard);
	}

	[Fact]
	public void TheInventoryReportsOwnedProducts()
	{
		manager.Init(this);
		Assert.False(manager.checkInventory());
		store.paid = true;
		manager.purchaseProduct("gem_pack");
		manager.purchaseProduct("no_ads");
		heard.Clear();

		Assert.True(manager.checkInventory());
		manager.userHasThisProduct(new Purchase { productId = "no_ads", payload = "forged", orderId = "1" });
		Assert.Equal(new[] { "purchased no_ads", "failed no_ads 16" }, heard);
	}

	[Fact]
	public void TheFirstListenerStays()
	{
		bazaar.AddComponent<SelletixPurchases>();
		Frames(1);
		manager.Init(this);
		manager.purchaseProduct("gem_pack");
		Assert.Empty(heard);
	}

	[Fact]
	public void ProductsComeFromTheSerializedList()
	{
		Assert.Equal(2, manager.getProducts().Length);
		Assert.Equal(Product.ProductType.NonConsumable, manager.getProduct("no_ads").type);
		Assert.Null(manager.getProduct("gold_pack"));
	}

	[Fact]
	public void TheDemoInventoryFulfilsGold()
	{
		UnityEngine.Purchasing.DemoInventory inventory = Make("Inventory").AddComponent<UnityEngine.Purchasing.DemoInventory>();
		Assert.Equal("You Got Money!\n", Logged(() => inventory.Fulfill("100.gold.coins")));
		Assert.Equal("Unrecognized productId \"gems\"\n", Logged(() => inventory.Fulfill("gems")));
	}
}
