/*
 * Animates the noodle character: arm poses as fixed angles, a tail that swings upward by 40
 * degrees at rest or holds 60 when happy, and an idle sequence. That sequence sways the body,
 * waves the left arm and blinks, then rebuilds itself with new random timings. IdleAnimationStop
 * ends that loop and reopens the eyes.
 */
using UnityEngine;
using DG.Tweening;

public class PicnicCharacterNoodle : PicnicAbstractCharacter
{

    [SerializeField] private tk2dSprite _armLeft;
    [SerializeField] private tk2dSprite _armRight;

    /// <summary>
    /// Both base angles stay 0.
    /// </summary>
    private float _armLeftBaseRot;
    private float _armRightBaseRot;

    private float _armLeftTakeRot = -80.0f;
    private float _armRightTakeRot = -37.0f;

    private float _armLeftHappyRot = 32.0f;
    private float _armRightHappyRot = -60.0f;

    private float _armLeftEatRot = -67.0f;
    private float _armRightEatRot = 8.0f;

    [SerializeField] private Transform _tail;

    [SerializeField] private Transform _body;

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
        // LocalAxisAdd makes the 40 relative to zero, so the Yoyo loop swings between 0 and 40
        // degrees forever.
        _tail.DOLocalRotate(Vector3.zero, UnityEngine.Random.Range(0.2f, 0.9f)).OnComplete(
            () => _tail.DOLocalRotate(Vector3.forward * 40.0f, UnityEngine.Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.3f, 0.6f)).SetEase(Ease.InOutSine));
    }

    protected override void TailHappy()
    {
        // Kills the endless swing before holding 60 degrees.
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.forward * 60.0f, 0.5f);
    }

    protected override void IdleAnimationStart()
    {
        // Targets are read from the current angles when the sequence is built. With the body at z
        // 0, it tilts to -3 and back over 3 seconds (1.5 s each way, two Yoyo loops). Then, after
        // a 0.2 to 1.2 second delay, the left arm dips 20 degrees and returns twice over 3
        // seconds.
        IdleAnimationSequence = DOTween.Sequence()
            .Append(_body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z - 3.0f), 1.5f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo))
        .Append(_armLeft.transform.DOLocalRotate(Vector3.forward * (_armLeft.transform.localEulerAngles.z - 20.0f), 0.75f).SetEase(Ease.InOutSine).SetLoops(4, LoopType.Yoyo)
            .SetDelay(UnityEngine.Random.Range(0.2f, 1.2f)))
        .AppendInterval(UnityEngine.Random.Range(1f, 1.5f))
        .AppendCallback(() =>
        {
            _faceBase.SetAlpha(0.0f, 0.1f);
            _faceClosedEyes.SetAlpha(1.0f, 0.1f);

            // Pupils are hidden while the closed-eye face shows, then shown again 0.1 seconds
            // later.
            _pupils.ForEach(pupil => pupil.CloseEyes());
        })
        .AppendInterval(0.1f).AppendCallback(() => { _faceBase.SetAlpha(1.0f, 0.1f); _faceClosedEyes.SetAlpha(0.0f, 0.1f);
            _pupils.ForEach(pupil => pupil.OpenEyes());
        })
        .AppendInterval(0.1f + UnityEngine.Random.Range(1.0f, 3.0f))
        .OnComplete(() => { IdleAnimationStart(); });
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        // Leaves the body and left arm at whatever angle they had reached rather than returning
        // them.
        _body.DOKill();
        _armLeft.transform.DOKill();
        _faceBase.SetAlpha(1.0f, 0.1f);
        _faceClosedEyes.SetAlpha(0.0f, 0.1f);

        _pupils.ForEach(pupil => pupil.OpenEyes());
    }
}
