/*
 * Fades a dimming sprite to 0.7 alpha over 0.2 seconds on Show and back to zero on Hide, either
 * instantly or as a timed fade, while the blocking collider is switched separately.
 */
using DG.Tweening;
using UnityEngine;

public sealed class PopupDummy : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite _dummySprite;

    [SerializeField]
    private Collider _collider;

    private Tween twener;

    public void Show()
    {
        // Killing a running tween first keeps a fade-out from competing with the new fade-in.
        if (twener != null && twener.IsPlaying())
        {
            twener.Kill();
        }
        twener = _dummySprite.SetAlpha(0.7f, 0.20f);
    }

    public void Hide(float time = 0f)
    {
        if (time > 0f)
        {
            // A timed hide is skipped while any tween is playing, including a Show fade, so a
            // timed Hide right after Show leaves the sprite fading in.
            if (twener == null || !twener.IsPlaying())
            {
                twener = _dummySprite.SetAlpha(0f, time);
            }

        }
        else
        {
            // Kills a running fade, so it doesn't set the alpha back.
            if (twener != null && twener.IsPlaying())
            {
                twener.Kill();
            }
            _dummySprite.SetAlpha(0f);
        }
    }

    public void SetBlockColliderState(bool state)
    {
        _collider.enabled = state;
    }
}
