/// <summary>
/// Receives the results of a rewarded video or interstitial shown through EvlaRixAds.
/// </summary>
public interface IAdEventsHandler
{
	void OnRewardBasedVideoFailedToLoad(string message);
	void OnRewardBasedVideoRewarded(string placement);
	void OnRewardBasedVideoSkipped(string message);
	void OnRewardBasedVideoClosed(string message);
	void OnInterstitialFinished();
}
