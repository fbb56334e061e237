/// <summary>
/// Shows a mobile system dialog described by a MobileSystemDialog value.
/// </summary>
public interface ISystemDialogService
{
	void Show(MobileSystemDialog mobileSystemDialog);
}
