/*
 * Adds a localized price-per-day line, for a multi-month subscription, to the base product button.
 */
using SmartLocalization;
using UnityEngine;
namespace Store
{
	public class InAppPurchaseSubscribeButton : InAppPurchaseProductButton
	{
		[SerializeField] private int _monthCount;
		[SerializeField] private tk2dTextMesh _pricePerDayLabel;

		protected override void PriceRefresh()
		{
			base.PriceRefresh();
			float price = float.Parse(_productData.FormattedPrice);
			// A month counts as 30 days, so a price of 29.99 over 3 months gives 29.99/90, shown
			// as "0.33".
			_pricePerDayLabel.text = string.Format(
				LanguageManager.Instance.GetTextValue("Store.Subscribe.Desc"),
				LanguageManager.Instance.GetTextValue("Store.Subscribe.Desc.Currency"),
				(price / _monthCount / 30).ToString("#0.00"));
		}
	}
}
