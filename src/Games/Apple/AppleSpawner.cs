/*
 * Spawns fruit on the mini-game's trees every FruitSpawnTime seconds, between StartSpawn and
 * StopSpawn. Each tick picks a tree while avoiding more than three picks of the same tree in a
 * row. It takes a cone for a left tree or an acorn otherwise, from pools built in Awake.
 * ReleaseFruit returns a fruit to the pool that matches the fruit's own position.
 */
using Zenject;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Games.Apple
{
	public class AppleSpawner : MonoBehaviour {
		[Inject] private readonly DiContainer _diContainer;
		
		[SerializeField]
		private List<AppleThree> threes = new List<AppleThree>();
		
		[SerializeField]
		private GameObject acornPrefab;
		
		[SerializeField]
		private GameObject conePrefab;
		
		private GenericPool<AppleThreeFruit> acornPool;
		private GenericPool<AppleThreeFruit> conePool;
		
		private AppleThree lastThree = null;
		private int lastThreeCounter = 0;

		public static AppleSpawner Instance;

		private void Awake()
		{
			Instance = this;
			// Pools are built through the container, with the prefab, the number 4 and this
			// transform passed as extra arguments.
			acornPool = _diContainer.Instantiate<GenericPool<AppleThreeFruit>>(new object[]{acornPrefab, 4, transform});
			conePool = _diContainer.Instantiate<GenericPool<AppleThreeFruit>>(new object[]{conePrefab, 4, transform});
		}

		public void StartSpawn()
		{
			InvokeRepeating(nameof(SpawnFruit), AppleGameController.FruitSpawnTime, AppleGameController.FruitSpawnTime);
		}

		public void StopSpawn()
		{
			CancelInvoke(nameof(SpawnFruit));
		}

		private void SpawnFruit()
		{
			AppleThree tree = GetTree();
			if (tree.ThreePosition == AppleThreePosition.left)
			{
				tree.SpawnFruit(conePool.GetObjectFromPool());
			}
			else
			{
				tree.SpawnFruit(acornPool.GetObjectFromPool());
			}
		}

		private AppleThree GetTree()
		{
			AppleThree three = threes.GetRandomItem();
			if(lastThree == null)
			{
				lastThree = three;
				lastThreeCounter = 1;
				return three;
			}
			
			if (lastThree == three)
			{
				++lastThreeCounter;
				// Example: a fourth consecutive pick of tree A is replaced by a random other tree,
				// and the streak restarts at 1.
				if(lastThreeCounter > 3)
				{
					three = threes.Where(tree => tree != three).ToList().GetRandomItem();
					lastThree = three;
					lastThreeCounter = 1;
				}
			}
			else
			{
				lastThree = three;
				lastThreeCounter = 1;
			}

			return three;
		}

		public void ReleaseFruit(AppleThreeFruit fruit)
		{
			if (fruit.ThreePosition == AppleThreePosition.left)
			{
				conePool.ReleaseObject(fruit);
			}
			else
			{
				acornPool.ReleaseObject(fruit);
			}
		}
	}
}
