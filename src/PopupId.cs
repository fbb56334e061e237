/// <summary>
/// Popup identifiers. None is 0 for no popup, and the others count up from 1.
/// </summary>
public enum PopupId
{
	None = 0,
	MiniGameWin,
	OpenForAds,
	OpenForInapp,
	Settings,
	UnlockProduct,
	ConfirmExit,
	Rate,
	PushRequest,
	ParentControl,
	ChooseLocalization,
	AppodealAskForConsent
}
