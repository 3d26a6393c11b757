// Plain stand-in of the Google Mobile Ads API: every load succeeds at once, a shown ad prints a line.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Top, Bottom }

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		private readonly string adUnitId;
		private readonly AdPosition position;
		public event EventHandler<EventArgs> OnAdLoaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			this.position = position;
		}

		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("Banner " + adUnitId + " shown at the " + position.ToString().ToLower());
			// OnAdLoaded fires at once inside LoadAd, unlike the real SDK, which raises it later
			// when the network load finishes.
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() => Console.WriteLine("Banner " + adUnitId + " destroyed");
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
		public void LoadAd(AdRequest request) => loaded = true;
		public bool IsLoaded() => loaded;

		public void Show()
		{
			loaded = false;
			Console.WriteLine("Interstitial " + adUnitId + " shown");
		}

		public void Destroy() => loaded = false;
	}
}
