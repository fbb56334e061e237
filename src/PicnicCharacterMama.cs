/*
 * Drives the mama character's DOTween animations: arm poses as fixed angles, a tail that swings or
 * holds still, and an idle loop that tilts the body and blinks. The idle sequence rebuilds itself
 * when it ends, and StandHappy stops it before switching to the happy face, arms and tail.
 */
using UnityEngine;
using DG.Tweening;

public class PicnicCharacterMama : PicnicAbstractCharacter
{

    [SerializeField] private Transform _body;

    [SerializeField] private tk2dSprite _armLeft;
    [SerializeField] private tk2dSprite _armRight;

    [SerializeField] private Transform _tail;

    /// <summary>
    /// Left unset, so the base pose turns the left arm to 0 degrees.
    /// </summary>
    private float _armLeftBaseRot;
    private float _armRightBaseRot = 16.0f;

    private float _armLeftTakeRot = 54.0f;
    private float _armRightTakeRot = 10.0f;

    private float _armLeftHappyRot = 36.0f;
    private float _armRightHappyRot = -8.0f;

    private float _armLeftEatRot = 36.0f;
    private float _armRightEatRot = -8.0f;

    public override void StandHappy()
    {
        if (DOTween.IsTweening(_faceMouthEat.transform))
        {
            _faceMouthEat.transform.DOKill();
        }
        _faceEat.SetAlpha(0.0f, 0.1f);
        _faceMouthEat.SetAlpha(0.0f, 0.1f);

        // Must come before the happy face: it restores the base face and shows the pupils, which
        // the next lines undo.
        IdleAnimationStop();
        _faceBase.SetAlpha(0.0f, 0.1f);
        _faceHappy.SetAlpha(1.0f, 0.1f);

        // LookEat only hides the pupil sprites.
        _pupils.ForEach(pupil => pupil.LookEat());

        ArmsHappy();
        TailHappy();
    }

    protected override void IdleAnimationStart()
    {
        // SetSpeedBased reads 3.0 as degrees per second, so the 3 degree tilt takes one second.
        // Its OnComplete starts a separate return tween that runs beside the sequence's next wait.
        // The random waits are drawn once each time the sequence is built.
        IdleAnimationSequence = DOTween.Sequence().Append(_body.DOLocalRotate(Vector3.forward * 3.0f, 3.0f).SetSpeedBased(true).OnComplete(
            () => _body.DOLocalRotate(Vector3.zero, 3.0f).SetSpeedBased(true).SetDelay(UnityEngine.Random.Range(0.2f, 1.0f))))
        .AppendInterval(UnityEngine.Random.Range(2.0f, 3.0f)).AppendCallback(() => { _faceBase.SetAlpha(0.0f, 0.1f); _faceClosedEyes.SetAlpha(1.0f, 0.1f); _pupils.ForEach(pupil => pupil.LookEat()); })
        .AppendInterval(0.1f).AppendCallback(() => { _faceBase.SetAlpha(1.0f, 0.1f); _faceClosedEyes.SetAlpha(0.0f, 0.1f); _pupils.ForEach(pupil => pupil.LookBase()); })
        .AppendInterval(0.1f)
        .AppendInterval(UnityEngine.Random.Range(2.0f, 4.0f)).OnComplete(() =>
        {
            IdleAnimationStart();
        });
    }

    protected override void IdleAnimationStop()
    {
        IdleAnimationSequence.Kill();

        _faceClosedEyes.SetAlpha(0.0f, 0.1f);
        _faceBase.SetAlpha(1.0f, 0.1f);
        _pupils.ForEach(pupil => pupil.LookBase());

        // Killing the sequence leaves the body tilted, so it is eased back to zero over half a
        // second.
        _body.DOLocalRotate(Vector3.zero, 0.5f);
    }

    protected override void ArmsBase()
    {
        if (DOTween.IsTweening(_armLeft.transform))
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
        // After returning to zero over 0.2 to 0.9 seconds, LocalAxisAdd makes -25 relative, so the
        // Yoyo loop swings between 0 and -25 degrees forever.
        _tail.DOLocalRotate(Vector3.zero, UnityEngine.Random.Range(0.2f, 0.9f)).OnComplete(
            () => _tail.DOLocalRotate(Vector3.forward * -25.0f, UnityEngine.Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.3f, 0.6f)).SetEase(Ease.InOutSine));
    }

    protected override void TailHappy()
    {
        // Stops that endless swing so it cannot override the fixed -60 degree pose.
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.forward * -60.0f, 0.5f);
    }
}
