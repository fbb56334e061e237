/*
 * The cooked product's final look on the plaid, made of sprites that fade in or out. Activate
 * fades them in and then tells the controller to add this level id to the plaid. ActivateInHands
 * only fades them in.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace Games.Picnic
{
    public class PicnicProductFriedOnPlaid : MonoBehaviour
    {
        [SerializeField]
        LevelId levelID;
        [SerializeField]
        private List<tk2dSprite> currentState;
        public LevelId LevelID
        {
            get
            {
                return this.levelID;
            }
        }

        #region Public

        /// <summary>
        /// Same 0.25 s fade-in as Activate, but the controller is not notified.
        /// </summary>
        public void ActivateInHands()
        {
            this.currentState.ForEach(sprite =>
            {
                sprite.SetAlpha(1f, 0.25f);
            });
        }

        public void Activate()
        {
            Sequence seq = DOTween.Sequence();

            seq.AppendCallback(() =>
            {
                this.currentState.ForEach(sprite =>
                {
                    sprite.SetAlpha(1f, 0.25f);
                });
            });
            // Waits for the 0.25 s fade to end, so the controller is told only once the sprites
            // are visible.
            seq.AppendInterval(0.25f);
            seq.AppendCallback(() =>
            {
                BaseGameController<PicnicController>.Instance.AddProductToPlaid(this.levelID);
            });

            seq.Play();
        }

        public void Deactivate()
        {
            this.currentState.ForEach(sprite =>
            {
                sprite.SetAlpha(0f, 0.5f);
            });
        }

        #endregion
    }
}
