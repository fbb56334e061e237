/*
 * Puts the static Appodeal SDK behind the game's IAdBehavior interface. The game calls Init, then
 * IsAvailable, Show and Hide, and the SDK's interstitial and rewarded-video callbacks come back
 * into this object and are raised again as events tagged with an AdType. Init disables networks
 * and registers this object as the listener before it initializes the SDK with the current consent
 * answer. Consent stays in step through the IAskForConsent events, and while an answer is still
 * missing the consent screen is asked again after each scene load. The only state kept between
 * calls is the tag of the last rewarded Show, which is read when the reward callback arrives.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.SceneManagement;

namespace Advertisment
{
    /// <summary>
    /// Ads through the Appodeal SDK. A rewarded video's reward is raised with the tag it was shown
    /// with, so each caller can tell its own reward.
    /// </summary>
    public class AppodealAdBehavior : IAdBehavior, IInterstitialAdListener, IRewardedVideoAdListener
    {
        /// <summary>
        /// These events are raised from the SDK callbacks below. Only interstitial and
        /// rewarded-video callbacks are registered, so banners never raise any of them.
        /// </summary>
        public event Action OnAdvertismentInit;
        public event Action<AdType> OnLoaded;
        public event Action<AdType> OnFailedLoad;
        public event Action<AdType> OnClosed;
        public event Action<AdType> OnFinished;
        public event Action<AdType> OnShowed;
        public event Action<AdType> OnClicked;
        /// <summary>
        /// Raised right after OnFinished, with the amount cast to int and the tag kept from the
        /// last rewarded Show.
        /// </summary>
        public event OnRewardRecievedDelegate OnRewardRecieved;

        private readonly IAskForConsent _askForConsent;

        /// <summary>
        /// Holds only the latest rewarded tag. A rewarded Show with no tag sets it back to empty,
        /// and a Show of any other type leaves it as it is.
        /// </summary>
        private string _rewardedTag = string.Empty;

        public AppodealAdBehavior(IAskForConsent askForConsent)
        {
            _askForConsent = askForConsent;
        }

        public void Init()
        {
            // Networks are disabled and listeners are set before initialize, so any load callbacks
            // from initialization find this object already registered.
            Consts.DisabledAdNetworks.ForEach(Appodeal.disableNetwork);
            Appodeal.setInterstitialCallbacks(this);
            Appodeal.setRewardedVideoCallbacks(this);
            // An answer given later, on the consent screen, reaches the SDK too.
            _askForConsent.OnConsentAnswer += Appodeal.updateConsent;
            // ConsentResult is read only once, here. Later answers reach the SDK only through the
            // OnConsentAnswer subscription above.
            Appodeal.initialize(ServicesIds.AppodealApiKey, Consts.AdsType, _askForConsent.ConsentResult);
            // Until it is answered, the consent screen is asked as each scene stands (a load drops the open popup).
            if (_askForConsent.IsAskingNeeded())
            {
                SceneManager.sceneLoaded += AskForConsentOnSceneLoaded;
            }
            // Raised synchronously at the end of Init, whether or not any ad has loaded yet.
            OnAdvertismentInit?.Invoke();
        }

        private void AskForConsentOnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Checked again on every load because the answer may have arrived in the meantime.
            // Once no asking is needed, the handler unsubscribes on that load and never runs
            // again.
            if (_askForConsent.IsAskingNeeded())
            {
                _askForConsent.Ask();
            }
            else
            {
                SceneManager.sceneLoaded -= AskForConsentOnSceneLoaded;
            }
        }

        public bool IsAvailable(AdType adType)
        {
            // An AdType outside the four mapped ones reaches the SDK as 0.
            return Appodeal.isLoaded(ToAppodealType(adType));
        }

        public bool Show(AdType adType, string tag = "")
        {
            if (adType == AdType.Rewarded)
            {
                // The tag is stored before the SDK call because the reward callback can follow at
                // any time after show. For example, Show(Rewarded, "coins") followed by
                // onRewardedVideoFinished(5.0, name) raises OnRewardRecieved(5, "coins").
                _rewardedTag = tag;
            }

            // A null or empty tag calls the overload that takes no placement name.
            var shown = string.IsNullOrEmpty(tag) ? Appodeal.show(ToAppodealType(adType)) : Appodeal.show(ToAppodealType(adType), tag);
            if (!shown)
            {
                // This is the only place in this class that raises OnFailedLoad, so the event here
                // means the SDK refused to show the ad.
                OnFailedLoad?.Invoke(adType);
            }

            return shown;
        }

        public void Hide(AdType adType)
        {
            Appodeal.hide(ToAppodealType(adType));
        }

        public void onInterstitialLoaded(bool isPrecache)
        {
            // isPrecache is ignored, so a precache load raises OnLoaded just as a full load does.
            OnLoaded?.Invoke(AdType.Interstitial);
        }

        public void onInterstitialShown()
        {
            OnShowed?.Invoke(AdType.Interstitial);
        }

        public void onInterstitialClosed()
        {
            OnClosed?.Invoke(AdType.Interstitial);
        }

        public void onRewardedVideoLoaded(bool isPrecache)
        {
            OnLoaded?.Invoke(AdType.Rewarded);
        }

        public void onRewardedVideoShown()
        {
            OnShowed?.Invoke(AdType.Rewarded);
        }

        public void onRewardedVideoFinished(double amount, string name)
        {
            OnFinished?.Invoke(AdType.Rewarded);
            // The int cast drops the fraction, so 2.9 gives 2. The reward name is dropped, and
            // _rewardedTag is not cleared afterwards.
            OnRewardRecieved?.Invoke((int)amount, _rewardedTag);
        }

        public void onRewardedVideoClosed(bool finished)
        {
            // finished is ignored, so a video closed early still raises OnClosed. Only
            // onRewardedVideoFinished grants the reward.
            OnClosed?.Invoke(AdType.Rewarded);
        }

        /// <summary>
        /// Maps the game's AdType to the SDK's ad-type constants. Any other value gives 0.
        /// </summary>
        private static int ToAppodealType(AdType adType)
        {
            switch (adType)
            {
                case AdType.Banner_bottom:
                    return Appodeal.BANNER_BOTTOM;
                case AdType.Banner_top:
                    return Appodeal.BANNER_TOP;
                case AdType.Rewarded:
                    return Appodeal.REWARDED_VIDEO;
                case AdType.Interstitial:
                    return Appodeal.INTERSTITIAL;
                default:
                    return 0;
            }
        }
    }
}
