/*
 * A parental gate: on show it picks three different buttons at random, builds a question from
 * their localized labels, and the user must press those buttons in the same order. After three
 * presses the input is compared. A match clears the popup stack and closes. A mismatch draws a new
 * question. When the popup hides, it runs the static passed or failed action once and then clears
 * it.
 */
using System;
using System.Collections.Generic;
using Localization;
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;


public class PopupParentalControl : PopupScreenWindow
{ 
    [Inject] private readonly PopupManager _popupManager;
    [Inject] private readonly ILocalizationController _localizationController;
    [SerializeField] TextMeshPro _questionLabel;
    
    /// <summary>
    /// Static, so SetAction must be called before the popup is shown; they are shared by every
    /// instance.
    /// </summary>
    private static Action onPassed;
    private static Action onFailed;
    
    private bool parentalControlPassed;
    
    [SerializeField] private List<tk2dUIItem> _buttons = new List<tk2dUIItem>();

    private List<int> _answer = new List<int>();
    private List<int> _answerUser = new List<int>();

    private void OnEnable()
    {
        _buttons.ForEach(obj => obj.OnClickUIItem += InputNumber);
    }
    
    private void OnDisable()
    {
        _buttons.ForEach(obj => obj.OnClickUIItem -= InputNumber);
    }

    public static void SetAction(Action onParentalControlPassed, Action onParentalControlFailed = null)
    {
        onPassed = onParentalControlPassed;
        onFailed = onParentalControlFailed;
    }
    
    protected override void OnShow(Action callback)
    {
        GetNewQuestion();
        base.OnShow(callback);
    }

    protected override void OnHide(Action callback)
    {
        if (parentalControlPassed && onPassed != null)
        {
            onPassed.Invoke();
            onPassed = null;
        }
        
        if (!parentalControlPassed && onFailed != null)
        {
            onFailed.Invoke();
            onFailed = null;
        }

        base.OnHide(callback);
    }

    private void GetNewQuestion()
    {
        // Drawing from a copy keeps the three picks distinct, while their indices still come from
        // the full _buttons list.
        List<tk2dUIItem> tempButtonsList = new List<tk2dUIItem>(_buttons);
        _answer.Clear();
        _answerUser.Clear();
        var question = string.Empty;
        for (int i = 0; i < 3; i++)
        {
            if (question.Length > 0) question += ", ";
            var status = tempButtonsList.RemoveRandomItem();
            _answer.Add(_buttons.FindIndex(obj => obj == status));
            // The key is the prefix plus the button index, e.g. index 4 gives
            // "Popup.ParentalControl.4".
            question += _localizationController.GetText("Popup.ParentalControl." + _answer.Last());
        }

        _questionLabel.text = question;
    }

    public void InputNumber(tk2dUIItem pressedButton)
    {
        // FindIndex returns -1 for a button not in the list, which can never match an answer.
        _answerUser.Add(_buttons.FindIndex(obj => obj == pressedButton));
        if (_answerUser.Count == 3)
        {
            if (CompareAnwers())
            {
                parentalControlPassed = true;
                _popupManager.RemoveAllFromStack();
                _popupManager.ClosePopup();
            }
            else
            {       
                GetNewQuestion();
            }
        }
    }

    private bool CompareAnwers()
    {
        int i = 0;
        foreach (var value in _answer)
        {
            // Compares position by position; both lists hold exactly three entries when this runs.
            if(value != _answerUser[i++]) return false;
        }
        
        return true;
    }
}
