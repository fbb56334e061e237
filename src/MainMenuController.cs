/*
 * Sets up the main menu. It clears the basement and brushwood completion flags, puts the
 * characters in idle, shows the car only on 16:9 and 2:1 screens and starts the bottom banner. It
 * shows an interstitial when arriving from another scene without unlock-all, and again when the
 * settings popup closes unless the rate flag in PlayerPrefs is set.
 */
using System.Collections.Generic;
using Advertisment;
using Advertisment.Additional;
using Analytics;
using Common.ContentService;
using InAppPurchasing;
using Localization;
using ParentalControl;
using UnityEngine;
using Zenject;


public class MainMenuController : MonoBehaviour
{
    [Inject] private readonly IAdsService _adService;
    [Inject] private readonly AdvertismentBannerController _bannerController;
    [Inject] private readonly IContentService _contentService;
    [Inject] private readonly PopupManager _popupManager;
    [Inject] private readonly LevelChanger _levelChanger;
    
    [SerializeField] private Transform car;

    [SerializeField] private List<PicnicAbstractCharacter> _chars = new List<PicnicAbstractCharacter>();

    /// <summary>
    /// The handler is paired with OnDisable, so popups closing while the menu is disabled are
    /// ignored.
    /// </summary>
    private void OnEnable()
    {
        _popupManager.OnPopupClose += OnPopupClosed;
    }

    private void OnDisable()
    {
        _popupManager.OnPopupClose -= OnPopupClosed;
    }

    private void Start()
    {
        GameController.BasementGameComplete = false;
        GameController.BrushwoodGameComplete = false;

        _chars.ForEach(character => character.StandIdle());

        car.gameObject.SetActive(DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_16x9 || DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_2x1);

        // No ad on the first arrival, while PreviousScene is still Undefined, or when all content
        // is unlocked.
        if (_levelChanger.PreviousScene != LevelId.Undefined && !_contentService.IsUnlockAll)
        {
            _adService.ShowInterstitialRewardAd();
        }
        
        _bannerController.Init(AdType.Banner_bottom);
    }

    private void OnPopupClosed(PopupId popupId)
    {
        // The flag is reset to 0 after every popup close, so a set flag suppresses the settings ad
        // only once.
        if (popupId == PopupId.Settings && PlayerPrefs.GetInt("EscFromSettingsWithRate") == 0)
        {
            _adService.ShowInterstitialRewardAd();
        }

        PlayerPrefs.SetInt("EscFromSettingsWithRate", 0);
    }
}
