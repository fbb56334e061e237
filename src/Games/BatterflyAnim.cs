/*
 * Flaps butterfly wings by looping each wing's x scale between 1 and 0.4 while the object is
 * enabled. The loops are killed on disable so they do not pile up when the object is enabled
 * again.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

namespace Games
{
    public class BatterflyAnim : MonoBehaviour
    {
        [SerializeField]
        List<Transform> wings = new List<Transform>();

        void OnEnable()
        {
            wings.ForEach(wing =>
            {
                // The scale is reset first because a wing disabled in the middle of a flap keeps
                // its partial x scale.
                wing.localScale = Vector3.one;
            wing.DOScaleX(0.4f, 0.1f).SetLoops(-1, LoopType.Yoyo);
        });
		}

        void OnDisable()
        {
            wings.ForEach(wing => DOTween.Kill(wing));
        }

    }
}
