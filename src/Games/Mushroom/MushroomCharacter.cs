/*
 * Sets the character's expression by fading three face sprites over 0.1 s and sending each pupil
 * the matching look. The static Instance points at this component while it is enabled, so
 * mushrooms can call it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Games.Mushroom {
    public class MushroomCharacter : MonoBehaviour {

        /// <summary>
        /// Cleared on disable, so it is null while no character is enabled.
        /// </summary>
        public static MushroomCharacter Instance;

        [SerializeField]
        private List<MushroomCharacterPupil> _pupils = new List<MushroomCharacterPupil>();

        [SerializeField]
        private tk2dSprite _faceBase;

        [SerializeField]
        private tk2dSprite _faceHappy;

        [SerializeField]
        private tk2dSprite _faceSad;

        private void OnEnable() {
            Instance = this;
        }

        private void OnDisable() {
            Instance = null;
        }

        public void StandBase() {
            _pupils.ForEach((MushroomCharacterPupil pupil) => {
                pupil.LookBase();
            });
            // StandBase and StandSad set all three faces.
            _faceBase.SetAlpha(1, 0.1f);
            _faceHappy.SetAlpha(0, 0.1f);
            _faceSad.SetAlpha(0, 0.1f);
        }

        public void StandHappy() {
            _pupils.ForEach((MushroomCharacterPupil pupil) => {
                pupil.LookHappy();
            });
            _faceBase.SetAlpha(0, 0.1f);
            _faceHappy.SetAlpha(1, 0.1f);            
        }

        public void StandSad() {
            _pupils.ForEach((MushroomCharacterPupil pupil) => {
                pupil.LookSad();
            });

            // The sad face appears at once (duration 0) while the other two fade out.
            _faceSad.SetAlpha(1, 0.0f);
            _faceBase.SetAlpha(0, 0.1f);
            _faceHappy.SetAlpha(0, 0.1f);
        }

        /// <summary>
        /// Moves only the pupils; the faces keep their current alpha.
        /// </summary>
        public void LookBook() {
            _pupils.ForEach((MushroomCharacterPupil pupil) => {
                pupil.LookBook();
            });
        }

    }
}
