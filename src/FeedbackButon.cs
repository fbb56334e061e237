using Common.ContentService;
using Zenject;

public class FeedbackButon : AbstractButton
{
    [Inject]
    private readonly IContentService _contentService;

    protected override void ButtonAction()
    {
        // Mail opens only after the connection check succeeds. Failure has no callback here.
        InternetConnection.CheckConnection(InternetSuccesses, null, InternetConnection.LostInternetMessage.transition);
    }

    private void InternetSuccesses()
    {
        Transition();
    }

    private void Transition()
    {
        Feedback.OpenMailTemplate("support@weltano.example", Feedback.GetFeedbackSubject(), Feedback.GetFeedbackBody(""));
    }
}
