/*
 * Rocks the title endlessly between its start rotation and 2 degrees about z, easing 2.3 s each
 * way.
 */
using DG.Tweening;
using UnityEngine;

namespace MainMenu
{
    public class MainMenuTitleAnimation : MonoBehaviour
    {
        [SerializeField] private Transform _title;
        
        private void Start()
        {
            _title.DOLocalRotate(Vector3.forward * 2, 2.3f, RotateMode.Fast)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
        }
    }
}
