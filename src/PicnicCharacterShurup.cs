/*
 * Gives the second character its own arm angles, tail wag and idle loop. The arm and tail poses
 * work as in the other character but with different angles. The idle splits into endless leg sways
 * that run on their own and a sequence of body sway and blink. That sequence rebuilds itself with
 * new random pauses each time it completes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterShurup : PicnicAbstractCharacter
{
    [SerializeField]
    private tk2dSprite _armLeft;
    [SerializeField]
    private tk2dSprite _armRight;
    [SerializeField]
    private Transform _tail;

    [SerializeField]
    private Transform _body;
    [SerializeField]
    private Transform _legLeft;
    [SerializeField]
    private Transform _legRight;

    /// <summary>
    /// Local z angles in degrees for the base, take, happy and eat poses.
    /// </summary>
    private float _armLeftBaseRot = 4f;
    private float _armRightBaseRot = 55f;
    private float _armLeftTakeRot = 72f;
    private float _armRightTakeRot = 80f;
    private float _armLeftHappyRot = -90f;
    private float _armRightHappyRot = 135f;
    private float _armLeftEatRot = 67f;
    private float _armRightEatRot = 48f;

    protected override void ArmsBase()
    {
        if (_armLeft.transform.DOIsTweening())
        {
            _armLeft.transform.DOKill();
            _armRight.transform.DOKill();
        }
        _armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftBaseRot, 0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightBaseRot, 0.5f);
    }

    protected override void ArmsHappy()
    {
        _armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftHappyRot, 0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightHappyRot, 0.5f);
    }

    protected override void ArmsEat()
    {
        _armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftEatRot, 0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightEatRot, 0.5f);
    }

    protected override void ArmsTake()
    {
        _armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftTakeRot, 0.5f);
        _armRight.transform.DOLocalRotate(Vector3.forward * _armRightTakeRot, 0.5f);
    }

    protected override void TailBase()
    {
        _tail.DOKill();
        // The tail returns to rest first, then wags 25 degrees forward and back forever from
        // there.
        _tail.DOLocalRotate(Vector3.zero, UnityEngine.Random.Range(0.2f, 0.9f)).OnComplete(() =>
        {
            _tail.DOLocalRotate(Vector3.forward * -25f, UnityEngine.Random.Range(1f, 2f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.3f, 0.6f)).SetEase(Ease.InOutSine);
        });
    }

    protected override void TailHappy()
    {
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.forward * -60f, 0.5f);
    }

    protected override void IdleAnimationStart()
    {
        // Checked so the restart from OnComplete does not stack a second endless sway on each leg;
        // the right leg starts half a second later to keep the legs out of step.
        if (!_legLeft.DOIsTweening())
            _legLeft.DOLocalRotate(Vector3.forward * (_legLeft.localEulerAngles.z + 5f), 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        if (!_legRight.DOIsTweening())
            _legRight.DOLocalRotate(Vector3.forward * (_legRight.localEulerAngles.z + 5f), 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f);
        IdleAnimationSequence = DOTween.Sequence();
        // Two yoyo loops of 1.5 s sway the body 5 degrees and back, so it returns to its start
        // angle after 3 s.
        IdleAnimationSequence.Append(_body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z + 5f), 1.5f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine));
        IdleAnimationSequence.AppendInterval(UnityEngine.Random.Range(0.5f, 1.5f));
        IdleAnimationSequence.AppendCallback(() =>
        {
            // Unlike the other character, the base face stays visible and the closed-eyes sprite
            // is faded in over it.
            _faceClosedEyes.SetAlpha(1, 0.1f);
            _pupils.ForEach(pupil => pupil.CloseEyes());
        });
        IdleAnimationSequence.AppendInterval(0.1f);
        IdleAnimationSequence.AppendCallback(() =>
        {
            _faceClosedEyes.SetAlpha(0, 0.1f);
            _pupils.ForEach(pupil => pupil.OpenEyes());
        });
        IdleAnimationSequence.AppendInterval(UnityEngine.Random.Range(2.5f, 3f));
        // Each completion builds a new sequence, drawing fresh pause lengths.
        IdleAnimationSequence.OnComplete(() =>
        {
            IdleAnimationStart();
        });
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        // The legs are rewound to their start angle; killing them lets the next IdleAnimationStart
        // pass its guard and restart them.
        _legLeft.DORewind();
        _legLeft.DOKill();
        _legRight.DORewind();
        _legRight.DOKill();
        // The body sway is part of the sequence; killing it here also stops that nested tween
        // directly.
        _body.DOKill();
        // The eyes are reopened in case the stop falls mid-blink.
        _faceClosedEyes.SetAlpha(0, 0.1f);
        _pupils.ForEach(pupil => pupil.OpenEyes());
    }
}
