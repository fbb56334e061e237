/// <summary>
/// Collects service keys, store identifiers and store links as static members; the ads key is the
/// only one assigned in the static constructor, which runs before the class is first used.
/// </summary>
public static class ServicesIds
{
    /// <summary>
    /// Readonly, so only the static constructor below can assign it.
    /// </summary>
    public static readonly string AppodealApiKey;
    //base64 from Google Play Console
    public const string GooglePlayRSAToken = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    public const string PlayStoreAppId = "";
    public static string PublucherURL { get { return "https://play.google.com/store/apps/dev?id=0000000000000000000"; } }
    public const string VotingURL = "market://details?id=com.torravo.catspicnic";
    public static string OneSignalKey { get { return "YOUR_ONESIGNAL_APP_ID"; } }
    static ServicesIds()
    {
        AppodealApiKey = "YOUR_APPODEAL_APP_KEY";
    }
}
