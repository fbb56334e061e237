/*
 * A falling fruit. StartMoving grows it to full size over FruitShowTime and drops it to world Y
 * -3.8 over FruitMoveTime, then the fruit fades out and returns to the spawner pool. A trigger
 * contact stops the fall and hands the fruit to the character, but only while the game is started
 * and the fruit is more than 2.5 above the other collider.
 */
using DG.Tweening;
using UnityEngine;
using Common.ContentService;
using Zenject;

namespace Games.Apple
{
    public class AppleThreeFruit : MonoBehaviour {
        [Inject] private readonly SoundManager _soundManager;
        
        [SerializeField]
        private AppleThreePosition threePosition;
        
        [SerializeField]
        private tk2dSprite sprite;
        
        [SerializeField]
        private Collider collider;
        
        public AppleThreePosition ThreePosition => threePosition;
        
        private Transform selfTransform;
        
        private Sequence movingSequence;

        private void Awake()
        {
            selfTransform = transform;
        }

        public void StartMoving()
        {
            _soundManager.PlaySfx("gameAcorn_acornAppear");
            // Re-enabled on each spawn because a trigger contact disables it, and pooled fruits
            // are reused.
            collider.enabled = true;
            sprite.SetAlpha(1f, 0f);
            movingSequence = DOTween.Sequence();
            movingSequence.Append(selfTransform.DOScale(Vector3.one, AppleGameController.FruitShowTime).SetEase(Ease.Linear))
                .AppendCallback(()=> _soundManager.PlaySfx("gameAcorn_acornFalling"))
                .Append(selfTransform.DOMoveY(-3.8f, AppleGameController.FruitMoveTime).SetEase(Ease.Linear))
                .AppendCallback(EndMoving);
        }

        private void EndMoving()
        {
            _soundManager.PlaySfx("gameAcorn_acornFallen");
            sprite.SetAlpha(0f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
            {
                AppleSpawner.Instance.ReleaseFruit(this);
            });
        }

        private void OnTriggerEnter(Collider collider)
        {
            // Disabled on the first contact whether or not it counts, so a fruit can be caught at
            // most once per fall.
            this.collider.enabled = false;
            if(BaseGameController<AppleGameController>.Instance.State == BaseGameState.Started)
            {
                if (selfTransform.position.y > collider.transform.position.y + 2.5f)
                {
                    movingSequence.Kill(false);
			
                    AppleCharacter.Instance.PickUpFruit(this);
                }
            }
        }
    }
}
