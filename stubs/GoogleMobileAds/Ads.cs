// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad service here.
// LoadAd loads at once and Show prints that the interstitial was shown.
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		/// <summary>
		/// The request is ignored here, though the plug-in loads the ad with it.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Console.WriteLine("[ad] interstitial loaded: " + adUnitId);
		}

		public bool IsLoaded() { return loaded; }

		public void Show() { Console.WriteLine("[ad] interstitial shown: " + adUnitId); }
	}
}
