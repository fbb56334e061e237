using System;
using System.Collections.Generic;
using System.Reflection;
using Localization;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class LocalizationTests : IDisposable
{
    // The localization binding of GlobalInstaller.
    private class LocalizationTestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Installer<LocalizationInstaller<GoogleSheetsLocalizationController>>.Install(Container);
        }
    }

    public LocalizationTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static ILocalizationController StartProject()
    {
        Player.Prefab("ProjectContext", project =>
        {
            project.AddComponent<ProjectContext>();
            project.AddComponent<LocalizationTestInstaller>();
        });
        return ProjectContext.Instance.Container.Resolve<ILocalizationController>();
    }

    private static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }

        throw new MissingFieldException(target.GetType().Name, name);
    }

    // A label as a scene holds it: the component's fields are set before the object wakes.
    private static TextMeshPro Label(string key)
    {
        var gameObject = new GameObject("Label " + key);
        gameObject.SetActive(false);
        var text = gameObject.AddComponent<TextMeshPro>();
        LocalizationLabel label = gameObject.AddComponent<LocalizationLabel>();
        SetField(label, "_key", key);
        SetField(label, "_labels", new List<TextMeshPro> { text });
        gameObject.SetActive(true);
        return text;
    }

    [Theory]
    [InlineData(SystemLanguage.Russian, "ru", "Пикник котят")]
    [InlineData(SystemLanguage.Ukrainian, "ru", "Пикник котят")]
    [InlineData(SystemLanguage.ChineseSimplified, "zh-CN", "小猫野餐")]
    [InlineData(SystemLanguage.German, "en", "Cats Picnic")]
    public void AFirstStartPicksTheDeviceLanguageOrElseEnglish(SystemLanguage deviceLanguage, string languageCode, string appName)
    {
        Player.SystemLanguage = deviceLanguage;
        ILocalizationController localization = StartProject();

        new GameObject("Localization").AddComponent<LocalizationController>();

        Assert.Equal(languageCode, LocalizationController.CurrentLanguageCode);
        Assert.Equal(appName, localization.GetText("Common.AppName"));
        Assert.Equal(appName, Label("Common.AppName").text);
    }

    [Fact]
    public void AChosenLanguageChangesTheLabelsAndTextsAndSurvivesARestart()
    {
        ILocalizationController localization = StartProject();
        new GameObject("Localization").AddComponent<LocalizationController>();
        TextMeshPro label = Label("Store.Dialog.Ok");

        LocalizationController.Instance.ChangeLanguage("zh-CN");

        Assert.Equal("确定", label.text);
        Assert.Equal("否", localization.GetText("Popup.Rate.CloseWarning.NoButton"));

        Player.Reset(clearPrefs: false);
        localization = StartProject();
        Assert.Equal("否", localization.GetText("Popup.Rate.CloseWarning.NoButton"));
        new GameObject("Localization").AddComponent<LocalizationController>();
        Assert.Equal("zh-CN", LocalizationController.CurrentLanguageCode);
        Assert.Equal("确定", Label("Store.Dialog.Ok").text);
    }

    [Fact]
    public void AnUnknownKeyGivesNoTextAndAnUnsupportedLanguageChangesNothing()
    {
        ILocalizationController localization = StartProject();
        new GameObject("Localization").AddComponent<LocalizationController>();

        Assert.Null(localization.GetText("Popup.NoSuchKey"));
        Assert.True(string.IsNullOrEmpty(Label("Popup.NoSuchKey").text));

        LocalizationController.Instance.ChangeLanguage("de");

        Assert.Equal("en", LocalizationController.CurrentLanguageCode);
        Assert.Equal("No", localization.GetText("Popup.Rate.CloseWarning.NoButton"));
    }
}
