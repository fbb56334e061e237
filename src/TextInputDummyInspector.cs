/*
 * Every frame, keeps the input field active and shows the placeholder object only while the
 * field's text is empty.
 */
using UnityEngine;

public class TextInputDummyInspector : MonoBehaviour
{
    [SerializeField]
    private tk2dTextMesh _inputField;

    [SerializeField]
    private GameObject _dummyText;

    private void Update()
    {
        _inputField.gameObject.SetActive(true);
        _dummyText.SetActive(_inputField.text == string.Empty);
    }
}
