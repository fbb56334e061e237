using UnityEngine;
using Zenject;

namespace Store
{
	public class InAppRestorePurchasesButton : AbstractButton
	{
		[Inject] private readonly IContentService _contentService;

		private void Start()
		{
			// The button deactivates its own object at start, so it begins hidden.
			gameObject.SetActive(false);
		}

		protected override void ButtonPressed()
		{
			InAppController.RestorePurchases();
		}
	}
}
