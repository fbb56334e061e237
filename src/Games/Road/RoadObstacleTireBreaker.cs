/*
 * An obstacle that the player can't tap and that offers no hint. Once the camera passes it, it
 * plays a tire burst effect once. When the car arrives, the father animation is sent out, and the
 * obstacle counts as fixed when that controller raises OnTireFix.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;
using Games;
using Games.Road;
using Random = UnityEngine.Random;

namespace Games.Road
{
	public class RoadObstacleTireBreaker : RoadObstacleBase
	{
		[Inject]
		readonly SoundManager _soundManager;

		[SerializeField] tk2dSprite _obstacleSprite;
		[SerializeField] RoadPapaAnimationController _catFatherAnimationController;

		[SerializeField] Transform _camera;
		[SerializeField] Transform _car;
		[SerializeField] Transform _carWheel;

		bool _tireBreakSoundPlayed;
		
		public override bool HelpAvailable
		{
			get { return false; }
		}

		public override bool TireBreakObstacle
		{
			get { return true; }
		}

		/// <summary>
		/// Ignores the value it is given and starts the father's repair animation. The handler
		/// removes its own subscription once the fix finishes.
		/// </summary>
		public override bool CarArrivedNearby
		{
			set
			{
				base.CarArrivedNearby = value;
				_catFatherAnimationController.MoveFatherOutOfCar();
				_catFatherAnimationController.OnTireFix += OnCatFatherFixTire;
			}
		}

		public override void ShowHelp()
		{
		}

		public override void HideHelp()
		{
		}

		void OnCatFatherFixTire()
		{
			_catFatherAnimationController.OnTireFix -= OnCatFatherFixTire;
			_soundManager.PlaySfx("gameRoad_objectiveGone");
			_fixed = true;
			BaseGameController<RoadGameController>.Instance.ObstacleFixed();
		}

		void Update()
		{
			// Fires the first frame the camera's x passes the obstacle. The flag keeps the sound
			// and tweens from repeating on later frames.
			if (_camera.position.x > transform.position.x)
			{
				if (_tireBreakSoundPlayed == false)
				{
					_soundManager.PlaySfx("gameRoad_carTireBang");
					
					_tireBreakSoundPlayed = true;
					
					_obstacleSprite.SetAlpha(0f, 0.3f);
					
					// Shrinks the wheel to 0.6 scale, and the two-loop yoyo tilts the car by 2–3°
					// and back.
					_carWheel.DOScale(Vector3.one * 0.6f, 0.3f).SetEase(Ease.OutQuad);
					_car.DOLocalRotate(new Vector3(0f, 0f, Random.Range(2f, 3f)), 0.1f)
						.SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutCubic);
				}
			}
		}
	}
}
