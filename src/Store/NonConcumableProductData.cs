namespace Store
{
	public sealed class NonConcumableProductData : AbstractProductData
	{
		private const string IsPurcasedPrefsFormat = "{0}_ADD";

		public SerializedPrefsBool IsPurchased;

		public NonConcumableProductData(InAppProduct inApp, string inAppId, bool isActive, 
			                            string defaultPrice, string defaultCurrency, System.Action onPurchaseAction)
			: base(inApp, inAppId, isActive, defaultPrice, defaultCurrency, onPurchaseAction)
		{
			ProductType = InAppProductType.NonConsumable;
			// Ownership flag stored under PrefsName with "_ADD" appended, defaulting to false.
			IsPurchased = new SerializedPrefsBool(string.Format(IsPurcasedPrefsFormat, PrefsName), false);
		}
	}
}
