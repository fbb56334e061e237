/*
 * A tap-to-clear obstacle whose hint bounces the help item up and down. The tap handling matches
 * the mole: only the nearest unfixed obstacle reacts, and it fades out before calling
 * ObstacleFixed.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Games;

namespace Games.Road
{
	public class RoadObstacleTree : RoadObstacleBase, IHelpObject
	{
		[Inject]
		readonly SoundManager _soundManager;
		
		[SerializeField] List<tk2dSprite> _obstacleSprites;
		
		Vector3 initPos;
		bool carArrivedNearby;
		
		public override bool CarArrivedNearby
		{
			set
			{
				base.CarArrivedNearby = value;
			}	
		}

		void Start()
		{
			// Stores the starting local y so HideHelp can return the hint item to it.
			if(_helpItem != null)
				initPos = _helpItem.localPosition;
		}

		public override void ShowHelp()
		{
			// Four yoyo loops of 0.2 s make two bounces of 0.5 units in 0.8 s. Invoke repeats the
			// bounce every 1.8 s.
			_helpItem.DOLocalMoveY(0.5f, 0.2f).SetRelative().SetEase(Ease.OutCubic).SetLoops(4, LoopType.Yoyo);
			Invoke("ShowHelp", 1.8f);
		}

		public override void HideHelp()
		{
			if (DOTween.IsTweening(_helpItem))
				DOTween.Kill(_helpItem);
			
			_helpItem.DOLocalMoveY(initPos.y, 0.2f).SetEase(Ease.InOutCubic);
			// Cancels the pending Invoke as well, or the bounce would start again after being
			// hidden.
			CancelInvoke("ShowHelp");
		}

		protected override void ButtonPressed()
		{
			var nextObstacle = BaseGameController<RoadGameController>.Instance.RoadGenerator.GeneratedObstacles.Find(obj => !obj.Fixed);
				
			if(nextObstacle != this)
				return;

			_boxCollider.enabled = false;
			
			var s = DOTween.Sequence();
			
			s.AppendCallback(() =>
			{
				_obstacleSprites.ForEach(obj => obj.SetAlpha(0f, 0.5f));
			});
			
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
