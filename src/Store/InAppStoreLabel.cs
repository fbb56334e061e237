/*
 * Fills every label with the localized connecting-to-store text, formats the store name into its
 * placeholder, and forces left-to-right layout.
 */
using UnityEngine;
using Store;
using SmartLocalization;

namespace Store
{
    public class InAppStoreLabel : LocalizationLabel
    {
        private string StoreName { get { return "Google Play"; } }

        protected override void SetLabel(string languageCode)
        {
            string text = LanguageManager.Instance.GetTextValue("Store.ConnectionToStore");

            // Cleared before the text is set, so right-to-left languages still render this string
            // left to right.
            _labels.ForEach(label => label.isRightToLeftText = false);
            _labels.ForEach(label => label.text = string.Format(text, StoreName));
        }
    }
}
