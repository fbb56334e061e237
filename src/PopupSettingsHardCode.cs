/*
 * Places this object below a TextMeshPro header once the header's text has been laid out.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class PopupSettingsHardCode : MonoBehaviour
{
  [SerializeField] private TextMeshPro _header;
  [SerializeField] private float _offset;

  private IEnumerator Start()
  {
    // Waiting until the end of the frame lets renderedHeight reflect the rendered text.
    yield return new WaitForEndOfFrame();
    Debug.Log( _header.renderedHeight);
    // E.g. header at y 5, rendered height 2, offset 0.5 gives y 3.5.
    transform.position = _header.transform.position - Vector3.up * _header.renderedHeight  + Vector3.up * _offset;
  }
}
