using Zenject;

namespace ParentalControl
{
    /// <summary>
    /// Binds the parental control that guards the grown-up transitions.
    /// </summary>
    public class ParentalControlInstaller<T> : Installer<ParentalControlInstaller<T>> where T : IParentalControl
    {
        public override void InstallBindings()
        {
            Container.Bind<IParentalControl>().To<T>().AsSingle();
        }
    }
}
