/*
 * Integer stepper driven by two arrow buttons: a click moves the value by one, and holding one
 * arrow repeats the step at an interval read from _tickUpdateRate as the hold lengthens.
 * Subclasses supply the default, the bounds, the availability flag and the rate curve, and every
 * write goes through Value, which clamps and relabels. Down handlers set the pressed flags that
 * Update reads each frame, and release handlers clear them.
 */
using TMPro;
using tk2dRuntime.TileMap;
using UnityEngine;

public abstract class AbstractIntArrowPicker : MonoBehaviour
{
    // TMPro.TextMeshPro
    [SerializeField] protected TextMeshPro _valueLabel;

    // tk2dUIItem
    [SerializeField] private tk2dUIItem _valueDownUiItem;

    // tk2dUIItem
    [SerializeField] private tk2dUIItem _valueUpUiItem;

    [SerializeField] protected string _formatString = "{0}";

    protected int _value = 0;
    protected bool _valueUpPressed = false;
    protected bool _valueDownPressed = false;

    private float _onDownTimer;
    private float _tickTimer;

    protected abstract int _defaultValue { get; }
    protected abstract int _minValue { get; }
    protected abstract int _maxValue { get; }
    protected abstract bool _isAvailable { get; }
    protected abstract EquationOfLine _tickUpdateRate { get; }

    public int Value
    {
        get => _value;
        protected set
        {
            // Because of the clamp, Value++ at the maximum leaves the value unchanged, though the
            // label is still rewritten.
            _value = Mathf.Clamp(value, _minValue, _maxValue);
            _valueLabel.text = string.Format(_formatString, _value.ToString());
        }
    }

    protected virtual void OnEnable()
    {
        _valueDownUiItem.OnDown += ValueDownOnDown;
        _valueDownUiItem.OnClick += ValueDonwOnClick;
        _valueDownUiItem.OnRelease += ValueDownOnRelease;

        _valueUpUiItem.OnDown += ValueUpOnDown;
        _valueUpUiItem.OnClick += ValueUpOnClick;
        _valueUpUiItem.OnRelease += ValueUpOnRelease;
    }

    protected virtual void OnDisable()
    {
        // A press that the disable cuts off gets no release.
        _valueUpPressed = false;
        _valueDownPressed = false;

        _valueDownUiItem.OnDown -= ValueDownOnDown;
        _valueDownUiItem.OnClick -= ValueDonwOnClick;
        _valueDownUiItem.OnRelease -= ValueDownOnRelease;

        _valueUpUiItem.OnDown -= ValueUpOnDown;
        _valueUpUiItem.OnClick -= ValueUpOnClick;
        _valueUpUiItem.OnRelease -= ValueUpOnRelease;
    }

    protected virtual void Awake()
    {
        Reset();
    }

    public void Reset()
    {
        this.Value = _defaultValue;
    }

    protected virtual void ValueUpOnDown()
    {
        if (!_isAvailable)
        {
            return;
        }

        ResetTimer();
        _valueUpPressed = true;
    }

    protected virtual void ValueUpOnClick()
    {
        // A click is ignored once _tickTimer has reached the interval for zero hold time.
        // _tickTimer keeps its leftover between presses, because ResetTimer clears only
        // _onDownTimer.
        if (!_isAvailable || _tickTimer >= _tickUpdateRate.GetY(0))
        {
            return;
        }

        Value++;
    }

    protected virtual void ValueUpOnRelease()
    {
        _valueUpPressed = false;
    }

    protected virtual void ValueDownOnDown()
    {
        if (!_isAvailable)
        {
            return;
        }

        ResetTimer();
        _valueDownPressed = true;
    }

    protected virtual void ValueDonwOnClick()
    {
        if (!_isAvailable || _tickTimer >= _tickUpdateRate.GetY(0))
        {
            return;
        }

        Value--;
    }

    protected virtual void ValueDownOnRelease()
    {
        _valueDownPressed = false;
    }

    protected void ResetTimer()
    {
        // While either arrow is already held, a second press does not restart the hold time.
        if (_valueUpPressed || _valueDownPressed)
        {
            return;
        }
        _onDownTimer = 0;
    }

    private void Update()
    {
        // Nothing repeats when neither arrow is held or when both are held.
        if (!_isAvailable || ((!_valueUpPressed && !_valueDownPressed) || (_valueUpPressed && _valueDownPressed)))
        {
            return;
        }

        // Hold time is capped at three seconds, so the interval stops changing after that.
        _onDownTimer = Mathf.Clamp(_onDownTimer + Time.deltaTime, 0.0f, 3f);
        _tickTimer += Time.deltaTime;
        var tickUpdateRate = _tickUpdateRate.GetY(_onDownTimer);
        // Several steps can fire in one frame: with an interval of 0.1 and 0.25 seconds
        // accumulated, the loop steps twice and keeps 0.05.
        while (_tickTimer > tickUpdateRate)
        {
            _tickTimer -= tickUpdateRate;
            Value += _valueUpPressed ? +1 : -1;
        }
    }
}
