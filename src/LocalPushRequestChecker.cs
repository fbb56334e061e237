/*
 * CheckPushRequest always returns false. SetShowed still stores a persisted shown flag keyed by
 * the current completed-cycle count, and NeedShowOnCycle is true only when that count equals the
 * given cycle and its flag is unset.
 */
using UnityEngine;
using PushNotifications;
using Zenject;

public class LocalPushRequestChecker : IPushRequestChecker
{
    private const string PushRequestShowedOnCyclePrefs = "PUSH_REQUESTSHOWED_ON_CYCLE_{0}";

    [Inject]
    private readonly PushController _pushController;

    public bool CheckPushRequest()
    {
        return false;
	}

	bool NeedShowOnCycle(int cycleId)
	{
		return GameController.CompletedGameCycles.Value == cycleId && !IsShowedOnCycle(cycleId);
	}

	bool IsShowedOnCycle(int cycleId)
	{
		return new SerializedPrefsBool(string.Format(PushRequestShowedOnCyclePrefs, cycleId), false).Value;
	}

    public void SetShowed()
    {
        new SerializedPrefsBool(string.Format(PushRequestShowedOnCyclePrefs, GameController.CompletedGameCycles.Value), false).Value = true;
    }
}
