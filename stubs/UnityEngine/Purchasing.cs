/*
 * Plain stand-in for the store's billing (namespace UnityEngine.Purchasing); it answers every
 * purchase as not paid. Only what Purchaser calls: a store that takes a purchase request for a
 * product id and reports the answer to its listener at once. No network.
 */
namespace UnityEngine.Purchasing
{
	public interface IStoreListener
	{
		void OnPurchaseCompleted(string productId);
		void OnPurchaseFailed(string productId);
	}

	public class StoreController
	{
		private readonly IStoreListener listener;

		public StoreController(IStoreListener listener)
		{
			this.listener = listener;
		}

		public void InitiatePurchase(string productId)
		{
			listener.OnPurchaseFailed(productId);
		}
	}
}
