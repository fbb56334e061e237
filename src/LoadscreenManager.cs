using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The load screen: covers the game, runs the load, and uncovers it once the next scene stands.
/// </summary>
public class LoadscreenManager : MonoBehaviour
{
    /// <summary>
    /// The screen's content, inactive while hidden; each show enables it anew.
    /// </summary>
    [SerializeField]
    private GameObject _screen;

    public void Show(LevelId nextLevel, Action callback, Action onHidden)
    {
        StartCoroutine(ShowAndHide(nextLevel, callback, onHidden));
    }

    private IEnumerator ShowAndHide(LevelId nextLevel, Action callback, Action onHidden)
    {
        yield return ShowCoroutine(nextLevel, callback);
        // The scene asked for in the callback loads at the start of the next frame.
        yield return null;
        _screen.SetActive(false);
        onHidden();
    }

    /// <summary>
    /// Shows the screen and, once it has been drawn for a frame, runs the callback.
    /// </summary>
    protected virtual IEnumerator ShowCoroutine(LevelId nextLevel, Action callback)
    {
        _screen.SetActive(true);
        yield return null;
        callback();
    }
}
