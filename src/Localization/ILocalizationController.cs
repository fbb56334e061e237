namespace Localization
{
    public interface ILocalizationController
    {
        /// <summary>
        /// The key's text in the current language; null for a key that the language file lacks.
        /// </summary>
        string GetText(string key);
    }
}
