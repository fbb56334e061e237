/*
 * Sets a sprite named "icon " plus the current language code, for example "icon en", on enable and
 * on every language change while enabled.
 */
using UnityEngine;

public class LocalizationCurrentLanguageIcon : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite _languageIcon;

    private void OnEnable()
    {
        LocalizationController.OnLocalizationChange += SetObject;
        SetObject(LocalizationController.CurrentLanguageCode);
    }

    private void OnDisable()
    {
        LocalizationController.OnLocalizationChange -= SetObject;
    }

    protected virtual void SetObject(string languageCode)
    {
        // Unity's object bool check skips the update when the sprite is unassigned or destroyed.
        if (_languageIcon)
        {
            _languageIcon.SetSprite(string.Format("icon {0}",  languageCode));
        }
    }
}
