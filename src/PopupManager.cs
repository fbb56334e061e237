using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

/// <summary>
/// Shows one popup at a time, made from the prefab that its PopupConfig entry names and injected
/// by the container. A popup asked for while another is open waits in the queue and opens when
/// the one before it has closed. A scene load drops the open popup and the queue.
/// </summary>
public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// The older access; the same manager as the injected one.
    /// </summary>
    public static PopupManager Instance { get; private set; }

    /// <summary>
    /// Raised when a popup starts to show.
    /// </summary>
    public event Action<PopupId> OnPopupShow;

    /// <summary>
    /// Raised when a popup's hide animation has ended, before it is removed.
    /// </summary>
    public event Action<PopupId> OnPopupHide;

    /// <summary>
    /// Raised once a popup is removed, before the next queued one opens.
    /// </summary>
    public event Action<PopupId> OnPopupClose;

    [Inject] private readonly DiContainer _container;

    [SerializeField]
    private PopupDummy _popupDummy;

    private readonly PopupCamera _popupCamera = new PopupCamera();
    private readonly List<PopupId> _queue = new List<PopupId>();
    private PopupDictionary _popupDictionary;
    private PopupScreen _currentPopup;
    private PopupId _currentPopupId;

    public PopupCamera PopupCamera
    {
        get { return _popupCamera; }
    }

    public bool IsAnyPopupsOpened
    {
        get { return _currentPopup != null; }
    }

    public bool IsPopupOpened
    {
        get { return IsAnyPopupsOpened; }
    }

    private void Awake()
    {
        Instance = this;
        _popupDictionary = new PopupDictionary();
    }

    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    public void ShowPopup(PopupId popupId)
    {
        // The dictionary logs a missing entry; such a popup neither opens nor waits.
        PopupData data = _popupDictionary.GetObject(popupId);
        if (data == null)
        {
            return;
        }

        if (IsAnyPopupsOpened)
        {
            _queue.Add(popupId);
            return;
        }

        Open(data);
    }

    /// <summary>
    /// Hides the popup on top; when its hide has ended it is removed and the next queued one opens.
    /// </summary>
    public void ClosePopup()
    {
        if (!IsAnyPopupsOpened)
        {
            return;
        }

        PopupScreen popup = _currentPopup;
        PopupId popupId = _currentPopupId;
        _popupCamera.InputEnabled = false;
        popup.Hide(() => Remove(popup, popupId));
    }

    /// <summary>
    /// Drops the popups that wait; the open one stays.
    /// </summary>
    public void RemoveAllFromStack()
    {
        _queue.Clear();
    }

    private void Open(PopupData data)
    {
        GameObject prefab = Resources.Load<GameObject>(data.PrefabPath);
        _currentPopupId = data.PopupId;
        _currentPopup = _container.InstantiatePrefabForComponent<PopupScreen>(prefab, transform);

        // The dummy blocks taps on the scene under every popup; only a window dims it.
        _popupDummy.SetBlockColliderState(true);
        if (data.PopupType == PopupType.window)
        {
            _popupDummy.Show();
        }

        if (OnPopupShow != null)
        {
            OnPopupShow(data.PopupId);
        }

        _currentPopup.Show(null);
    }

    private void Remove(PopupScreen popup, PopupId popupId)
    {
        if (OnPopupHide != null)
        {
            OnPopupHide(popupId);
        }

        Destroy(popup.gameObject);
        _currentPopup = null;
        _popupCamera.InputEnabled = true;
        _popupDummy.SetBlockColliderState(false);
        _popupDummy.Hide(0.2f);

        if (OnPopupClose != null)
        {
            OnPopupClose(popupId);
        }

        // A handler of OnPopupClose may have opened a popup already; the queue then waits for it.
        if (_queue.Count > 0 && !IsAnyPopupsOpened)
        {
            PopupId next = _queue[0];
            _queue.RemoveAt(0);
            Open(_popupDictionary.GetObject(next));
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        _queue.Clear();
        if (!IsAnyPopupsOpened)
        {
            return;
        }

        Destroy(_currentPopup.gameObject);
        _currentPopup = null;
        _popupCamera.InputEnabled = true;
        _popupDummy.SetBlockColliderState(false);
        _popupDummy.Hide();
    }
}
