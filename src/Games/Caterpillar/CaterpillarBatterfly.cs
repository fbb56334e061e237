/*
 * Flies a butterfly from a tap point to a random point at height 10 within the camera's
 * half-width. It grows from zero scale while it follows a curved, speed-based path, and hides when
 * it arrives. IsMoved stays true for the whole flight, so the game controller skips busy
 * butterflies.
 */
namespace Games.Caterpillar
{
    using DG.Tweening;
    using UnityEngine;

    public class CaterpillarBatterfly : MonoBehaviour
    {
        const float MovementSpeed = 10f;

        public bool IsMoved { get; private set; }

        public void Movement(Vector3 startPos)
        {
            IsMoved = true;

            var cameraWidth = BaseGameController<CaterpillarGameController>.Instance.SceneCamera.ScreenExtents.width / 2;
            // MovementSpeed serves both as the target height and as the path speed.
            var randomPoint = new Vector3(UnityEngine.Random.Range(-cameraWidth, cameraWidth), MovementSpeed, startPos.z);

            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
            transform.position = startPos;

            transform.DOScale(Vector3.one, 0.5f)
                .SetEase(Ease.Linear);
            transform
                .DOPath(GetPathToPosition(randomPoint), MovementSpeed, PathType.CatmullRom, PathMode.TopDown2D, 10)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetOptions(false)
                .SetLookAt(0.01f)
                .OnComplete(() =>
                {
                    gameObject.SetActive(false);
                    IsMoved = false;
                });
        }

        Vector3[] GetPathToPosition(Vector3 position)
        {
            // Half of the 2D offset from the current position to the target.
            var diff = (Vector2)(position - transform.position) / 2f;
            // The middle point's y is start + (1 − r)·diff.y with r from 0.5 to 1. Example: start
            // y 0 and target y 10 give diff.y 5, and r 0.7 gives 1.5, so the path bends below the
            // straight line.
            return new[]
                {
                    new Vector3(transform.position.x + diff.x, transform.position.y + diff.y - UnityEngine.Random.Range(0.5f, 1) * diff.y, position.z),
                    position
                };
        }
    }
}
