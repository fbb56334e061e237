/*
 * Acts as the drop target for brushwood and marks where delivered sticks are stacked.
 */
using UnityEngine;

namespace Games.Brushwood
{
    public class BrushwoodCharacterHand : AbstractDragAndDropTarget<int>
    {
        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private Transform brushwoodPivot;

        #region Props

        public Transform BrushwoodPivot => brushwoodPivot;

        public override bool Compare(int id)
        {
            // Any id matches, so every stick dropped on a hand counts as right.
            return true;
        }

        public void LauchRightParticles()
        {
            particles.Play(true);
        }

        #endregion
    }
}
