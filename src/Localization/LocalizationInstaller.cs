using Zenject;

namespace Localization
{
    public class LocalizationInstaller<T> : Installer<LocalizationInstaller<T>> where T : ILocalizationController
    {
        public override void InstallBindings()
        {
            // Made at install, so it hears every language change from the first one on; bound to its
            // interfaces, so the container disposes of it when the project goes away.
            Container.BindInterfacesAndSelfTo<T>().AsSingle().NonLazy();
        }
    }
}
