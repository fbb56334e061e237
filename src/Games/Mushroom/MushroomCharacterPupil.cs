/*
 * Moves the pupil to the local position of a marker transform for each look, and hides it for the
 * happy look.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Mushroom {
    public class MushroomCharacterPupil : MonoBehaviour {
        
        [SerializeField]
        private Transform _pupil;

        [SerializeField]
        private tk2dSprite _pupilSprite;

        [SerializeField]
        private Transform _sad;
       
        [SerializeField]
        private Transform _base;

        [SerializeField]
        private Transform _bookLook;

        private void Move(Vector3 endPos) {
            // Fading in here brings the pupil back after LookHappy hid it.
            _pupilSprite.SetAlpha(1, 0.1f);
            _pupil.DOLocalMove(endPos, 0.5f);
        }

        public void LookBase() {
            Move(_base.localPosition);
        }
        public void LookBook() {
            Move(_bookLook.localPosition);
        }

        public void LookSad() {
            Move(_sad.localPosition);
        }

        public void LookHappy() {
            _pupilSprite.SetAlpha(0, 0.1f);
        }

    }
}
