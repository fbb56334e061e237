/*
 * In-app store contract. Connection starts the store connection and OnConnectionStateChange
 * reports its state. Purchases go by InAppProduct, while completing a purchase goes by a string
 * product ID.
 */
using System;

namespace InAppPurchasing
{
	public interface IStore
	{
		event Action OnProductListReceived;
		event Action<InAppProduct> OnPurchaseSuccesses;
		event Action OnPurchaseCancel;
		event Action<bool> OnConnectionStateChange;

		StoreType StoreType { get; }

		void Connection();
		void PurchaseProduct(InAppProduct productType);
		void RestorePurchases();
		void ComplitePurchase(string productId);
		void RefreshSubscriptionsData();
	}
}
