using UnityEngine.Purchasing;

namespace Store
{
	/// <summary>
	/// Subscription product record; not sealed, unlike the other product records.
	/// </summary>
	public class SubscriptionProductData : AbstractProductData
	{
		public SubscriptionProductData(InAppProduct inApp, string inAppId, bool isActive, string defaultPrice, string defaultCurrency, System.Action onPurchaseAction) 
			: base(inApp, inAppId, isActive, defaultPrice, defaultCurrency, onPurchaseAction)
		{			
			ProductType = InAppProductType.Subscription;
		}
	}
}
