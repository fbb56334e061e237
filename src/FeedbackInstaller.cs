using Feedback;
using Zenject;

public class FeedbackInstaller<TController, TChecker> : Installer<FeedbackInstaller<TController, TChecker>>
    where TController : FeedbackController
    where TChecker : IFeedbackRequestChecker
{
    public override void InstallBindings()
    {
        Container.Bind<FeedbackController>().To<TController>().AsSingle();
        // The games ask IFeedbackRequestChecker; PopupVoting injects the checker by its own type.
        Container.BindInterfacesAndSelfTo<TChecker>().AsSingle();
    }
}
