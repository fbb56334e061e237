/*
 * Receives caught fish. Each fish is placed at an off-screen pivot, moved into a basket slot and
 * tweened there. When it arrives, the character returns to its base pose, the fishing controller's
 * catch count rises, and the success particles and sound play.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Games.Fishing
{
    public class FishingBasket : MonoBehaviour
    {
        [Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        private ParticleSystem particles;
        [SerializeField]
        private Transform outOfScreenPivot;
        [SerializeField]
        private List<Transform> pivots;
        [SerializeField]
        private FishingCharacterController _char;
        public void AddFishToBasket(FishController fish)
        {
            var fishTransform = fish.transform;
            // The first empty slot is used; once every slot holds a fish, the slot comes from the
            // whole list through GetRandomItem, so fish stack.
            var basketPivot = pivots.TrueForAll(pivot => pivot.childCount > 0) ?
                pivots.GetRandomItem() :
                pivots.First(pivot => pivot.childCount == 0);

            // The fish is parented to outOfScreenPivot and its local values are reset so the
            // flight starts there; the second SetParent keeps that world position.
            fishTransform.SetParent(outOfScreenPivot);
            fishTransform.localPosition = Vector3.zero;
            fishTransform.localScale = Vector3.one;
            fishTransform.localRotation = Quaternion.Euler(0, 0, 90);
            fishTransform.SetParent(basketPivot);


            fishTransform.DOMove(basketPivot.position, 1f)
                .OnComplete(() =>
                {
                    _char.StandBase();
                    BaseGameController<FishingController>.Instance.FishesCatched++;
                    LauchRightParticles();
                }).SetEase(Ease.InQuint);

            fishTransform.DOLocalRotate(Vector3.forward * Random.Range(100f, 80f), 0.6f)
                .SetDelay(0.3f);
            fishTransform.DOScale(Vector3.one * 0.7f, 0.4f)
                .SetDelay(0.6f);
        }

        public void LauchRightParticles()
        {
            particles.Play(true);
            _soundManager.PlaySfx("gameCommon_rightAction");
        }
    }
}
