using Zenject;

/// <summary>
/// The common services that the scenes inject and that nothing else binds.
/// </summary>
public class CommonSubmoduleInstaller : Installer<CommonSubmoduleInstaller>
{
    public override void InstallBindings()
    {
        Container.BindInterfacesTo<DebugService>().AsSingle();
        Container.Bind<ISystemDialogService>().To<SystemDialogService>().AsSingle();
        // An ITickable too: bound to its interfaces, so the container ticks it every frame.
        Container.BindInterfacesTo<TextInput>().AsSingle();
        // A MonoBehaviour for its Update and OnApplicationPause, and an IInitializable.
        Container.BindInterfacesAndSelfTo<AppTimeCounterService>().FromNewComponentOnNewGameObject().AsSingle();
    }
}
