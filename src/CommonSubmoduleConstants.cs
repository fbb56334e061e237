/*
 * Shared asset paths; the version file has a save path under Resources with an extension, and a
 * Resources.Load path with neither.
 */
using UnityEngine;

public static class CommonSubmoduleConstants
{
    public const string VersionHandlerSaveResourcesPath = "Resources/Configs/Version.txt";
    public const string VersionHandlerFileLoadPath = "Configs/Version";

    public const string LoadscreenPrefabPath = "CommonGUI/LoadscreenCameraPrefab";
    public const string PopupsCameraPrefabPath = "CommonGUI/PopupsCamera";
    
    public const string POPUPS_CONFIG = "Configs/PopupsConfig.json";
}
