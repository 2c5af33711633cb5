using Android.Gms.Ads;
using Android.Content;

namespace Admob.Droid
{
	
	/// <summary>
	/// Ad wrapper.
	/// Helper methods that return Ad objects to make invoking functions easier in cross platform shared classes.
	/// </summary>
	public static class AdWrapper
	{
		/// <summary>
		/// Constructs a new Interstital Ad
		/// </summary>
		/// <returns>The interstitial ad</returns>
		/// <param name="con">Context.</param>
		/// <param name="UnitID">Ad unit ID.</param>
		public static InterstitialAd ConstructFullPageAdd(Context con, string UnitID)
		{
			
			return new InterstitialAd (con) { AdUnitId = UnitID };
		}

		/// <summary>
		/// Constructs a new ad view. Everything you need for a banner ad
		/// </summary>
		/// <returns>The standard banner.</returns>
		/// <param name="con">Context.</param>
		/// <param name="adsize">Adsize.</param>
		/// <param name="UnitID">Ad unit ID.</param>
		public static AdView ConstructStandardBanner(Context con, AdSize adsize, string UnitID)
		{
			
				return new AdView (con) {AdSize = adsize, AdUnitId = UnitID };
		}

		/// <summary>
		/// Builds an ad request and loads it into the interstitial.
		/// </summary>
		/// <returns>Ad Object</returns>
		/// <param name="ad">Ad.</param>
		public static InterstitialAd CustomBuild(this InterstitialAd ad)
		{
			var intbuilder = new AdRequest.Builder();

			ad.LoadAd (intbuilder.Build ());
			return ad;
		}
	}

}
