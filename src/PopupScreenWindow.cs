using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A popup window over the dimmed scene: _window grows from nothing on show and shrinks back on
/// hide.
/// </summary>
public class PopupScreenWindow : PopupScreen
{
    [SerializeField]
    protected Transform _window;

    protected override void OnShow(Action callback)
    {
        _window.localScale = Vector3.zero;
        _window.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (callback != null) callback();
        });
    }

    protected override void OnHide(Action callback)
    {
        _window.DOScale(Vector3.zero, 0.35f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            if (callback != null) callback();
        });
    }
}
