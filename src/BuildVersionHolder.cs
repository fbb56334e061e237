/*
 * Returns the application version as Unity's Application.version reports it.
 */
using UnityEngine;

public static class BuildVersionHolder
{
    public static string GetVersion()
    {
        return Application.version;
    }
}
