/*
 * Fixed advertising settings read elsewhere: ad networks to turn off, an ads type value and a zero
 * banner offset.
 */
namespace Advertisment
{
    public static class Consts
    {
        public static readonly System.Collections.Generic.List<string> DisabledAdNetworks = new System.Collections.Generic.List<string> { "chartboost", "amazon_ads" };

        public static int AdsType { get { return 135; } }
        public static UnityEngine.Vector2Int BannerOffset { get { return UnityEngine.Vector2Int.zero; } }
    }
}
