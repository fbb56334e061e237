/*
 * Opens a prefilled support email when the button is pressed, but only after the injected
 * connection check reports success. The subject and body come from the injected feedback
 * controller, with an empty string passed as the body argument.
 */
using Common.ContentService;
using Zenject;

public class FeedbackButon : AbstractButton
{
    [Inject]
    private readonly IContentService _contentService;
    [Inject] private readonly IInternetConnection _internetConnection;
    [Inject] private readonly FeedbackController _feedbackController;

    protected override void ButtonAction()
    {
        // The mail opens only when CheckConnection invokes the success callback; null is passed in
        // the second callback slot.
        _internetConnection.CheckConnection(InternetSuccesses, null, LostInternetMessage.transition);
    }

    private void InternetSuccesses()
    {
        Transition();
    }

    private void Transition()
    {
        _feedbackController.OpenMailTemplate("support@weltano.example", _feedbackController.GetFeedbackSubject(), _feedbackController.GetFeedbackBody(""));
    }
}
