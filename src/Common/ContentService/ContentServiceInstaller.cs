using Zenject;

namespace Common.ContentService
{
    public class ContentServiceInstaller : Installer<ContentServiceInstaller>
    {
        /// <summary>
        /// The build type of the game (a build setting). Premium builds sell and show nothing, so
        /// they get PaidContentService; the others get FreeContentService.
        /// </summary>
        public static BuildType BuildType { get; set; } = BuildType.Freemium;

        public override void InstallBindings()
        {
            Container.Bind<FullVersionInAppHandler>().AsSingle();

            if (BuildType == BuildType.Premium)
            {
                Container.Bind<IContentService>().To<PaidContentService>().AsSingle();
            }
            else
            {
                Container.Bind<IContentService>().To<FreeContentService>().AsSingle();
            }
        }
    }
}
