/*
 * Store platforms, with None as 0 when no store is set.
 */
namespace InAppPurchasing
{
	public enum StoreType
	{
		None = 0,
		AppStore,
		GooglePlay,
		Amazon
	}
}
