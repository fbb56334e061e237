/*
 * UniversalSprite backed by a tk2d sprite, forwarding color, alpha and sprite-name changes to it.
 */
using DG.Tweening;
using UnityEngine;

namespace Common.UniversalSprites
{
    public class tk2dUniversalSprite : UniversalSprite
    {
        [SerializeField] private tk2dBaseSprite _tk2dBaseSprite;

        public override Color Color
        {
            get => _tk2dBaseSprite.color;
            set => _tk2dBaseSprite.color = value;
        }

        public override Tween SetColor(Color color, float time = 0)
        {
            return _tk2dBaseSprite.SetColor(color, time);
        }

        /// <summary>
        /// This override has no default for time, so a call through a tk2dUniversalSprite reference
        /// must pass it, while a call through UniversalSprite gets 0.
        /// </summary>
        public override Tween SetAlpha(float alpha, float time)
        {
            return _tk2dBaseSprite.SetAlpha(alpha, time);
        }

        public override void SetSprite(string spriteName)
        {
            _tk2dBaseSprite.SetSprite(spriteName);
        }
    }
}
