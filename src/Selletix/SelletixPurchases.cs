/*
 * Registers itself as CafeBazaarManager's purchase listener at Start; its three callbacks are
 * empty, so every purchase outcome is ignored.
 */
using UnityEngine;
using Melmera.IAP;

namespace Selletix {
	public class SelletixPurchases : MonoBehaviour, IPurchaseListener {

		void Start() {
			CafeBazaarManager.instance.Init(this);
		}

		void IPurchaseListener.OnPurchaseCanceled(object productId) {
			
		}
		
		void IPurchaseListener.OnPurchased(object productId, IPurchaseData purchase) {
			
		}
		
		void IPurchaseListener.OnPurchaseFailed(object productId, string error) {
			
		}
	}
}
