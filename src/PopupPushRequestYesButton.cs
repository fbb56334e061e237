/*
 * A button that confirms the push request through PushController and then closes the current
 * popup.
 */
using PushNotifications;

public class PopupPushRequestYesButton : AbstractButton
{
    [Zenject.Inject] private readonly PopupManager _popupManager;
    [Zenject.Inject] private readonly PushController _pushController;

    protected override void ButtonAction()
    {
        _pushController.PushRequestConfirm();
        _popupManager.ClosePopup();
    }
}
