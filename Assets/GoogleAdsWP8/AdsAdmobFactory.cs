/*
 * Static factory methods that take an ad-event listener and return an IAdsAdmob for banner or
 * interstitial ads.
 */
using GoogleAdsWP8;

namespace GoogleAdsWP8
{
	public class AdsAdmobFactory
	{
		public static IAdsAdmob CreateBannerAd(IAdListener listener)
		{
			return null;
		}

		public static IAdsAdmob CreateInterstitialAd(IAdListener listener)
		{
			return null;
		}

		public AdsAdmobFactory()
		{

		}
	}
}
