// Stand-in for the Appodeal ads SDK: records the ads the game shows and answers at once through the listeners (loaded, shown, finished, closed).
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public sealed record ShownAd(int AdType, string Placement);

    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int BANNER_TOP = 16;
        public const int REWARDED_VIDEO = 128;

        private static int _loadedKinds;
        private static int _manualCacheKinds;
        private static IInterstitialAdListener _interstitialListener;
        private static IRewardedVideoAdListener _rewardedVideoListener;

        // Records of what the game asked.
        public static List<ShownAd> ShownAds { get; } = new List<ShownAd>();
        public static List<string> DisabledNetworks { get; } = new List<string>();
        public static bool IsInitialized { get; private set; }
        public static bool HasConsent { get; private set; }
        public static bool IsBannerShown { get; private set; }

        // What the dashboard would pay for a watched rewarded video.
        public static double RewardAmount { get; set; } = 1;
        public static string RewardName { get; set; } = "reward";

        /// <summary>
        /// Only records the name. Unlike the SDK, this stub turns no network off.
        /// </summary>
        public static void disableNetwork(string network)
        {
            DisabledNetworks.Add(network);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            _interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _rewardedVideoListener = listener;
        }

        public static void setAutoCache(int adTypes, bool autoCache)
        {
            _manualCacheKinds = autoCache ? _manualCacheKinds & ~Kinds(adTypes) : _manualCacheKinds | Kinds(adTypes);
        }

        // The ads of the auto-cached types report loaded at once.
        public static void initialize(string appKey, int adTypes, bool hasConsent = true)
        {
            // appKey is ignored and nothing is fetched. The SDK downloads ads after initialize and
            // reports each load later, not within this call.
            IsInitialized = true;
            HasConsent = hasConsent;
            Load(Kinds(adTypes) & ~_manualCacheKinds);
        }

        public static void updateConsent(bool hasConsent) => HasConsent = hasConsent;

        public static bool isLoaded(int adTypes)
        {
            return (_loadedKinds & Kinds(adTypes)) != 0;
        }

        public static bool show(int adTypes)
        {
            return show(adTypes, "default");
        }

        // A shown interstitial reports shown, then closed; a rewarded video shown, finished, then closed; a banner stays until hidden.
        public static bool show(int adTypes, string placement)
        {
            var kind = Kinds(adTypes);
            if ((_loadedKinds & kind) == 0)
            {
                return false;
            }

            ShownAds.Add(new ShownAd(adTypes, placement));
            if (kind == BANNER)
            {
                IsBannerShown = true;
                return true;
            }

            _loadedKinds &= ~kind;
            if (kind == REWARDED_VIDEO)
            {
                // These callbacks run inside show, before it returns. The SDK raises them later,
                // as the ad plays and closes.
                _rewardedVideoListener?.onRewardedVideoShown();
                _rewardedVideoListener?.onRewardedVideoFinished(RewardAmount, RewardName);
                _rewardedVideoListener?.onRewardedVideoClosed(true);
            }
            else
            {
                _interstitialListener?.onInterstitialShown();
                _interstitialListener?.onInterstitialClosed();
            }

            Load(kind & ~_manualCacheKinds);
            return true;
        }

        public static void hide(int adTypes)
        {
            if ((Kinds(adTypes) & BANNER) != 0)
            {
                IsBannerShown = false;
            }
        }

        public static void Reset()
        {
            _loadedKinds = _manualCacheKinds = 0;
            _interstitialListener = null;
            _rewardedVideoListener = null;
            ShownAds.Clear();
            DisabledNetworks.Clear();
            IsInitialized = HasConsent = IsBannerShown = false;
        }

        private static int Kinds(int adTypes)
        {
            return ((adTypes & INTERSTITIAL) != 0 ? INTERSTITIAL : 0)
                | ((adTypes & (BANNER | BANNER_BOTTOM | BANNER_TOP)) != 0 ? BANNER : 0)
                | (adTypes & REWARDED_VIDEO);
        }

        private static void Load(int kinds)
        {
            kinds &= ~_loadedKinds;
            _loadedKinds |= kinds;
            if ((kinds & INTERSTITIAL) != 0)
            {
                _interstitialListener?.onInterstitialLoaded(false);
            }

            if ((kinds & REWARDED_VIDEO) != 0)
            {
                _rewardedVideoListener?.onRewardedVideoLoaded(false);
            }
        }
    }
}
