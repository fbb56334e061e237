using Newtonsoft.Json;
using UnityEngine;

public static class FileManager
{
    /// <summary>
    /// Reads the JSON text asset of that name from Resources into a T.
    /// </summary>
    public static T LoadConfigFromResources<T>(string name)
    {
        return JsonConvert.DeserializeObject<T>(Resources.Load<TextAsset>(name).text);
    }
}
