/*
 * Singleton wrapper around the SmartLocalization language manager that picks the starting language
 * and keeps a font in step with it. On enable it subscribes to the manager's change event, creates
 * the persisted language pref, then loads a stored code, else a supported device culture, else a
 * fixed fallback for a few system languages. Every language change loads the matching font from
 * Resources and raises OnFontChange followed by OnLocalizationChange. ChangeLanguage validates a
 * code against the supported list, stores it and reruns the same loading path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SmartLocalization;
using TMPro;

///<sumary>
/// Localization controller for setup and manage your localization
/// Dependences: SmartLocalistaion plugin (https://assetstore.unity.com/packages/tools/integration/smartlocalization-8871)
///</sumary>
public class LocalizationController : SingletonMonoBehaviour<LocalizationController>
{
    /// <summary>
    /// Raised with the newly loaded language code after the font has been updated, so handlers that
    /// read Font already see the new asset.
    /// </summary>
    public static event Action<string> OnLocalizationChange;
    /// <summary>
    /// Raised before OnLocalizationChange with the font chosen for the new language.
    /// </summary>
    public static event Action<TMP_FontAsset> OnFontChange;

    /// <summary>
    /// Reads straight from the language manager, so it reflects the loaded culture even before any
    /// event has fired.
    /// </summary>
    public static string CurrentLanguageCode
    {
        get
        {
            return LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
        }
    }

    /// <summary>
    /// Goes through Instance, and stays null until OnSmartLocalizationChangeLanguage has run once.
    /// </summary>
    public static TMP_FontAsset Font
    {
        get
        {
            return Instance._font;
        }
    }

    [SerializeField]
    private bool _useForceLang;

    [SerializeField]
    private string _localeID;

    private TMP_FontAsset _font;

    /// <summary>
    /// Created in OnEnable, so ChangeLanguage and LoadLocalization depend on OnEnable having run
    /// first.
    /// </summary>
    private SerializedPrefsString StoredLanguage;

    /// <summary>
    /// Maps language codes to font asset names under Resources/Fonts; codes without an entry use
    /// the "default" one.
    /// </summary>
    private Dictionary<string, string> _fontsDictionary = new Dictionary<string, string>
    {
        { "default", "ComicRelief-Bold SDF"},
    };

    private void OnEnable()
    {
        //Add Delegate Method For Change Localization
        LanguageManager.Instance.OnChangeLanguage += OnSmartLocalizationChangeLanguage;

        // Must exist before LoadLocalization, which reads and may write it.
        StoredLanguage = new SerializedPrefsString("LocaliztionCode");
        LanguageManager.SetDontDestroyOnLoad();
        LoadLocalization();

        //Load First Font
        if (_font == null)
        {
            // If no change event set a font during LoadLocalization, calling the handler directly
            // loads one and notifies listeners; the handler ignores its argument, so null is
            // passed.
            OnSmartLocalizationChangeLanguage(null);
        }
    }

    private void OnDisable()
    {
        //remove delegate
        if (LanguageManager.Instance != null)
        {
            // Unsubscribing only when an instance exists avoids dereferencing null.
            LanguageManager.Instance.OnChangeLanguage -= OnSmartLocalizationChangeLanguage;
        }
    }

    #region Public methods
    public string GetTextValue(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    public void ChangeLanguage(string code)
    {
        // Unsupported codes are ignored without storing anything; a supported one is saved first
        // so LoadLocalization reads it back from the store.
        if (LanguageManager.Instance.GetSupportedLanguages().Any(obj => obj.languageCode == code))
        {
            StoredLanguage.Value = code;
            LoadLocalization();
        }
    }
    #endregion

    #region  Service Methods

    private void LoadLocalization()
    {

        string languageCode = StoredLanguage.Value;

        // An empty stored value means no choice has been saved yet.
        if (string.IsNullOrEmpty(languageCode))
        {
            //Cash Null
            SmartCultureInfo device = LanguageManager.Instance.GetDeviceCultureIfSupported();

            if (device != null)
            {
                LanguageManager.Instance.ChangeLanguage(device);
                // Saving the loaded code makes later launches take the stored branch.
                StoredLanguage.Value = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
            }
            else
            {
                // Without a supported device culture, Ukrainian or Belarusian systems get "ru" and
                // Chinese variants get "zh-CN"; these choices are not stored, so the check repeats
                // next launch, and any other system language keeps whatever culture is already
                // loaded.
                if (Application.systemLanguage.ToString() == "Ukrainian" || Application.systemLanguage.ToString() == "Belarusian")
                {
                    LanguageManager.Instance.ChangeLanguage("ru");
                }
                else if(Application.systemLanguage.ToString().Contains("Chinese"))
                {
                    LanguageManager.Instance.ChangeLanguage("zh-CN");
                }
                "Supported Lang is null".LogEditor(Color.red);
            }

        }
        else
        {
            //from cache
            string.Format("Load stored language code: {0}", languageCode).LogEditor(Color.green);
            // Stored codes came either from ChangeLanguage, which checked support, or from the
            // loaded culture at the device-culture branch.
            LanguageManager.Instance.ChangeLanguage(languageCode);
        }
    }

    private void OnSmartLocalizationChangeLanguage(LanguageManager manager)
    {
        // Reads the code from the manager rather than the argument, so a null argument still
        // works.
        _font = LoadFont(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);

        if (OnFontChange != null)
        {
            OnFontChange(_font);
        }

        if (OnLocalizationChange != null)
        {
            OnLocalizationChange(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);//notify Localizartion Subscribe
        }
    }

    private TMP_FontAsset LoadFont(string languageCode)
    {
        string fontName = string.Empty;
        // With only a "default" entry in the dictionary, every real language code takes the
        // fallback and resolves to Fonts/ComicRelief-Bold SDF.
        if (!_fontsDictionary.TryGetValue(languageCode, out fontName))
        {
            _fontsDictionary.TryGetValue("default", out fontName);
        }
        // Resources.Load returns null when no font asset exists at that path, and that null is
        // what listeners then receive.
        return Resources.Load<TMP_FontAsset>(string.Format("Fonts/{0}", fontName));
    }
    #endregion
}
