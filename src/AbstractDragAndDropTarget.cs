using UnityEngine;

/// <summary>
/// A place that a dragged item can be dropped on. Compare says whether it takes the item's id.
/// </summary>
public abstract class AbstractDragAndDropTarget<T> : MonoBehaviour
{
    public abstract bool Compare(T id);
}
