// Stand-in for 2D Toolkit: a UI item that raises press, release and click events (driven by tk2dUIManager) and sends
// the click message that the prefab wires (target object and method name).
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    // The prefab's wiring: a click sends this method name to the target object, given the item.
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    private void OnEnable()
    {
        // The manager polls the pointer for every item: make sure it runs.
        _ = tk2dUIManager.Instance;
    }

    // A whole press and release over the item, as a tap would give.
    public void SimulateClick()
    {
        Press();
        Release(true);
    }

    internal void Press()
    {
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
    }

    internal void Release(bool releasedOver)
    {
        OnUp?.Invoke();
        OnUpUIItem?.Invoke(this);
        if (releasedOver)
        {
            OnClick?.Invoke();
            OnClickUIItem?.Invoke(this);
            if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
            {
                sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
            }
        }
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
    }
}
