// Stand-in for Google Mobile Ads (GoogleMobileAds.Api, legacy API): no ad ever loads; only a test's SetLoadedForTest makes one ready.
using System;
using UnityEngine.Headless;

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
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// Test hook: true makes the ad ready and raises OnAdLoaded.
		public void SetLoadedForTest(bool value)
		{
			loaded = value;
			if (value && OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		// A ready ad is shown and closed at once.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;
		bool loaded;
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		static RewardBasedVideoAd()
		{
			Player.Resetting += () => instance = null;
		}

		public static RewardBasedVideoAd Instance
		{
			get { return instance ?? (instance = new RewardBasedVideoAd()); }
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		// Test hook: true makes the video ready and raises OnAdLoaded.
		public void SetLoadedForTest(bool value)
		{
			loaded = value;
			if (value && OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
		}

		// A ready video is watched to the end: rewarded, then closed.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
