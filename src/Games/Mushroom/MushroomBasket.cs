/*
 * Acts as the drop target for dragged mushrooms and accepts only the eatable id. A collected
 * mushroom is reparented to a basket pivot and animated in from above, and particles can be played
 * for the reaction.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

namespace Games.Mushroom {
    public class MushroomBasket : AbstractDragAndDropTarget<MushroomID> {
        [Zenject.Inject]
        private readonly SoundManager _soundManager;

        [SerializeField]
        private MushroomCharacter character;

        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private Transform upperPoint;
        [SerializeField]
        private List<Transform> mushroomPivots;

        /// <summary>
        /// Only Eatable is accepted; the mushroom's RightAction or WrongAction plays the reaction.
        /// </summary>
        public override bool Compare(MushroomID id) {
            return id == MushroomID.Eatable;
        }
        public void SetupMushroom(MushroomController mushroom) {
            // Prefers the first empty pivot and reuses a random one once every pivot has a child.
            // Example: pivots [full, empty, empty] give the second.
            Transform newParentPos = mushroomPivots.TrueForAll(pivot => pivot.childCount > 0) ? mushroomPivots.GetRandomItem() : mushroomPivots.First(pivot => pivot.childCount == 0);
            // The path starts at upperPoint, so the mushroom drops in from above. Both points are
            // world positions, read before reparenting.
            var arrPoint = new Vector3[] { upperPoint.position, newParentPos.position };
            mushroom.transform.SetParent(newParentPos);
            mushroom.transform.DOPath(arrPoint, 15f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.OutCubic).SetSpeedBased();
        }

        public void LauchRightParticles() {
            particles.Play(true);
        }
    }
}
