/*
 * The fruit-catching character of the apple mini-game, reachable through a static Instance set in
 * Awake. A tree click flips it to face left or right by mirroring its X scale. A caught fruit is
 * parented to the next free fruit waypoint, slid into place and reported to the game controller. A
 * short happy face, pupil and tail animation then plays before the idle tail swing resumes.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Apple
{
    public class AppleCharacter : MonoBehaviour {
        private const float MoveSpeed = 5f;
        private const float BacketOffset = 2.2f;

        [SerializeField]
        private AppleThree currentTree;
        
        private Transform selfTransform;
        public static AppleCharacter Instance;
        
        [SerializeField]
        private System.Collections.Generic.List<PicnicCharacterPupil> pupils = new System.Collections.Generic.List<PicnicCharacterPupil>();
        
        [Header("Animation Parts")]
        [SerializeField]
        private Animator charAnimator;

        [SerializeField]
        private Transform tail;
        
        [SerializeField]
        private tk2dSprite faceBase;
        
        [SerializeField]
        private tk2dSprite faceHappy;
        
        [SerializeField]
        private System.Collections.Generic.List<Transform> fruitWps = new System.Collections.Generic.List<Transform>();
        
        private Sequence characterAnimation = null;
        
        private void Awake()
        {
            Instance = this;
            selfTransform = transform;
            tail.DOLocalRotate(Vector3.forward * 15f, 0.8f)
                .SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        public void Rotate(AppleThreePosition threePosition)
        {
            // Left gives an X scale of 1; any other position mirrors the character with -1.
            selfTransform.localScale = new Vector3((threePosition == AppleThreePosition.left ? 1 : -1), 1f, 1f);
        }

        public void PickUpFruit(AppleThreeFruit fruit)
        {
            // Each waypoint takes one fruit and is removed from the list, so once all are used,
            // further fruits are neither moved nor reported.
            if (fruitWps.Count > 0)
            {
                Transform wp = fruitWps[0];
                fruitWps.RemoveAt(0);
                fruit.transform.SetParent(wp);
                fruit.transform.DOLocalMove(Vector3.zero, 0.3f).OnComplete(() =>
                {
                    BaseGameController<AppleGameController>.Instance.FruitPickedUp(fruit.transform.position);
                    OnPickUpFruit();
                });
            }
        }

        private void OnPickUpFruit()
        {
            // Kills the previous reaction and the tail's idle loop, so a quick second catch
            // restarts the animation instead of stacking tweens.
            characterAnimation?.Kill();
            tail?.DOKill();
            faceBase.SetAlpha(1, 0.1f);
            faceHappy.SetAlpha(0, 0.1f);
		
            // Timeline: the happy face shows at 0.1 s, the base face returns at 0.7 s, and the
            // idle tail loop restarts at 1.0 s.
            characterAnimation = DOTween.Sequence();
            characterAnimation.AppendInterval(0.1f).AppendCallback(() =>
            {
                faceBase.SetAlpha(0, 0.1f);
                faceHappy.SetAlpha(1, 0.1f);

                pupils.ForEach(pupil => pupil.LookHappy());
                tail.DOLocalRotate(Vector3.forward * 35, 0.3f).SetEase(Ease.Linear);
            }).AppendInterval(0.6f).AppendCallback(() =>
            {
                faceBase.SetAlpha(1, 0.1f);
                faceHappy.SetAlpha(0, 0.1f);

                pupils.ForEach(pupil => pupil.LookBase());
                tail.DOLocalRotate(Vector3.forward * 0, 0.3f).SetEase(Ease.Linear);
            }).AppendInterval(0.3f).AppendCallback(() =>
            {
                tail.DOLocalRotate(Vector3.forward * 15, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });
        }
    }
}
