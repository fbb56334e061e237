/*
 * A tap-to-clear obstacle with a repeating wiggle hint. A tap counts only when this is the nearest
 * unfixed generated obstacle, and it fades the sprites before reporting the fix.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Games.Road
{
	public class RoadObstacleMole : RoadObstacleBase
	{
		[Inject]
		readonly SoundManager _soundManager;
		
		[SerializeField] List<tk2dSprite> _obstacleSprites;
		private Sequence helpSequence;

		public override void ShowHelp()
		{
			helpSequence = DOTween.Sequence();
			
			helpSequence.Append(_helpItem.DORotate(new Vector3(0f, 0f, 7f), 0.15f).SetEase(Ease.InOutSine));
			// Yoyo with two loops swings to -7° and back to 7° before settling at 0.
			helpSequence.Append(_helpItem.DORotate(new Vector3(0f, 0f, -7f), 0.3f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo));
			helpSequence.Append(_helpItem.DORotate(new Vector3(0f, 0f, 0f), 0.15f).SetEase(Ease.InOutSine));
			helpSequence.AppendInterval(Random.Range(1f, 1.5f));
			
			// The sequence calls ShowHelp again at its end, which builds a new sequence, so the
			// hint repeats until HideHelp kills it.
			helpSequence.AppendCallback(ShowHelp);
			
			helpSequence.Play();
		}

		public override void HideHelp()
		{
			if (helpSequence != null && helpSequence.IsPlaying())
			{
				helpSequence.Kill();
			}
			
			_helpItem.DORotate(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InOutCubic);
		}

		protected override void ButtonPressed()
		{
			var nextObstacle = BaseGameController<RoadGameController>.Instance.RoadGenerator.GeneratedObstacles.Find(obj => !obj.Fixed);
			
			// Taps on obstacles further down the road are ignored until the earlier ones are
			// fixed.
			if(nextObstacle != this)
				return;
			
			// Disabling the collider blocks repeat taps and also makes HelpAvailable false.
			_boxCollider.enabled = false;

			var s = DOTween.Sequence();
			s.AppendCallback(() =>
			{
				_obstacleSprites.ForEach(obj => obj.SetAlpha(0f, 0.5f));
			});

			// The wait is slightly longer than the 0.5 s fade, so the obstacle is marked fixed
			// only after it has disappeared.
			s.AppendInterval(0.51f);

			s.AppendCallback(() =>
			{
				_fixed = true;
				BaseGameController<RoadGameController>.Instance.ObstacleFixed();
			});

			s.Play();
			
			_soundManager.PlaySfx("gameRoad_objectiveGone");
		}
	}
}
