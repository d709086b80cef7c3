using UnityEngine; 

using Melmera.IAP; 

namespace Selletix {
	/// <summary>
	/// Relies on a StoreHandler on the same object, which is fetched in Awake.
	/// </summary>
	[RequireComponent(typeof(StoreHandler))]
	public class CafeBazaarManager : Melmera.Singleton<CafeBazaarManager>	{
		
		[SerializeField]
		private Product[] products;
		
		[SerializeField]
		private bool m_melmeraIntegrated;
		
		public static bool debug = false;
		
		private StoreHandler m_store;
		
		private IPurchaseListener m_listener;
		
		protected override void Awake () {
			m_store = GetComponent<StoreHandler>();
			if(Melmera.DebugU.enabled){
				debug = true;
			}
		}
		
		
		/// <summary>
		/// Init the specified listener.
		/// </summary>
		/// <param name='listener'>
		/// Listener.
		/// </param>
		public void Init(IPurchaseListener listener){
			
			// The first listener wins; later Init calls are ignored.
			if(m_listener==null){
				m_listener = listener;
			} else {
				if(debug) {
					Debug.Log("[CafeBazaar] listener already seted;");
				}
			}
		}
		
		public void purchasedSuccessful(Purchase purchase) {
			
			Product prod = getProduct(purchase.productId);
			
			if(debug) {
				Debug.Log("[CafeBazaar] purchasedSuccessful: "+purchase.productId+" prodIsNull: "+ (prod==null)+" payloadIsNull: "+ (purchase.payload==null) );
			}
			
			// A purchase counts only if the product is registered here and the payload matches the
			// store's. Anything else is reported as error 16. The listener receives null purchase
			// data.
			if( prod!=null && purchase.payload!=null && purchase.payload.Equals(m_store.payload) ) {
				
				if(m_listener!=null) {
					m_listener.OnPurchased(prod.productId, null);	
				}
			} else {
				purchasedFailed(purchase.productId, 16, "Fraud?");
			}
			
		}
		
		public void purchasedFailed(string productId, int errorCode, string info) {
			if(debug) {
				Debug.Log("[CafeBazaar] purchasedFailed: "+productId+", "+errorCode+", "+info);
			}
			
			// Code 6 becomes a cancel and the listed codes become failures carrying the code as
			// text. Codes 3, 9, 10, 11 and unlisted codes give the listener no callback.
			switch (errorCode) 
			{
			case 1:
			case 2:
			case 4:
			case 5:
				// Example message: The generated Payload in your application is not valid/meaningful
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 6:
				// Example message: User canceled the products purchase
				if(m_listener!=null) {
					m_listener.OnPurchaseCanceled(productId);	
				}
				break;
			case 7:
				// Example message: Unavailable product is requested for purchase
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 8:
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 12:
			case 13:
			case 14:
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 15:
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 16:
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			case 17:
				if(m_listener!=null) {
					m_listener.OnPurchaseFailed(productId, errorCode.ToString());	
				}
				break;
			}
		}
		
		
		public void userHasThisProduct(Purchase purchase) {
			
			if(debug) {
				Debug.Log("[CafeBazaar] user already has product "+purchase.productId+" , token: "+purchase.orderId);
			}
			
			Product prod = getProduct(purchase.productId);
			
			// An owned product goes through the same payload check as a new purchase, so the
			// listener sees it as purchased again.
			if( prod!=null && purchase.payload!=null && purchase.payload.Equals(m_store.payload) ) {
				
				if(m_listener!=null) {
					m_listener.OnPurchased(prod.productId, null);	
				}
			} else {
				purchasedFailed(purchase.productId, 16, "Fraud?");
			}
			
		}
		
		public void failToGetUserInventory(int errorCode, string info) {

			
			if(debug) {
				Debug.Log("[CafeBazaar] failToGetUserInventory: "+errorCode+", "+info);
			}
			
			// Every case only breaks, so inventory errors are just logged.
			switch (errorCode) 
			{
			case 3: 
			case 10: 
				break;
			case 9: 
				break;
			case 11: 
				break;
			case 12:
			case 13:
			case 14:
				break;
			case 15:
				break;
			case 16: 
				break;
			case 17:
				break;
			}
			

		}
		
		/*  
		 *
		1	Invalid payload in purchase request
		2	Application is not correct in Cafe Bazaar api (Meaning from documentation: invalid API version compatibility)
		3	Invalid network request
		4	Item unavailable for this user
		5	Application has loaded with invalid language
		6	User Canceled
		7	Item unavailable in application
		8	User is not loged in
		9	Device has not access to CafeBazaar Api
		10	Invalid network response
		11	User has this item already
		12	Service is busy. Caused on temporarily problems in server side
		13	Informations sender [Overload pressure error]
		14	Service Internal Error
		15	Service internal error? Caused on login error
		16	Manufactured error
		17	Signature Error
		 * 
		 * */
		
		
		
		/// <summary>
		/// Purchases the product.
		/// </summary>
		public void purchaseProduct(string id){
			
			if(debug) {
				Debug.Log("[CafeBazaar] purchaseProduct("+id+")");
			}
			
			Product prod = getProduct( id );
			
			if(prod == null) {
				// An unregistered id fails synchronously with code 7, which is the "unavailable
				// item" code.
				purchasedFailed(id, 7, "Error: product "+id+" not registered in Cafe Bazaar Manager;");
				return;
			}
			
			// Consumables are bought and consumed at once so they can be bought again. Other
			// product types start no purchase.
			if(prod.type == Product.ProductType.Consumable) {
				m_store.BuyAndConsume(prod.productId);
			} else if (prod.type == Product.ProductType.NonConsumable) {
				m_store.BuyProduct(prod.productId);
			}                    
		}
		
		public bool checkInventory() {
			if(debug) {
				Debug.Log("[CafeBazaar] checkInventory: has unfinished ? "+PlayerPrefs.HasKey("Bazaar.PurchaseProduct"));
			}
			
			return  m_store.CheckInventory();
			
		}
		
		
		public Product getProduct( string id ) {
			
			Product res = null;
			
			for(int i = 0, n=products.Length; i < n ; i++ )
			{
				
				// id must not be null. The first match wins, and null is returned when nothing
				// matches.
				if(id.Equals(products[i].productId) ) {
					res = products[i];
					break;
				}
			}
			
			return res;
			
		}
		
		public Product[] getProducts() {
			return products;
		}
		
		
	}

}
