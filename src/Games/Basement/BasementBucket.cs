/*
 * Drop target whose match check asks the basement controller to place the dropped product; it can
 * also play a particle burst on request.
 */
using UnityEngine;

namespace Games.Basement
{
    public class BasementBucket : AbstractDragAndDropTarget<ProductId>
    {
        [SerializeField]
        private ParticleSystem particles;
        
        public override bool Compare(ProductId id)
        {
            return BaseGameController<BasementController>.Instance.PlaceProduct(id);
        }

        public void LauchRightParticles()
        {
            particles.Play();
        }
    }
}
