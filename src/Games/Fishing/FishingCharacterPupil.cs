/*
 * Moves one pupil transform between local waypoints to show a mood. Start caches the happy
 * waypoints as a path and begins the base look. LookBase moves to the base point, then yoyos
 * toward the idle point forever. LookHappy and LookWrong kill any running tween on the pupil
 * first, which is what stops that endless loop.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Games.Fishing {
    public class FishingCharacterPupil : MonoBehaviour {
        [SerializeField] private Transform _pupil;
        [SerializeField] private Transform _baseWp;
        [SerializeField] private Transform _baseIdleWp;
        [SerializeField] private List<Transform> _happyWps = new List<Transform>();
        [SerializeField] private Transform _wrongWp;
        
        private Vector3[] _happyPath;

        private void Start() {
            // The path is captured once, so later changes to the waypoint objects do not affect
            // it.
            _happyPath = _happyWps.Select(waypoint => waypoint.localPosition).ToArray();
            LookBase();
        }

        public void LookBase() {
            _pupil.DOLocalMove(_baseWp.localPosition, 0.3f)
                .OnComplete(() => {
                    _pupil.DOLocalMove(_baseIdleWp.localPosition, 1.5f).SetEase(Ease.InOutExpo).SetDelay(0.3f)
                    .SetLoops(-1, LoopType.Yoyo);
                });
        }

        public void LookHappy() {
            if (DOTween.IsTweening(_pupil)) {
                _pupil.DOKill();
            }

            _pupil.DOLocalMove(_baseWp.localPosition, 0.3f);
            // The 0.7 s delay lets the 0.3 s move to base finish first; the path is a CatmullRom
            // curve through the happy points with resolution 10.
            _pupil.DOLocalPath(_happyPath, 2.1f, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(0.7f);
        }

        public void LookWrong() {
            if (DOTween.IsTweening(_pupil)) {
                _pupil.DOKill();
            }
            _pupil.DOLocalMove(_wrongWp.localPosition, 0.3f);
        }
    }
}
