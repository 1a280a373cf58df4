// Stand-in for the Appodeal ads plugin: no ad is ever displayed. Each show is recorded in Appodeal.ShownAds;
// isLoaded answers Appodeal.AdsLoaded (true unless a test sets it false), and show records nothing and answers
// false while it is false. The rewarded-video listener hears "finished" and then "closed" only when the host
// or a test calls Appodeal.WatchRewardedVideo() while a rewarded video is being shown.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		public const int INTERSTITIAL = 1;
		public const int BANNER = 2;
		public const int BANNER_TOP = 4;
		public const int REWARDED_VIDEO = 8;
		private const int AnyBanner = BANNER | BANNER_TOP;

		// Host/test side: what the game did, and what isLoaded answers.
		public static string AppKey;
		public static int InitializedAdTypes;
		public static bool AdsLoaded = true;
		/// <summary>The ad types of each successful show call, oldest first.</summary>
		public static readonly List<int> ShownAds = new List<int>();
		public static bool BannerShowing;
		public static bool RewardedVideoShowing;
		public static IBannerAdListener BannerListener;
		public static IRewardedVideoAdListener RewardedVideoListener;

		static Appodeal()
		{
			EngineHost.OnReset += () =>
			{
				AppKey = null;
				InitializedAdTypes = 0;
				AdsLoaded = true;
				ShownAds.Clear();
				BannerShowing = false;
				RewardedVideoShowing = false;
				BannerListener = null;
				RewardedVideoListener = null;
			};
		}

		public static void initialize(string appKey, int adTypes)
		{
			AppKey = appKey;
			InitializedAdTypes |= adTypes;
		}

		public static void setBannerCallbacks(IBannerAdListener listener)
		{
			BannerListener = listener;
		}

		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
		{
			RewardedVideoListener = listener;
		}

		public static bool isLoaded(int adTypes)
		{
			return AdsLoaded;
		}

		public static bool show(int adTypes)
		{
			if (!AdsLoaded)
				return false;
			ShownAds.Add(adTypes);
			if ((adTypes & AnyBanner) != 0)
				BannerShowing = true;
			if ((adTypes & REWARDED_VIDEO) != 0)
				RewardedVideoShowing = true;
			Console.WriteLine("Appodeal: show ad types " + adTypes);
			return true;
		}

		public static void hide(int adTypes)
		{
			if ((adTypes & AnyBanner) != 0)
				BannerShowing = false;
		}

		/// <summary>
		/// Host/test only: the viewer watched the rewarded video being shown to its end. The listener hears
		/// "finished" (with this reward) and then "closed". Returns false, and nothing is heard, when no rewarded
		/// video is being shown.
		/// </summary>
		public static bool WatchRewardedVideo(int amount = 1, string name = "reward")
		{
			if (!RewardedVideoShowing)
				return false;
			RewardedVideoShowing = false;
			if (RewardedVideoListener != null)
			{
				RewardedVideoListener.onRewardedVideoFinished(amount, name);
				RewardedVideoListener.onRewardedVideoClosed();
			}
			return true;
		}
	}
}
