/*
 * Acts as the drop target for berries. It accepts only the kind named by
 * GameController.BerryToCollect and shows the label for that kind when enabled. Accepted berries
 * are animated into a basket pivot. When that animation ends, it resets the character to the base
 * pose and asks the game controller to check for the end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Games.Berries
{
    public class BerryBasket : AbstractDragAndDropTarget<BerriesID>
    {
        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private Transform leftPathPoint;

        [SerializeField]
        private Transform rightPathPoint;

        [SerializeField]
        private List<Transform> pivots;

        [SerializeField]
        private Transform redLabel;

        [SerializeField]
        private Transform blueLabel;

        [SerializeField]
        private Transform raspberryLabel;
        
        private void OnEnable()
        {
            // Any kind other than Red or Blue shows the raspberry label.
            if (GameController.BerryToCollect == BerriesID.Red)
            {
                redLabel.gameObject.SetActive(true);
                blueLabel.gameObject.SetActive(false);
                raspberryLabel.gameObject.SetActive(false);
            }
            else if (GameController.BerryToCollect == BerriesID.Blue)
            {
                redLabel.gameObject.SetActive(false);
                blueLabel.gameObject.SetActive(true);
                raspberryLabel.gameObject.SetActive(false);
            }
            else
            {
                redLabel.gameObject.SetActive(false);
                blueLabel.gameObject.SetActive(false);
                raspberryLabel.gameObject.SetActive(true);
            }
        }

        public override bool Compare(BerriesID id)
        {
            return GameController.BerryToCollect == id;
        }

        public void AddBerry(BerryController berry)
        {
            // Picks a random empty pivot; once all pivots hold a berry, any pivot is chosen and
            // berries start sharing pivots. With 4 pivots and 1 filled, the choice is among the
            // other 3.
            var pivot = pivots.TrueForAll(pivot => pivot.childCount > 0)
                ? pivots.GetRandomItem()
                : pivots.FindAll(pivot => pivot.childCount == 0).GetRandomItem();
            var rootT = berry.transform;
            // The path first goes to the left or right side point, chosen by whether the berry is
            // left of the basket center in the basket's local x, and then to the pivot.
            var points = new Vector3[] {base.transform.InverseTransformPoint(rootT.position).x < 0 ? leftPathPoint.position : rightPathPoint.position, pivot.position};
            rootT.SetParent(pivot);
            // Speed-based, so 15 is units per second rather than a duration.
            rootT.DOPath(points, 15, PathType.Linear)
                .SetSpeedBased()
                .SetEase(Ease.OutCubic)
                .OnComplete(
                    () =>
                    {
                        BerriesCharacter.Instance.StandBase();
                        // The end check waits for the landing animation, so the last berry reaches
                        // the basket before the game ends.
                        BaseGameController<BerriesGameController>.Instance.CheckEndGame();
                    });
        }

        public void LauchRightParticles()
        {
            particles.Play(true);
        }
    }
}
