/*
 * When IsIphoneX holds, it shifts a tk2d camera anchor 90 pixels horizontally. The shift is
 * rightward for left-edge anchors and leftward for every other anchor.
 */
using UnityEngine;


[RequireComponent(typeof(tk2dCameraAnchor))]
public class IphoneXAnchorOffset : MonoBehaviour
{
    private const float _anchorOffsetLandscape = 90;

    private tk2dCameraAnchor anchor;

    private bool IsIphoneX
    {
        get { return false; }
    }

    private void Awake()
    {
        anchor = GetComponent<tk2dCameraAnchor>();
        if (!IsIphoneX)
            return;

        Vector2 offset = anchor.AnchorOffsetPixels;
        offset.x += IsLeftAnchor(anchor.AnchorPoint) ? _anchorOffsetLandscape : -_anchorOffsetLandscape;
        anchor.AnchorOffsetPixels = offset;
    }

    /// <summary>
    /// Only the three left-side points count, so center anchors get the same negative offset as
    /// right ones.
    /// </summary>
    private static bool IsLeftAnchor(tk2dBaseSprite.Anchor anchor)
    {
        return (anchor == tk2dBaseSprite.Anchor.LowerLeft ||
                anchor == tk2dBaseSprite.Anchor.MiddleLeft ||
                anchor == tk2dBaseSprite.Anchor.UpperLeft);
    }
}
