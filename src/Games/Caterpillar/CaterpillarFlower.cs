/*
 * Exposes the waypoint where a cocoon attaches, and reports whether the flower lies right of a
 * border two units inside the left screen edge.
 */
namespace Games.Caterpillar
{
    using UnityEngine;

    public class CaterpillarFlower : MonoBehaviour
    {
        [SerializeField]
        Transform cocoonWp;

        public Transform CocoonWp { get { return cocoonWp; }}

        /// <summary>
        /// Check, is this flower in scene
        /// </summary>
        public bool IsInScene
        {
            get
            {
                // Example: a camera width of 20 gives −(10 − 2) = −8.
                var border = -(BaseGameController<CaterpillarGameController>.Instance.SceneCamera.ScreenExtents.width / 2f - 2f);

                return transform.position.x > border;
            }
        }
    }
}
