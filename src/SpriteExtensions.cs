using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Colour and alpha tweens for tk2d sprites and sprite renderers. Each call starts a tween, also
/// with no time (it applies on the next tween update), so the caller can chain SetDelay or
/// OnComplete.
/// </summary>
public static class SpriteExtensions
{
    public static Tween SetAlpha(this tk2dBaseSprite sprite, float alpha = 1f, float time = 0f)
    {
        return Fade(() => sprite.color, color => sprite.color = color, alpha, time);
    }

    public static Tween SetColor(this tk2dBaseSprite sprite, Color color, float time = 0f)
    {
        return Tint(sprite.color, value => sprite.color = value, color, time);
    }

    public static Tween SetAlpha(this SpriteRenderer spriteRenderer, float alpha = 1f, float time = 0f)
    {
        return Fade(() => spriteRenderer.color, color => spriteRenderer.color = color, alpha, time);
    }

    public static Tween SetColor(this SpriteRenderer spriteRenderer, Color color, float time = 0f)
    {
        return Tint(spriteRenderer.color, value => spriteRenderer.color = value, color, time);
    }

    private static Tween Fade(Func<Color> getColor, Action<Color> setColor, float alpha, float time)
    {
        return DOTween.To(() => getColor().a, value =>
        {
            Color color = getColor();
            setColor(new Color(color.r, color.g, color.b, value));
        }, alpha, time);
    }

    private static Tween Tint(Color from, Action<Color> setColor, Color to, float time)
    {
        return DOTween.To(() => 0f, progress => setColor(Color.Lerp(from, to, progress)), 1f, time);
    }
}
