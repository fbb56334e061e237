/*
 * In-app products. UnlockAll is explicitly 1, so no member has the value 0.
 */
namespace InAppPurchasing
{
	public enum InAppProduct
	{
		UnlockAll = 1
	}
}
