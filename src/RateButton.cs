using UnityEngine.UI;
using Zenject;
using UnityEngine;

public class RateButton : AbstractButton 
{
	[Inject]
	private IInternetConnection _internetConnection;

	[Inject]
	private RateController _rateController;

	protected override void ButtonAction()
	{
		Debug.Log("rate button pressed");
		// Rating starts only after the connection check passes. Otherwise the lost-internet
		// message is shown.
		// The settings popup is then left after a rate: MainMenuController shows no interstitial on its close.
		_internetConnection.CheckConnection(() =>
		{
			PlayerPrefs.SetInt("EscFromSettingsWithRate", 1);
			_rateController.RateNow();
		}, null, LostInternetMessage.transition);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}
}
