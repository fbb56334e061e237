/*
 * A close button for the unlock popup that does nothing while the hide animation runs and
 * otherwise closes the current popup.
 */
using UnityEngine;

public class PopupUnlockProductCloseButton : PopupCloseButton
{
  [Zenject.Inject] private readonly PopupManager _popupManager;
  [SerializeField] private PopupUnlockProduct _popupUnlockProduct;

  protected override void ButtonAction()
  {
    if (_popupUnlockProduct.HideInProgress)
      return;

    _popupManager.ClosePopup();
  }
}
