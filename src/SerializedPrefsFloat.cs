using UnityEngine;

/// <summary>
/// A float kept in PlayerPrefs under its key; every read and write goes to the prefs.
/// </summary>
public class SerializedPrefsFloat
{
    private readonly string _key;
    private readonly float _defaultValue;

    public SerializedPrefsFloat(string key, float defaultValue = 0f)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public float Value
    {
        get { return PlayerPrefs.GetFloat(_key, _defaultValue); }
        set { PlayerPrefs.SetFloat(_key, value); }
    }
}
