/*
 * An obstacle cleared by the father's animation instead of a tap, so it offers no help. The car's
 * arrival starts the animation, and its completion event fades the obstacle and reports it fixed.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Games;
using Games.Road;

public class RoadObstacleDirt : RoadObstacleBase
{
	[Inject]
	readonly SoundManager _soundManager;
	
	[SerializeField] RoadPapaDirtAnimatorController _papaDirtAnimatorController;
	
	
	[SerializeField] List<tk2dSprite> _obstacleSprites;
	
	public override bool CarArrivedNearby
	{
		set
		{
			base.CarArrivedNearby = value;

			// Reacts only when the value is true.
			if (value)
			{
				_papaDirtAnimatorController.OnPapaTakeCarOutOfDirt += OnDaddyTakeCarOutOfDirt;
				_papaDirtAnimatorController.MoveFatherOutOfCar();
				// Clears the flag that GenerateObstacles checks before placing a leading dirt
				// obstacle.
				RoadGenerator.SpawnDirt = false;
			}
		}
	}

	public override bool HelpAvailable
	{
		get { return false; }
	}

	void OnDaddyTakeCarOutOfDirt()
	{
		_boxCollider.enabled = false;

		var s = DOTween.Sequence();
		s.AppendCallback(() =>
		{
			_obstacleSprites.ForEach(obj => obj.SetAlpha(0f, 0.5f));
		});

		// Waits just past the 0.5 s fade before marking the obstacle fixed.
		s.AppendInterval(0.51f);

		s.AppendCallback(() =>
		{
			_fixed = true;
			BaseGameController<RoadGameController>.Instance.ObstacleFixed();
		});
		
		s.Play();
		_soundManager.PlaySfx("gameRoad_objectiveGone");
		
		// Unsubscribes so that another completion event doesn't repeat the clearing.
		_papaDirtAnimatorController.OnPapaTakeCarOutOfDirt -= OnDaddyTakeCarOutOfDirt;
	}
}
