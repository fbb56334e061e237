/*
 * Keeps at most one RadioButton of its list selected and stores the selection as a list index,
 * with -1 for none. Awake registers every button with this group and applies the serialized index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RadioGroup : MonoBehaviour
{
    [SerializeField] protected List<RadioButton> _radioButtons = new List<RadioButton>();
    [SerializeField] private int _value;

    private RadioButton _activeRadioButton;

    public int Value => _value;

    public event Action OnValueChanged = () => { };

    private void Awake()
    {
        _radioButtons.ForEach((radioButton) => radioButton.RegisterGroup(this));
        PickValue(Value);
    }

    public void PickRadioButton(RadioButton radioButton)
    {
        if (radioButton != null)
        {
            // A button not in this list is ignored, and OnValueChanged is not raised.
            if (!_radioButtons.Contains(radioButton))
            {
                return;
            }

            PickValue(_radioButtons.IndexOf(radioButton));
        }
        else
        {
            PickValue(-1);
        }
        OnValueChanged();
    }

    public void PickValue(int value)
    {
        if (_activeRadioButton != null)
        {
            _activeRadioButton.Deactivate();
            _activeRadioButton = null;
        }

        // Any index outside the list clears the selection: with three buttons, 3 or -2 leave no
        // button active and _value at -1. PickValue itself never raises OnValueChanged.
        if (value < 0 || value >= _radioButtons.Count)
        {
            _value = -1;
            return;
        }

        _activeRadioButton = _radioButtons[value];
        _activeRadioButton.Activate();
        
        _value = value;
    }

    public RadioButton GetCurrentButton()
    {
        return _activeRadioButton;
    }

    public T GetCurrentButton<T>() where T : RadioButton
    {
        return _activeRadioButton as T;
    }
}
