/*
 * Drives the tweened poses of another picnic character, with its own arm and tail angles.
 * StandHappy leaves the idle state and clears the eating face, then shows a closed-eyes happy
 * face, happy arms and a raised tail. IdleAnimationStart sways the body and runs one blink
 * sequence whose OnComplete calls IdleAnimationStart again. Idling loops this way until
 * IdleAnimationStop kills the body tween and levels it.
 */
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterGorchica : PicnicAbstractCharacter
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

    private float _armLeftBaseRot   = -84.0f;
    private float _armRightBaseRot  = -8.0f;
    private float _armLeftTakeRot   = -18.0f;
    private float _armRightTakeRot  = -77.0f;
    private float _armLeftHappyRot  = -179.0f;
    private float _armRightHappyRot = 83.0f;
    private float _armLeftEatRot    = -72.0f;
    private float _armRightEatRot   = -44.0f;

    #endregion

    #region AbstractCharacter

    public override void StandHappy()
    {
        IdleAnimationStop();
        // The eating mouth tween is killed before both eating layers fade to zero alpha, so
        // nothing left running keeps changing the mouth while the happy face shows.
        if (_faceMouthEat.transform.DOIsTweening())
        {
            _faceMouthEat.transform.DOKill();
        }
        _faceEat        .SetAlpha(0, 0.1f);
        _faceMouthEat   .SetAlpha(0, 0.1f);
        StandHappyFace();
        ArmsHappy();
        TailHappy();
    }

    public override void StandHappyFace()
    {
        _faceBase       .SetAlpha(0, 0.1f);
        _faceHappy      .SetAlpha(1, 0.1f);
        // Happy here means eyes shut: the pupils close rather than look somewhere.
        _pupils.ForEach(pupil => pupil.CloseEyes());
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
        // The tail returns to 0°, then yoyos forever through a 22° added swing after a one-off
        // random delay.
        _tail.DOLocalRotate(Vector3.zero, Random.Range(0.2f, 0.9f)).OnComplete(
            () =>
            {
                _tail.DOLocalRotate(Vector3.forward * 22.0f, Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd)
                    .SetLoops(-1, LoopType.Yoyo)
                    .SetDelay(Random.Range(0.3f, 0.6f))
                    .SetEase(Ease.InOutSine);
            }
        );
    }

    protected override void TailHappy()
    {
        _tail.DOKill ();
        _tail.DOLocalRotate(Vector3.forward * 35.0f, 0.5f);
    }

    #endregion

    #region IdleAnimation

    protected override void IdleAnimationStart()
    {
        // IdleAnimationStart runs again after every blink. This guard keeps one body sway alive
        // instead of stacking a new one, which would read a mid-swing angle as its base.
        if (!_body.DOIsTweening())
        {
            // From rest (0°) the body tips to -3°, which localEulerAngles reads back as 357°. The
            // loop target of 363° is the same as +3°, so the body then rocks between -3° and +3°.
            _body  .DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z - 3.0f), 0.5f).SetEase(Ease.Linear).OnComplete(
                () =>
                {
                    _body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z + 6.0f), 1.0f)
                        .SetLoops(-1, LoopType.Yoyo)
                        .SetEase (Ease.Linear);
                }
            );
        }

        // Each blink cycle waits 2.5 to 3.5 seconds, closes the eyes, and reopens them after 0.1
        // seconds. A further 0.1 second pause follows before the next cycle.
        IdleAnimationSequence = DOTween.Sequence();
        IdleAnimationSequence.AppendInterval(Random.Range(2.5f, 3.5f)).AppendCallback(
            () =>
            {
                _faceBase       .SetAlpha(0,  0.1f);
                _faceClosedEyes .SetAlpha(1,  0.1f);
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
        IdleAnimationSequence.AppendInterval(0.1f).OnComplete(
            () =>
            {
                IdleAnimationStart();
            }
        );
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        // Killing the sway leaves the body at whatever angle it had reached, so it is turned back
        // to 0° over 0.1 seconds.
        _body.DOKill();
        _body.DOLocalRotate(Vector3.zero, 0.1f);
        // The open-eyed face is restored in case a blink was midway.
        _faceBase       .SetAlpha(1, 0.1f);
        _faceClosedEyes .SetAlpha(0, 0.1f);
        _pupils.ForEach(pupil => pupil.OpenEyes());
    }

    #endregion
}
