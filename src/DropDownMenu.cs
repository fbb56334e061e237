/*
 * Toggles a list of option elements open and closed: the selected element stays put while the
 * others scale in or out over 0.25 seconds. Selecting a value swaps the old selection into the
 * chosen element's position, places the chosen one at the origin, then collapses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class DropDownMenu : AbstractButton
{
    [SerializeField]
    List<DropDownElement> elements;
    [SerializeField]
    float elementHeight;
    [SerializeField]
    string currentValue;





    bool isExpanded;



    public string Value
    {
        get
        {
            return currentValue;
        }
    }





    protected override void ButtonAction()
    {
        if (isExpanded)
        {
            Collapse();
        }
        else
        {
            Expand();
        }
    }

    void Expand()
    {
        isExpanded = true;

        // Killing running scale tweens first lets a quick re-click start the new animation from
        // the current scale.
        elements.ForEach(obj => {
            if (DOTween.IsTweening(obj.transform))
                DOTween.Kill(obj.transform);
        });

        elements.FindAll(obj => obj.ID != Value).ForEach(obj => { 
            obj.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutCubic);
        });
        
    }

    void Collapse()
    {
        

        isExpanded = false;

        elements.ForEach(obj => {
            if (DOTween.IsTweening(obj.transform))
                DOTween.Kill(obj.transform);
        });
        
        elements.FindAll(obj => obj.ID != Value).ForEach(obj => {
            obj.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InOutCubic);
        });
    }

    public void SelectValue(string newValue, bool withAnimation = true)
    {
        // An ID with no matching element is ignored, leaving value and layout unchanged.
        if (!elements.Any(obj => obj.ID == newValue))
        {
            return;
        }
        
        // The old selection takes the chosen element's slot, e.g. picking the item at y = -40
        // moves the old selection to y = -40.
        elements.Find(obj => obj.ID == Value).transform.localPosition = elements.Find(element => element.ID == newValue).transform.localPosition;
        currentValue = newValue;
        elements.Find(obj => obj.ID == Value).transform.localPosition = new Vector3(0f, 0f, 0.5f);


        if (withAnimation)
        {
            Collapse();
        }
        else
        {
            // Without animation, scales are set at once: zero for every other element, one for the
            // selection.
            elements.FindAll(obj => obj.ID != Value).ForEach(element => { element.transform.localScale = Vector3.zero; });
            elements.FindAll(obj => obj.ID == Value).ForEach(element => { element.transform.localScale = Vector3.one; });
        }
    }

    void Start()
    {
    }

}
