using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing;

namespace InAppPurchasing
{
	/// <summary>
	/// Subscription product record; not sealed, unlike the other product records.
	/// </summary>
	public class SubscriptionProductData : AbstractProductData
	{
		public int Mounths;

		private List<SubscriptionPeriodData> _periods = new List<SubscriptionPeriodData>();

		public SubscriptionProductData(InAppProduct inApp, string inAppId, bool isActive, string defaultPrice, string defaultCurrency, System.Action onPurchaseAction) 
			: base(inApp, inAppId, isActive, defaultPrice, defaultCurrency, onPurchaseAction)
		{			
			ProductType = ProductType.Subscription;
		}

		/// <summary>
		/// Active while the present moment lies in one of the periods the store last reported.
		/// </summary>
		public bool IsSubscriptionActive => _periods.Any(a => a.Start <= DateTime.UtcNow && DateTime.UtcNow < a.End);

		public void Refresh(List<SubscriptionPeriodData> periods)
		{
			_periods = periods;
		}
	}
}
