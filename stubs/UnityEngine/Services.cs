// Stand-in for Unity's SceneManager, Analytics and Unity Ads (never ready unless a test says so) (headless).
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// During a frame the load happens at the end of it; outside a frame (host) at once.
		public static void LoadScene(string sceneName)
		{
			Runtime.LoadScene(sceneName);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed, Skipped, Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool ready;

		// Not Unity API: only a test may make an ad ready.
		public static void SetReadyForTest(bool isReady)
		{
			ready = isReady;
		}

		public static bool IsReady(string placementId)
		{
			return ready;
		}

		// The result arrives on the next frame (Finished when ready, else Failed), as after the ad closes.
		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = ready ? ShowResult.Finished : ShowResult.Failed;
			Action<float> fire = null;
			fire = dt =>
			{
				Player.TweenUpdate -= fire;
				showOptions?.resultCallback?.Invoke(result);
			};
			Player.TweenUpdate += fire;
		}
	}
}
