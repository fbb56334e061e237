/*
 * A draggable mushroom that gives its id and basket to the generic drag-and-click base and reacts
 * to right and wrong drops. Its bush, pool and basket are set from outside. A right drop marks it
 * collected on its bush and hands it to the basket. A return to the bush lets a bush close that
 * was deferred during the drag go on. While enabled it is in HelpController's list, and its help
 * ghost plays only during its first 0.6 s of active time.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Games.Mushroom {
    public class MushroomController : GameDragAndClickItem<MushroomID, MushroomBasket>, IHelpObject {
        [Zenject.Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        private MushroomID _mushroom;
        private MushroomBush _bush;
        private GenericPool<MushroomController> _pool;
        [SerializeField]
        private MushroomBasket _basket;
        [SerializeField]
        private Transform helpGhost;
        [SerializeField]
        private Transform helpGhostTarget;
        

        public MushroomID MushroomID {
            get {
                return _mushroom;
            }
        }

        protected override MushroomID _id {
            get {
                return _mushroom;
            }
        }

        public MushroomBush Bush {
            set {
                _bush = value;
            }
        }
        public GenericPool<MushroomController> Pool {
            set {
                _pool = value;
            }
        }
        public MushroomBasket Basket {
            set {
                _basket = value;
            }
        }

        protected override MushroomBasket Target {
            get {
                return _basket;
            }
        }

        /// <summary>
        /// Help is offered only for a draggable, non-poison mushroom.
        /// </summary>
        public bool HelpAvailable {
            get {
                return DragEnabled && _mushroom != global::MushroomID.Poison;
            }
        }

        /// <summary>
        /// Resets the timer so a reused instance can show help again.
        /// </summary>
        public void Release() {
            _pool.ReleaseObject(this);
            timeOnScene = 0;
        }

        /// <summary>
        /// Disabling drag and the collider stops the collected mushroom from being grabbed again.
        /// The bush call keeps CloseBushCompleted from releasing it to the pool.
        /// </summary>
        protected override void RightAction(MushroomBasket target) {
            BaseGameController<MushroomGameController>.Instance.MushroomCollected++;
            DragEnabled = false;
            target.SetupMushroom(this);

            _bush.MushroomCollected();
            target.LauchRightParticles();
            MushroomCharacter.Instance.StandHappy();
            ActionSoundController.Instance.PlayRightSound();
            _soundManager.PlaySfx("gameCommon_rightAction");
            Collider.enabled = false;
        }

        protected override void WrongAction() {
            MushroomCharacter.Instance.StandSad();
            ActionSoundController.Instance.PlayWrongSound();
            _soundManager.PlaySfx("gameCommon_wrongAction");
        }

        protected override void OnStartDrag() {
            MushroomCharacter.Instance.LookBook();
            base.OnStartDrag();
        }

        protected override void GoToOriginPosEnd() {
            // The bush is told first, so a close deferred during the drag can go on.
            _bush.MushroomReturnToBush();
            base.GoToOriginPosEnd();
        }

        protected override int GetLayerMask() {
            // 256 is 1 << 8, a mask for layer 8 only.
            return 256;
        }

        public void ShowHelp() {
            if (timeOnScene > 0.6f)
                return;
            helpGhost.localPosition = Vector3.zero;
            // The ghost moves to the target's x and y while keeping its own z, over 1.5 s after a
            // 0.5 s delay. It is active only while the tween runs.
            helpGhost.DOMove(new Vector3(helpGhostTarget.position.x, helpGhostTarget.position.y, helpGhost.position.z), 1.5f).
            OnComplete(() => {
                helpGhost.gameObject.SetActive(false);
            }).
            OnStart(() => {
                helpGhost.gameObject.SetActive(true);
            }).SetDelay(0.5f);
        }

        public void HideHelp() {
            if(DOTween.IsTweening(helpGhost)) {
                helpGhost.DOKill();
            }
            // Also cancels any pending Invoke of ShowHelp before resetting the ghost.
            CancelInvoke("ShowHelp");
            helpGhost.localPosition = Vector3.zero;
            helpGhost.gameObject.SetActive(false);
        }

        public void SubscribeToHelpController() {
            HelpController.HelpObjects.Add(this); 
        }

        public void UnsubscribeFromHelpController() {
            HelpController.HelpObjects.Remove(this);
        }

        protected override void OnEnable() {
            // Pooled instances are in the help list only while active.
            SubscribeToHelpController();
            base.OnEnable();
        }

        protected override void OnDisable() {
            UnsubscribeFromHelpController();
            base.OnDisable();
        }

        private float timeOnScene;
        private bool clickHappens;

        private void Update() {
            // Accumulates active time and is reset only in Release.
            timeOnScene += Time.deltaTime;
        }
    }
}
