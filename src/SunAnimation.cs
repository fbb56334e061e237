/*
 * Animates a sun. Two ray sprites swap visibility every 0.8 s through a coroutine that restarts
 * itself. The sun rotates at a speed-based rate of 50 toward a random angle of 50 to 89 degrees
 * and flips the angle's sign each time a swing completes.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SunAnimation : MonoBehaviour {
    [SerializeField]
    private Transform _sun;
    
    [SerializeField]
    private tk2dSprite _sunRays1;
    
    [SerializeField]
    private tk2dSprite _sunRays2;
   
    void Start()
    {
        StartCoroutine(RaysAnimation());
        SunRotate(1f);
    }

    IEnumerator RaysAnimation()
    {
        yield return new WaitForSeconds(0.8f);
        _sunRays1.SetAlpha(0f); 
        _sunRays2.SetAlpha(1f);

        yield return new WaitForSeconds(0.8f);
        _sunRays1.SetAlpha(1f);
        _sunRays2.SetAlpha(0f); 

        // Each pass starts a new coroutine, so the swap cycle repeats every 1.6 s.
        StartCoroutine(RaysAnimation());
    }

    void SunRotate(float direction)
    {
        var angle = Random.Range(50f, 89f) * direction;
        _sun.DOLocalRotate(Vector3.forward * angle, 50f).SetSpeedBased(true)
            .SetEase(Ease.Linear)
            .OnComplete(() => SunRotate(direction * -1));
    }
}
