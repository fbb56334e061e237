/*
 * Keeps the UI locker engaged, with this monitor as owner, for exactly as long as the ad service
 * reports an ad in progress.
 */
using Advertisment;
using ThreeCatsPicnik.UI;
using UnityEngine;
using Zenject;


namespace DormeVio
{
	public class UiLockerMonitor : MonoBehaviour
	{
		[Inject] private readonly IUiLocker _uiLocker;
		[Inject] private readonly IAdService _adService;

		#region UnityMethods

		private void Awake()
		{
			// Releases any lock this monitor might hold at start; unlocking an owner that holds no
			// lock has no effect.
			_uiLocker.ChangeLockState(this, false);
			_adService.AdsStateChanged += OnAdsStateChangeHandler;
		}

		private void OnDestroy()
		{
			_adService.AdsStateChanged -= OnAdsStateChangeHandler;
		}

		#endregion

		private void OnAdsStateChangeHandler(bool state)
		{
			_uiLocker.ChangeLockState(this, state);
		}
	}
}
