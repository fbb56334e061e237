/*
 * After a random delay of up to 0.6 s, tweens the object's scale toward 1 and back forever, 1.5 s
 * each way.
 */
using DG.Tweening;
using UnityEngine;

namespace MainMenu
{
    public class MainMenuButtonPlayPulse : MonoBehaviour
    {
        private void Start()
        {
            transform.DOScale(Vector3.one * 1f, 1.5f)
                .SetDelay(Random.Range(0f, .6f))
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
        }
    }
}
