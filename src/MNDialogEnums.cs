/// <summary>
/// Android dialog themes, and the results a dialog can report, each valued from 0.
/// </summary>
public enum MNAndroidDialogTheme
{
	ThemeDeviceDefaultDark,
	ThemeDeviceDefaultLight,
	ThemeHoloDark,
	ThemeHoloLight,
	ThemeTraditional
}

public enum MNDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
