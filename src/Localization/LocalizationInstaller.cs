using Zenject;

namespace Localization
{
    public class LocalizationInstaller<T> : Installer<LocalizationInstaller<T>> where T : ILocalizationController
    {
        public override void InstallBindings()
        {
            // Made at install, so it hears every language change from the first one on.
            Container.Bind<ILocalizationController>().To<T>().AsSingle().NonLazy();
        }
    }
}
