// Stand-in for the SmartLocalization plugin: LanguageManager, the texts of the current language from the language files in Resources.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// Made on first use on its own GameObject in the world, with the default language of the settings file
    /// loaded. The settings file maps each supported language code to its English name, which is
    /// matched against Application.systemLanguage; each language has a file of key/text pairs.
    /// </summary>
    public class LanguageManager : MonoBehaviour
    {
        private const string SettingsFile = "Localization/Settings/LanguagesSettings";
        private const string TextFolder = "Localization/Text/";

        private static LanguageManager _instance;

        private List<SmartCultureInfo> _supportedLanguages = new List<SmartCultureInfo>();
        private Dictionary<string, string> _texts = new Dictionary<string, string>();

        public event Action<LanguageManager> OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static LanguageManager Instance
        {
            get
            {
                // One made while the engine tears the world down (a listener's OnDisable) is not in
                // the world afterwards: a new one replaces it.
                if (_instance == null || FindObjectOfType<LanguageManager>() != _instance)
                {
                    _instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    _instance.LoadSettings();
                }

                return _instance;
            }
        }

        public static void SetDontDestroyOnLoad()
        {
            DontDestroyOnLoad(Instance.gameObject);
        }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return new List<SmartCultureInfo>(_supportedLanguages);
        }

        /// <summary>
        /// Null when no supported language has the device language's English name.
        /// </summary>
        public SmartCultureInfo GetDeviceCultureIfSupported()
        {
            string deviceLanguage = Application.systemLanguage.ToString();
            return _supportedLanguages.FirstOrDefault(culture => culture.englishName == deviceLanguage);
        }

        public void ChangeLanguage(SmartCultureInfo culture)
        {
            ChangeLanguage(culture.languageCode);
        }

        /// <summary>
        /// An unsupported code is logged and changes nothing.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            SmartCultureInfo culture = _supportedLanguages.FirstOrDefault(supported => supported.languageCode == languageCode);
            if (culture == null)
            {
                Debug.LogWarning("LanguageManager: unsupported language " + languageCode);
                return;
            }

            LoadLanguage(culture);
            OnChangeLanguage?.Invoke(this);
        }

        /// <summary>
        /// Null, with a warning, for a key that the current language lacks.
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            if (!_texts.TryGetValue(key, out text))
            {
                Debug.LogWarning("LanguageManager: no text for key " + key);
            }

            return text;
        }

        /// <summary>
        /// The key's text in the current language is the Resources path of the prefab.
        /// </summary>
        public GameObject GetPrefab(string key)
        {
            string path = GetTextValue(key);
            return path == null ? null : Resources.Load<GameObject>(path);
        }

        private void LoadSettings()
        {
            using (JsonDocument settings = JsonDocument.Parse(Resources.Load<TextAsset>(SettingsFile).text))
            {
                foreach (JsonProperty language in settings.RootElement.GetProperty("Languages").EnumerateObject())
                {
                    _supportedLanguages.Add(new SmartCultureInfo(language.Name, language.Value.GetString()));
                }

                string defaultCode = settings.RootElement.GetProperty("DefaultLanguage").GetString();
                LoadLanguage(_supportedLanguages.First(culture => culture.languageCode == defaultCode));
            }
        }

        private void LoadLanguage(SmartCultureInfo culture)
        {
            _texts = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>(TextFolder + culture.languageCode).text);
            CurrentlyLoadedCulture = culture;
        }
    }
}
