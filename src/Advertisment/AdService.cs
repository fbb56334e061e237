/*
 * Wraps an advertisement controller so that only one rewarded or interstitial ad runs at a time,
 * and reports its outcome through one-shot success or failure callbacks. A show call stores the
 * callbacks and marks an ad in progress. It then either fails at once or subscribes to the
 * controller's events for that ad type. Load failures and rewards only set flags; the matching
 * close event unsubscribes and decides the outcome. Each outcome clears the stored state before
 * its callback runs, and every change of the in-progress flag is raised through AdsStateChanged.
 */
using System;

namespace Advertisment
{
    public class AdService : IAdService, IDisposable
    {
        /// <summary>
        /// Starts with an empty handler, so the Invoke in the AdInProgress setter never meets a
        /// null delegate.
        /// </summary>
        public event Action<bool> AdsStateChanged = state => { };
        public AdService(AdvertismentController advertisementController)
        {
            _advertisementController = advertisementController;
        }

        #region Propperties

        public bool AdInProgress
        {
            get => adInProgress;
            // Raises AdsStateChanged only on a real change, so a refused show raises true and then
            // false, never a repeat.
            private set
            {
                if (adInProgress == value)
                {
                    return;
                }

                adInProgress = value;
                AdsStateChanged.Invoke(adInProgress);
            }
        }

        #endregion
        
        private readonly AdvertismentController _advertisementController;
        
        private bool adInProgress;
        private Action onSuccessCallback;
        private Action onFailedCallback;
        private bool rewardReceived;
        private bool adLoadFailed;
        private static Action<bool> adsStateHandler;

        #region Public

        /// <summary>
        /// Detaches both listener sets, whichever ad is active, if any; it does not invoke the
        /// stored callbacks.
        /// </summary>
        public void Dispose()
        {
            RemoveInterstitialAdsEventsListeners();
            RemoveRewardAdsEventsListeners();
        }

        public void ShowRewardAd(Action onSuccess = null, Action onFailed = null)
        {
            // A request made while an ad is showing is dropped silently, and neither of its
            // callbacks runs.
            if (AdInProgress)
            {
                return;
            }

            SetupAd(onSuccess, onFailed);

            // This runs after SetupAd, so a refusal goes through OnAdFailed, which resets the
            // state and runs onFailed before this method returns.
            if (!CanAdBeShown(AdType.Rewarded))
            {
                OnAdFailed();
                return;
            }

            // Listeners are attached only after the check, so a refused ad leaves no subscriptions
            // behind.
            AddRewardAdsEventsListeners();
            _advertisementController.Show(AdType.Rewarded, string.Empty);
        }

        public void ShowInterstitialAd(Action onSuccess = null, Action onFailed = null)
        {
            if (AdInProgress)
            {
                return;
            }

            SetupAd(onSuccess, onFailed);

            if (!CanAdBeShown(AdType.Interstitial))
            {
                OnAdFailed();
                return;
            }

            AddInterstitialAdsEventsListeners();
            _advertisementController.Show(AdType.Interstitial, string.Empty);
        }

        #endregion

        #region Private

        private bool CanAdBeShown(AdType adType)
        {
            return InternetConnection.IsInternetReachable() && _advertisementController.IsAvailable(adType);
        }

        private void AddInterstitialAdsEventsListeners()
        {
            _advertisementController.OnFailedLoad += OnInterstitialAdLoadFailed;
            _advertisementController.OnClosed += OnInterstitialAdClosed;
        }

        private void RemoveInterstitialAdsEventsListeners()
        {
            _advertisementController.OnFailedLoad -= OnInterstitialAdLoadFailed;
            _advertisementController.OnClosed -= OnInterstitialAdClosed;
        }

        private void AddRewardAdsEventsListeners()
        {
            _advertisementController.OnFailedLoad += OnRewardAdLoadFailed;
            _advertisementController.OnClosed += OnRewardAdClosed;
            _advertisementController.OnRewardRecieved += OnAdRewardReceived;
        }

        private void RemoveRewardAdsEventsListeners()
        {
            _advertisementController.OnFailedLoad -= OnRewardAdLoadFailed;
            _advertisementController.OnClosed -= OnRewardAdClosed;
            _advertisementController.OnRewardRecieved -= OnAdRewardReceived;
        }

        /// <summary>
        /// Filters by type, so load failures reported for other ad types do not mark this ad as
        /// failed.
        /// </summary>
        private void OnInterstitialAdLoadFailed(AdType adType)
        {
            if (adType != AdType.Interstitial)
            {
                return;
            }

            adLoadFailed = true;
        }

        private void OnAdRewardReceived(int amount, string name)
        {
            rewardReceived = true;
        }

        private void OnRewardAdLoadFailed(AdType adType)
        {
            if (adType != AdType.Rewarded)
            {
                return;
            }

            adLoadFailed = true;
        }

        /// <summary>
        /// Only the close event ends a rewarded flow. Listeners are removed first, and then a load
        /// failure or a missing reward both count as failure: an ad closed before OnRewardRecieved
        /// fired gives onFailed.
        /// </summary>
        private void OnRewardAdClosed(AdType adType)
        {
            if (adType != AdType.Rewarded)
            {
                return;
            }

            RemoveRewardAdsEventsListeners();

            if (adLoadFailed)
            {
                OnAdFailed();
                return;
            }
            
            if (!rewardReceived)
            {
                OnAdFailed();
                return;
            }

            OnAdSuccess();
        }

        /// <summary>
        /// Interstitials have no reward, so closing counts as success unless a load failure was
        /// flagged.
        /// </summary>
        private void OnInterstitialAdClosed(AdType adType)
        {
            if (adType != AdType.Interstitial)
            {
                return;
            }

            RemoveInterstitialAdsEventsListeners();

            if (adLoadFailed)
            {
                OnAdFailed();
                return;
            }

            OnAdSuccess();
        }

        /// <summary>
        /// Clears flags left over from any earlier ad before the new one starts.
        /// </summary>
        private void SetupAd(Action onSuccess, Action onFailed)
        {
            AdInProgress = true;
            rewardReceived = false;
            adLoadFailed = false;
            onSuccessCallback = onSuccess;
            onFailedCallback = onFailed;
        }

        private void ClearAdSetup()
        {
            rewardReceived = false;
            adLoadFailed = false;
            onSuccessCallback = null;
            onFailedCallback = null;
            AdInProgress = false;
        }

        /// <summary>
        /// The callback is copied and the state cleared before it runs, so the callback sees
        /// AdInProgress false and can start another ad without being dropped or overwriting its own
        /// callbacks.
        /// </summary>
        private void OnAdSuccess()
        {
            var callback = onSuccessCallback;

            ClearAdSetup();

            callback?.Invoke();
        }

        private void OnAdFailed()
        {
            var callback = onFailedCallback;
            
            ClearAdSetup();
            
            callback?.Invoke();
        }

        #endregion
    }
}
