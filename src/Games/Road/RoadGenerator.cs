/*
 * Builds a road level once at scene start by pulling pooled prefab instances and laying them out
 * along the x axis from several pivot transforms. Generate runs in a fixed order: Init creates one
 * pool per sample prefab, then GenerateRoad places the road tiles and sets finishPoint. Hills,
 * fruits and bushes read finishPoint to decide how far to extend, so they must run after the road.
 * Obstacles are added to GeneratedObstacles in placement order, and the obstacle classes use that
 * order to find the next unfixed obstacle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Games.Road
{
	public class RoadGenerator : MonoBehaviour
	{
		[Inject]
		readonly DiContainer _diContainer;
		
		/// <summary>
		/// Static flag read by GenerateObstacles to decide whether the road opens with a dirt
		/// obstacle; RoadObstacleDirt clears it through SpawnDirt.
		/// </summary>
		static SerializedPrefsBool _spawnDirt;
		
		[SerializeField] float roadLenght;
		
		[SerializeField] List<RoadObstacleBase> _obstacleSamples;
		List<GenericPool<RoadObstacleBase>> _obstaclePools;

		[SerializeField] List<GameObject> frontHillSample;
		[SerializeField] List<GameObject> treesSample;
		[SerializeField] List<GameObject> backHillSample;
		[SerializeField] List<GameObject> fruitSample;
		[SerializeField] List<GameObject> bushesSample;
		[SerializeField] List<GameObject> roadSample;
		
		List<GenericPool<Transform>> _frontHillPools;
		List<GenericPool<Transform>> _treesPools;
		List<GenericPool<Transform>> _backHillPools;
		List<GenericPool<Transform>> _fruitPools;
		List<GenericPool<Transform>> _bushesPools;
		List<GenericPool<Transform>> _roadPools;
		
		[SerializeField] Transform roadEndPart;
		[SerializeField] Transform frontHillStartGenerationPivot;
		[SerializeField] Transform roadStartGenerationPivot;
		[SerializeField] Transform obstacleStartGenerationPivot;
		[SerializeField] Transform fruitAndBushesStartGenerationPoint;

		[SerializeField] float frontHillLenght;
		[SerializeField] float roadPartLenght;
		[SerializeField] float obstacleGenerationLenght;
		[SerializeField] float fruitLenghtMin;
		[SerializeField] float fruitLenghtMax;
		[SerializeField] float bushesLenghtMin;
		[SerializeField] float bushesLenghtMax;

		public static bool SpawnDirt
		{
			set { _spawnDirt.Value = value; }
		}

		Vector3 finishPoint;
		public Vector3 FinishPoint
		{
			get { return finishPoint; }
		}
		
		
		/// <summary>
		/// Filled front to back in increasing x, so the first unfixed entry is the nearest obstacle
		/// still ahead of the car.
		/// </summary>
		List<RoadObstacleBase> generatedObstacles = new List<RoadObstacleBase>();
		public List<RoadObstacleBase> GeneratedObstacles
		{
			get { return generatedObstacles; }
		}

		void Start()
		{
			// The flag is created here before Generate, because GenerateObstacles reads its Value.
			_spawnDirt = new SerializedPrefsBool("Gameplay.SpawnDirtObstacle", true);
			Generate();
		}

		void Generate()
		{
			Init();
			GenerateRoad();
			GenerateHills();
			GenerateObstacles();
			GenerateFruits();
			GenerateBushes();
		}

		/// <summary>
		/// Builds one pool per sample prefab, each with an initial size of 2 and parented to this
		/// transform.
		/// </summary>
		void Init()
		{
			_frontHillPools = new List<GenericPool<Transform>>();
			frontHillSample.ForEach(delegate(GameObject frontHill)
			{
				_frontHillPools.Add(new GenericPool<Transform>(null, frontHill, 2, transform));
			});

			_treesPools = new List<GenericPool<Transform>>();
			treesSample.ForEach(delegate(GameObject tree)
			{
				_treesPools.Add(new GenericPool<Transform>(null, tree, 2, transform));
			});

			_backHillPools = new List<GenericPool<Transform>>();
			backHillSample.ForEach(delegate(GameObject backHill)
			{
				_backHillPools.Add(new GenericPool<Transform>(null, backHill, 2, transform));
			});
			
			_fruitPools = new List<GenericPool<Transform>>();
			fruitSample.ForEach(delegate(GameObject fruit)
			{
				_fruitPools.Add(new GenericPool<Transform>(null, fruit, 2, transform));
			});
			
			_bushesPools = new List<GenericPool<Transform>>();
			bushesSample.ForEach(delegate(GameObject bush)
			{
				_bushesPools.Add(new GenericPool<Transform>(null, bush, 2, transform));
			});
			
			_roadPools = new List<GenericPool<Transform>>();
			roadSample.ForEach(delegate(GameObject road)
			{
				_roadPools.Add(new GenericPool<Transform>(null, road, 2, transform));
			});

			_obstaclePools = new List<GenericPool<RoadObstacleBase>>();
			_obstacleSamples.ForEach(delegate(RoadObstacleBase obstacle)
			{
				// Obstacle pools are created through the DiContainer rather than with new, so
				// Zenject can inject into the pool.
				_obstaclePools.Add(_diContainer.Instantiate<GenericPool<RoadObstacleBase>>(new object[]{obstacle.gameObject, 2, transform}));
			});

		}

		/// <summary>
		/// Stacks a back hill, a front hill and a tree at each step, 0.2 apart in z, and advances
		/// by frontHillLenght.
		/// </summary>
		void GenerateHills()
		{
			var generationPoint = frontHillStartGenerationPivot.position;

			var oldFrontHillPool = _frontHillPools.GetRandomItem();
			var oldBackHillPool = _backHillPools.GetRandomItem();
			var oldTreesPool = _treesPools.GetRandomItem();
			
			// The bound simplifies to finishPoint.x + Screen.width / 100, measured from the pivot.
			// For example, with finishPoint.x 50 and a screen 1080 pixels wide, the loop continues
			// while the offset is below 60.8, so scenery reaches past the finish.
			while (generationPoint.x - frontHillStartGenerationPivot.position.x < roadLenght + (finishPoint.x - roadLenght) + Screen.width / 100f)
			{
				var frontHill = oldFrontHillPool.GetObjectFromPool();
				frontHill.position = generationPoint;

				var backHill = oldBackHillPool.GetObjectFromPool();
				backHill.position = generationPoint + new Vector3(0f, 0f, 0.2f);
				
				var tree = oldTreesPool.GetObjectFromPool();
				tree.position =  generationPoint - new Vector3(0f, 0f, 0.2f);

				generationPoint += new Vector3(frontHillLenght, 0f, 0f);
				
				// Picks a random pool other than the previous one, so the same prefab never
				// appears twice in a row.
				oldFrontHillPool = _frontHillPools.FindAll(frontHillPool => frontHillPool != oldFrontHillPool).GetRandomItem();
				oldBackHillPool = _backHillPools.FindAll(backHillPoop => backHillPoop != oldBackHillPool).GetRandomItem();
				oldTreesPool = _treesPools.FindAll(treePool => treePool != oldTreesPool).GetRandomItem();
			}
		}

		void GenerateRoad()
		{
			var currentPoint = roadStartGenerationPivot.position;
			// Road length is measured from the front hill pivot, not from the road pivot.
			while (currentPoint.x - frontHillStartGenerationPivot.position.x < roadLenght)
			{
				var road = _roadPools.GetRandomItem().GetObjectFromPool();
				road.position = currentPoint;
				// Each step is 0.02 shorter than a tile, so neighbouring tiles overlap slightly.
				// For example, roadPartLenght 7.68 gives a step of 7.66.
				currentPoint += new Vector3((roadPartLenght - 0.02f), 0f, 0f);
			}
			
			roadEndPart.gameObject.SetActive(true);
			roadEndPart.position = currentPoint;
			// The finish lies 7.68 units past the position given to the end piece.
			finishPoint = currentPoint + new Vector3(7.68f, 0f, 0f);
		}

		void GenerateObstacles()
		{
			var generationPoint = obstacleStartGenerationPivot.position;

			// When the flag is set, the first obstacle is always a dirt obstacle.
			if (_spawnDirt.Value)
			{
				var dirtObstacle = _obstaclePools.FindAll(obj => obj.GetOrigin() is RoadObstacleDirt).GetRandomItem().GetObjectFromPool();
				dirtObstacle.transform.position = generationPoint;
				GeneratedObstacles.Add(dirtObstacle);
				generationPoint += new Vector3(obstacleGenerationLenght, 0f, 0f);
			}
			
			while (generationPoint.x - frontHillStartGenerationPivot.position.x < roadLenght)
			{
				var tireBreakerObstacleSpawned = GeneratedObstacles.Any(obj => obj is RoadObstacleTireBreaker);
				var dirtObstacleSpawned = GeneratedObstacles.Any(obj => obj is RoadObstacleDirt);

				// If neither a tire breaker nor a dirt obstacle has been placed yet, every pool is
				// allowed, and the inner branches fall through to true. Once either one is in the
				// list, both outer conditions pass, and only pools whose origin is neither type
				// remain. So a road gets at most one of the two, apart from the leading dirt.
				var obstacle = _obstaclePools.FindAll(obj =>
				{
					if(tireBreakerObstacleSpawned || dirtObstacleSpawned || !(obj.GetOrigin() is RoadObstacleTireBreaker))
					{
						if(dirtObstacleSpawned || tireBreakerObstacleSpawned || !(obj.GetOrigin() is RoadObstacleDirt))
						{
							return !(obj.GetOrigin() is RoadObstacleTireBreaker) 
							       && !(obj.GetOrigin() is RoadObstacleDirt);
						}						
					}
					
					return true;
					
				}).GetRandomItem().GetObjectFromPool();
				
				obstacle.transform.position = generationPoint;
				GeneratedObstacles.Add(obstacle);
				generationPoint += new Vector3(obstacleGenerationLenght, 0f, 0f);
			}
		}

		void GenerateFruits()
		{
			var generationPoint = fruitAndBushesStartGenerationPoint.position;
			var oldFruitPool = _fruitPools.GetRandomItem();

			// Uses the same end bound as GenerateHills.
			while (generationPoint.x - frontHillStartGenerationPivot.position.x < roadLenght + (finishPoint.x - roadLenght) + Screen.width / 100f)
			{
				var fruit = oldFruitPool.GetObjectFromPool();
				// Each fruit gets a random tilt of up to ±30° and a random horizontal flip from
				// the sign of a random value.
				fruit.rotation = Quaternion.Euler(0f, 0f, Random.Range(-30f, 30f));
				fruit.localScale = new Vector3(Mathf.Sign(Random.Range(-1f, 1f)), 1f, 1f);
				// Bushes start from the same point, so fruit is offset 0.01 along negative z to
				// separate the two layers.
				fruit.position = generationPoint - Vector3.forward * 0.01f;
				// Spacing is random between the min and max lengths, so fruit positions vary from
				// run to run.
				generationPoint += new Vector3(Random.Range(fruitLenghtMin, fruitLenghtMax), 0f, 0f);
				
				oldFruitPool = _fruitPools.FindAll(fruitPool => fruitPool != oldFruitPool).GetRandomItem();
			}
		}
		
		void GenerateBushes()
		{
			var generationPoint = fruitAndBushesStartGenerationPoint.position;
			var oldbushesPool = _bushesPools.GetRandomItem();
			
			// Uses the same end bound as the hills and fruit, and the same no-repeat pool choice,
			// with a random flip and random spacing.
			while (generationPoint.x - frontHillStartGenerationPivot.position.x < roadLenght + (finishPoint.x - roadLenght) + Screen.width / 100f)
			{
				var bush = oldbushesPool.GetObjectFromPool();
				bush.localScale = new Vector3(Mathf.Sign(Random.Range(-1f, 1f)), 1f, 1f);
				bush.position = generationPoint;
				generationPoint += new Vector3(Random.Range(bushesLenghtMin, bushesLenghtMax), 0f, 0f);
				
				oldbushesPool = _bushesPools.FindAll(bushPool => bushPool != oldbushesPool).GetRandomItem();
			}
		}
	}
}
