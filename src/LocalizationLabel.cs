using System.Collections.Generic;
using SmartLocalization;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the text of its key in the current language on each of its labels, again on every
/// language change.
/// </summary>
public class LocalizationLabel : MonoBehaviour
{
    [SerializeField]
    protected string _key;

    [SerializeField]
    protected List<TextMeshPro> _labels = new List<TextMeshPro>();

    private void OnEnable()
    {
        LocalizationController.OnLocalizationChange += SetLabel;
        SetLabel(LocalizationController.CurrentLanguageCode);
    }

    private void OnDisable()
    {
        LocalizationController.OnLocalizationChange -= SetLabel;
    }

    protected virtual void SetLabel(string languageCode)
    {
        string text = LanguageManager.Instance.GetTextValue(_key);
        _labels.ForEach(label => label.text = text);
    }
}
