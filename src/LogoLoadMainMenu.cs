/*
 * Starts the logo sequence and loads the main menu when LogoController reports its end. China
 * builds open the store connection first.
 */
using Advertisment;
using Analytics;
using Common.ContentService;
using InAppPurchasing;
using Localization;
using Logo.DefaultScreens;
using ParentalControl;
using PushNotifications;
using UnityEngine;
using Zenject;

public class LogoLoadMainMenu : MonoBehaviour
{
    [Inject] private readonly IContentService _contentService;
    [Inject] private readonly InAppController _inAppController;
    [Inject] private readonly LevelChanger _levelChanger;
    
    [SerializeField] private LogoController _logoController;

    private void Start()
    {
        if (_contentService.BuildType == BuildType.CHINA)
        {
            _inAppController.Store.Connection();
        }
        
        // The handler is attached before the cycle starts, so an end raised during StartLogoCycle
        // is still handled.
        _logoController.OnEnd += LogoEndHandler;

        _logoController.StartLogoCycle();
    }

    private void LogoEndHandler()
    {
        // Detaching first means a repeated OnEnd cannot start a second load.
        _logoController.OnEnd -= LogoEndHandler;
        _levelChanger.StartLoadLevel(LevelId.MainMenu);
    }
}
