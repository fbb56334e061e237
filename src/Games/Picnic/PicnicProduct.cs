/*
 * A draggable food product, identified by its ProductId, that is fed to picnic characters. While
 * enabled it sits in HelpController.HelpObjects, and its help loop moves a marker toward an active
 * character whose ProductWish matches this product. When the product is dropped on a character,
 * that character hides its bubble, eats and plays particles. The controller is then told through
 * EatProduct, and the product deactivates, which also unsubscribes it from help.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Games.Picnic
{
    public class PicnicProduct : AbstractDragAndClickItem<ProductId, PicnicAbstractCharacter>, IHelpObject
    {
        [SerializeField]
        private ProductId _productID;
        [SerializeField]
        private Transform helpItem;

        [System.NonSerialized, HideInInspector]
        public List<PicnicAbstractCharacter> picnicCharacters;
        public ProductId ProductID
        {
            get
            {
                return _productID;
            }
        }

        protected override ProductId _id { get { return _productID; } }

        #region IHelpObject
        public bool HelpAvailable
        {
            get
            {
                // Help is offered only while the collider is enabled.
                return Collider.enabled;
            }
        }
        #endregion
        protected override void OnEnable()
        {
            this.SubscribeToHelpController();
            // Records the local position each time the object is enabled; RememberOriginPos does
            // the same on demand.
            _originPos = this.transform.localPosition;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            this.UnsubscribeFromHelpController();
            base.OnDisable();
        }

        #region Public

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }

        public void RememberOriginPos()
        {
            _originPos = this.transform.localPosition;
        }
        #endregion

        #region IHelpObject
        public void ShowHelp()
        {
            var target = this.picnicCharacters.Find(character => character.gameObject.activeSelf && character.BoxCollider.enabled && character.ProductWish == ProductID);
            // With no such character there is nowhere to point.
            if (target == null)
            {
                return;
            }

            // Each pass starts the marker at this product's local origin, pushed to -10 on z.
            this.helpItem.transform.localPosition = new Vector3(0, 0, -10);

            // Moves in world space over 1.5 s to the character's x and y while keeping the
            // marker's own z.
            helpItem.DOMove(new Vector3(target.transform.position.x, target.transform.position.y, this.helpItem.transform.position.z), 1.5f)
                .SetEase(Ease.InOutCubic)
                .OnStart(() =>
                {
                    helpItem.gameObject.SetActive(true);

                })
                .OnComplete(() =>
                {
                    helpItem.gameObject.SetActive(false);
                    // Waits 1 s and then calls ShowHelp again, so the hint repeats until HideHelp
                    // cancels it.
                    this.Invoke("ShowHelp", 1f);
                });
        }

        public void HideHelp()
        {
            // Both the running tween and any pending repeat must be stopped, since the loop may be
            // mid-move or in its 1 s pause.
            if (DOTween.IsTweening(this.helpItem))
            {
                this.helpItem.DOKill();
            }

            this.CancelInvoke("ShowHelp");

            this.helpItem.transform.localPosition = Vector3.zero;
            this.helpItem.gameObject.SetActive(false);
        }
        #endregion

        protected override void OnTargetPlace(PicnicAbstractCharacter target)
        {
            target.HideFoodBubble();
            target.StandEat();
            target.LauchRightParticles();
            // The controller is told before deactivation; SetActive(false) then triggers
            // OnDisable, which removes this product from the help list.
            BaseGameController<PicnicController>.Instance.EatProduct(this);
            this.gameObject.SetActive(false);
        }
    }
}
