/*
 * Represents one draggable berry. The base class handles dragging and calls RightAction or
 * WrongAction depending on the basket. On a right drop the berry notifies its bush, stops
 * dragging, makes the character happy, plays sounds, hands itself to the basket and disables its
 * collider. While enabled it registers with HelpController, which can loop a ghost hint toward the
 * basket.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Zenject;
using UnityEngine;

namespace Games.Berries
{
    public class BerryController : GameDragAndClickItem<BerriesID, BerryBasket>, IHelpObject
    {
        #region Serialized fields

        [Inject]
        private readonly SoundManager _soundManager;
        
        [SerializeField]
        private BerriesID _berry;

        [SerializeField]
        private BerryBasket _basket;

        [SerializeField]
        private Transform _helpGhostTarget;

        [SerializeField]
        private Transform _helpObject;
        #endregion

        #region Props
        public BerriesID BerryID => _berry;

        protected override BerriesID _id => _berry;

        protected override BerryBasket Target => _basket;

        /// <summary>
        /// A hint is offered only for a berry that can still be dragged and is the required kind.
        /// </summary>
        public bool HelpAvailable => DragEnabled && GameController.BerryToCollect == _berry;

        /// <summary>
        /// BerriesBush subscribes to this to drop the berry from its list.
        /// </summary>
        public Action<BerryController> OnBasketPlace;
        #endregion

        #region Methods

        protected override int GetLayerMask()
        {
            return 256;
        }

        protected override void OnEnable()
        {
            SubscribeToHelpController();
            // Stored as a local position each time the berry is enabled, so the origin is relative
            // to the berry's current parent.
            _originPos = transform.localPosition;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            UnsubscribeFromHelpController();
            base.OnDisable();
        }

        public void ShowHelp()
        {
            if (!_helpObject.gameObject.activeSelf)
                _helpObject.gameObject.SetActive(true);
            // Each loop restarts the ghost at the berry, 5 units toward the camera on z.
            _helpObject.transform.localPosition = new Vector3(0, 0, -5);
            _helpObject.DOMove(_helpGhostTarget.position, 1.5f).OnStart(() =>
            {
                _helpObject.gameObject.SetActive(true);
            }).OnComplete(
                () => {
                    _helpObject.gameObject.SetActive(false);
                    // After each move the ghost hides and the hint repeats 1 s later, until
                    // HideHelp cancels it.
                    Invoke("ShowHelp", 1f);
                }
            );
        }

        public void HideHelp()
        {
            // Both the tween and the pending repeat are stopped; if only one were stopped, the
            // loop could restart.
            if (DOTween.IsTweening(_helpObject))
                _helpObject.DOKill();
            CancelInvoke("ShowHelp");
            _helpObject.transform.localPosition = Vector3.zero;
            _helpObject.gameObject.SetActive(false);
        }

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }

        protected override void RightAction(BerryBasket target)
        {
            // Raised first, so the bush has already dropped this berry by the time the basket runs
            // its end check.
            if (OnBasketPlace != null)
                OnBasketPlace.Invoke(this);
            
            DragEnabled = false;
            // Kills any running tween on the berry so the basket's path tween is the only one
            // moving it.
            transform.DOKill();
            BerriesCharacter.Instance.StandHappy();
            _soundManager.PlaySfx("gameCommon_rightAction", string.Empty);
            ActionSoundController.Instance.PlayRightSound();

            target.AddBerry(this);
            target.LauchRightParticles();
            // The collider is turned off so the berry can't be picked up again.
            Collider.enabled = false;
        }

        protected override void WrongAction()
        {
            BerriesCharacter.Instance.StandWrong();
            ActionSoundController.Instance.PlayWrongSound();
            _soundManager.PlaySfx("gameCommon_wrongAction", string.Empty);
        }

        protected override void GoToOriginPosEnd()
        {
            // The character returns to its base pose once a rejected berry is back at its origin.
            BerriesCharacter.Instance.StandBase();
            base.GoToOriginPosEnd();
        }
        #endregion
    }
}
