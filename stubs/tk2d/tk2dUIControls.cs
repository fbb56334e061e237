// Stand-in for 2D Toolkit: the progress bar and the scrollable area, kept as values, nothing drawn.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    [SerializeField] private float _value;

    // The filled part, 0..1.
    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    // The item that catches touches on the area's background.
    public tk2dUIItem backgroundUIItem;

    [SerializeField] private float _value;

    // The scroll position, 0 (start) .. 1 (end).
    public float Value
    {
        get { return _value; }
        set { _value = Mathf.Clamp01(value); }
    }
}
