/*
 * Flies the butterfly along a three-point path when Fly is called: two points taken from the wps
 * list, then a random point high above. At the same time it shrinks the butterfly to 0.6 scale,
 * and it hides the butterfly when the path ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ButterflyInJar : MonoBehaviour
{
    [SerializeField] private Transform butterfly;
    [SerializeField] private List<Transform> wps = new List<Transform>();

    private void Start()
    {
    }

    private void IdleAnimation()
    {
        var rnd = Random.insideUnitCircle * .2f;
        butterfly.DOLocalMove(new Vector3(rnd.x, rnd.y, butterfly.localPosition.z), .3f)
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                IdleAnimation();
            });
    }

    public void Fly()
    {
        // The path tween starts after a random delay of 0 to 1 s and turns the butterfly to face
        // along the path. The scale tween below has no delay, so the shrinking can begin before
        // the flight does.
        butterfly.DOPath(GetPath(butterfly.position.z), 5f, PathType.Linear,
            PathMode.TopDown2D, 10)
            .SetLookAt(.01f)
            .SetEase(Ease.InSine)
            .SetDelay(Random.Range(0f, 1f))
            .OnComplete(() =>
            {
                butterfly.gameObject.SetActive(false);
            });
        
        butterfly.DOScale(Vector3.one * .6f, 5f)
            .SetEase(Ease.InSine);
    }

    /// <summary>
    /// Needs at least two entries in wps. Every point keeps the given z. The last point has a
    /// random x in [-15, 15] and a world y of 10.
    /// </summary>
    private Vector3[] GetPath(float z)
    {
        Vector3[] path = new Vector3[3];
        path[0] = new Vector3(wps[0].position.x, wps[0].position.y, z);
        path[1] = new Vector3(wps[1].position.x, wps[1].position.y, z);
        path[2] = new Vector3(Random.Range(-15f, 15f), 10f, z);
        return path;
    }
}
