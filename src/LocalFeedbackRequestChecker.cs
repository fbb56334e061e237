/*
 * Decides whether to ask for feedback: it asks only when voting is available, no feedback has
 * succeeded, and the completed-cycle count is 2 or 4 with no stored shown flag for that cycle.
 * SetShowed writes that flag, keyed by the current count.
 */
using UnityEngine;
using Zenject;

public class LocalFeedbackRequestChecker : Feedback.IFeedbackRequestChecker
{
	/// <summary>
	/// {0} takes the cycle number, so cycle 2 gives FEEDBACK_REQUESTSHOWED_ON_CYCLE_2.
	/// </summary>
	private const string FeedbackRequestShowedOnCyclePrefs = "FEEDBACK_REQUESTSHOWED_ON_CYCLE_{0}"; 

	[Inject]
	private RateController _rateController;

	[Inject]
    private FeedbackController _feedbackController;

    public bool CheckFeedbackRequest()
	{
		if (!_rateController.IsVotingAvailibale.Value || _feedbackController.FeedbackRequestSuccess)
        {
			return false;
        }
		
		return NeedShowOnCycle(2) || NeedShowOnCycle(4);
	}

    bool NeedShowOnCycle(int cycleId)
    {
        return GameController.CompletedGameCycles.Value == cycleId && !IsShowedOnCycle(cycleId);
    }

    bool IsShowedOnCycle(int cycleId)
    {
        return new SerializedPrefsBool(string.Format(FeedbackRequestShowedOnCyclePrefs, cycleId), false).Value;
    }

    public void SetShowed()
    {
        new SerializedPrefsBool(string.Format(FeedbackRequestShowedOnCyclePrefs, GameController.CompletedGameCycles.Value), false).Value = true;
    }
}
