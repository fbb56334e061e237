/*
 * UniversalSprite backed by a Unity SpriteRenderer. It passes color and alpha changes through to
 * the renderer's SetColor and SetAlpha helpers and returns their tweens.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Common.UniversalSprites
{
    public class SpriteRendererUniversalSprite : UniversalSprite
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;

        [SerializeField] private List<Sprite> _switchableSprites = new List<Sprite>();

        public override Color Color
        {
            get => _spriteRenderer.color;
            set => _spriteRenderer.color = value;
        }

        public override Tween SetColor(Color color, float time = 0)
        {
            return _spriteRenderer.SetColor(color, time);
        }

        public override Tween SetAlpha(float alpha, float time = 0)
        {
            return _spriteRenderer.SetAlpha(alpha, time);
        }

        public override void SetSprite(string spriteName)
        {
            // Sprites are matched by asset name against the serialized list, and the first match
            // wins; an unknown name leaves the current sprite in place.
            var sprite = _switchableSprites.FirstOrDefault((switchable) => switchable.name == spriteName);
            if (sprite == null)
            {
                return;
            }

            _spriteRenderer.sprite = sprite;
        }
    }
}
