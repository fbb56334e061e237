/*
 * Places a cocoon on a random flower's waypoint, avoiding the flower used last time, with a random
 * sprite. It scales and fades in over one second. isShown turns true only after the fade, so help
 * is not offered mid-fade, although the collider is enabled immediately. Hiding fades it out over
 * 0.2 s before deactivating it.
 */
namespace Games.Caterpillar
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.SoundController;
    using DG.Tweening;
    using UnityEngine;
    using Zenject;

    public class CaterpillarCocoon : CaterpillarClickableObject
    {
        [Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        tk2dSprite sprite;
        [SerializeField]
        List<int> spriteIds = new List<int>();

        CaterpillarFlower lastFlower;

        protected override void OnSpawn()
        {
            // Excluding the last flower means at least two flowers are needed from the second
            // spawn on.
            lastFlower = BaseGameController<CaterpillarGameController>.Instance.Flowers.Where(flower => flower != lastFlower).ToList().GetRandomItem();

            gameObject.SetActive(true);
            Collider.enabled = true;
            _soundManager.PlaySfx("gameCaterpie_cocoon");

            SelfTransform.SetParent(lastFlower.CocoonWp);
            SelfTransform.localPosition = Vector3.zero;
            SelfTransform.localScale = Vector3.zero;
            sprite.SetSprite(spriteIds.GetRandomItem());
            sprite.SetAlpha(0, 0);

            SelfTransform.DOScale(Vector3.one, 1f).SetEase(Ease.Linear);
            sprite.SetAlpha(1, 1).SetEase(Ease.Linear).OnComplete(() => isShown = true);
        }

        protected override void Hide()
        {
            base.Hide();

            sprite.SetAlpha(0, 0.2f).OnComplete(() =>
            {
                isShown = false;
                gameObject.SetActive(false);
            });
        }
    }
}
