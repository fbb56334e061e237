/*
 * Slides two bush halves apart to reveal a mushroom, allows dragging for 2 s, then closes and asks
 * the game controller to open the next bush. The Musroom setter must run before Animate. A close
 * that comes during a drag is deferred through closeBushAfterDragMushroom and resumed by
 * MushroomReturnToBush or MushroomCollected. When the close finishes, an uncollected mushroom goes
 * back to its pool.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Mushroom {
    public class MushroomBush : MonoBehaviour {
        [SerializeField]
        private Transform mushroomSetupPivot;
        [SerializeField]
        private Transform leftBush;
      
        [SerializeField]
        private Transform leftBushOutPivot;
     
        [SerializeField]
        private Transform rightBush;

        [SerializeField]
        private Transform rightBushOutPivot;

        public Transform MushroomSetupPivot {
            get {
                return mushroomSetupPivot;
            }
        }

        private bool closeBushAfterDragMushroom;
        private bool mushroomCollected;

        private MushroomController mushroom;

        public MushroomController Musroom {
            set {
                mushroom = value;
            }
        }

        public void Animate() {
            Open();
        }

        private void Open() {
            leftBush.DOMove(leftBushOutPivot.position, 0.5f).SetEase(Ease.InOutQuad);
            // Both halves take 0.5 s, so the right half's completion alone drives the next step.
            rightBush.DOMove(rightBushOutPivot.position, 0.5f).OnComplete(OpenBushComplete).SetEase(Ease.OutQuad);
        }

        private void OpenBushComplete() {
            mushroom.DragEnabled = true;
            // Invoked by method name after 2 s of drag time.
            Invoke("Close", 2f);
        }

        private void Close() {
            if(mushroom.DragInProgress) {
                closeBushAfterDragMushroom = true;
                return;
            }
            mushroom.DragEnabled = false;
            leftBush.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InOutQuad);
            rightBush.DOLocalMove(Vector3.zero, 0.5f).OnComplete(CloseBushCompleted).SetEase(Ease.OutQuad);
        }

        /// <summary>
        /// Resets the flags so the bush is ready for its next mushroom.
        /// </summary>
        private void CloseBushCompleted() {
            if (!mushroomCollected) {
                mushroom.Release();
            }
            mushroomCollected = false;
            closeBushAfterDragMushroom = false;
            BaseGameController<MushroomGameController>.Instance.OpenNextBush();
        }

        public void MushroomReturnToBush() {
            if (closeBushAfterDragMushroom) {
                closeBushAfterDragMushroom = false;
                Close();
            }
        }

        public void MushroomCollected() {
            mushroomCollected = true;
            if (closeBushAfterDragMushroom) {
                Close();
            }
        }
    }
}
