/*
 * Drives the angler character: its facial expression sets, the arm swing when casting, and the
 * haul-in animations after a catch. ThrowHook swings both arms and hands the click position to the
 * hook at the peak of the swing. The animationInProgress flag then blocks further casts until
 * HookReturnToOriginPos or the end of a catch sequence clears it. FishCatched and StickCatched
 * only store the caught object; the matching *CatchComplete call later uses it, putting a fish
 * into the basket or throwing a stick away and reporting its splash to FishingController. Both
 * catch sequences end by clearing the flag and calling hook.FishCatchCompleted.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Games.Fishing {

    /// <summary>
    /// контроллер поведения персонажа, который забрасывает удочку
    /// </summary>
    public class FishingCharacterController : MonoBehaviour {
        [SerializeField] private FishingHookController hook;

        [SerializeField] private Transform leftArm;
        [SerializeField] private Transform rightArm;

        [SerializeField] private Transform hookTR;
        [SerializeField] private Transform hookOutOfScreenPivot;
        [SerializeField] private Transform stickThrowAwayPoint;

        [SerializeField] private FishingBasket basket;

        [SerializeField] private List<FishingCharacterPupil> _pupils = new List<FishingCharacterPupil>();
        [SerializeField] private List<tk2dSprite> _faceBase = new List<tk2dSprite>();
        [SerializeField] private List<tk2dSprite> _faceSurprised = new List<tk2dSprite>();
        [SerializeField] private List<tk2dSprite> _faceHappy = new List<tk2dSprite>();

        /// <summary>
        /// Captured in Start from hookTR's world position, so hookTR must be at rest when Start
        /// runs; both catch sequences tween the hook back to it.
        /// </summary>
        private Vector3 hookStartPos;

        /// <summary>
        /// Set by ThrowHook and both catch sequences; cleared only by HookReturnToOriginPos or by
        /// the last tween callback of a catch sequence.
        /// </summary>
        private bool animationInProgress = false;

        private void Start() {
            hookStartPos = hookTR.position;
        }

        #region Pupils
        /// <summary>
        /// Expressions are swapped by alpha: the chosen sprite list goes to 1, the other two lists
        /// go to 0, and every pupil is sent to the matching look.
        /// </summary>
        public void StandBase() {
            _pupils.ForEach(pupil => pupil.LookBase());
            _faceBase.ForEach(face => face.SetAlpha(1));
            _faceSurprised.ForEach(face => face.SetAlpha(0));
            _faceHappy.ForEach(face => face.SetAlpha(0));
        }


        public void StandSurprised() {
            StandSurprised(false);
        }

        /// <summary>
        /// With autoComplete, StandBase is scheduled 0.5 s later through Invoke by method name, so
        /// renaming StandBase silently stops the reset.
        /// </summary>
        public void StandSurprised(bool autoComplete) {
            _pupils.ForEach(pupil => pupil.LookWrong());
            _faceBase.ForEach(face => face.SetAlpha(0));
            _faceSurprised.ForEach(face => face.SetAlpha(1));
            _faceHappy.ForEach(face => face.SetAlpha(0));
            if (autoComplete) {
                Invoke("StandBase", 0.5f);
            }
        }

        public void StandHappy() {
            _pupils.ForEach(pupil => pupil.LookHappy());
            _faceBase.ForEach(face => face.SetAlpha(0));
            _faceSurprised.ForEach(face => face.SetAlpha(0));
            _faceHappy.ForEach(face => face.SetAlpha(1));
        }
        #endregion

        public void ThrowHook(Vector3 clickPos) {
            if (animationInProgress) {
                // спам крючком запрещен
                return;
            }
            animationInProgress = true;

            // Each arm rotates out over 0.4 s and back to -8° over another 0.4 s. Only the left
            // arm's first completion launches the hook, so the hook leaves 0.4 s after the click.
            leftArm.DOLocalRotate(new Vector3(0, 0, 20), 0.4f)
                .SetEase(Ease.InOutQuad)
                .OnComplete(() => {
                    // хук должен уже полететь
                    hook.MoveToClickPos(clickPos);

                    leftArm.DOLocalRotate(new Vector3(0, 0, -8), 0.4f).SetEase(Ease.InOutQuad).OnComplete(() => {
                    });
                });

            rightArm.DOLocalRotate(new Vector3(0, 0, 40), 0.4f)
                .SetEase(Ease.InOutQuad)
                .OnComplete(() => {
                    rightArm.DOLocalRotate(new Vector3(0, 0, -8), 0.4f).SetEase(Ease.InOutQuad);
                });
        }

        /// <summary>
        /// ThrowHook never clears the cast lock itself, so casting stays blocked until this is
        /// called.
        /// </summary>
        public void HookReturnToOriginPos() {
            animationInProgress = false;
        }

        private FishController catchedFish;
        private StickController catchedStick;
        public void FishCatched(FishController fish) {
            catchedFish = fish;
        }

        public void StickCatched(StickController stick) {
            catchedStick = stick;
        }

        /// <summary>
        /// The haul-in runs out over time (1.2 s) and back over returnTime (1 s). The arms go to
        /// 45° and 75° while the hook flies to hookOutOfScreenPivot. The fish stored by FishCatched
        /// is added to the basket at the off-screen point, between the two hook moves.
        /// </summary>
        public void FishCatchComplete() {
            animationInProgress = true;
            float time = 1.2f;
            float returnTime = 1f;

            leftArm
                .DOLocalRotate(new Vector3(0, 0, 45), time)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => {
                    leftArm.DOLocalRotate(new Vector3(0, 0, -8), returnTime).SetEase(Ease.InCubic);
                });

            rightArm
                .DOLocalRotate(new Vector3(0, 0, 75), time)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => {
                    rightArm.DOLocalRotate(new Vector3(0, 0, -8), returnTime).SetEase(Ease.InCubic);
                });

            hookTR
                .DOMove(hookOutOfScreenPivot.position, time)
                .SetEase(Ease.OutCubic)
                .OnComplete(() => {
                    basket.AddFishToBasket(catchedFish);
                    hookTR
                        .DOMove(hookStartPos, returnTime)
                        .SetEase(Ease.InCubic)
                        .OnComplete(() => {
                            // The lock is released and the hook notified only once the hook is
                            // back at hookStartPos, 2.2 s after the start.
                            animationInProgress = false;
                            hook.FishCatchCompleted();
                        });
                });

        }

        /// <summary>
        /// Same shape as FishCatchComplete, but with 1 s legs and InOutQuad arms. At the off-screen
        /// point it resets the face and throws the stored stick away instead of filling the basket.
        /// </summary>
        public void StickCatchComplete() {
            animationInProgress = true;
            leftArm.DOLocalRotate(new Vector3(0, 0, 45), 1f).SetEase(Ease.InOutQuad).OnComplete(() => {
                leftArm.DOLocalRotate(new Vector3(0, 0, -8), 1).SetEase(Ease.InOutQuad);
            });

            rightArm.DOLocalRotate(new Vector3(0, 0, 75), 1f).SetEase(Ease.InOutQuad).OnComplete(() => {
                rightArm.DOLocalRotate(new Vector3(0, 0, -8), 1).SetEase(Ease.InOutQuad);
            });

            hookTR
               .DOMove(hookOutOfScreenPivot.position, 1f)
               .SetEase(Ease.OutCubic)
               .OnComplete(() => {
                   StandBase();
                   ThrowStick();
                   hookTR.DOMove(hookStartPos, 1).SetEase(Ease.InCubic)
                   .OnComplete(() => {
                            animationInProgress = false;
                            hook.FishCatchCompleted();
                   });
               });
        }

        private void ThrowStick() {
            // Detaches the stick from its parent so it stops following the hook.
            Transform throwedObj = catchedStick.transform;
            // The target is stickThrowAwayPoint with z lowered by a random 0–1; a draw of 0.4
            // gives point.z - 0.4.
            Vector3 throwPoint = stickThrowAwayPoint.position - new Vector3(0, 0, Random.Range(0f, 1.0f));
            throwedObj.SetParent(null);
            // z is snapped to the target first, so the tween only animates x and y.
            throwedObj.position = new Vector3(throwedObj.position.x, throwedObj.position.y, throwPoint.z);
            throwedObj.DOMove(throwPoint, 1f).SetEase(Ease.InCubic)
                     .OnComplete(() => {
                         // Reports through the FishingController singleton, which makes the stick
                         // drift away and scares the fish.
                         BaseGameController<FishingController>.Instance.StickHitWater(catchedStick);
                     });
        }


    }
}
