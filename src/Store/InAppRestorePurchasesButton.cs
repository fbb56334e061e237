/*
 * Asks the injected in-app controller to restore purchases when pressed, but hides its own object
 * on Start.
 */
using Common.ContentService;
using InAppPurchasing;
using UnityEngine;
using Zenject;

namespace Store
{
	public class InAppRestorePurchasesButton : AbstractButton
	{
		[Inject] private readonly IContentService _contentService;
		[Inject] private readonly InAppController _inAppController;

		private void Start()
		{
			// The button stays hidden unless other code reactivates it.
			gameObject.SetActive(false);
		}

		protected override void ButtonPressed()
		{
			_inAppController.RestorePurchases();
		}
	}
}
