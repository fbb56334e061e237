using System.Collections.Generic;

namespace Localization.Data
{
    /// <summary>
    /// The file LocalizationConsts.LanguagesSettingsFile: the supported languages and the one used
    /// before any choice.
    /// </summary>
    public class LanguagesSettings
    {
        public string DefaultLanguage;

        /// <summary>
        /// Language code to the language's English name.
        /// </summary>
        public Dictionary<string, string> Languages;
    }
}
