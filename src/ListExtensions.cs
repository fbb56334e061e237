using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    /// <summary>
    /// A random item of the list (UnityEngine.Random), or the default value when it is empty.
    /// </summary>
    public static T GetRandomItem<T>(this List<T> list)
    {
        if (list.IsNullOrEmpty())
        {
            return default;
        }
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>
    /// Takes a random item out of the list and returns it, or the default value when it is empty.
    /// </summary>
    public static T RemoveRandomItem<T>(this List<T> list)
    {
        if (list.IsNullOrEmpty())
        {
            return default;
        }
        int index = Random.Range(0, list.Count);
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }
}
