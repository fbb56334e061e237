/*
 * Poses a picnic character with DOTween: arm poses rotate both arms to fixed local z angles over
 * 0.5 s, eating swaps the two arm sprites for one eating sprite, and the tail either sways or
 * holds a happy angle. Idle is a leg kick, body bob and blink sequence that rebuilds itself from
 * OnComplete and is stored in IdleAnimationSequence for the base stop.
 */
using DG.Tweening;
using UnityEngine;

public class PicnicCharacterCandy : PicnicAbstractCharacter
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

	[SerializeField]
	private Transform _legLeft;

	[SerializeField]
	private Transform _legRight;

	private float _armLeftBaseRot = 25f;

	private float _armRightBaseRot = 113f;

	private float _armRightTakeRot = 15f;

	private float _armLeftHappyRot = -37f;

	private float _armRightHappyRot = 185f;

	private float _armLeftTakeRot;

	protected override void ArmsBase()
	{
		// Only the left arm is checked, but both arms are killed, so a half-finished pose does not
		// fight the new base rotation.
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
		// Each alpha change is set to start after a 1.5 s delay; ArmsHappy undoes the swap at
		// once.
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
		// The tail first returns to rest over a random 0.2–0.9 s, then sways forever: LocalAxisAdd
		// makes the 30° relative, so from 0° it yoyos between 0° and 30°. DOKill first stops any
		// earlier sway or happy pose.
		_tail.DOLocalRotate(Vector3.zero, Random.Range(0.2f, 0.9f)).OnComplete(delegate
		{
			_tail.DOLocalRotate(Vector3.forward * 30f, Random.Range(1f, 2f), RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetDelay(Random.Range(0.3f, 0.6f))
				.SetEase(Ease.InOutSine);
		});
	}

	protected override void TailHappy()
	{
		_tail.DOKill();
		_tail.DOLocalRotate(Vector3.forward * 45f, 0.5f);
	}

	protected override void IdleAnimationStart()
	{
		// Bob loops are Random.Range(1, 3), an int of 1 or 2, doubled to 2 or 4; the count is
		// always even, so the yoyo ends back at the starting height.
		IdleAnimationSequence = DOTween.Sequence().AppendInterval(Random.Range(1f, 3f)).AppendCallback(delegate
		{
			// Targets are read when the callback runs, so each leg dips 8° below its current angle
			// and two yoyo loops bring it back; the right leg follows 0.1 s later.
			_legLeft.DOLocalRotate(Vector3.forward * (_legLeft.localEulerAngles.z - 8f), 0.3f).SetLoops(2, LoopType.Yoyo);
			_legRight.DOLocalRotate(Vector3.forward * (_legRight.localEulerAngles.z - 8f), 0.3f).SetLoops(2, LoopType.Yoyo).SetDelay(0.1f);
		})
			.AppendInterval(0.7f)
			.Append(_body.DOLocalMoveY(_body.localPosition.y + 0.05f, 0.15f).SetLoops(Random.Range(1, 3) * 2, LoopType.Yoyo))
			.AppendInterval(Random.Range(1f, 2f))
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
			.AppendInterval(0.1f + Random.Range(0.5f, 1.5f))
			.OnComplete(delegate
			{
				// Each restart builds a new sequence, so every cycle draws fresh random pauses.
				IdleAnimationStart();
			});
	}

	protected override void IdleAnimationStop()
	{
		// The leg tweens are started from a callback, so the sequence does not own them and they
		// are rewound and killed here. The eyes are reset so a stop during a blink does not leave
		// them closed.
		base.IdleAnimationStop();
		_body.DOKill();
		_legLeft.DORewind();
		_legLeft.DOKill();
		_legRight.DORewind();
		_legRight.DOKill();
		_faceBase.SetAlpha(1f);
		_faceClosedEyes.SetAlpha(0f);
		_pupils.ForEach(delegate(PicnicCharacterPupil pupil)
		{
			pupil.OpenEyes();
		});
	}
}
