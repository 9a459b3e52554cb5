/*
 * Gives the game one persistent object for AdMob banner, interstitial and rewarded-video ads, plus
 * a Unity Ads rewarded placement. Init must run first: it picks the working ad ids and starts the
 * AdMob SDK. Request methods load ads and Show methods use them up. Showing an interstitial always
 * requests a new one, and closing an AdMob rewarded video loads the next. Ad results go to the
 * handler set through SetAdEventsHandler; while that handler is null, results are only logged.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class EvlaRixAds : SingletonPersistMonoBehaviour<EvlaRixAds> 
{
	public enum BannerPos
	{
		Top,
		Bottom
	}

	[SerializeField] private string AdmobAppId_iOS = string.Empty;
	[SerializeField] private string AdmobAppId_Android = string.Empty;
	[SerializeField] private string AdmobBannerId_iOS = string.Empty;
	[SerializeField] private string AdmobInterstitialId_iOS = string.Empty;
	[SerializeField] private string AdmobRewardVideoId_iOS = string.Empty;
	[SerializeField] private string AdmobBannerId_Android = string.Empty;
	[SerializeField] private string AdmobInterstitialId_Android = string.Empty;
	[SerializeField] private string AdmobRewardVideoId_Android = string.Empty;
	[SerializeField] private string UnityVideoPlacementId = "rewardedVideo";


	/// <summary>
	/// Working ids used by every request. They stay null until Init copies them from the serialized
	/// fields.
	/// </summary>
	private string AdmobAppId;
	private string AdmobBannerId;
	private string AdmobInterstitialId;
	private string AdmobRewardVideoId;

	private IAdEventsHandler eventsHandler;

	private BannerView admobBannerView;
	private InterstitialAd admobInterstitial;

	/// <summary>
	/// RewardBasedVideoAd.Instance is one shared object, so its handlers are attached only once;
	/// without this flag every request would add another set and each event would fire several
	/// times.
	/// </summary>
	private bool rewardBasedEventHandlersSet = false;

	public void Init()
	{
		// Only the Android fields are read here; the iOS fields are not used by this method.
		AdmobAppId = AdmobAppId_Android;
		AdmobBannerId = AdmobBannerId_Android;
		AdmobInterstitialId = AdmobInterstitialId_Android;
		AdmobRewardVideoId = AdmobRewardVideoId_Android;

		// In the dev flavour the reward video id is replaced by the fixed id below; the banner and
		// interstitial ids are unchanged.
		if (Build.currentFlavour == Build.dev) {
			AdmobRewardVideoId = "ca-app-pub-3940256099942544/5224354917";
		}

		MobileAds.Initialize(AdmobAppId);
	}

	public void SetAdEventsHandler(IAdEventsHandler handler)
	{
		this.eventsHandler = handler;
	}

	public void RequestBanner(BannerPos bannerPos) {
		// The view is made once, so its position is fixed by the first call: RequestBanner(Top)
		// then RequestBanner(Bottom) reloads the same view at the top.
		if (admobBannerView == null) {
			admobBannerView = new BannerView(AdmobBannerId, AdSize.SmartBanner, (bannerPos == BannerPos.Top) ? AdPosition.Top : AdPosition.Bottom);
		}

		AdRequest request = new AdRequest.Builder().Build();
		admobBannerView.LoadAd(request);
	}

	public void RequestInterstitial(bool showWhenLoaded) {
		RequestAdmobInterstitial(showWhenLoaded);
	}

	public void RequestAdmobInterstitial(bool showWhenLoaded) {
		// An ad that was requested but never shown is released before it is replaced.
		if (admobInterstitial != null) {
			admobInterstitial.Destroy();
		}
		admobInterstitial = new InterstitialAd(AdmobInterstitialId);
		// The lambda captures this local rather than the field, so it destroys the ad it was
		// attached to even after ShowInterstitial has cleared the field or a later request has
		// replaced it.
		InterstitialAd interstitial = admobInterstitial;
		admobInterstitial.OnAdClosed += (sender, args) => {
			print("OnInterstitialClosed event received.");
			if (eventsHandler != null)
			    eventsHandler.OnInterstitialFinished();
            
			interstitial.Destroy();
		};
		
		// ShowInterstitial then requests a replacement with showWhenLoaded false, so a load shows
		// at most one ad and does not loop.
		if (showWhenLoaded) {
			admobInterstitial.OnAdLoaded += (sender, args) => {
				print("OnAdLoaded event received.");
				ShowInterstitial();
			};
		}

		AdRequest request = new AdRequest.Builder().Build();
		admobInterstitial.LoadAd(request);
	}

	/// <summary>
	/// Unity is checked first, then AdMob.
	/// </summary>
	public bool IsInterstitialLoaded()
	{
		if (IsUnityInterstitialLoaded()) {
			return true;
		}

		return IsAdmobInterstitialLoaded();
	}

	public bool IsAdmobInterstitialLoaded()
	{
		return (admobInterstitial != null && admobInterstitial.IsLoaded());
	}

	public bool IsUnityInterstitialLoaded()
	{
		return false;
	}

	// Shows an interstitial, if there is one available.
	public bool ShowInterstitial()
	{
		bool showed = false;

		// Showing needs a loaded AdMob ad; otherwise nothing is shown and false is returned, but a
		// new request is still made.
		if (IsAdmobInterstitialLoaded()) {
			admobInterstitial.Show();
			// The shown ad is destroyed by its closed handler, not by the next request.
			admobInterstitial = null;
			showed = true;
		}
		else if (IsUnityInterstitialLoaded()) {
		}

		// Always request another one.
		RequestInterstitial(false);
		return showed;
	}

	/// <summary>
	/// With the fallback, any interstitial that is loaded but not yet shown is destroyed and loaded
	/// again.
	/// </summary>
	public void RequestRewardVideo(bool fallbackToInterstitial = true) {
		RequestAdmobRewardVideo();
		RequestUnityRewardVideo();

		if (fallbackToInterstitial) {
			RequestInterstitial(false);
		}
	}

	public void RequestUnityRewardVideo() {
	}

	public void RequestAdmobRewardVideo() {
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

		AdRequest request = new AdRequest.Builder().Build();
		// Load the video into the reward-based video ad.
		rewardBasedVideo.LoadAd(request, AdmobRewardVideoId);

		// Set the event handlers.
		if (!rewardBasedEventHandlersSet)
		{
			rewardBasedVideo.OnAdLoaded += OnAdmobVideoLoaded;
			rewardBasedVideo.OnAdFailedToLoad += OnAdmobVideoFailedToLoad;
			rewardBasedVideo.OnAdRewarded += OnAdmobVideoRewarded;
			rewardBasedVideo.OnAdClosed += OnAdmobVideoClosed;
		
			rewardBasedEventHandlersSet = true;
		}
	}

	/// <summary>
	/// Checks the same order ShowRewardedVideo uses, so true here means that call has something to
	/// show: the Unity placement first, then the AdMob video, then an interstitial if the fallback
	/// is allowed.
	/// </summary>
	public bool IsRewardVideoReady(bool fallbackToInterstitial = true)
	{
		if (Advertisement.IsReady(UnityVideoPlacementId)) {
			return true;
		}

		RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
		if (ad.IsLoaded()) {
			return true;
		}

		if (fallbackToInterstitial && this.IsInterstitialLoaded()) {
			return true;
		}

		return false;
	}

	public void ShowRewardedVideo(bool fallbackToInterstitial = true)
	{
        // Show the rewarded video ad.
        RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;
		if (Advertisement.IsReady(UnityVideoPlacementId)) {
			ShowOptions options = new ShowOptions();
			// Unity results come back only through this callback, not through the AdMob events
			// wired in RequestAdmobRewardVideo.
			options.resultCallback = UnityAdsRewardVideoHandler;
			Advertisement.Show(UnityVideoPlacementId, options);
		}
        else if (rewardBasedVideo.IsLoaded()) {
			rewardBasedVideo.Show();
		}
        else if (fallbackToInterstitial) {
            ShowInterstitial();
        }
	}

	// OnUnityAdsComplete
	private void UnityAdsRewardVideoHandler(ShowResult result) {
		// Input and the top-right UI are restored for every result before the handler hears of it.
		UI.BlockAllInput = false;
		World.instance.ui.restoreTopRightUI();

		if (result == ShowResult.Finished)
        {
			Debug.Log ("Unity Ads Video completed - Offer a reward to the player");
			if (eventsHandler != null)
				eventsHandler.OnRewardBasedVideoRewarded(UnityVideoPlacementId);
		}
        else if (result == ShowResult.Skipped)
        {
			Debug.LogWarning ("Unity Video was skipped - Do NOT reward the player");
			if (eventsHandler != null)
				eventsHandler.OnRewardBasedVideoSkipped(UnityVideoPlacementId);
		}
        else if (result == ShowResult.Failed)
        {
			Debug.LogError ("Unity Video failed to show");
            // A failed show is reported through the failed-to-load callback, with the placement id
            // as its argument.
            if (eventsHandler != null)
                eventsHandler.OnRewardBasedVideoFailedToLoad(UnityVideoPlacementId);
		}
	}

	private void OnAdmobVideoLoaded(object sender, EventArgs args) {
		if (Build.currentFlavour == Build.dev) {
			GLog.p("Reward Based Video Loaded, ready to show: " + args.ToString());
		}
		print("Reward Based Video Loaded, ready to show: " + args.ToString());
	}

	private void OnAdmobVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("Reward Based Video Failed To Load: " + args.Message);
        if (eventsHandler != null)
            eventsHandler.OnRewardBasedVideoFailedToLoad(args.Message);
	}

	private void OnAdmobVideoRewarded(object sender, Reward args) {
		string type = args.Type;
		double amount = args.Amount;
		print("User rewarded with: " + amount.ToString() + " " + type);
        if (eventsHandler != null)
        {
			if (Build.currentFlavour == Build.dev) {
				GLog.p("User rewarded with: " + amount.ToString() + " " + type);
			}
            // Only the reward type reaches the handler; the amount is logged but not passed on.
            eventsHandler.OnRewardBasedVideoRewarded(type);
        }
    }

	private void OnAdmobVideoClosed(object sender, EventArgs args) {
		// The next video starts loading before the handler is told, so a new ad is already on its
		// way when the game reacts to the close.
		RequestAdmobRewardVideo(); // request another one... (Admob Only, Unity Ads should already be re-cached)
        if(eventsHandler != null)
        {
			if (Build.currentFlavour == Build.dev) {
				GLog.p("admob reward video closed: " + args.ToString());
			}
            eventsHandler.OnRewardBasedVideoClosed(args.ToString());
        }
	}
}
