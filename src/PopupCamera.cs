/// <summary>
/// The input of the popup camera. PopupManager turns it off while a popup hides, so its buttons
/// take no taps meanwhile, and on again when the popup is gone.
/// </summary>
public class PopupCamera
{
    public bool InputEnabled
    {
        get { return tk2dUIManager.Instance.InputEnabled; }
        set { tk2dUIManager.Instance.InputEnabled = value; }
    }
}
