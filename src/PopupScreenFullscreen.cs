using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A popup that covers the whole screen: it grows from nothing on show and shrinks back on hide.
/// </summary>
public class PopupScreenFullscreen : PopupScreen
{
    protected override void OnShow(Action callback)
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (callback != null) callback();
        });
    }

    protected override void OnHide(Action callback)
    {
        transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            if (callback != null) callback();
        });
    }
}
