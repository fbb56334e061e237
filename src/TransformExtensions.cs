using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// A copy of the prefab placed under the parent, keeping the prefab's local position,
    /// rotation and scale.
    /// </summary>
    public static Transform InstantiateAsChild(this Transform parent, GameObject prefab)
    {
        return Object.Instantiate(prefab, parent).transform;
    }
}
