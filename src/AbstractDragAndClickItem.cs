using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// An item that is dragged with the pointer and dropped on a target U, or tapped. The tk2dUIItem on
/// the same object reports the press and the release. A drop looks for a U under the item among the
/// colliders on the layers of GetLayerMask, asks it Compare once, then calls OnTargetPlace or
/// OnTargetPlaceFailed. A press released before the pointer moved is a tap and calls OnClick.
/// </summary>
public abstract class AbstractDragAndClickItem<T, U> : MonoBehaviour where U : AbstractDragAndDropTarget<T>
{
    /// <summary>
    /// World units that the pointer must travel from the press before the item follows it.
    /// </summary>
    private const float DragStartDistance = 0.1f;

    private const float GoToOriginTime = 0.3f;

    /// <summary>
    /// The drop ray starts this far in front of the item and runs twice as far along z.
    /// </summary>
    private const float DropRayDepth = 1000f;

    protected Vector3 _originPos;

    private tk2dUIItem _uiItem;
    private BoxCollider _collider;
    private bool _pressed;
    private Vector3 _pressPoint;
    private Vector3 _grabOffset;
    private Coroutine _followRoutine;
    private Tween _goToOriginTween;

    protected virtual T _id => default;

    /// <summary>
    /// Whether a press starts a drag or a tap. Stays as set across disable and enable.
    /// </summary>
    public bool DragEnabled { get; set; } = true;

    public bool DragInProgress { get; private set; }

    public BoxCollider Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<BoxCollider>();
            }
            return _collider;
        }
    }

    protected virtual void OnEnable()
    {
        if (_uiItem == null)
        {
            _uiItem = GetComponent<tk2dUIItem>();
        }
        _uiItem.OnDown += PressHandler;
        _uiItem.OnRelease += ReleaseHandler;
    }

    protected virtual void OnDisable()
    {
        _uiItem.OnDown -= PressHandler;
        _uiItem.OnRelease -= ReleaseHandler;
        _pressed = false;
        DragInProgress = false;
    }

    /// <summary>
    /// Layers searched for a target on drop; every layer unless a subclass narrows it.
    /// </summary>
    protected virtual int GetLayerMask()
    {
        return ~0;
    }

    protected abstract void OnTargetPlace(U target);

    protected virtual void OnTargetPlaceFailed()
    {
        GoToOriginPos();
    }

    protected virtual void OnClick()
    {
    }

    protected virtual void OnStartDrag()
    {
    }

    /// <summary>
    /// Moves the item back to _originPos (local), then calls GoToOriginPosEnd.
    /// </summary>
    protected void GoToOriginPos()
    {
        _goToOriginTween = transform.DOLocalMove(_originPos, GoToOriginTime).OnComplete(GoToOriginPosEnd);
    }

    protected virtual void GoToOriginPosEnd()
    {
    }

    /// <summary>
    /// Cancels the press in progress; an item being dragged goes back to its origin.
    /// </summary>
    public void InterruptDrag()
    {
        if (!_pressed)
        {
            return;
        }

        StopFollowing();
        if (DragInProgress)
        {
            DragInProgress = false;
            GoToOriginPos();
        }
    }

    private void PressHandler()
    {
        if (!DragEnabled || _pressed)
        {
            return;
        }

        // A press during the way back takes the item where it is.
        if (_goToOriginTween != null)
        {
            _goToOriginTween.Kill();
            _goToOriginTween = null;
        }

        _pressed = true;
        _pressPoint = PointerPosition();
        _grabOffset = transform.position - _pressPoint;
        _followRoutine = StartCoroutine(FollowPointer());
    }

    private void ReleaseHandler()
    {
        if (!_pressed)
        {
            return;
        }

        StopFollowing();
        if (!DragInProgress)
        {
            if (DragEnabled)
            {
                OnClick();
            }
            return;
        }

        DragInProgress = false;
        U target = FindTarget();
        if (target != null && target.Compare(_id))
        {
            OnTargetPlace(target);
        }
        else
        {
            OnTargetPlaceFailed();
        }
    }

    private IEnumerator FollowPointer()
    {
        while (_pressed)
        {
            Vector3 pointer = PointerPosition();
            if (!DragInProgress && Vector2.Distance(pointer, _pressPoint) > DragStartDistance)
            {
                DragInProgress = true;
                OnStartDrag();
            }

            if (DragInProgress)
            {
                transform.position = new Vector3(pointer.x + _grabOffset.x, pointer.y + _grabOffset.y, transform.position.z);
            }

            yield return null;
        }
    }

    private void StopFollowing()
    {
        _pressed = false;
        if (_followRoutine != null)
        {
            StopCoroutine(_followRoutine);
            _followRoutine = null;
        }
    }

    private static Vector3 PointerPosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    /// <summary>
    /// The nearest U whose collider lies under the centre of this item's collider.
    /// </summary>
    private U FindTarget()
    {
        Vector3 center = Collider.bounds.center;
        var ray = new Ray(new Vector3(center.x, center.y, center.z - DropRayDepth), Vector3.forward);
        U nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (RaycastHit hit in Physics.RaycastAll(ray, DropRayDepth * 2f, GetLayerMask()))
        {
            U target = hit.collider.GetComponent<U>();
            if (target != null && hit.distance < nearestDistance)
            {
                nearest = target;
                nearestDistance = hit.distance;
            }
        }
        return nearest;
    }
}
