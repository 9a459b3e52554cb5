// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, legacy API): no ad ever loads, so no event is ever raised.
using System;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public enum AdPosition
	{
		Top, Bottom
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded { add { } remove { } }
		public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public bool IsLoaded()
		{
			return false;
		}

		public void Show()
		{
		}

		public void Destroy()
		{
		}
	}

	public class RewardBasedVideoAd
	{
		public event EventHandler<EventArgs> OnAdLoaded { add { } remove { } }
		public event EventHandler<EventArgs> OnAdClosed { add { } remove { } }
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad { add { } remove { } }
		public event EventHandler<Reward> OnAdRewarded { add { } remove { } }

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		public void LoadAd(AdRequest request, string adUnitId)
		{
		}

		public bool IsLoaded()
		{
			return false;
		}

		/// <summary>
		/// An empty body, so no ad plays; code that waits for OnAdClosed or OnAdRewarded after
		/// calling it never goes on.
		/// </summary>
		public void Show()
		{
		}
	}
}
