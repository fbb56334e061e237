/*
 * Shows a newly unlocked product. On show it instantiates the prefab whose ProductID matches the
 * static UnlockedProduct under productWP and plays particles. On hide it shrinks the window, then
 * scales and moves the product toward the road game's door point, and only then invokes the hide
 * callback. HideInProgress lets the close button ignore repeated requests during that animation.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Games;
using UnityEngine;

public class PopupUnlockProduct : PopupScreenWindow
{
  public static LevelId LevelToReturn;
  public static ProductId UnlockedProduct;

  [SerializeField] private Transform productWP;
  [SerializeField] private List<GameProduct> products;
  [SerializeField] private ParticleSystem _gratsParticles;
  
  private Transform _productInPopupTR;

  private bool _hideInProgress;

  public bool HideInProgress
  {
    get { return _hideInProgress; }
  }

  private void SetupProduct()
  {
    GameProduct newProduct = Instantiate(products.Find(productPrefab => productPrefab.ProductID == UnlockedProduct));
    _productInPopupTR = newProduct.transform;
    _productInPopupTR.SetParent(productWP);
    _productInPopupTR.localScale = Vector3.one;
    _productInPopupTR.localPosition = Vector3.zero;
    _productInPopupTR.gameObject.SetLayerRecursively(30);
    // The displayed copy cannot be clicked or dragged.
    newProduct.Collider.enabled = false;
    newProduct.DragEnabled = false;
  }

  protected override void OnShow(System.Action callback)
  {
    SetupProduct();
    _gratsParticles.Play();
    base.OnShow(callback);
  }

  protected override void OnHide(System.Action callback)
  {
    // A second hide during the animation is ignored, and its callback is never invoked.
    if (_hideInProgress)
      return;

    // Keeps the window's z, so the move only changes x and y.
    Vector3 hidePoint = new Vector3(BaseGameController<Games.Road.RoadGameController>.Instance.DoorPointToHidePopup.position.x, BaseGameController<Games.Road.RoadGameController>.Instance.DoorPointToHidePopup.position.y, _window.position.z);
    Sequence sequence = DOTween.Sequence();
    sequence.AppendCallback(() =>
    {
      // Reparents to the popup root so shrinking _window does not shrink the product with it.
      _productInPopupTR.SetParent(transform);
    });
    sequence.Append(_window.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InCubic));
    sequence.AppendCallback(() =>
    {
      _productInPopupTR.DOScale(Vector3.zero, 1f).SetEase(Ease.InOutCubic);
      _productInPopupTR.DOMove(hidePoint, 1f).SetEase(Ease.InOutCubic);
    });
    // Slightly longer than the 1 s tweens, so the callback runs after they finish.
    sequence.AppendInterval(1.01f);
    sequence.AppendCallback(() =>
    {
      if (callback != null) callback.Invoke();
    });
    sequence.Play();
    _hideInProgress = true;
    _gratsParticles.Stop();
  }
}
