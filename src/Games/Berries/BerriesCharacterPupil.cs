/*
 * Slides a pupil to the local position of one of three waypoint transforms over 0.3 s with
 * DOTween.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Berries
{
    public class BerriesCharacterPupil : MonoBehaviour
    {
        [SerializeField]
        private Transform _pupil;

        [SerializeField]
        private Transform _baseWp;

        [SerializeField]
        private Transform _happyWp;

        [SerializeField]
        private Transform _wrongWp;

        private void Move(Vector3 endPos)
        {
            // Any running tween on the pupil is killed first, so rapid pose changes don't leave
            // two moves competing.
            if (DOTween.IsTweening(_pupil))
                _pupil.DOKill();
            _pupil.DOLocalMove(endPos, 0.3f);
        }

        public void LookBase()
        {
            Move(_baseWp.localPosition);
        }

        public void LookHappy()
        {
            Move(_happyWp.localPosition);
        }

        public void LookWrong()
        {
            Move(_wrongWp.localPosition);
        }

    }
}
