/*
 * Shared constants: an injection ID for the overlay camera, plus the version file's save path and
 * load path.
 */
namespace ThreeCatsPicnik
{
	public static class Consts
	{
		public const string OverlayCameraInjectionId = "OverlayCamera";
		public const string VersionHandlerSaveResourcesPath = "Resources/Configs/Version.txt";
		public const string VersionHandlerFileLoadPath = "Configs/Version";
	}
}
