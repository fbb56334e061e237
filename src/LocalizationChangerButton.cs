/*
 * Switches the game to its configured language when pressed, and tints its state sprite with
 * ActiveColor while that language is current and UnactiveColor otherwise, refreshing on enable and
 * on each language change.
 */
using UnityEngine;

public class LocalizationChangerButton : AbstractButton
{
    [SerializeField]
    private string localizationCode;

    [SerializeField]
    private tk2dSprite _stateSprite;

    private readonly Color32 ActiveColor = new Color32(0x8f, 0xca, 0x00, 0xff);
    private readonly Color32 UnactiveColor = new Color32(0xc3, 0xc9, 0xbc, 0xff);

    protected override void OnEnable()
    {
        base.OnEnable();
        LocalizationController.OnLocalizationChange += OnLoaclizationChange;
        // Applying the current code right away sets the tint even if no change event fires while
        // enabled.
        OnLoaclizationChange(LocalizationController.CurrentLanguageCode);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LocalizationController.OnLocalizationChange -= OnLoaclizationChange;
    }

    private void OnLoaclizationChange(string languageCode)
    {
        _stateSprite.color = languageCode == localizationCode ? ActiveColor : UnactiveColor;
    }

    protected override void ButtonAction()
    {
        // ChangeLanguage ignores codes the language manager does not support, so a mistyped code
        // leaves both the language and the tint unchanged.
        LocalizationController.Instance.ChangeLanguage(localizationCode);
    }
}
