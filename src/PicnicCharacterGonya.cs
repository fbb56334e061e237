/*
 * Drives one picnic character's tweened poses: each pose override turns both arm sprites or the
 * tail to fixed local Z angles, and the idle pair starts and stops endless motion.
 * IdleAnimationStart sets both arms swaying and starts a blink loop that stores a new
 * IdleAnimationSequence after every blink. IdleAnimationStop kills the arm tweens and restores the
 * open-eyed face.
 */
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterGonya : PicnicAbstractCharacter
{
    #region Fields

    [SerializeField]
    private tk2dSprite _armLeft;

    [SerializeField]
    private tk2dSprite _armRight;

    [SerializeField]
    private Transform _tail;

    [SerializeField]
    private Transform _body;

    #endregion

    #region Values

    /// <summary>
    /// Target local Z angles in degrees for each pose. They are applied as Vector3.forward times
    /// the value, so X and Y rotation become zero.
    /// </summary>
    private float _armLeftBaseRot   = 4.0f;
    private float _armRightBaseRot  = 80.0f;
    private float _armLeftTakeRot   = -20.0f;
    private float _armRightTakeRot  = -5.0f;
    private float _armLeftHappyRot  = -68.0f;
    private float _armRightHappyRot = 163.0f;
    private float _armLeftEatRot    = 21.0f;
    private float _armRightEatRot   = 11.0f;

    #endregion

    #region AbstractCharacter

    protected override void ArmsBase()
    {
        // The left arm's state stands for both arms: if it is tweening, both are killed so the
        // endless idle yoyo stops overwriting the rotation before the return to the base pose.
        if (_armLeft.transform.DOIsTweening())
        {
            _armLeft.transform .DOKill();
            _armRight.transform.DOKill();
        }

        _armLeft.transform .DOLocalRotate(Vector3.forward * _armLeftBaseRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightBaseRot, 0.5f);
    }

    protected override void ArmsHappy()
    {
        _armLeft.transform .DOLocalRotate(Vector3.forward * _armLeftHappyRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightHappyRot, 0.5f);
    }

    protected override void ArmsEat()
    {
        _armLeft.transform .DOLocalRotate(Vector3.forward * _armLeftEatRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightEatRot, 0.5f);
    }

    protected override void ArmsTake()
    {
        _armLeft.transform .DOLocalRotate(Vector3.forward * _armLeftTakeRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightTakeRot, 0.5f);
    }

    protected override void TailBase()
    {
        _tail.DOKill();
        // Returns the tail to 0° over a random 0.2 to 0.9 seconds, then adds 40° relative to that
        // and yoyos forever. The tail swings between 0° and 40° after a one-off 0.3 to 0.6 second
        // wait.
        _tail.DOLocalRotate(Vector3.zero, Random.Range(0.2f, 0.9f)).OnComplete(
            () =>
            {
                _tail.DOLocalRotate(Vector3.forward * 40, Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(Random.Range(0.3f, 0.6f))
                    .SetEase(Ease.InOutSine);
            }
        );
    }

    protected override void TailHappy()
    {
        _tail.DOKill  ();
        _tail.DOLocalRotate(Vector3.forward * 60.0f, 0.5f);
    }

    #endregion

    #region IdleAnimation

    protected override void IdleAnimationStart()
    {
        // After 0.6 seconds the left arm eases to base minus 4 (0°), then loops between there and
        // base plus 8 (12°), one second each way.
        _armLeft.transform.DOLocalRotate(Vector3.forward * (_armLeftBaseRot - 4.0f), 0.5f)
            .SetDelay   (0.6f)
            .OnComplete (() =>
                {
                    _armLeft.transform.DOLocalRotate(Vector3.forward * (_armLeftBaseRot + 8), 1.0f)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetEase (Ease.Linear);
                }
            );
        _armRight.transform.DOLocalRotate(Vector3.forward * (_armRightBaseRot + 4.0f), 1.0f)
            .SetDelay   (0.6f)
            .OnComplete (() =>
                {
                    _armRight.transform.DOLocalRotate(Vector3.forward * (_armRightBaseRot - 8), 1.0f)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetEase (Ease.Linear);
                }
            );

        ClosedEyesAnimation();
    }

    void ClosedEyesAnimation()
    {
        // A new sequence is stored on each pass, so the field holds the blink that is currently
        // running.
        IdleAnimationSequence = DOTween.Sequence();
        IdleAnimationSequence.AppendInterval(Random.Range(2.0f, 3.0f)).AppendCallback(
            () =>
            {
                _faceBase       .SetAlpha(0, 0.1f);
                _faceClosedEyes .SetAlpha(1, 0.1f);
                _pupils.ForEach(pupil => pupil.CloseEyes());
            }
        );
        IdleAnimationSequence.AppendInterval(0.1f).AppendCallback(
            () =>
            {
                _faceBase       .SetAlpha(1, 0.1f);
                _faceClosedEyes .SetAlpha(0, 0.1f);
                _pupils.ForEach(pupil => pupil.OpenEyes());
            }
        );
        // Restarting from OnComplete makes blinking endless, with a fresh 2 to 3 second wait drawn
        // each time.
        IdleAnimationSequence.OnComplete(() => ClosedEyesAnimation());
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        _armLeft. transform.DOKill();
        _armRight.transform.DOKill();

        // Resets the face to open eyes in case the stop came between the two blink callbacks.
        _faceBase       .SetAlpha(1, 0.1f);
        _faceClosedEyes .SetAlpha(0, 0.1f);
        _pupils.ForEach(pupil => pupil.OpenEyes());
    }

    #endregion
}
