/// <summary>
/// Names the build variants that other code can branch on.
/// </summary>
public enum BuildType
{
    Freemium,
    Premium,
    AdsOnly,
    CHINA
}
