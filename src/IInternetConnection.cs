/*
 * Connectivity contract: CheckConnection takes success and fail callbacks, and
 * ShowLostInternetMessage takes an optional close callback.
 */
using System;

public interface IInternetConnection
{
    bool IsInternetExists { get; }
    void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage messageType = LostInternetMessage.none);
    void ShowLostInternetMessage(LostInternetMessage messageType, Action onClose = null);
}
