/*
 * A raw product on the plaid and the first stage of the cooking chain. Dropped onto a
 * PicnicFireplace, it locks itself, fades out over 0.5 s and then activates its PicnicProductFried
 * next state. It reports that stage's CookComplete through IPicnicLevelCookObject. Dragging is
 * cleared on every enable and stays off until set from outside, for example through the
 * interface's DragEnabled setter. Its help moves a marker toward the fried state with a 2 s pause
 * between passes and starts a tip voice that repeats every 10 s.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using Zenject;
using System.Collections;

namespace Games.Picnic
{
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(tk2dUIItem))]
    public class PicnicProductOnPlaid : AbstractDragAndClickItem<LevelId, PicnicFireplace>, IHelpObject, IPicnicLevelCookObject
    {
        [Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        LevelId _productID;
        [SerializeField]
        private List<tk2dSprite> currentSprite;
        [SerializeField]
        private PicnicProductFried nextState;
        [SerializeField]
        private Transform helpItem;

        [SerializeField]
        string _tipVoiceKey;

        bool _tipVoiceStarted = false;

        protected override LevelId _id { get { return _productID; } }

        public LevelId ID
        {
            get
            {
                return this._productID;
            }
        }
        public PicnicProductFried NextState
        {
            get
            {
                return this.nextState;
            }
        }
        #region IHelpObject
        public bool HelpAvailable
        {
            get
            {
                return this.DragEnabled;
            }
        }
        #endregion

        public bool CookComplete
        {
            get
            {
                return this.nextState.CookComplete;
            }
        }

        public bool ActiveSelf
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        protected override void OnTargetPlace(PicnicFireplace target)
        {
            // Locked before the fade so the product can't be dropped a second time.
            this.Collider.enabled = false;
            this.DragEnabled = false;

            target.LauchRightParticles();
            _soundManager.PlaySfx("gameCommon_rightAction");

            Sequence seq = DOTween.Sequence();

            seq.AppendCallback(() =>
            {
                this.currentSprite.ForEach(sprite =>
                {
                    sprite.SetAlpha(0f, 0.5f);
                });
            });
            // Matches the 0.5 s fade-out, so the fried state appears only after this sprite has
            // gone.
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                this.nextState.Activate();
            });

            seq.Play();

        }
        #region IHelpObject
        public void ShowHelp()
        {
            this.helpItem.transform.localPosition = new Vector3(0, 0, -10);

            helpItem.DOMove(new Vector3(this.nextState.transform.position.x, this.nextState.transform.position.y, this.helpItem.transform.position.z), 1.5f)
                .SetEase(Ease.InOutCubic)
                .OnStart(() =>
                {
                    helpItem.gameObject.SetActive(true);

                })
                .OnComplete(() =>
                {
                    helpItem.gameObject.SetActive(false);
                    this.Invoke("ShowHelp", 2f);
                });

            // ShowHelp reruns every pass; the flag is set on the coroutine's first line, which
            // runs within StartCoroutine, so later passes don't start a second voice loop.
            if (!_tipVoiceStarted)
            {
                StartCoroutine("PlayTipVoice");
            }
        }

        public void HideHelp()
        {
            if (DOTween.IsTweening(this.helpItem))
            {
                this.helpItem.DOKill();
            }
            this.helpItem.localPosition = Vector3.zero;
            this.helpItem.gameObject.SetActive(false);
            // A coroutine started by name has to be stopped by name; clearing the flag lets the
            // next ShowHelp start the voice again.
            StopCoroutine("PlayTipVoice");
            _tipVoiceStarted = false;

            this.CancelInvoke("ShowHelp");
        }

        #endregion

        IEnumerator PlayTipVoice()
        {
            _tipVoiceStarted = true;

            // Music is halved only when both the voice and music groups are on.
            if (_soundManager.GetSoundGroupState(SoundGroup.Voice) && _soundManager.GetSoundGroupState(SoundGroup.Music))
            {
                _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 0.5f, 0.1f);
            }

            // When the voice ends, the callback sets music back to full volume.
            _soundManager.PlayVoice(_tipVoiceKey, "Voice", () =>
            {
                _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 1f, 0.1f);
            });


            // After 10 s it starts a fresh coroutine by name instead of looping, so
            // StopCoroutine("PlayTipVoice") still catches it; the flag stays true.
            yield return new WaitForSeconds(10f);
            StartCoroutine("PlayTipVoice");
        }

        #region Unity

        protected override void OnEnable()
        {
            this.DragEnabled = false;
            this._originPos = this.transform.localPosition;
            this.SubscribeToHelpController();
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

        /// <summary>
        /// Calls SetActive only when the state actually changes.
        /// </summary>
        public void SetActive(bool active)
        {
            if (this.gameObject.activeSelf != active)
            {
                this.gameObject.SetActive(active);
            }
        }

        #endregion

        /// <summary>
        /// Explicit interface members expose the collider and a write-only drag flag to
        /// cooking-level code.
        /// </summary>
        BoxCollider IPicnicLevelCookObject.Collider
        {
            get
            {
                return this.Collider;
            }
        }

        bool IPicnicLevelCookObject.DragEnabled
        {
            set
            {
                this.DragEnabled = value;
            }
        }
    }
}
