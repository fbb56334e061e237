// Stand-in for 2D Toolkit: the UI manager; polls the mouse each frame and presses and releases the tk2dUIItem under it.
using System.Linq;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
    private static tk2dUIManager _instance;

    private tk2dUIItem _pressedUIItem;

    // Made on first use on a hidden object kept across scenes; made again once destroyed.
    public static tk2dUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var runner = new GameObject("tk2dUIManager");
                runner.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(runner);
                _instance = runner.AddComponent<tk2dUIManager>();
            }
            return _instance;
        }
    }

    public bool InputEnabled { get; set; } = true;

    // The item pressed and still held; null when none.
    public tk2dUIItem PressedUIItem
    {
        get { return _pressedUIItem; }
    }

    // The first enabled camera that renders the control's layer.
    public Camera GetUICameraForControl(GameObject control)
    {
        return Camera.allCameras.FirstOrDefault(camera => (camera.cullingMask & (1 << control.layer)) != 0);
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void Update()
    {
        if (!InputEnabled)
        {
            ReleasePressedItem(false);
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            _pressedUIItem = ItemUnderPointer();
            if (_pressedUIItem != null)
            {
                _pressedUIItem.Press();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            ReleasePressedItem(_pressedUIItem != null && ItemUnderPointer() == _pressedUIItem);
        }
    }

    private void ReleasePressedItem(bool releasedOver)
    {
        tk2dUIItem released = _pressedUIItem;
        _pressedUIItem = null;
        if (released != null)
        {
            released.Release(releasedOver);
        }
    }

    // The item of the nearest collider under the pointer (lowest z first), if it is enabled; a collider without an item takes the press and presses nothing.
    private static tk2dUIItem ItemUnderPointer()
    {
        Vector3 pointer = Input.mousePosition;
        var ray = new Ray(new Vector3(pointer.x, pointer.y, -100000f), Vector3.forward);
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit, Mathf.Infinity, Physics.AllLayers))
        {
            return null;
        }
        var item = hit.collider.GetComponent<tk2dUIItem>();
        return item != null && item.enabled ? item : null;
    }
}
