/*
 * Keeps its game object visible only while the content service reports that not everything is
 * unlocked, re-checking on enable and on each unlock-all event.
 */
using UnityEngine;
using Common.ContentService;
using Zenject;

public class InAppFullVersionElement : MonoBehaviour
{
    [Inject]
    private readonly IContentService _contentService;

    private void OnEnable()
    {
        _contentService.OnUnlockAll += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        _contentService.OnUnlockAll -= Refresh;
    }

    private void Refresh()
    {
        gameObject.SetActive(!_contentService.IsUnlockAll);
    }
}
