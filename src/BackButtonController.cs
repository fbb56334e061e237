using UnityEngine;
using Zenject;

/// <summary>
/// The device back key (Escape): closes the popup on top when one is open, else asks to confirm
/// the exit.
/// </summary>
public class BackButtonController : MonoBehaviour
{
    [Inject] private readonly PopupManager _popupManager;

    private void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        if (_popupManager.IsAnyPopupsOpened)
        {
            _popupManager.ClosePopup();
        }
        else
        {
            _popupManager.ShowPopup(PopupId.ConfirmExit);
        }
    }
}
