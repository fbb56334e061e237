/*
 * Describes a consumable in-app product; it passes every argument to the base class and only sets
 * the product type.
 */
using UnityEngine.Purchasing;
namespace InAppPurchasing
{
	public sealed class ConcumableProductData : AbstractProductData
	{
		public ConcumableProductData(InAppProduct inApp, string inAppId, bool isActive, 
									 string defaultPrice, string defaultCurrency, System.Action onPurchaseAction) 
			: base(inApp, inAppId, isActive, defaultPrice, defaultCurrency, onPurchaseAction)
		{
			ProductType = ProductType.Consumable;
		}
	}
}
