/*
 * Poses a picnic character only by rotating two arm sprites and its body; it has no eating sprite
 * or tail. Idle combines an endless body sway with a blink sequence that restarts itself, and a
 * happy stand adds a short body lean.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterDaddy : PicnicAbstractCharacter
{
	[SerializeField]
	private Transform _body;

	[SerializeField]
	private tk2dSprite _armLeft;

	[SerializeField]
	private tk2dSprite _armRight;

	private float _armLeftBaseRot = 45f;

	private float _armRightBaseRot = 108f;

	private float _armLeftTakeRot = 40f;

	private float _armRightTakeRot = 30f;

	private float _armLeftHappyRot = -40f;

	private float _armRightHappyRot = -35f;

	private float _armLeftEatRot = 65f;

	private float _armRightEatRot = 20f;

	public override void StandHappy()
	{
		base.StandHappy();
		StartCoroutine(BodyRotate());
	}

	private IEnumerator BodyRotate()
	{
		// Timeline: the lean to -2° starts at 0.1 s, is reached at 0.4 s, holds until 0.8 s and
		// returns to 0° by 1.1 s.
		yield return new WaitForSeconds(0.1f);
		_body.DOLocalRotate(Vector3.forward * -2f, 0.3f);
		yield return new WaitForSeconds(0.7f);
		_body.DOLocalRotate(Vector3.zero, 0.3f);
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

	protected override void IdleAnimationStart()
	{
		// IdleAnimationStart runs again after every blink, so the sway starts only when the body
		// is not tweening; otherwise sways would stack. It yoyos forever between the current angle
		// and 3° below it, 2 s each way.
		if (!DOTween.IsTweening(_body))
		{
			_body.DOLocalRotate(Vector3.forward * (_body.localEulerAngles.z - 3f), 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
		}
		IdleAnimationSequence = DOTween.Sequence().AppendInterval(Random.Range(2f, 3f)).AppendCallback(delegate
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
			.OnComplete(delegate
			{
				IdleAnimationStart();
			});
	}

	protected override void IdleAnimationStop()
	{
		base.IdleAnimationStop();
		// Killing the body ends the sway and any lean tween in progress; a 0.1 s tween then sets
		// it upright, and the face fades back over the same 0.1 s.
		_body.DOKill();
		_body.DOLocalRotate(Vector3.zero, 0.1f);
		_faceBase.SetAlpha(1f, 0.1f);
		_faceClosedEyes.SetAlpha(0f, 0.1f);
		_pupils.ForEach(delegate(PicnicCharacterPupil pupil)
		{
			pupil.OpenEyes();
		});
	}
}
