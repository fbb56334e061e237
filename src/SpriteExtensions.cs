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
        return DOTween.To(() => sprite.color.a, value =>
        {
            Color color = sprite.color;
            sprite.color = new Color(color.r, color.g, color.b, value);
        }, alpha, time);
    }

    public static Tween SetColor(this tk2dBaseSprite sprite, Color color, float time = 0f)
    {
        Color from = sprite.color;
        return DOTween.To(() => 0f, progress => sprite.color = Color.Lerp(from, color, progress), 1f, time);
    }

    public static Tween SetAlpha(this SpriteRenderer spriteRenderer, float alpha = 1f, float time = 0f)
    {
        return DOTween.To(() => spriteRenderer.color.a, value =>
        {
            Color color = spriteRenderer.color;
            spriteRenderer.color = new Color(color.r, color.g, color.b, value);
        }, alpha, time);
    }

    public static Tween SetColor(this SpriteRenderer spriteRenderer, Color color, float time = 0f)
    {
        Color from = spriteRenderer.color;
        return DOTween.To(() => 0f, progress => spriteRenderer.color = Color.Lerp(from, color, progress), 1f, time);
    }
}
