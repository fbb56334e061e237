using UnityEngine;


[RequireComponent(typeof(tk2dCameraAnchor))]
public class IphoneXAnchorOffset : MonoBehaviour
{
    /// <summary>
    /// Pixels added to the anchor's x offset.
    /// </summary>
    private const float _anchorOffsetLandscape = 90;

    private tk2dCameraAnchor anchor;

    private bool IsIphoneX
    {
        // Always false, so Awake only caches the anchor and applies no offset.
        get { return false; }
    }

    private void Awake()
    {
        anchor = GetComponent<tk2dCameraAnchor>();
        if (!IsIphoneX)
            return;

        Vector2 v2 = anchor.AnchorOffsetPixels;
        // Left anchors move right by 90 px; every other anchor, center ones included, moves left
        // by 90 px.
        v2.x += IsLeftAnchor(anchor.AnchorPoint) ? _anchorOffsetLandscape : -_anchorOffsetLandscape;
        anchor.AnchorOffsetPixels = v2;
    }

    private static bool IsLeftAnchor(tk2dBaseSprite.Anchor anchor)
    {
        return (anchor == tk2dBaseSprite.Anchor.LowerLeft ||
                anchor == tk2dBaseSprite.Anchor.MiddleLeft ||
                anchor == tk2dBaseSprite.Anchor.UpperLeft);
    }
}
