/*
 * Gives one character its arm angles, tail wag and idle loop. Each pose rotates both arms to a
 * fixed local z angle over half a second. The tail wags endlessly at rest and holds still when
 * happy. The idle loop is a sequence of leg tap, body bob and blink that rebuilds itself with new
 * random timings whenever it completes.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterSazhik : PicnicAbstractCharacter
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
    private Transform _legRight;

    /// <summary>
    /// Local z angles in degrees, one pair per pose: base, take, happy and eat.
    /// </summary>
    private float _armLeftBaseRot = 20f;
    private float _armRightBaseRot = 75f;
    private float _armLeftTakeRot = 92f;
    private float _armRightTakeRot = 96f;
    private float _armLeftHappyRot = -28f;
    private float _armRightHappyRot = 117f;
    private float _armLeftEatRot = 95f;
    private float _armRightEatRot = 63f;

    protected override void ArmsBase()
    {
        // Only the left arm is checked, and then both arms' tweens are killed before they rotate
        // back to the base pose.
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
        // Returns to zero first, so the endless wag, added relative to that rest angle, swings
        // between 0 and -25 degrees.
        _tail.DOLocalRotate(Vector3.zero, UnityEngine.Random.Range(0.2f, 0.9f)).OnComplete(() =>
        {
            _tail.DOLocalRotate(Vector3.forward * -25f, UnityEngine.Random.Range(1f, 2f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.3f, 0.6f)).SetEase(Ease.InOutSine);
        });
    }

    protected override void TailHappy()
    {
        // Killing stops the endless wag before the tail settles at -60 degrees.
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.forward * -60f, 0.5f);
    }

    protected override void IdleAnimationStart()
    {
        if (gameObject == null || gameObject.transform == null)
            return;

        IdleAnimationSequence = DOTween.Sequence();
        // Rotates 3 degrees past the current angle; four yoyo loops of 0.5 s end back where the
        // leg started after 2 s.
        IdleAnimationSequence.Append(_legRight.DOLocalRotate(Vector3.forward * (_legRight.localEulerAngles.z + 3f), 0.5f).SetEase(Ease.InOutSine).SetLoops(4, LoopType.Yoyo));
        IdleAnimationSequence.AppendInterval(1f);
        // Random.Range(1, 3) on ints gives 1 or 2, so the bob runs 2 or 4 loops; the count is
        // always even, so the body ends at its starting height.
        IdleAnimationSequence.Append(_body.DOLocalMoveY(_body.localPosition.y + 0.05f, 0.1f).SetLoops(UnityEngine.Random.Range(1, 3) * 2, LoopType.Yoyo));
        IdleAnimationSequence.AppendInterval(UnityEngine.Random.Range(0.5f, 1f));
        IdleAnimationSequence.AppendCallback(() =>
        {
            _faceBase.SetAlpha(0, 0.1f);
            _faceClosedEyes.SetAlpha(1, 0.1f);
            _pupils.ForEach(pupil => pupil.CloseEyes());
        });
        IdleAnimationSequence.AppendInterval(0.1f);
        IdleAnimationSequence.AppendCallback(() =>
        {
            _faceBase.SetAlpha(1, 0.1f);
            _faceClosedEyes.SetAlpha(0, 0.1f);
            _pupils.ForEach(pupil => pupil.OpenEyes());
        });
        IdleAnimationSequence.AppendInterval(0.1f + UnityEngine.Random.Range(2f, 3.5f));
        // Restarting builds a fresh sequence, so every cycle draws new random pauses and bob
        // counts.
        IdleAnimationSequence.OnComplete(() =>
        {
            IdleAnimationStart();
        });
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        // Kills the leg and body tweens directly and reopens the eyes, since the sequence may be
        // stopped mid-blink.
        _legRight.DOKill();
        _body.DOKill();
        _faceBase.SetAlpha(1, 0.1f);
        _faceClosedEyes.SetAlpha(0, 0.1f);
        _pupils.ForEach(pupil => pupil.OpenEyes());
    }
}
