using Advertisment.Additional;
using Zenject;

namespace Advertisment
{
    /// <summary>
    /// Binds the ad behavior, the controller that the game injects as AdvertismentController, and
    /// the banner controller over it.
    /// </summary>
    public class AdvertismentInstaller<TController, TBehavior> : Installer<AdvertismentInstaller<TController, TBehavior>>
        where TController : AdvertismentController
        where TBehavior : IAdBehavior
    {
        public override void InstallBindings()
        {
            Container.Bind<IAdBehavior>().To<TBehavior>().AsSingle();
            Container.Bind<AdvertismentController>().To<TController>().AsSingle();
            Container.Bind<AdvertismentBannerController>().AsSingle();
        }
    }
}
