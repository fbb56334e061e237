using System;
using UnityEngine;

/// <summary>
/// What PopupManager shows and hides. It declares no Awake/OnEnable/OnDisable/Start, so the
/// subclasses' private ones stay theirs.
/// </summary>
public abstract class PopupScreen : MonoBehaviour
{
    public void Show(Action callback)
    {
        OnShow(callback);
    }

    public void Hide(Action callback)
    {
        OnHide(callback);
    }

    /// <summary>
    /// Plays the show animation, then runs the callback.
    /// </summary>
    protected abstract void OnShow(Action callback);

    /// <summary>
    /// Plays the hide animation, then runs the callback; a popup that does not call it stays open.
    /// </summary>
    protected abstract void OnHide(Action callback);
}
