// Stand-in for Unity Analytics: logs each transaction it is sent.
namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Debug.Log("Analytics transaction: " + productId + " " + amount + " " + currency);
		}
	}
}
