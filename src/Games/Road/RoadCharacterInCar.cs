using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Games.Road
{
    public class RoadCharacterInCar : MonoBehaviour
    {
        [SerializeField] private CharacterID character;
        public CharacterID Character => character;

        private System.Collections.Generic.List<tk2dSprite> characterSprites;

        /// <summary>
        /// Re-gathered and hidden instantly on each enable, so the character starts invisible. Show
        /// and Hide rely on this list, which is unset before the first enable.
        /// </summary>
        private void OnEnable()
        {
            characterSprites = transform.GetComponentsInChildren<tk2dSprite>().ToList();
            characterSprites.ForEach(sprite => sprite.SetAlpha(0f, 0f));
        }

        public void ShowImmediate()
        {
            characterSprites.ForEach(sprite => sprite.SetAlpha(1f, 0f));
        }

        public void Show(float delay)
        {
            // Each sprite fades in over 0.25 s, starting after the given delay.
            characterSprites.ForEach(sprite => sprite.SetAlpha(1f, 0.25f).SetDelay(delay));
        }

        public void Hide(float delay)
        {
            characterSprites.ForEach(sprite => sprite.SetAlpha(0f, 0.25f).SetDelay(delay));
        }
    }
}
