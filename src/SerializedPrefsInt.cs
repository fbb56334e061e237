using UnityEngine;

/// <summary>
/// An int kept in PlayerPrefs under its key; every read and write goes to the prefs.
/// </summary>
public class SerializedPrefsInt
{
    private readonly string _key;
    private readonly int _defaultValue;

    public SerializedPrefsInt(string key, int defaultValue = 0)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public int Value
    {
        get { return PlayerPrefs.GetInt(_key, _defaultValue); }
        set { PlayerPrefs.SetInt(_key, value); }
    }
}
