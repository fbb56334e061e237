/// <summary>
/// Three popup kinds valued 0 to 2, with window as the default.
/// </summary>
public enum PopupType
{
	window,
	fullscreen,
	windowWithoutBG
}
