using System;

/// <summary>
/// One entry of the "PopupConfig" resource: the popup's prefab path under Resources and its type.
/// </summary>
[Serializable]
public class PopupData
{
    public PopupId PopupId;
    public string PrefabPath;
    public PopupType PopupType;
}
