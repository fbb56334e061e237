using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A DateTime kept in PlayerPrefs under its key, as the string of its binary form; every read and
/// write goes to the prefs.
/// </summary>
public class SerializedPrefsTime
{
    private readonly string _key;
    private readonly DateTime _defaultValue;

    public SerializedPrefsTime(string key, DateTime defaultValue)
    {
        _key = key;
        _defaultValue = defaultValue;
    }

    public DateTime Value
    {
        get
        {
            string stored = PlayerPrefs.GetString(_key, string.Empty);
            return stored == string.Empty
                ? _defaultValue
                : DateTime.FromBinary(long.Parse(stored, CultureInfo.InvariantCulture));
        }
        set { PlayerPrefs.SetString(_key, value.ToBinary().ToString(CultureInfo.InvariantCulture)); }
    }
}
