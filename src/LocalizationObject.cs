/*
 * Instantiates the localized prefab for _key as a child of this object on enable and on each
 * language change, destroying the previously created instance first.
 */
using SmartLocalization;
using UnityEngine;

public class LocalizationObject : MonoBehaviour
{
    [SerializeField]
    protected string _key;

    private GameObject currentObject;

    private void OnEnable()
    {
        LocalizationController.OnLocalizationChange += SetObject;
        SetObject(LocalizationController.CurrentLanguageCode);
    }

    private void OnDisable()
    {
        LocalizationController.OnLocalizationChange -= SetObject;
    }

    protected virtual void SetObject(string languageCode)
    {
       if (currentObject != null)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old and new children
            // coexist briefly.
            Destroy(currentObject);
        }

       // Disabling does not remove this child, so it survives until the next enable or language
       // change replaces it.
       currentObject = transform.InstantiateAsChild(LanguageManager.Instance.GetPrefab(_key)).gameObject;
    }
}
