/*
 * Tests the localization flow through the project container and scene objects. The first-start
 * language comes from the device language, with English as the fallback. A tapped language button
 * changes label texts and button tints, and that choice is kept after a restart. Unknown keys and
 * unsupported languages are handled without error. Each test starts the scenes in the constructor
 * and stops them in Dispose, so every test begins with fresh prefs. The LocalizationController
 * component is always added after the project service is resolved, mirroring a scene that loads
 * after the project context.
 */
using System;
using System.Collections.Generic;
using Localization;
using TMPro;
using UnityEngine;
using Xunit;

public class LocalizationTests : IDisposable
{
    public LocalizationTests()
    {
        Scenes.Start();
    }

    public void Dispose()
    {
        Scenes.Stop();
    }

    /// <summary>
    /// Resolves the project-level service, which answers GetText even before any
    /// LocalizationController component exists in the scene.
    /// </summary>
    private static ILocalizationController StartProject() => Scenes.Container.Resolve<ILocalizationController>();

    // A label as a scene holds it: the component's fields are set before the object wakes.
    private static TextMeshPro Label(string key)
    {
        var gameObject = new GameObject("Label " + key);
        // The object stays inactive while its components are added, so the label's own start-up
        // code sees the key and TextMeshPro list set through GameContent.Set instead of empty
        // fields.
        gameObject.SetActive(false);
        var text = gameObject.AddComponent<TextMeshPro>();
        LocalizationLabel label = gameObject.AddComponent<LocalizationLabel>();
        GameContent.Set(label, "_key", key);
        GameContent.Set(label, "_labels", new List<TextMeshPro> { text });
        gameObject.SetActive(true);
        return text;
    }

    // A language button of the language popup: collider, tk2dUIItem and the tinted state sprite.
    private static tk2dSprite LanguageButton(string languageCode, float x)
    {
        var gameObject = new GameObject("Language " + languageCode);
        // Kept inactive for the same reason as in Label: the button reads localizationCode and
        // _stateSprite only once the object is activated.
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, 0f, 0f);
        // A 2 by 2 collider centred at x makes the button hit by taps from x-1 to x+1, so the 5
        // unit spacing used by callers never overlaps.
        gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        gameObject.AddComponent<tk2dUIItem>();
        var sprite = new GameObject("State").AddComponent<tk2dSprite>();
        sprite.transform.SetParent(gameObject.transform);
        LocalizationChangerButton button = gameObject.AddComponent<LocalizationChangerButton>();
        GameContent.Set(button, "localizationCode", languageCode);
        GameContent.Set(button, "_stateSprite", sprite);
        gameObject.SetActive(true);
        return sprite;
    }

    [Theory]
    [InlineData(SystemLanguage.Russian, "ru", "Пикник")]
    [InlineData(SystemLanguage.Ukrainian, "ru", "Пикник")]
    [InlineData(SystemLanguage.ChineseSimplified, "zh-CN", "野餐")]
    [InlineData(SystemLanguage.German, "en", "Picnic")]
    public void AFirstStartPicksTheDeviceLanguageOrElseEnglish(SystemLanguage deviceLanguage, string languageCode, string appName)
    {
        // Set before StartProject so the first-start choice reads this device language; German has
        // no entry and falls back to en, while Ukrainian is expected to map to ru.
        Player.SystemLanguage = deviceLanguage;
        ILocalizationController localization = StartProject();

        new GameObject("Localization").AddComponent<LocalizationController>();

        Assert.Equal(languageCode, LocalizationController.CurrentLanguageCode);
        Assert.Equal(appName, localization.GetText("Common.AppName"));
        Assert.Equal(appName, Label("Common.AppName").text);
    }

    [Fact]
    public void TappingALanguageButtonChangesTheLabelsTextsAndTintsAndTheChoiceSurvivesARestart()
    {
        ILocalizationController localization = StartProject();
        new GameObject("Localization").AddComponent<LocalizationController>();
        TextMeshPro label = Label("Store.Dialog.Title");
        tk2dSprite english = LanguageButton("en", 0f);
        tk2dSprite russian = LanguageButton("ru", 5f);
        tk2dSprite chinese = LanguageButton("zh-CN", 10f);

        // A tap at x 5 lands inside the Russian button's collider, which spans x 4 to 6; it misses
        // the English button at 0 and the Chinese one at 10.
        Player.Tap(new Vector2(5f, 0f));

        Assert.Equal("ru", LocalizationController.CurrentLanguageCode);
        Assert.Equal("Магазин", label.text);
        Assert.Equal("Внимание", localization.GetText("Common.Allert.Attention"));
        // The chosen button's sprite takes one tint and both unchosen buttons share another, so
        // all three are checked to confirm the other buttons were updated too.
        Assert.Equal(new Color32(0x8f, 0xca, 0x00, 0xff), (Color32)russian.color);
        Assert.Equal(new Color32(0xc3, 0xc9, 0xbc, 0xff), (Color32)english.color);
        Assert.Equal(new Color32(0xc3, 0xc9, 0xbc, 0xff), (Color32)chinese.color);

        // Restarts without clearing prefs, so the language saved by the tap must be restored from
        // storage rather than picked from the device.
        Scenes.Start(clearPrefs: false);
        localization = StartProject();
        // Checked before the component is added, which shows that the project service alone
        // already loads the saved language.
        Assert.Equal("Внимание", localization.GetText("Common.Allert.Attention"));
        new GameObject("Localization").AddComponent<LocalizationController>();
        Assert.Equal("ru", LocalizationController.CurrentLanguageCode);
        Assert.Equal("Магазин", Label("Store.Dialog.Title").text);
    }

    [Fact]
    public void AnUnknownKeyGivesNoTextAndAnUnsupportedLanguageChangesNothing()
    {
        ILocalizationController localization = StartProject();
        new GameObject("Localization").AddComponent<LocalizationController>();

        // A missing key gives null from GetText, and a label with that key ends up null or empty
        // instead of showing the key.
        Assert.Null(localization.GetText("Popup.NoSuchKey"));
        Assert.True(string.IsNullOrEmpty(Label("Popup.NoSuchKey").text));

        // "de" has no translation table, so the current code stays en and texts keep coming from
        // the English table.
        LocalizationController.Instance.ChangeLanguage("de");

        Assert.Equal("en", LocalizationController.CurrentLanguageCode);
        Assert.Equal("No", localization.GetText("Popup.Rate.CloseWarning.NoButton"));
    }
}
