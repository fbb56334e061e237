using System;
using System.Text;
using UnityEngine;

public static class StringExtensions
{
    /// <summary>
    /// The Base64 form of the text's UTF-8 bytes: the same text always gives the same key.
    /// </summary>
    public static string EncryptToBase64(this string value)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
    }

    /// <summary>
    /// Logs the text in the given colour, in debug builds only.
    /// </summary>
    public static void LogEditor(this string message, Color color)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(color), message));
        }
    }
}
