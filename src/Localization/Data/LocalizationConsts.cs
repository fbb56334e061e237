/*
 * Fixed localization keys and paths: a spreadsheet URL template, a preference key for the saved
 * language, a fallback language code, and the settings and text locations.
 */
namespace Localization.Data
{
    public static class LocalizationConsts
    {
        /// <summary>
        /// {0} is a string.Format placeholder that takes the spreadsheet ID.
        /// </summary>
        public const string GoogleDocUrl = "https://docs.google.com/spreadsheets/d/{0}";
        public const string SavedLanguageCodePrefs = "SAVED_LANGUAGE_CODE";
        public const string UnknownLanguageCode = "Unknown";

        public const string LanguagesSettingsFile = "Localization/Settings/LanguagesSettings.json";
        public const string ConnectionSettingsFile = "Localization/Settings/ConnectionSettings.json";
        public const string TextLocalizationFolder = "Localization/Text/{0}";
    }
}
