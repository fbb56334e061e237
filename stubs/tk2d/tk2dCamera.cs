// Stand-in for 2D Toolkit: the camera and the camera anchors, plain values from Screen.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    // The visible world area: one world unit per screen pixel (screen point == world point in
    // this stand-in), the screen's size centred on the camera's position.
    public Rect ScreenExtents
    {
        get
        {
            Vector3 position = transform.position;
            return new Rect(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Screen.width, Screen.height);
        }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    [SerializeField] private tk2dBaseSprite.Anchor _anchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
    [SerializeField] private Vector2 _anchorOffsetPixels = Vector2.zero;

    public tk2dBaseSprite.Anchor AnchorPoint
    {
        get { return _anchorPoint; }
        set { _anchorPoint = value; }
    }

    public Vector2 AnchorOffsetPixels
    {
        get { return _anchorOffsetPixels; }
        set { _anchorOffsetPixels = value; }
    }
}
