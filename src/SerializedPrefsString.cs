using UnityEngine;

/// <summary>
/// A string kept in PlayerPrefs under its key; every read and write goes to the prefs.
/// </summary>
public class SerializedPrefsString
{
    private readonly string _key;
    private readonly string _defaultValue;

    public SerializedPrefsString(string key, string defaultValue = "")
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public string Value
    {
        get { return PlayerPrefs.GetString(_key, _defaultValue); }
        set { PlayerPrefs.SetString(_key, value); }
    }
}
