/*
 * Full-version purchase popup. It reports being shown to analytics in Start and listens for
 * purchase success only while enabled. On success it calls CharacterConfig.PurchaseSuccess and
 * closes the popup. If a road character was queued in the static characterForUnlock, it also
 * restricts character selection and flags that character to be chosen once the popup closes.
 */
using JetBrains.Annotations;
using TMPro;
using Zenject;
using InAppPurchasing;
using UnityEngine;
using Games.Road;
using Games;

public class PopupFullVersion : PopupScreenWindow
{
    public static RoadCharacter characterForUnlock;

    [Inject]
    private readonly InAppController _inAppController;
    [Inject]
    private readonly InAppDictionary _inAppDictionary;
    [Inject]
    private readonly PopupManager _popupManager;
    [Inject]
    private readonly Analytics.AnalyticsBaseEventsSender _baseEventsSender;

    #region  Unity

    private void Start()
    {
        _baseEventsSender.ReportFullVersionPopupShowed();
    }

    private void OnEnable()
    {
        _inAppController.OnPurchaseSuccesses += OnPurchaseSuccess;
    }

    private void OnDisable()
    {
        _inAppController.OnPurchaseSuccesses -= OnPurchaseSuccess;
        // The static field is cleared on disable, so a queued character does not carry over to the
        // next time the popup opens.
        characterForUnlock = null;
    }

    #endregion

    private void OnPurchaseSuccess(InAppProduct product)
    {
        CharacterConfig.PurchaseSuccess();
        _popupManager.ClosePopup();

        // A purchase made without a queued character only closes the popup.
        if (characterForUnlock == null)
            return;


        BaseGameController<RoadGameController>.Instance.RestrictSelectCharacter();
        characterForUnlock.chooseCharacterAfterClosePopup = true;
    }
}
