using Zenject;

namespace PushNotifications
{
    /// <summary>
    /// Binds the game's push controller in place of PushController, and its push request checker both as
    /// IPushRequestChecker and as itself.
    /// </summary>
    public class LocalPushNotificationInstaller<TController, TChecker> : Installer<LocalPushNotificationInstaller<TController, TChecker>>
        where TController : PushController
        where TChecker : IPushRequestChecker
    {
        public override void InstallBindings()
        {
            Container.Bind<PushController>().To<TController>().AsSingle();
            Container.BindInterfacesAndSelfTo<TChecker>().AsSingle();
        }
    }
}
