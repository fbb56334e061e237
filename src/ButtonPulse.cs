/*
 * Makes its object pulse forever: on Start it scales from its current scale to _scale times unit
 * size over _time seconds, then back again.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonPulse : MonoBehaviour
{
    [SerializeField]
    private float _scale = 1.1f;
    
    [SerializeField]
    private float _time = 1f;
    
    [SerializeField]
    private Ease _easeType = Ease.InOutSine;

    void Start()
    {
        transform.DOScale(Vector3.one * _scale, _time)
            .SetEase(_easeType)
            .SetLoops(-1, LoopType.Yoyo);
    }
}
