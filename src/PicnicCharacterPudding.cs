/*
 * Animates the pudding character: fixed arm angles per pose, a tail that swings 25 degrees at rest
 * or holds 50 when happy, and an idle state. That idle state is an endless body sway plus a blink
 * sequence that rebuilds itself after each blink. IdleAnimationStop ends both and reopens the
 * eyes.
 */
using UnityEngine;
using DG.Tweening;

public class PicnicCharacterPudding : PicnicAbstractCharacter
{

    [SerializeField] private tk2dSprite _armLeft;
    [SerializeField] private tk2dSprite _armRight;

    private float _armLeftBaseRot = 20.0f;
    private float _armRightBaseRot = -55.0f;

    private float _armLeftTakeRot = 6.0f;
    private float _armRightTakeRot = -108.0f;

    private float _armLeftHappyRot = -85.0f;
    private float _armRightHappyRot = -210.0f;

    private float _armLeftEatRot = 42.0f;
    private float _armRightEatRot = -120.0f;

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
        // LocalAxisAdd makes the 25 relative, so the Yoyo loop swings between 0 and 25 degrees
        // forever.
        _tail.DOLocalRotate(Vector3.zero, UnityEngine.Random.Range(0.2f, 0.9f)).OnComplete(
            () => _tail.DOLocalRotate(Vector3.forward * 25.0f, UnityEngine.Random.Range(1.0f, 2.0f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(UnityEngine.Random.Range(0.3f, 0.6f)).SetEase(Ease.InOutSine));
    }

    protected override void TailHappy()
    {
        _tail.DOKill();
        _tail.DOLocalRotate(Vector3.forward * 50.0f, 0.5f);
    }

    protected override void IdleAnimationStart()
    {
        // Unity's overloaded equality reports a destroyed object as null, so a restart after
        // destruction stops here.
        if (this.gameObject == null || this.gameObject.transform == null)
        {
            return;
        }

        // The body sway loops forever outside the sequence, so this check keeps each rebuild from
        // stacking another loop. It tilts 2 degrees down in 0.6 s, then swings +4 and back every
        // 1.2 s, that is between z-2 and z+2.
        if (!DOTween.IsTweening(_body))
        {
            _body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z - 2.0f), 0.6f).OnComplete(() => _body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z + 4.0f), 1.2f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine));
        }
        // The sequence only blinks: a 2.5 to 4 second wait, closed eyes for 0.1 seconds, then it
        // rebuilds with a new wait.
        IdleAnimationSequence = DOTween.Sequence()
        .AppendInterval(UnityEngine.Random.Range(2.5f, 4.0f)).AppendCallback(() => { _faceBase.SetAlpha(0.0f, 0.1f); _faceClosedEyes.SetAlpha(1.0f, 0.1f);
            _pupils.ForEach(pupil => pupil.CloseEyes());
        })
        .AppendInterval(0.1f).AppendCallback(() => { _faceBase.SetAlpha(1.0f, 0.1f); _faceClosedEyes.SetAlpha(0.0f, 0.1f);
            _pupils.ForEach(pupil => pupil.OpenEyes());
        })
        .OnComplete(() =>
        {
            IdleAnimationStart();
        });
    }

    protected override void IdleAnimationStop()
    {
        base.IdleAnimationStop();
        _faceBase.SetAlpha(1.0f, 0.1f);
        _faceClosedEyes.SetAlpha(0.0f, 0.1f);

        _pupils.ForEach(pupil => pupil.OpenEyes());

        // Kills the endless sway so the 0.2 second return to zero is not overridden and a later
        // start can begin a fresh sway.
        _body.DOKill();
        _body.DOLocalRotate(Vector3.zero, 0.2f);
    }
}
