/*
 * Registers the app-wide services in the Zenject container. These cover shared submodules, push
 * notifications, rating, ads, parental control, feedback, popups, localization, sound,
 * connectivity, in-app purchases, content, level loading, consent, analytics and back-button
 * handling. Most bindings are AsSingle, giving one shared instance. NonLazy ones are created at
 * install time, and prefab-backed ones instantiate the serialized prefab.
 */
using Advertisment;
using Advertisment.Additional;
using Analytics;
using Common.ContentService;
using InAppPurchasing;
using Localization;
using ParentalControl;
using PushNotifications;
using SoundsFramework;
using UnityEngine;
using Zenject;


public class GlobalInstaller : MonoInstaller
{
    [SerializeField] private GameObject _connectionToStoreScreenPrefab;
    [SerializeField] private GameObject _popupCameraPrefab;
    [SerializeField] private GameObject _loadScreenPrefab;

    public override void InstallBindings()
    {
        Installer<CommonSubmoduleInstaller>.Install(Container);
                
        Installer<LocalPushNotificationInstaller<CatsPushController, LocalPushRequestChecker>>.Install(Container);
        Installer<GlobalPushNotificationInstaller>.Install(Container);
        
        // BindInterfacesAndSelfTo makes the type resolvable both by its own type and by each
        // interface it implements. This includes Zenject lifecycle interfaces such as
        // IInitializable.
        Container.BindInterfacesAndSelfTo<RateController>().AsSingle();

        Installer<AdvertismentInstaller<AdvertismentController, AppodealAdBehavior>>.Install(Container);
        Container.Bind<IAdsService>().To<AdsService>().AsSingle();
        Installer<ParentalControlInstaller<WithoutParentalControl>>.Install(Container);
        Installer<FeedbackInstaller<FeedbackController, LocalFeedbackRequestChecker>>.Install(Container);
        
        Container.Bind<PopupManager>().FromComponentInNewPrefab(_popupCameraPrefab).AsSingle();

        Installer<LocalizationInstaller<GoogleSheetsLocalizationController>>.Install(Container);
        
        Container.BindInterfacesAndSelfTo<SoundSavedSettings>().AsSingle();
        // Any request for SoundManager receives a PicnicSoundManager added to a new GameObject.
        Container.Bind<SoundManager>().To<PicnicSoundManager>().FromNewComponentOnNewGameObject().AsSingle();
        
        Installer<InternetConnectionInstaller<InternetConnection>>.Install(Container);
        InAppPurchasingInstaller.Install(Container, _connectionToStoreScreenPrefab);
        
        Installer<ContentServiceInstaller>.Install(Container);

        Container.Bind<LevelChanger>().AsSingle();
        Container.Bind<LoadscreenManager>().FromComponentInNewPrefab(_loadScreenPrefab).AsSingle();

        Container.Bind<IAskForConsent>().To<AskForConsent>().AsSingle();
        Container.BindInterfacesAndSelfTo<ScreenNeverSleep>().AsSingle().NonLazy();

        Container.Bind<IAnalyticsService>().To<AppMetricaService>().AsSingle();
        Container.BindInterfacesAndSelfTo<AnalyticsBaseEventsSender>().AsSingle();
        
        // Builds and injects a CharacterConfigHolder now, but binds nothing, so the container
        // cannot resolve it later.
        Container.Instantiate<CharacterConfigHolder>();
        Container.BindInterfacesAndSelfTo<BackButtonController>().AsSingle();
        
        // The cheat panel exists only in development builds and is created immediately.
        if (Debug.isDebugBuild)
        {
            Container.Bind<CheatPanel>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        }
    }
}
