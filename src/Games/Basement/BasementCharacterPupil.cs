/*
 * Moves one pupil transform between the preset local positions of the left, right and happy
 * waypoints, or back to the local origin. Each move stops any tween already running on the pupil,
 * so a newer request always replaces an unfinished one.
 */
using UnityEngine;
using DG.Tweening;

namespace Games.Basement
{
    public class BasementCharacterPupil : MonoBehaviour
    {
        [SerializeField]
        Transform _pupil;

        [SerializeField]
        Transform _leftWp;

        [SerializeField]
        Transform _rightWp;

        [SerializeField]
        Transform _happyWp;

        public void GoLeft()
        {
            Move(_leftWp.localPosition);
        }

        public void GoRight()
        {
            Move(_rightWp.localPosition);
        }

        public void GoHappy()
        {
            Move(_happyWp.localPosition);
        }

        public void GoBase()
        {
            // The base pose is the pupil's local origin rather than a waypoint.
            Move(Vector3.zero);
        }

        void Move(Vector3 endPos)
        {
            // Killing the running tween first keeps two DOLocalMove tweens from driving _pupil at
            // the same time.
            if (DOTween.IsTweening(_pupil))
            {
                _pupil.DOKill();
            }

            _pupil.DOLocalMove(endPos, 0.5f);
        }
    }
}
