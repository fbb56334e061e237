/*
 * Switches the berry-game character between base, happy and wrong poses by setting sprite alpha to
 * 0 or 1 and moving each pupil to the matching waypoint. The static Instance points to the
 * character that is currently enabled, so berries and the basket can reach it, and it is null
 * while the character is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.Berries
{
    public class BerriesCharacter : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so when two characters are enabled the last
        /// one enabled is used.
        /// </summary>
        public static BerriesCharacter Instance;

        [SerializeField]
        private tk2dSprite _faceBase;

        [SerializeField]
        private tk2dSprite _faceHappy;

        [SerializeField]
        private tk2dSprite _faceWrong;

        [SerializeField]
        private tk2dSprite _armsBase;

        [SerializeField]
        private tk2dSprite _armsHappy;

        [SerializeField]
        private List<BerriesCharacterPupil> _pupils = new List<BerriesCharacterPupil>();
        private void OnEnable()
        {
            Instance = this;
        }

        private void OnDisable()
        {
            Instance = null;
        }

        public void StandBase()
        {
            _armsHappy.SetAlpha(0f);
            _armsBase.SetAlpha(1f);
            // StandBase hides both the happy and the wrong face; StandHappy and StandWrong each
            // leave the other's face alpha untouched.
            _faceHappy.SetAlpha(0f);
            _faceWrong.SetAlpha(0f);
            _faceBase.SetAlpha(1f);
            _pupils.ForEach(
                pupil =>
                {
                    pupil.LookBase();
                });
        }

        public void StandHappy()
        {
            _armsHappy.SetAlpha(1f);
            _armsBase.SetAlpha(0f);
            _faceHappy.SetAlpha(1f);
            _faceBase.SetAlpha(0f);

            // Each pupil tweens to its happy waypoint over 0.3 s.
            _pupils.ForEach(
                pupil =>
                {
                    pupil.LookHappy();
                });
        }

        public void StandWrong()
        {
            _armsHappy.SetAlpha(0f);
            _armsBase.SetAlpha(1f);
            _faceWrong.SetAlpha(1f);
            _faceBase.SetAlpha(0f);
            _pupils.ForEach(
                pupil =>
                {
                    pupil.LookWrong();
                });
        }
    }
}
