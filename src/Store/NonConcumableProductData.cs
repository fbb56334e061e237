/*
 * Describes a non-consumable product: always active, empty default price and currency, with its
 * purchased flag kept in prefs under a key derived from PrefsName.
 */
using UnityEngine.Purchasing;

namespace InAppPurchasing
{
	public sealed class NonConcumableProductData : AbstractProductData
	{
		/// <summary>
		/// For a PrefsName of "x", the key becomes "x_ADD".
		/// </summary>
		private const string IsPurcasedPrefsFormat = "{0}_ADD";

		private SerializedPrefsBool _isPurchased;

		public bool IsPurchased { get => _isPurchased.Value; set => _isPurchased.Value = value; }

		public NonConcumableProductData(InAppProduct inApp, string inAppId, System.Action onPurchaseAction)
			: base(inApp, inAppId, true, string.Empty, string.Empty, onPurchaseAction)
		{
			ProductType = ProductType.NonConsumable;
			_isPurchased = new SerializedPrefsBool(string.Format(IsPurcasedPrefsFormat, PrefsName), false);
		}
	}
}
