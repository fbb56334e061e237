/*
 * Before the base label update runs, replaces _key with a random entry from _keys, so each refresh
 * can show a different localized text.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LocalizationLabelLoadScreen : LocalizationLabel
{
    [SerializeField]
    private List<string> _keys = new List<string>();

    protected override void SetLabel(string languageCode)
    {
        _key = _keys.GetRandomItem();
        base.SetLabel(languageCode);
    }
}
