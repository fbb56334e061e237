using System;
using System.Collections.Generic;
using System.IO;
using Localization.Data;
using UnityEngine;

namespace Localization
{
    /// <summary>
    /// The spreadsheet server named in LocalizationConsts can't be reached, so the texts come from
    /// the files that LocalizationConsts names, shipped in Resources. It answers in the language that
    /// LocalizationController loads (the player's choice in the language popup) and keeps it under
    /// SavedLanguageCodePrefs; before the first change it answers in the saved language, or else the
    /// settings' default one.
    /// </summary>
    public class GoogleSheetsLocalizationController : ILocalizationController, IDisposable
    {
        private readonly LanguagesSettings _settings;
        private Dictionary<string, string> _texts;

        public GoogleSheetsLocalizationController()
        {
            // Resources paths carry no extension.
            _settings = FileManager.LoadConfigFromResources<LanguagesSettings>(Path.ChangeExtension(LocalizationConsts.LanguagesSettingsFile, null));

            string savedCode = PlayerPrefs.GetString(LocalizationConsts.SavedLanguageCodePrefs, LocalizationConsts.UnknownLanguageCode);
            SetLanguage(_settings.Languages.ContainsKey(savedCode) ? savedCode : _settings.DefaultLanguage);

            LocalizationController.OnLocalizationChange += SetLanguage;
        }

        public string GetText(string key)
        {
            string text;
            if (!_texts.TryGetValue(key, out text))
            {
                Debug.LogWarning("Localization: no text for key " + key);
            }

            return text;
        }

        public void Dispose()
        {
            LocalizationController.OnLocalizationChange -= SetLanguage;
        }

        private void SetLanguage(string languageCode)
        {
            _texts = FileManager.LoadConfigFromResources<Dictionary<string, string>>(string.Format(LocalizationConsts.TextLocalizationFolder, languageCode));
            PlayerPrefs.SetString(LocalizationConsts.SavedLanguageCodePrefs, languageCode);
        }
    }
}
