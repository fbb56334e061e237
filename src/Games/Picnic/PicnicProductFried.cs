/*
 * The cooked stage of a plaid product. It starts hidden and locked, and Activate fades its sprites
 * in, optionally crossfading from a raw sprite. After the fade it unlocks dragging, marks itself
 * cooked and asks the controller to check all cooking products. Dropping it on a PicnicPlaid fades
 * it out, activates its PicnicProductFriedOnPlaid next state, stops help and plays the plaid's
 * particles. Its help loop moves a marker toward that next state's position.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using Zenject;

namespace Games.Picnic
{
    public class PicnicProductFried : AbstractDragAndClickItem<LevelId, PicnicPlaid>, IHelpObject
    {
        [Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        private tk2dSprite previousStatement;
        [SerializeField]
        private List<tk2dSprite> currentStatement;
        [SerializeField]
        private PicnicProductFriedOnPlaid nextStatement;
        [SerializeField]
        private Transform helpItem;

        private bool cookComplete;

        [SerializeField]
        private Transform _pot;

        public bool HelpAvailable { get { return this.DragEnabled; } }

        public bool CookComplete
        {
            get
            {
                return this.cookComplete;
            }
        }

        /// <summary>
        /// Holds the fade tweens started by Activate so that OnTargetPlace can kill any still
        /// running, which stops a late fade-in from fighting the fade-out.
        /// </summary>
        List<Tween> alphaTweeners = new List<Tween>();

        protected override void OnTargetPlace(PicnicPlaid target)
        {
            if (!alphaTweeners.IsNullOrEmpty())
            {
                alphaTweeners.ForEach(tween =>
                {
                    if (tween != null && tween.IsPlaying())
                    {
                        tween.Kill();
                    }
                });
            }
            // Cleared so a later Activate starts with only its own tweens.
            alphaTweeners.Clear();

            // Turned off at once so the item can't be picked up again during its 0.25 s fade-out.
            this.Collider.enabled = false;

            _soundManager.PlaySfx("gameCommon_rightAction");

            this.currentStatement.ForEach(sprite =>
            {
                sprite.SetAlpha(0f, 0.25f);
            });
            this.nextStatement.Activate();
            // With drag off, HelpAvailable is false, and HideHelp stops any hint loop already
            // running.
            this.DragEnabled = false;
            this.HideHelp();

            target.LauchRightParticles();
        }

        public void Activate()
        {
            // Dragging stays off until the fade-in sequence finishes.
            this.DragEnabled = false;

            if (this._pot != null)
            {
                // The pot becomes a child of this product, so it follows the product's transform
                // from here on.
                this._pot.SetParent(this.transform);
            }

            if (this.previousStatement != null)
            {
                // The first two callbacks run back to back, the fades timed by each tween's own
                // duration and delay: the raw sprite takes 0.5 s, the others take 1 s after a 0.5 s
                // delay. At 1.5 s, with all faded in, the raw sprite fades out and dragging unlocks.
                Sequence seq = DOTween.Sequence();

                seq.AppendCallback(() =>
                {
                    this.alphaTweeners.Add(this.previousStatement.SetAlpha(1f, 0.5f));
                });

                seq.AppendCallback(() =>
                {
                    // The raw sprite is excluded because it is faded separately, in case it also
                    // appears in currentStatement.
                    this.currentStatement.FindAll(sprite => sprite != this.previousStatement).ForEach(sprite =>
                    {
                        this.alphaTweeners.Add(sprite.SetAlpha(1f, 1f).SetDelay(0.5f));
                    });
                });

                // Callbacks take no time, so this interval alone decides when dragging unlocks;
                // the fades run on their own tweens.
                seq.AppendInterval(1.5f);
                seq.AppendCallback(() =>
                {
                    previousStatement.SetAlpha(0f, 0.1f);
                    this.DragEnabled = true;
                    Collider.enabled = true;

                    // Set before the check so the controller sees this product as finished.
                    this.cookComplete = true;
                    BaseGameController<PicnicController>.Instance.CheckAllCookingProducts();
                });

                seq.Play();
            }
            else
            {
                // With no raw sprite, every sprite fades in together over 0.5 s, then dragging unlocks.
                Sequence seq = DOTween.Sequence();

                seq.AppendCallback(() =>
                {
                    this.currentStatement.ForEach(sprite =>
                    {
                        this.alphaTweeners.Add(sprite.SetAlpha(1f, 0.5f));
                    });
                });

                seq.AppendInterval(0.5f);
                seq.AppendCallback(() =>
                {
                    this.DragEnabled = true;
                    Collider.enabled = true;

                    this.cookComplete = true;
                    BaseGameController<PicnicController>.Instance.CheckAllCookingProducts();
                });

                seq.Play();
            }
        }
        #region IHelpObject
        public void ShowHelp()
        {
            // Each pass starts the marker at this item's local origin, pushed to -10 on z.
            this.helpItem.transform.localPosition = new Vector3(0, 0, -10);

            // The hint points at the plaid-side next state, which is where the cooked item is
            // meant to go.
            helpItem.DOMove(new Vector3(this.nextStatement.transform.position.x, this.nextStatement.transform.position.y, this.helpItem.transform.position.z), 1.5f)
                .SetEase(Ease.InOutCubic)
                .OnStart(() =>
                {
                    helpItem.gameObject.SetActive(true);

                })
                .OnComplete(() =>
                {
                    helpItem.gameObject.SetActive(false);
                    // Repeats after a 1 s pause until HideHelp cancels the pending call.
                    this.Invoke("ShowHelp", 1f);
                });
        }

        public void HideHelp()
        {
            if (DOTween.IsTweening(this.helpItem))
            {
                this.helpItem.DOKill();
            }

            this.CancelInvoke("ShowHelp");

            this.helpItem.transform.localPosition = Vector3.zero;
            this.helpItem.gameObject.SetActive(false);
        }
        #endregion

        #region Unity

        protected override void OnEnable()
        {
            this.SubscribeToHelpController();
            // Locked and unclickable on every enable, so it can't be dragged or offered for help
            // until Activate runs its fade-in.
            this.DragEnabled = false;
            this._originPos = this.transform.localPosition;
            Collider.enabled = false;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            this.UnsubscribeFromHelpController();
            base.OnDisable();
        }

        #endregion

        #region Public

        public void SubscribeToHelpController()
        {
            HelpController.HelpObjects.Add(this);
        }

        public void UnsubscribeFromHelpController()
        {
            HelpController.HelpObjects.Remove(this);
        }
        #endregion
    }
}
