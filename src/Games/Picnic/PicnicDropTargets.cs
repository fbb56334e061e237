/*
 * Two drop targets, a fireplace and a plaid, each holding a particle system that
 * LauchRightParticles plays when a dragged item lands on it.
 */
using UnityEngine;

namespace Games.Picnic
{
    public class PicnicFireplace : AbstractDragAndDropTarget<LevelId>
    {
        [SerializeField]
        private ParticleSystem particles;
        public void LauchRightParticles()
        {
            particles.Play();
        }

        /// <summary>
        /// Returns true for every LevelId, so this target accepts any id it is offered; PicnicPlaid
        /// does the same.
        /// </summary>
        public override bool Compare(LevelId id)
        {
            return true;
        }
    }

    public class PicnicPlaid : AbstractDragAndDropTarget<LevelId>
    {
        [SerializeField]
        private ParticleSystem particles;
        public void LauchRightParticles()
        {
            particles.Play();
        }

        public override bool Compare(LevelId id)
        {
            return true;
        }

    }
}
