/*
 * Moves the hook to a tapped point and back with speed-based DOTween moves, catching the first
 * fish or stick its trigger meets and reporting it to the fishing controller. A catch disables the
 * collider and sets a flag. The return tween's callback then plays the matching outcome.
 * FishCatchCompleted, called from outside, re-enables the collider and clears both flags for the
 * next cast. LateUpdate keeps the hook and rope aimed at each other and stretches the rope sprite
 * to the distance between them.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Fishing {
    public class FishingHookController : MonoBehaviour {
        [Zenject.Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        private FishingCharacterController fishingCharacter;
        [SerializeField]
        private BoxCollider hookCollider;
        [SerializeField]
        private Transform fishCatchPivot;
        [SerializeField]
        private Transform rope;
        [SerializeField]
        private tk2dTiledSprite ropeTile;

        private bool fishCatched;
        private bool stickCatched;

        private Transform _transform;

        private void Start() {
            _transform = GetComponent<Transform>();
        }
        /// <summary>
        /// Fish are checked first. Disabling the collider allows one catch per cast, while the
        /// outbound tween still runs on to the tapped point.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            var fish = other.GetComponent<FishController>();
            if(fish != null) {
                _soundManager.PlaySfx("gameCommon_rightAction");
                fish.Catch(fishCatchPivot);
                BaseGameController<FishingController>.Instance.FishCatched(fish);
                hookCollider.enabled = false;
                fishCatched = true;
                fishingCharacter.StandHappy();
            } else {
                var stick = other.GetComponent<StickController>();
                if (stick != null) {
                    stick.Catch(fishCatchPivot);
                    BaseGameController<FishingController>.Instance.StickCatched(stick);
                    hookCollider.enabled = false;
                    stickCatched = true;
                    fishingCharacter.StandSurprised();
                }
                Debug.Log("Fail check");
            }
        }
        public void MoveToClickPos(Vector3 pos) {
            // Taps during either leg of a cast are ignored, so a cast cannot be restarted midway.
            if(DOTween.IsTweening(_transform)) {
                return;
            }
            pos = new Vector3(pos.x, pos.y, _transform.position.z);
            // The tweens are speed-based, so 30 is units per second, not a duration. The return to
            // local zero is chained in OnComplete and ends in OnHookReturnToOriginPos.
            _transform.DOMove(pos, 30).OnComplete(() => {
                _transform.DOLocalMove(Vector3.zero, 30f).OnComplete(OnHookReturnToOriginPos).SetEase(Ease.InQuad).SetSpeedBased();
            }).SetEase(Ease.InOutQuad).SetSpeedBased();
            
        }
        private void OnHookReturnToOriginPos() {
            if (fishCatched) {
                fishingCharacter.FishCatchComplete();
                _soundManager.PlaySfx("gameFish_waterSplash");
                ActionSoundController.Instance.PlayRightSound();
            } else if (stickCatched) {
                fishingCharacter.StickCatchComplete();
                _soundManager.PlaySfx("gameFish_waterSplash");
                _soundManager.PlaySfx("gameCommon_wrongAction");
                ActionSoundController.Instance.PlayWrongSound();
            } else {
                fishingCharacter.HookReturnToOriginPos();
                fishingCharacter.StandSurprised(true);
                _soundManager.PlaySfx("gameCommon_wrongAction");
            }
        }
        /// <summary>
        /// This is the only place that resets the collider and the catch flags.
        /// </summary>
        public void FishCatchCompleted() {
            hookCollider.enabled = true;
            fishCatched = false;
            stickCatched = false;
        }
        /// <summary>
        /// Runs after each frame's movement. The rope sprite's width is the hook-to-rope distance
        /// times 100, so 1.5 units gives 150.
        /// </summary>
        private void LateUpdate() {
            _transform.rotation = Quaternion.FromToRotation(Vector3.down, _transform.position - rope.position);
            rope.rotation = Quaternion.FromToRotation(Vector3.right, _transform.position - rope.position);
            ropeTile.dimensions = new Vector2((_transform.position - rope.position).magnitude * 100, ropeTile.dimensions.y);
        }
    }
}
