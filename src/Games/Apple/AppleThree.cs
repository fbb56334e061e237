/*
 * A clickable tree that turns the character toward its side through the game controller. It places
 * a spawned fruit at a random waypoint with zeroed position, rotation and scale, then starts the
 * fruit's fall.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Games.Apple
{
    public class AppleThree : AbstractButton
    {
        [SerializeField]
        private AppleThreePosition threePosition;
        
        [SerializeField]
        private List<Transform> fruitWps = new List<Transform>();
        
        public AppleThreePosition ThreePosition => threePosition;
        
        protected override void ButtonAction()
        {
            BaseGameController<AppleGameController>.Instance.ThreeClick(threePosition);
        }

        public void SpawnFruit(AppleThreeFruit fruit)
        {
            fruit.transform.SetParent(fruitWps.GetRandomItem());
            fruit.transform.localPosition = Vector3.zero;
            fruit.transform.localEulerAngles = Vector3.zero;
            // Zero scale lets StartMoving grow the fruit into view.
            fruit.transform.localScale = Vector3.zero;
            fruit.StartMoving();
        }
    }
}
