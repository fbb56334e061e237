/*
 * Catchable water object that returns to its GenericPool through Release. OnEnable turns the
 * collider back on after reuse; Catch turns it off and tweens the object onto the given pivot in
 * 0.2 s.
 */
using DG.Tweening;
using UnityEngine;

namespace Games.Fishing
{
    public class BaseObjectInWater : MonoBehaviour
    {
        [SerializeField]
        private BoxCollider collider;
        public BoxCollider Collider => collider;
        private GenericPool<BaseObjectInWater> myPool;
        public GenericPool<BaseObjectInWater> Pool { set => myPool = value; }
        public void Release()
        {
            myPool.ReleaseObject(this);
        }
        private void OnEnable()
        {
            collider.enabled = true;
        }

        public void Catch(Transform catchPivot)
        {
            collider.enabled = false;
            transform.SetParent(catchPivot);
            transform.DOKill();
            transform.DOLocalMove(Vector3.zero, 0.2f)
                .SetEase(Ease.OutCubic);
            // A negative x scale marks a mirrored object, which is turned 180 degrees.
            transform.DOLocalRotate(transform.localScale.x > 0 ? Vector3.zero : new Vector3(0, 0, 180), 0.2f)
                .SetEase(Ease.OutCubic);
        }
    }
}
