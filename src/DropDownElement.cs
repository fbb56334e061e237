/*
 * A drop-down option that, when clicked, sends its serialized ID to the menu given through the
 * DropDownMenu property.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;



public class DropDownElement : AbstractButton
{
    [SerializeField]
    string iD;

    DropDownMenu dropDownMenu;

    public string ID
    {
        get
        {
            return iD;
        }
    }

    public DropDownMenu DropDownMenu
    {
        set
        {
            dropDownMenu = value;
        }
    }

    protected override void ButtonAction()
    {
        dropDownMenu.SelectValue(iD);
    }
}
