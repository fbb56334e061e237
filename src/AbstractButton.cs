using UnityEngine;

/// <summary>
/// Base of every tappable object. The tk2dUIItem on the same object reports the click; the click
/// runs ButtonPressed, which by default runs ButtonAction.
/// </summary>
public abstract class AbstractButton : MonoBehaviour
{
    private tk2dUIItem _uiItem;
    private Collider _collider;

    /// <summary>
    /// The collider that takes the taps; turning it off stops the clicks.
    /// </summary>
    protected Collider Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    protected virtual void OnEnable()
    {
        if (_uiItem == null)
        {
            _uiItem = GetComponent<tk2dUIItem>();
        }
        _uiItem.OnClick += Action;
    }

    protected virtual void OnDisable()
    {
        _uiItem.OnClick -= Action;
    }

    /// <summary>
    /// Runs the click as if the button had been tapped.
    /// </summary>
    protected void Action()
    {
        ButtonPressed();
    }

    /// <summary>
    /// Older hook: a subclass that overrides it takes over the whole click.
    /// </summary>
    protected virtual void ButtonPressed()
    {
        ButtonAction();
    }

    protected virtual void ButtonAction()
    {
    }
}
