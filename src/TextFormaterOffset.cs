/*
 * Places this object next to a tk2d text mesh, shifting it by a fraction of the text's estimated
 * size chosen by the mesh anchor, plus a fixed serialized offset. The position is recomputed at
 * Start and whenever the mesh raises OnChange while this component is enabled, and
 * ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextFormaterOffset : MonoBehaviour {
    [SerializeField]
    private tk2dTextMesh _targetTextMesh = null;
    [SerializeField]
    private Vector2 _offset = new Vector2(0,0);

    private static Dictionary<TextAnchor, Vector2> _offsetDic;
    /// <summary>
    /// Each factor is a multiple of the text size for one anchor; the static table is built on
    /// first use and shared by all instances.
    /// </summary>
    private Dictionary<TextAnchor, Vector2> OffsetDic {
        get {
            if (_offsetDic == null) {
                var dic = new Dictionary<TextAnchor, Vector2>();
                dic.Add(TextAnchor.LowerCenter, new Vector2(-0.5f, 0.5f));
                dic.Add(TextAnchor.LowerLeft, new Vector2(0, 0.5f));
                dic.Add(TextAnchor.LowerRight, new Vector2(-1, 0.5f));
                dic.Add(TextAnchor.MiddleCenter, new Vector2(-0.5f, 0));
                dic.Add(TextAnchor.MiddleLeft, new Vector2(0, 0));
                dic.Add(TextAnchor.MiddleRight, new Vector2(-1, 0));
                dic.Add(TextAnchor.UpperCenter, new Vector2(-0.5f, -0.5f));
                dic.Add(TextAnchor.UpperLeft, new Vector2(0, -0.5f));
                dic.Add(TextAnchor.UpperRight, new Vector2(-1, -0.5f));
                _offsetDic = dic;
            }
            return _offsetDic;
        }
    }

    private void OnEnable() {
        _targetTextMesh.OnChange += UpdateOffset;
    }

    private void OnDisable() {
        _targetTextMesh.OnChange -= UpdateOffset;
    }

    private void Start () {
        UpdateOffset();
    }

    private void UpdateOffset () {
        Vector2 factor;
        // An anchor missing from the table leaves the position unchanged.
        if (OffsetDic.TryGetValue(_targetTextMesh.anchor, out factor)) {
            Vector3 size =_targetTextMesh.GetEstimatedMeshBoundsForString(_targetTextMesh.text).size;
            // Example: MiddleCenter gives factor (-0.5, 0), so text of size 4 by 2 with zero
            // offset shifts by (-2, 0).
            Vector2 fullOffset = new Vector2(
                                     size.x * factor.x + _offset.x,
                                     size.y * factor.y + _offset.y
                                 );
            
            Vector3 newPos = _targetTextMesh.transform.localPosition;
            newPos.x += fullOffset.x;
            newPos.y += fullOffset.y;
            // X and y follow the text mesh's local position, but this object keeps its own depth.
            newPos.z = transform.localPosition.z;
            transform.localPosition = newPos;
        }
    }
}
