public enum BuildType
{
    Freemium,
    Premium,
    AdsOnly
}
