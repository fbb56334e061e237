/*
 * Button in a RadioGroup that shows one of two child objects for its selected or unselected look.
 * When pressed, it asks its group to select it.
 */
using UnityEngine;

public class RadioButton : AbstractButton
{
    [SerializeField] private GameObject _deactivated;
    [SerializeField] private GameObject _activated;

    private RadioGroup _radioGroup;
    
    public void RegisterGroup(RadioGroup radioGroup)
    {
        _radioGroup = radioGroup;
    }

    public virtual void Activate()
    {
        // Either visual may be unassigned, and each missing one is skipped.
        if (_deactivated != null)
        {
            _deactivated.SetActive(false);
        }

        if (_activated != null)
        {
            _activated.SetActive(true);
        }
    }

    public virtual void Deactivate()
    {
        if (_deactivated != null)
        {
            _deactivated.SetActive(true);
        }

        if (_activated != null)
        {
            _activated.SetActive(false);
        }
    }

    protected override void ButtonAction()
    {
        // The group is set through RegisterGroup, which RadioGroup.Awake calls for each listed
        // button; without it, a press logs an error and does nothing.
        if (_radioGroup == null)
        {
            Debug.LogErrorFormat("Radio button {0} group is null", name);
            return;
        }
        _radioGroup.PickRadioButton(this);
    }
}
