/*
 * Drives the tweened poses of a third picnic character that also has two legs. Its happy arm
 * angles equal its base angles, so ArmsHappy leaves the arms at rest while the tail swings to
 * -60°. Its pupils use LookEat and LookBase instead of closing and opening. IdleAnimationStart
 * sways the body and both legs, then runs a blink sequence whose OnComplete re-enters
 * IdleAnimationStart. The DOIsTweening guards keep those endless loops from being started again on
 * each pass, and IdleAnimationStop rewinds and kills them.
 */
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterLavender : PicnicAbstractCharacter
{
    #region Fields

    [SerializeField]
    private tk2dSprite  _armLeft;

    [SerializeField]
    private tk2dSprite  _armRight;

    [SerializeField]
    private Transform   _tail;

    [SerializeField]
    private Transform   _body;

    [SerializeField]
    private Transform   _legLeft;

    [SerializeField]
    private Transform   _legRight;

    #endregion

    #region Values

    private float _armLeftBaseRot   = -55.0f;
    private float _armRightBaseRot  = -22.0f;
    private float _armLeftTakeRot   = 6.0f;
    private float _armRightTakeRot  = 20.0f;
    private float _armLeftHappyRot  = -55.0f;
    private float _armRightHappyRot = -22.0f;
    private float _armLeftEatRot    = -10.0f;
    private float _armRightEatRot   = -10.0f;

    #endregion

    #region AbstractCharacter

    public override void StandHappy()
    {
        // The mouth tween is killed before its layer fades out, so it cannot keep moving while
        // hidden.
        if (_faceMouthEat.transform.DOIsTweening())
        {
            _faceMouthEat.transform.DOKill();
        }
        _faceEat        .SetAlpha(0, 0.1f);
        _faceMouthEat   .SetAlpha(0, 0.1f);
        IdleAnimationStop();
        StandHappyFace();
        ArmsHappy();
        TailHappy();
    }

    public override void StandHappyFace()
    {
        _faceBase       .SetAlpha(0, 0.1f);
        _faceHappy      .SetAlpha(1, 0.1f);
        // The happy face points the pupils with LookEat rather than closing them.
        _pupils.ForEach(pupil => pupil.LookEat());
    }

    protected override void ArmsBase()
    {
        if (_armLeft.transform.DOIsTweening())
        {
            _armLeft  .transform.DOKill();
            _armRight .transform.DOKill();
        }

        _armLeft .transform.DOLocalRotate(Vector3.forward * _armLeftBaseRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightBaseRot, 0.5f);
    }

    protected override void ArmsHappy()
    {
        _armLeft .transform.DOLocalRotate(Vector3.forward * _armLeftHappyRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightHappyRot, 0.5f);
    }

    protected override void ArmsEat()
    {
        _armLeft .transform.DOLocalRotate(Vector3.forward * _armLeftEatRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightEatRot, 0.5f);
    }

    protected override void ArmsTake()
    {
        _armLeft .transform.DOLocalRotate(Vector3.forward * _armLeftTakeRot,  0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightTakeRot, 0.5f);
    }

    protected override void TailBase()
    {
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.zero, Random.Range(0.2f, 0.9f)).OnComplete(
            () =>
            {
                // Negative values swing the tail the other way: 0° to -25° and back, forever,
                // after a one-off 0.3 to 0.6 second delay.
                _tail.DOLocalRotate(Vector3.forward * -25.0f, Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(Random.Range(0.3f, 0.6f))
                    .SetEase(Ease.InOutSine);
            }
        );
    }

    protected override void TailHappy()
    {
        _tail.DOKill ();
        _tail.DOLocalRotate(Vector3.forward * -60.0f, 0.5f);
    }

    #endregion

    #region IdleAnimation

    protected override void IdleAnimationStart()
    {
        if (!_body.DOIsTweening())
        {
            // From 0° the body goes to -1.5° over one second, then rocks 3° up to +1.5° and back,
            // two seconds each way with sine easing.
            _body  .DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z - 1.5f), 1.0f).OnComplete(
                () =>
                {
                    _body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z + 3.0f), 2.0f)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetEase (Ease.InOutSine);
                }
            );
        }
        if (!_legLeft.DOIsTweening())
        {
            // The target is the leg's local Z angle plus 3.5°.
            _legLeft.DOLocalRotate(Vector3.forward * (_legLeft.localEulerAngles.z + 3.5f), 1.5f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
        }
        if (!_legRight.DOIsTweening())
        {
            // The right leg swings a smaller 2.5° and starts 0.3 seconds later, so the legs move
            // out of step.
            _legRight.DOLocalRotate(Vector3.forward * (_legRight.localEulerAngles.z + 2.5f), 1.5f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine)
                .SetDelay(0.3f);
        }

        IdleAnimationSequence = DOTween.Sequence();
        // After 2 to 3.5 seconds the closed-eyes layer shows and the pupils take the LookEat pose.
        // 0.1 seconds later the face and pupils go back to base.
        IdleAnimationSequence.AppendInterval(Random.Range(2.0f, 3.5f)).AppendCallback(
            () =>
            {
                _faceBase       .SetAlpha(0,  0.1f);
                _faceClosedEyes .SetAlpha(1,  0.1f);
                _pupils.ForEach(pupil => pupil.LookEat());
            }
        );

        IdleAnimationSequence.AppendInterval(0.1f).AppendCallback(
            () =>
            {
                _faceBase       .SetAlpha(1, 0.1f);
                _faceClosedEyes .SetAlpha(0, 0.1f);
                _pupils.ForEach(pupil => pupil.LookBase());
            }
        );
        // With no trailing interval, the next pass starts right after the reopening callback.
        IdleAnimationSequence.OnComplete(
            () => {
                IdleAnimationStart();
            }
        );

    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        // The legs loop forever, so they are rewound to their start angle before the kill.
        _legLeft.DORewind();
        _legLeft.DOKill();
        _legRight.DORewind();
        _legRight.DOKill();
        // The body is not rewound: its sway is killed and it is turned back to 0° over 0.1
        // seconds.
        _body.DOKill();
        _body.DOLocalRotate(Vector3.zero, 0.1f);
        // Restores the open face and base pupils in case the stop came mid-blink.
        _faceBase       .SetAlpha(1, 0.1f);
        _faceClosedEyes .SetAlpha(0, 0.1f);
        _pupils.ForEach(pupil => pupil.LookBase());
    }

    #endregion
}
