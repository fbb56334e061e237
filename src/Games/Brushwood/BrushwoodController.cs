/*
 * Represents one draggable stick of brushwood. Its target is whichever character hand is active in
 * the hierarchy. A drop on the hand goes straight to RightAction, which parents the stick to the
 * hand's pivot, tweens it onto the stack and then reports to BrushwoodGameController. While
 * enabled the stick registers with HelpController, which can loop a ghost hint toward an active
 * target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Zenject;
using UnityEngine;

namespace Games.Brushwood
{
    public class BrushwoodController : GameDragAndClickItem<int, BrushwoodCharacterHand>, IHelpObject
    {
        #region Serialized fields

        [Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        private List<BrushwoodCharacterHand> _hands;

        [SerializeField]
        private List<Transform> _helpGhostTarget;

        [SerializeField]
        private Transform _helpGhost;

        #endregion

        #region Props

        /// <summary>
        /// Uses the first hand that is active in the hierarchy, and null when none is active.
        /// </summary>
        protected override BrushwoodCharacterHand Target => _hands.Find(hand => hand.gameObject.activeInHierarchy);

        public bool HelpAvailable => DragEnabled;

        public void ShowHelp()
        {
            _helpGhost.transform.localPosition = new Vector3(0, 0, -5);
            // Aims at the first active ghost target and falls back to the first entry when none is
            // active.
            var target = _helpGhostTarget.FirstOrDefault(obj => obj.gameObject.activeInHierarchy) ?? _helpGhostTarget[0];
            _helpGhost.DOMove(target.position, 1.5f).OnStart(() =>
            {
                _helpGhost.gameObject.SetActive(true);
            }).OnComplete(
                () => {
                    _helpGhost.gameObject.SetActive(false);
                    // Repeats the hint 1 s after each move, until HideHelp cancels it.
                    Invoke("ShowHelp", 1f);
                }
            );
        }

        public void HideHelp()
        {
            if (DOTween.IsTweening(_helpGhost))
                _helpGhost.DOKill();
            CancelInvoke("ShowHelp");
            _helpGhost.transform.localPosition = Vector3.zero;
            _helpGhost.gameObject.SetActive(false);
        }

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }
        #endregion

        protected override void OnEnable()
        {
            SubscribeToHelpController();
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            UnsubscribeFromHelpController();
            base.OnDisable();
        }

        protected override void RightAction(BrushwoodCharacterHand target)
        {
            transform.DOKill();
            DragEnabled = false;
            _soundManager.PlaySfx("gameCommon_rightAction", string.Empty);
            BaseGameController<BrushwoodGameController>.Instance.SetCharacterHappy();
            // Parenting comes before the tween, so the childCount below already includes this
            // stick.
            transform.SetParent(target.BrushwoodPivot);
            // Each stick sits 0.1 further toward the camera than the one before: the first gets z
            // -0.1 and the third gets z -0.3. y is a random lift from 0 to 0.15, and the move runs
            // at 10 units per second.
            transform.DOLocalMove(new Vector3(0f, UnityEngine.Random.Range(0f, 0.15f), -0.1f * target.BrushwoodPivot.childCount), 10f).SetSpeedBased().SetEase(Ease.OutCubic).OnComplete(() =>
            {
                // The game controller is told only after the stick has landed.
                BaseGameController<BrushwoodGameController>.Instance.OnGetBrushwood(this);
            });
            target.LauchRightParticles();
            // The collider is turned off so the stick can't be dragged again.
            Collider.enabled = false;
        }

        protected override void WrongAction()
        {
            _soundManager.PlaySfx("gameCommon_wrongAction", string.Empty);
        }

        protected override void OnTargetPlace(BrushwoodCharacterHand target)
        {
            // Any placement on a hand is handled directly as a right drop.
            RightAction(target);
        }
    }
}
