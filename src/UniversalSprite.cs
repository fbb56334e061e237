/*
 * Common sprite API over different renderers, so callers can recolor, fade or swap sprites by name
 * in the same way.
 */
using DG.Tweening;
using UnityEngine;

public abstract class UniversalSprite : MonoBehaviour
{
    public abstract Color Color { get; set; }
    public abstract Tween SetColor(Color color, float time = 0);
    public abstract Tween SetAlpha(float alpha, float time = 0);

    public abstract void SetSprite(string spriteName);
}
