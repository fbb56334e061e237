using Zenject;

/// <summary>
/// Closes the popup on top on tap.
/// </summary>
public class PopupCloseButton : AbstractButton
{
    [Inject] private readonly PopupManager _popupManager;

    protected override void ButtonAction()
    {
        _popupManager.ClosePopup();
    }
}
