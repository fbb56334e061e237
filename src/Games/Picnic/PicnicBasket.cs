/*
 * Acts as a clickable basket that joins HelpController.HelpObjects while enabled and can bounce a
 * hint transform on request. ShowHelp and HideHelp form the hint cycle, and HideHelp returns the
 * hint to the height captured in Start. A click disables the collider, which also turns
 * HelpAvailable false, and reports to PicnicController.
 */
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using Games;
using Zenject;

using UnityEngine;

namespace Games.Picnic
{
    public class PicnicBasket : AbstractButton, IHelpObject
    {
        [SerializeField] private BoxCollider boxCollider;

        [SerializeField] private Transform helpItem;

        Vector3 initPos;

        public bool HelpAvailable { get { return boxCollider.enabled; } }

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

        void Start()
        {
            initPos = helpItem.localPosition;
        }

        /// <summary>
        /// Four yoyo loops of a relative 1.5 rise make two up-and-down bounces that end at the
        /// start height. On completion the method re-invokes itself after 2 seconds, so the hint
        /// repeats until HideHelp.
        /// </summary>
        public void ShowHelp()
        {
            helpItem
                .DOLocalMoveY(1.5f, 0.25f)
                .SetRelative()
                .SetEase(Ease.OutCubic)
                .SetLoops(4, LoopType.Yoyo)
                .OnComplete(() => Invoke("ShowHelp", 2.0f));
        }

        public void HideHelp()
        {
            // Killing the tween first stops a bounce mid-flight, and cancelling the pending Invoke
            // keeps the loop from restarting.
            if (DOTween.IsTweening(helpItem))
                DOTween.Kill(helpItem);
            helpItem
                .DOLocalMoveY(initPos.y, 0.2f)
                .SetEase(Ease.InOutCubic);

            CancelInvoke("ShowHelp");
        }

        protected override void ButtonAction()
        {
            boxCollider.enabled = false;
            PicnicController.Instance.ClickOnBasket();
        }

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }
        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }

        public void Hide(float delay)
        {
            GetComponentsInChildren<tk2dSprite>().ToList().ForEach(sprite =>
            {
                sprite.SetAlpha(0, 0.25f).SetDelay(delay).OnComplete(() => this.gameObject.SetActive(false));
            });
        }
    }
}
