using UnityEngine;

/// <summary>
/// The rating in the store: RateNow opens the game's store page. Voting is available until the
/// user has gone to the store page or sent feedback from the rate popup; it is kept in prefs.
/// </summary>
public class RateController
{
    private readonly SerializedPrefsBool _isVotingAvailibale = new SerializedPrefsBool("Rate.IsVotingAvailable", true);

    public SerializedPrefsBool IsVotingAvailibale
    {
        get { return _isVotingAvailibale; }
    }

    public void RateNow()
    {
        _isVotingAvailibale.Value = false;
        Application.OpenURL(ServicesIds.VotingURL);
    }
}
