/*
 * Moves a pupil between two waypoint positions and shows or hides its sprite through alpha, for
 * the character classes to call.
 */
using UnityEngine;
using DG.Tweening;

public class PicnicCharacterPupil : MonoBehaviour
{

    [SerializeField] private Transform _pupil;

    [SerializeField] private Transform _baseWp;
    [SerializeField] private Transform _happyWp;

    [SerializeField] private tk2dSprite _pupilSprite;

    /// <summary>
    /// Showing the sprite and killing an earlier move lets a new look interrupt the last one. The
    /// target is a local position, so it matches the waypoint only when both share a parent.
    /// </summary>
    private void Move(Vector3 endPos)
    {
        _pupilSprite.SetAlpha(1.0f, 0.1f);
        if (DOTween.IsTweening(_pupil))
        {
            _pupil.DOKill();
        }
        _pupil.DOLocalMove(endPos, 0.3f);
    }

    public void LookBase()
    {
        Move(_baseWp.localPosition);
    }

    public void LookHappy()
    {
        Move(_happyWp.localPosition);
    }

    /// <summary>
    /// Only hides the sprite and leaves its position unchanged.
    /// </summary>
    public void LookEat()
    {
        CloseEyes();
    }

    public void CloseEyes()
    {
        _pupilSprite.SetAlpha(0.0f, 0.1f);
    }

    public void OpenEyes()
    {
        _pupilSprite.SetAlpha(1.0f, 0.1f);
    }
}
