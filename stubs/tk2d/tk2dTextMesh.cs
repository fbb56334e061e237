// Stand-in for 2D Toolkit: a text mesh, kept as state (text, anchor), nothing drawn.
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // One character cell of the stand-in's fixed-width font, in local units.
    private const float CharacterWidth = 1f;
    private const float LineHeight = 1f;

    [SerializeField] private string _text = string.Empty;
    [SerializeField] private TextAnchor _anchor = TextAnchor.LowerLeft;

    // Raised when the text changes.
    public event Action OnChange;

    public string text
    {
        get { return _text; }
        set
        {
            if (_text == value)
            {
                return;
            }
            _text = value;
            if (OnChange != null)
            {
                OnChange();
            }
        }
    }

    public TextAnchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    // The local bounds the string would take: its longest line by its line count, placed by the anchor.
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = str.Split('\n');
        int longestLine = 0;
        foreach (string line in lines)
        {
            longestLine = Math.Max(longestLine, line.Length);
        }
        var size = new Vector3(longestLine * CharacterWidth, lines.Length * LineHeight, 0);
        int column = (int)_anchor % 3;
        int row = (int)_anchor / 3;
        var center = new Vector3(size.x * (0.5f - column * 0.5f), size.y * (row * 0.5f - 0.5f), 0);
        return new Bounds(center, size);
    }
}
