using Common.ContentService;

namespace Advertisment
{
    /// <summary>
    /// The ads that the game's rules ask for. None is shown when the content service has ads off
    /// or everything unlocked.
    /// </summary>
    public class AdsService : IAdsService
    {
        private readonly AdvertismentController _advertismentController;
        private readonly IContentService _contentService;

        public AdsService(AdvertismentController advertismentController, IContentService contentService)
        {
            _advertismentController = advertismentController;
            _contentService = contentService;
        }

        /// <summary>
        /// Set when a level is left so that the next game's start shows an ad.
        /// </summary>
        public bool IsNeedAdsOnLoad { get; set; }

        public bool ShowInterstitialAd()
        {
            return Show(AdType.Interstitial);
        }

        public bool ShowRewardAd()
        {
            return Show(AdType.Rewarded);
        }

        /// <summary>
        /// An interstitial, or a rewarded video in its place when no interstitial is loaded.
        /// </summary>
        public bool ShowInterstitialRewardAd()
        {
            return Show(AdType.Interstitial) || Show(AdType.Rewarded);
        }

        private bool Show(AdType adType)
        {
            if (!_contentService.AdsEnabled || _contentService.IsUnlockAll || !_advertismentController.IsAvailable(adType))
            {
                return false;
            }

            return _advertismentController.Show(adType);
        }
    }
}
