using UnityEngine;
using Zenject;

/// <summary>
/// Opens its popup on tap.
/// </summary>
public class PopupOpenButton : AbstractButton
{
    [Inject] private readonly PopupManager _popupManager;

    [SerializeField]
    private PopupId _popupId;

    protected override void ButtonAction()
    {
        _popupManager.ShowPopup(_popupId);
    }
}
