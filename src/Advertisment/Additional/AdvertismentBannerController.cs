using Common.ContentService;

namespace Advertisment.Additional
{
    /// <summary>
    /// Shows a banner unless the content service has ads off or everything unlocked, and hides the
    /// banners when everything gets unlocked.
    /// </summary>
    public class AdvertismentBannerController
    {
        private readonly AdvertismentController _advertismentController;
        private readonly IContentService _contentService;

        public AdvertismentBannerController(AdvertismentController advertismentController, IContentService contentService)
        {
            _advertismentController = advertismentController;
            _contentService = contentService;
            _contentService.OnUnlockAll += HideBanners;
        }

        public void Init(AdType bannerType)
        {
            if (_contentService.AdsEnabled && !_contentService.IsUnlockAll)
            {
                _advertismentController.Show(bannerType);
            }
        }

        public void HideBanners()
        {
            _advertismentController.Hide(AdType.Banner_bottom);
            _advertismentController.Hide(AdType.Banner_top);
        }
    }
}
