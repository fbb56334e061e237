/*
 * Poses a picnic character with the same arm, eating-sprite and tail scheme, using its own angles
 * and a tail that sways to negative angles. Its idle sequence tilts the body, hops, blinks and
 * restarts itself; stopping resets the face instantly.
 */
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterCookie : PicnicAbstractCharacter
{
	[SerializeField]
	private tk2dSprite _armsEat;

	[SerializeField]
	private tk2dSprite _armLeft;

	[SerializeField]
	private tk2dSprite _armRight;

	[SerializeField]
	private Transform _tail;

	[SerializeField]
	private Transform _body;

	private float _armLeftBaseRot = -102f;

	private float _armRightBaseRot = -40f;

	private float _armLeftTakeRot = -20f;

	private float _armRightTakeRot = -9f;

	private float _armLeftHappyRot = 45f;

	private float _armRightHappyRot = 40f;

	protected override void ArmsBase()
	{
		// Both arms are killed when the left one is tweening, so a running pose does not override
		// the new base rotation.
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
		_armsEat.SetAlpha(0f);
		_armLeft.SetAlpha(1f);
		_armRight.SetAlpha(1f);
		_armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftHappyRot, 0.5f);
		_armRight.transform.DOLocalRotate(Vector3.forward * _armRightHappyRot, 0.5f);
	}

	protected override void ArmsEat()
	{
		_armsEat.SetAlpha(1f).SetDelay(1.5f);
		_armLeft.SetAlpha(0f).SetDelay(1.5f);
		_armRight.SetAlpha(0f).SetDelay(1.5f);
	}

	protected override void ArmsTake()
	{
		_armLeft.transform.DOLocalRotate(Vector3.forward * _armLeftTakeRot, 0.5f);
		_armRight.transform.DOLocalRotate(Vector3.forward * _armRightTakeRot, 0.5f);
	}

	protected override void TailBase()
	{
		_tail.DOKill();
		_tail.DOLocalRotate(Vector3.zero, Random.Range(0.2f, 0.9f)).OnComplete(delegate
		{
			// Mirrors the sway: from rest the tail yoyos between 0° and -30°.
			_tail.DOLocalRotate(Vector3.forward * -30f, Random.Range(1f, 2f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0.3f, 0.6f))
				.SetEase(Ease.InOutSine);
		});
	}

	protected override void TailHappy()
	{
		_tail.DOKill();
		_tail.DOLocalRotate(Vector3.forward * -45f, 0.5f);
	}

	protected override void IdleAnimationStart()
	{
		// Unity's == null is also true for destroyed objects, so a restart reached from OnComplete
		// after destruction builds no new sequence.
		if (!(base.gameObject == null) && !(base.gameObject.transform == null))
		{
			// One pass: tilt to 2° and back in 1 s, pause 0.3–1 s, bob 0.05 up and back in 0.2 s,
			// pause 1.5–2.5 s, blink for 0.1 s, then wait 3.1–4.1 s before restarting.
			IdleAnimationSequence = DOTween.Sequence().Append(_body.DOLocalRotate(Vector3.forward * 2f, 0.5f).SetLoops(2, LoopType.Yoyo))
				.AppendInterval(Random.Range(0.3f, 1f))
				.Append(_body.DOLocalMoveY(_body.localPosition.y + 0.05f, 0.1f).SetLoops(2, LoopType.Yoyo))
				.AppendInterval(0.5f + Random.Range(1f, 2f))
				.AppendCallback(delegate
				{
					_faceBase.SetAlpha(0f);
					_faceClosedEyes.SetAlpha(1f);
					_pupils.ForEach(delegate(PicnicCharacterPupil pupil)
					{
						pupil.CloseEyes();
					});
				})
				.AppendInterval(0.1f)
				.AppendCallback(delegate
				{
					_faceBase.SetAlpha(1f);
					_faceClosedEyes.SetAlpha(0f);
					_pupils.ForEach(delegate(PicnicCharacterPupil pupil)
					{
						pupil.OpenEyes();
					});
				})
				.AppendInterval(0.1f + Random.Range(3f, 4f))
				.OnComplete(delegate
				{
					IdleAnimationStart();
				});
		}
	}

	protected override void IdleAnimationStop()
	{
		base.IdleAnimationStop();
		_body.DOKill();
		// Durations of 0 reset the face at once, so a stop during a blink leaves the eyes open.
		_faceBase.SetAlpha(1f, 0f);
		_faceClosedEyes.SetAlpha(0f, 0f);
		_pupils.ForEach(delegate(PicnicCharacterPupil pupil)
		{
			pupil.OpenEyes();
		});
	}
}
