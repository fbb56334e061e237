/*
 * Drives the basement character's two poses and eye direction. StandHappy and StandBase swap which
 * arm and face sprites get alpha 1 and which get alpha 0, and each pose also moves every pupil to
 * its happy or centre position. LookLeft and LookRight only move the pupils, so a call to either
 * of them after a pose overrides only where the eyes point.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.Basement
{
    public class BasementCharacter : MonoBehaviour
    {
        // tk2d refs
        [SerializeField]
        tk2dSprite _armHappy;

        [SerializeField]
        tk2dSprite _faceHappy;

        [SerializeField]
        tk2dSprite _faceBase;

        [SerializeField]
        List<tk2dSprite> _armNeed = new List<tk2dSprite>();

        [SerializeField]
        List<BasementCharacterPupil> _pupils = new List<BasementCharacterPupil>();

        public void StandHappy()
        {
            // Every sprite in _armNeed is switched together, so the happy arm replaces all of the
            // needing arms at once.
            _armNeed.ForEach(arm => arm.SetAlpha(0f, 0.1f));
            _armHappy.SetAlpha(1f, 0.1f);
            _faceBase.SetAlpha(0f, 0.1f);
            _faceHappy.SetAlpha(1f, 0.1f);
            // Each pupil gets its own happy target, so pupils with different waypoints can end up
            // at different offsets.
            _pupils.ForEach(pupil => pupil.GoHappy());
        }

        public void StandBase()
        {
            _armHappy.SetAlpha(0f, 0.1f);
            _armNeed.ForEach(arm => arm.SetAlpha(1f, 0.1f));
            _faceHappy.SetAlpha(0f, 0.1f);
            _faceBase.SetAlpha(1f, 0.1f);
            _pupils.ForEach(pupil => pupil.GoBase());
        }

        public void LookLeft()
        {
            _pupils.ForEach(pupil => pupil.GoLeft());
        }

        public void LookRight()
        {
            _pupils.ForEach(pupil => pupil.GoRight());
        }
    }
}
