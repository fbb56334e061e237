/*
 * Auto-scrolls a tk2d authors list in a full-screen popup. Two seconds after the popup shows, a
 * DOTween tween moves the list's Value toward 1 from wherever it currently is. Pressing the list
 * background kills the tween, and releasing it resumes scrolling a second later. Reaching the end
 * sets a flag that blocks any further starts.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PopupSettingsAutoscrolling : PopupScreenFullscreen
{
    public PopupSettingsAutoscrolling() { }
    private const string PREFS_KEY = "Common.PopupSettingOpened";

    private bool _scrollCompleted;

    [SerializeField]
    private tk2dUIScrollableArea _authorsScrollableArea;

    private Tweener _authorsTweener;

    protected override void OnShow(Action callback)
    {
        base.OnShow(() => {
            if (callback != null)
                callback();

            // Invoke finds the method by its name string, so renaming StartAuthorsScroll breaks
            // this without any error.
            this.Invoke("StartAuthorsScroll", 2);
        });

    }

    private void StartAuthorsScroll()
    {
        if(!_scrollCompleted)
        {
            // SetSpeedBased makes 0.05 a speed in Value units per second, so a full scroll from 0
            // to 1 takes 20 seconds.
            _authorsTweener = DOTween.To(() => _authorsScrollableArea.Value, newScrollValue => _authorsScrollableArea.Value = newScrollValue, 1, 0.05f)
            .SetEase(Ease.Linear).SetSpeedBased (true)
            .OnComplete (() => {
                _authorsTweener = null;
                _scrollCompleted = true;
            })            
            .OnKill(()=>{
                 // Clearing the field here lets StopAuthorsScroll skip a tween that has already
                 // been killed.
                 _authorsTweener = null;
            });
        }
    }

    private void StopAuthorsScroll()
    {
        this.CancelInvoke("StartAuthorsScroll");

        if (_authorsTweener != null && _authorsTweener.IsPlaying())
        {
            _authorsTweener.Kill();
        }
    }

    private void ScrollComplete()
    {
        this.CancelInvoke("StartAuthorsScroll");
        // Cancelling first keeps only one start pending when the list is released several times.
        this.Invoke("StartAuthorsScroll", 1);
    }

    private void OnEnable()
    {
        _authorsScrollableArea.backgroundUIItem.OnUp += ScrollComplete;
        _authorsScrollableArea.backgroundUIItem.OnDown += StopAuthorsScroll;
    }

    private void OnDisable()
    {
        _authorsScrollableArea.backgroundUIItem.OnUp -= ScrollComplete;
        _authorsScrollableArea.backgroundUIItem.OnDown -= StopAuthorsScroll;
    }
}
