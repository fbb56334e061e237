/*
 * Sets every sprite in _sprites to a name built from _key and the current language code, on enable
 * and on each language change.
 */
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationSprite : MonoBehaviour
{
    [SerializeField]
    protected string _key;

    [SerializeField]
    protected List<tk2dSprite> _sprites = new List<tk2dSprite>();

    private void OnEnable()
    {
        LocalizationController.OnLocalizationChange += SetSprite;
        SetSprite(LocalizationController.CurrentLanguageCode);
    }

    private void OnDisable()
    {
        LocalizationController.OnLocalizationChange -= SetSprite;
    }

    protected virtual void SetSprite(string languageCode)
    {
        // Example: key "title" and code "de" give the sprite name "title_de".
        string spriteName = string.Format("{0}_{1}", _key, languageCode);
        _sprites.ForEach(sprite=> sprite.SetSprite(spriteName));
    }
}
