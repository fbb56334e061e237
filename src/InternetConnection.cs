using System;
using System.Collections.Generic;
using Localization;
using UnityEngine;

/// <summary>
/// Reachability as the engine reports it. A failed check runs the fail callback and shows the
/// lost-internet message of its kind as a system dialog; the kind none shows nothing (popups poll
/// with it).
/// </summary>
public class InternetConnection : IInternetConnection
{
    private readonly ISystemDialogService _systemDialogService;
    private readonly ILocalizationController _localizationController;

    public InternetConnection(ISystemDialogService systemDialogService, ILocalizationController localizationController)
    {
        _systemDialogService = systemDialogService;
        _localizationController = localizationController;
    }

    public bool IsInternetExists => IsInternetReachable();

    /// <summary>
    /// The older static callers (Advertisment.AdService) read the same reachability.
    /// </summary>
    public static bool IsInternetReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage messageType = LostInternetMessage.none)
    {
        if (IsInternetExists)
        {
            onSuccess();
            return;
        }

        if (messageType != LostInternetMessage.none)
        {
            ShowLostInternetMessage(messageType);
        }

        // Most callers pass null: nothing to do for them but the message.
        onFail?.Invoke();
    }

    /// <summary>
    /// The text is Common.LostInternet.{kind}; its one button and a dismiss both run onClose.
    /// </summary>
    public void ShowLostInternetMessage(LostInternetMessage messageType, Action onClose = null)
    {
        _systemDialogService.Show(new MobileSystemDialog(
            _localizationController.GetText("Common.Allert.Attention"),
            _localizationController.GetText("Common.LostInternet." + messageType),
            new List<MobileSystemDialogButton>
            {
                new MobileSystemDialogButton(_localizationController.GetText("Common.LostInternet.OkButton"), onClose)
            },
            onClose));
    }
}
