/*
 * Ad calls for the game, each returning a bool, plus a flag for showing ads on load.
 */
namespace Advertisment
{
   public interface IAdsService
	{
		bool ShowInterstitialAd();
		bool ShowRewardAd();
		bool ShowInterstitialRewardAd();

		bool IsNeedAdsOnLoad { get; set; }
	}
}
