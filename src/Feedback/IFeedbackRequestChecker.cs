/*
 * Single bool check that decides whether to request user feedback.
 */
namespace Feedback
{
    public interface IFeedbackRequestChecker
    {
        bool CheckFeedbackRequest();
    }
}
