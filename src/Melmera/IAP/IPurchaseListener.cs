/*
 * Callbacks for how a purchase ends: bought with its purchase data, failed with an error text, or
 * canceled.
 */
namespace Melmera.IAP
{
	public interface IPurchaseListener
	{
		void OnPurchased(object productId, IPurchaseData purchase);
		void OnPurchaseFailed(object productId, string error);
		void OnPurchaseCanceled(object productId);
	}
}
