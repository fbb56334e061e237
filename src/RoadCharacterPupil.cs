using DG.Tweening;
using UnityEngine;

public class RoadCharacterPupil : MonoBehaviour
{
    [SerializeField] tk2dSprite _pupil;
    [SerializeField] Transform _moveWp;


    private void Move(Vector3 endPos)
    {
        _pupil.transform.DOLocalMove(endPos, 0.3f);
    }

    /// <summary>
    /// Copies the waypoint's local position, which only lines up when the pupil and the waypoint
    /// share a parent.
    /// </summary>
    public void Look()
    {
        Move(_moveWp.localPosition);
    }
}
