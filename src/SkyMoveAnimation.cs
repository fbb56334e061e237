/*
 * Slides the cloud linearly to local X _offset over _movetime seconds, then jumps back to its
 * start and repeats forever.
 */
using DG.Tweening;
using UnityEngine;

public class SkyMoveAnimation : MonoBehaviour {
    [SerializeField]
    private Transform _cloud;
    
    [SerializeField]
    private float _offset;
    
    [SerializeField]
    private float _movetime = 30f;

    void Start()
    {
        _cloud.DOLocalMoveX(_offset, _movetime)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Restart);
    }
}
